/*
 * Adapts Office package signing to a two-request flow. GenerateHash runs first: it opens each
 * document with an OfficeSigner, which builds an XML signature and the hash to be signed.
 * AppendSignautre later pairs each externally produced signature value with that stored XML and
 * writes it into a copy of the original document. Between the two calls the profile keeps the
 * document bytes, the XML and the hashes under the same index, so the i-th signature must belong
 * to the i-th document. Verify is static and uses no profile state.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace lib.privatra.exsig.office
{
    /**
     * Sign MS-Office with XAdES profile
     */
    public class OfficeProfile : Profile
    {
        /**
         * Create new profile
         * @param form new form of profile to create to
         * @param algorithm signing algorithm
         */
        public OfficeProfile(OfficeForm form, Algorithm algorithm)
            : base(algorithm)
        {
            // The name copied here is matched against "DSIG", "EPES", "T" and "X-L" by
            // OfficeSigner's switches, so it sets how much XAdES data the signature carries.
            FormAttribute attr = FormAttribute.Load(form);
            this.name = attr.name;
            this.tsa = attr.tsa;
            this.revocation = attr.revocation;
        }

        /**
         * @return AlgorithmAttr
         */
        public AlgorithmAttr AlgorithmAttr
        {
            get { return this.algorithmAttr; }
        }

        /**
         * @return timeMillis
         */
        public long TimeMillis
        {
            get { return this.timeMillis; }
        }

        /**
         * 
         * @return List<byte[]> of 509 certificates
         */
        public List<byte[]> Certificates
        {
            get { return this.certificates; }
        }

        /**
         * @return TSAData with username, password and url
         */
        public string[] TSAData
        {
            get { return this.tsaData; }
        }

        /**
         * documents should not be encrypt
         * @param dataToBeSign
         * @param passwordList
         */
        public List<byte[]> Sign(List<byte[]> dataToBeSign, List<string> passwordList)
        {
            throw new Exception("Encryted MS-Office document not support yet");
        }

        /**
         * Called with second request
         * @param byte[][] signatureList
         * @return byte[][]
         */
        public override List<byte[]> AppendSignautre(List<string> signatureList)
        {
            try
            {
                List<byte[]> signed = new List<byte[]>();
                // otherList is set by GenerateHash, which therefore must run first. signatureList
                // and tempDataList are read at the same index i, so each needs at least as many
                // entries as otherList.
                for (int i = 0; i < this.otherList.Count; i++)
                {
                    using (MemoryStream wr = new MemoryStream(0))
                    {
                        // A fresh stream gets a copy of the original bytes, so the package
                        // rewritten by ImportSignature leaves otherList unchanged.
                        wr.Write(this.otherList[i], 0, this.otherList[i].Length);
                        global::lib.privatra.office.OfficeSigner o = new global::lib.privatra.office.OfficeSigner();
                        // tempDataList[i] holds the UTF-8 bytes of the XML built by
                        // CreateXmlSignatureData for the same document, and it is passed back as
                        // text.
                        MemoryStream signatureFile = o.ImportSignature(wr, signatureList[i], Utils.ByteArrayToString(tempDataList[i]), this);
                        signed.Add(signatureFile.ToArray());
                    }

                }
                return signed;
            }
            catch (Exception e)
            {
                // Any failure for any document aborts the whole batch, and the cause is kept as
                // the inner exception.
                throw new Exception("Unable to append signature", e);
            }
        }

        /**
         * Called with first request
         * @param byte[][]dataToBeSign
         */
        public override void GenerateHash(List<byte[]> dataToBeSign)
        {
            // The original bytes are kept so that AppendSignautre can reopen exactly the documents
            // that were hashed.
            this.otherList = dataToBeSign;
            for (int i = 0; i < dataToBeSign.Count; i++)
            {
                using (MemoryStream wr = new MemoryStream(0))
                {
                    wr.Write(dataToBeSign[i], 0, dataToBeSign[i].Length);
                    global::lib.privatra.office.OfficeSigner o = new global::lib.privatra.office.OfficeSigner();
                    // certificates[0] is taken as the signer certificate. datas[0] is the
                    // signature XML and datas[1] is the Base64 hash of its canonical SignedInfo.
                    string[] datas = o.CreateXmlSignatureData(wr, new System.Security.Cryptography.X509Certificates.X509Certificate2(this.certificates[0]), this);
                    // Entries are appended, so index i lines up with otherList[i] only when both
                    // lists start empty.
                    this.hashList.Add(datas[1]);
                    this.tempDataList.Add(System.Text.Encoding.UTF8.GetBytes(datas[0]));
                }
            }
        }

        /**
         * @param byte[]signed document
         * @return List<VerifyResult> result profile of every signature
         */
        public static List<VerifyResult> Verify(byte[] signed, bool revocation)
        {
            // Null input is rejected before any package is opened.
            if (signed == null) throw new ArgumentException("document");
            global::lib.privatra.office.OfficeSigner.OfficeVerifier verifier = new global::lib.privatra.office.OfficeSigner.OfficeVerifier();
            return verifier.Verify(new MemoryStream(signed), revocation);
        }
    }
}
