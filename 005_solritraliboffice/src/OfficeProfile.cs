/*
 * Prepares and completes signatures on Office Open XML packages in two passes. GenerateHash opens
 * each document through OfficeSigner and builds a signature skeleton. It keeps the hash that is to
 * be signed elsewhere and the skeleton XML. AppendSignautre then takes the signature values in the
 * same order and writes each one into its package. The inherited otherList, hashList and
 * tempDataList carry state between the passes, so GenerateHash must run first on the same profile.
 * Verify is static and needs no profile.
 */
using solritra.lib.common.library;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;

namespace solritra.lib.office
{
    public class OfficeProfile : Profile
    {
        public AlgorithmAttr AlgorithmAttr
        { get => algorithmAttr; }
        public long TimeMillis
        { get => timeMillis; }
        public List<Byte[]> Certificates
        { get => certificates; }
        public String[] TSAData
        { get => tsaData; }

        /// <summary>
        /// The form name copied here later picks the branch in OfficeSigner: DSIG, EPES, T or X-L.
        /// </summary>
        public OfficeProfile(OfficeForm form, Algorithm algorithm)
           : base(algorithm)
        {
            FormAttribute formAttribute = FormAttribute.Load(form);
            name = formAttribute.name;
            tsa = formAttribute.tsa;
            revocation = formAttribute.revocation;
        }

        /// <summary>
        /// Always throws, so nothing is signed on this path.
        /// </summary>
        public List<byte[]> Sign(List<byte[]> dataToBeSign, List<string> passwordList)
        {
            throw new Exception("Encryted MS-Office document not support yet");
        }

        public override List<byte[]> AppendSignautre(List<string> signatureList)
        {
            try
            {
                List<byte[]> signedList = new List<byte[]>();
                // Index i pairs the i-th document with the i-th signature and the i-th skeleton.
                // If signatureList is shorter than otherList, the indexing fails and the failure
                // is wrapped below.
                for (int i = 0; i < otherList.Count; i++)
                {
                    MemoryStream ms = new MemoryStream();
                    ms.Write(otherList[i], 0, otherList[i].Length);
                    // A new signer for each document, because OfficeSigner caches the Package it
                    // opens.
                    OfficeSigner os = new OfficeSigner();
                    MemoryStream signed = os.ImportSignature(ms, signatureList[i], Utils.ByteArrayToString(tempDataList[i]), this);
                    signedList.Add(signed.ToArray());
                }
                return signedList;
            }
            catch (Exception e)
            {
                throw new Exception("Unable to append signature", e);
            }
        }

        public override void GenerateHash(List<byte[]> dataToBeSign)
        {
            // Kept so that AppendSignautre can reopen the same original bytes.
            otherList = dataToBeSign;
            for (int i = 0; i < dataToBeSign.Count; i++)
            {
                MemoryStream ms = new MemoryStream();
                ms.Write(dataToBeSign[i], 0, dataToBeSign[i].Length);
                OfficeSigner os = new OfficeSigner();
                // Every document is prepared with certificates[0], which must exist. Index 0 of
                // the result is the skeleton XML and index 1 is the Base64 hash.
                string[] dataHash = os.CreateXmlSignatureData(ms, new X509Certificate2(certificates[0]), this);
                // The lists are appended to and not cleared here, so entry i matches document i
                // only on a profile used once.
                this.hashList.Add(dataHash[1]);
                this.tempDataList.Add(Encoding.UTF8.GetBytes(dataHash[0]));
            }
        }

        static public List<VerifyResult> Verify(byte[] signed, bool revocation)
        {
            if (signed == null)
            {
                throw new ArgumentException("document");
            }
            OfficeSigner.OfficeVerifier verifier = new OfficeSigner.OfficeVerifier();
            return verifier.Verify(new MemoryStream(signed), revocation);
        }
    }
}
