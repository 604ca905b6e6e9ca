/*
 * Signs XML documents in two phases and checks XML signatures, with the signature layout and
 * canonicalization chosen from a form setting. GenerateHash builds, for each input document, a
 * Signature element before its SignatureValue is filled in. It canonicalizes and hashes that
 * element's SignedInfo, then adds the base64 digest and the serialized document to the inherited
 * hashList and tempDataList. AppendSignautre must run afterwards: it pairs entry i of tempDataList
 * with idType[i] and signatureList[i] and writes each external signature value into the signature
 * found by xadesId. When the form asks for it, AppendSignautre then adds a signature timestamp
 * (EnrichT) and certificate and CRL data with a second timestamp (EnrichXL). The static Verify
 * checks every ds:Signature in a document and grades each one by the properties it carries;
 * signing and Verify both write the static DefautElement.idType, which every reader of that field
 * shares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Newtonsoft.Json;
using Org.BouncyCastle.X509;
using solritra.lib.common;
using solritra.lib.common.library;
using solritra.lib.xml;
using solritra.lib.xml.dsig;
using solritra.lib.xml.exsig;
using solritra.lib.xml.xades;
using Transform = System.Security.Cryptography.Xml.Transform;


namespace solritra.lib.xml
{
    /// <summary>
    /// Profile for XML targets. The inherited name, tsa and revocation set by the constructor
    /// decide which Sign* builder GenerateHash calls and which enrichments AppendSignautre adds.
    /// </summary>
    public class XmlProfile : Profile
    {
        /// <summary>
        /// Canonicalization algorithm URI, fixed by the constructor. It is written into SignedInfo
        /// and into every TimeStamp element this class builds.
        /// </summary>
        [JsonProperty]
        readonly string CANONICALIZATION_METHOD;
        /// <summary>
        /// Set by DisableSignedProperties. GenerateHash only consults it when tsa is on, and then
        /// rejects the run.
        /// </summary>
        [JsonProperty]
        protected bool disableSigningTime = false;
        /// <summary>
        /// Slash-separated element path below the document root; when set, redirect moves each
        /// finished signature there.
        /// </summary>
        [JsonProperty]
        protected string direct = null;
        /// <summary>
        /// Value of an Id or id attribute that selects the element to sign, for forms other than
        /// HoaDon, BaoHiem and BaoHiemGiamDinh; null means the document root is signed.
        /// </summary>
        [JsonProperty]
        protected string elementId = null;
        /// <summary>
        /// Id given to every Signature element built in one GenerateHash call. AppendSignautre uses
        /// it to find those elements again, so it must not change between the two calls.
        /// </summary>
        [JsonProperty]
        public string xadesId;
        /// <summary>
        /// Attribute name ("Id" or "id") recorded once per document by GenerateHash, in the same
        /// order as tempDataList. AppendSignautre uses entry i to search document i for the
        /// signature.
        /// </summary>
        [JsonProperty]
        public List<string> idType = new List<string>();
        /// <summary>
        /// When true, SignDsigForm and SignXadesForm also write the signer's public key as a
        /// KeyValue next to the X509Data.
        /// </summary>
        [JsonProperty]
        protected bool addPublicKey = false;
        /// <summary>
        /// Caller settings: form option, signature and object ids, prefix and namespace, the tag
        /// XPath and signing time source. Only the first constructor assigns it.
        /// </summary>
        public InforSignature objInformation; 
        



        /// <summary>
        /// Index i is a document's position in tempDataList; an index past the recorded entries
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        protected string GetIdType(int index)
        {
            return idType[index];
        }

        /// <summary>
        /// Only sets the flag; with a TSA-enabled form GenerateHash then throws instead of signing.
        /// </summary>
        public void DisableSignedProperties()
        {
            disableSigningTime = true;
        }

        /// <summary>
        /// Must be set before GenerateHash; it is read there to locate the element to sign by Id,
        /// then by id.
        /// </summary>
        public void SetSigningElementId(string elementId)
        {
            this.elementId = elementId;
        }

        /// <summary>
        /// Stores the inherited signatureId. GenerateHash uses it as the prefix of xadesId when no
        /// id_signature is given, unless the HoaDon or BaoHiem rules override it.
        /// </summary>
        public void SetSignatureId(string signatureId)
        {
            this.signatureId = signatureId;
        }

        /// <summary>
        /// Path such as "a/b": redirect appends the signature under &lt;a&gt;&lt;b&gt; below the
        /// root, creating missing elements. It takes effect only in the builders that call
        /// redirect.
        /// </summary>
        public void RedirectSignature(string direct)
        {
            this.direct = direct;
        }

        /// <summary>
        /// Read only by SignDsigForm and SignXadesForm; the other builders ignore it.
        /// </summary>
        public void AddPublicKey(bool addPublicKey)
        {
            this.addPublicKey = addPublicKey;
        }

        /// <summary>
        /// Maps option_xml_form to an XmlForm, with any value not listed keeping DSIG. It then
        /// picks the canonicalization and loads name, tsa and revocation for that form. For
        /// example, NganHang gives N_H, which uses exclusive canonicalization, while HoaDon gives
        /// H_D, which uses inclusive C14N 1.0.
        /// </summary>
        public XmlProfile(Algorithm algorithm, InforSignature _objInformation) : base(algorithm)
        {
            XmlForm xmlForm = XmlForm.DSIG;
            if (_objInformation.option_xml_form == OptionXmlForm.HoaDon)
            {
                xmlForm = XmlForm.H_D;
            }
            else if (_objInformation.option_xml_form == OptionXmlForm.BaoHiem)
            {
                xmlForm = XmlForm.B_H;
            }
            else if (_objInformation.option_xml_form == OptionXmlForm.BaoHiemGiamDinh)
            {
                xmlForm = XmlForm.B_H_G_D;
            }
            else if (_objInformation.option_xml_form == OptionXmlForm.NganHang)
            {
                xmlForm = XmlForm.N_H;
            }

            // DSIG and N_H use Exclusive XML Canonicalization; H_D, B_H and B_H_G_D use Canonical
            // XML 1.0 without comments.
            switch (xmlForm)
            {
                case XmlForm.DSIG:
                    CANONICALIZATION_METHOD = "http://www.w3.org/2001/10/xml-exc-c14n#";
                    break;
                case XmlForm.H_D:
                    CANONICALIZATION_METHOD = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
                    break;
                case XmlForm.B_H:
                    CANONICALIZATION_METHOD = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
                    break;
                case XmlForm.B_H_G_D:
                    CANONICALIZATION_METHOD = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
                    break;
                case XmlForm.N_H:
                    CANONICALIZATION_METHOD = "http://www.w3.org/2001/10/xml-exc-c14n#";
                    break;
                default:
                    CANONICALIZATION_METHOD = "http://www.w3.org/2001/10/xml-exc-c14n#";
                    break;
            }

            // The loaded name is what GenerateHash and AppendSignautre later compare against the
            // OptionXmlForm constants and "DSIG". tsa turns on EnrichT, and revocation (together
            // with tsa) turns on EnrichXL.
            FormAttribute formAttribute = FormAttribute.Load(xmlForm);
            name = formAttribute.name;
            tsa = formAttribute.tsa;
            revocation = formAttribute.revocation;
            objInformation = _objInformation;
        }

        /// <summary>
        /// Used by Json.NET when rebuilding a profile. xmlForm is DSIG and is not changed, so the
        /// switch always takes the exclusive-canonicalization case and FormAttribute loads DSIG's
        /// settings.
        /// </summary>
        [JsonConstructor]
        public XmlProfile(Algorithm algorithm, objInformation _objInformation) : base(algorithm)
        {
            XmlForm xmlForm = XmlForm.DSIG;
            switch (xmlForm)
            {
                case XmlForm.DSIG:
                    CANONICALIZATION_METHOD = "http://www.w3.org/2001/10/xml-exc-c14n#";
                    break;
                case XmlForm.H_D:
                    CANONICALIZATION_METHOD = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
                    break;
                case XmlForm.B_H:
                    CANONICALIZATION_METHOD = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
                    break;
                case XmlForm.B_H_G_D:
                    CANONICALIZATION_METHOD = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
                    break;
                case XmlForm.N_H:
                    CANONICALIZATION_METHOD = "http://www.w3.org/2001/10/xml-exc-c14n#";
                    break;
                default:
                    CANONICALIZATION_METHOD = "http://www.w3.org/2001/10/xml-exc-c14n#";
                    break;
            }

            FormAttribute formAttribute = FormAttribute.Load(xmlForm);
            name = formAttribute.name;
            tsa = formAttribute.tsa;
            revocation = formAttribute.revocation;
        }

        


        /// <summary>
        /// Adds a signature timestamp to a signed Signature element and returns the new element now
        /// in the document. It timestamps the canonical bytes of the element's second child (its
        /// SignatureValue), rebuilds the signature with fresh UnsignedProperties holding the token,
        /// and swaps the rebuilt element in for the old one. It relies on the signature carrying a
        /// XadesObject.
        /// </summary>
        XmlElement EnrichT(XmlElement sigElement, Transform transform)
        {
            // Canonicalized with the same transform the caller chose for timestamps, so the later
            // check in VerifyT must use the same algorithm; this is why CANONICALIZATION_METHOD is
            // recorded in the TimeStamp.
            byte[] signatureValue = SignedXmlImp.GetCanonicalizedOctetStream(sigElement.FirstChild.NextSibling as XmlElement, transform);
            XadesSignature xadesSignature = Serializer.Deserialize<XadesSignature>(sigElement.OuterXml);
            // Replaces any earlier unsigned properties, so calling this twice keeps only the
            // latest timestamp.
            xadesSignature.XadesObject.QualifyingProperties.UnsignedProperties = new UnsignedProperties();

            //get timestamp of signature value
            TimeStamp timestamp = new TimeStamp();
            timestamp.CanonicalizationMethod.Algorithm = CANONICALIZATION_METHOD;
            // tsaData was checked for null in GenerateHash whenever tsa is on; the token covers
            // exactly the bytes in signatureValue.
            timestamp.EncapsulatedTimeStamp = TSA.GetTimeToken(signatureValue, algorithmAttr, tsaData);
            xadesSignature.XadesObject.QualifyingProperties.UnsignedProperties
                .UnsignedSignatureProperties.SignatureTimeStamp = timestamp;

            // The rebuilt element must take the old one's place. A parent is used when present;
            // otherwise the old element is the document element and is replaced at document level.
            // The returned element is the live one; sigElement is detached afterwards.
            XmlElement signature = xadesSignature.GetXml(sigElement);
            if (sigElement.ParentNode != null)
            {
                sigElement.ParentNode.ReplaceChild(signature, sigElement);
            }
            else
            {
                sigElement.OwnerDocument.ReplaceChild(signature, sigElement);
            }
            return signature;
        }

        /// <summary>
        /// Extends a timestamped signature with the certificate chain, the CRLs for it, references
        /// to both, and a second timestamp over the signature value plus those references. It runs
        /// in two rounds: the properties are first written into the document, and the second
        /// timestamp is computed from the elements as written. Because the hashed bytes must match
        /// what a verifier reads, the second round reads them back from the document.
        /// </summary>
        XmlElement EnrichXL(XmlElement sigElement, Transform transform)
        {

            XadesSignature xadesSignature = Serializer.Deserialize<XadesSignature>(sigElement.OuterXml);
            //get Cert and Crl
            CertificateValues certValues = new CertificateValues();
            CompleteCertificateRefs certRefs = new CompleteCertificateRefs();
            certRefs.CertRefs = new CertRefs();

            List<Org.BouncyCastle.X509.X509Certificate> x509Certificates = new List<Org.BouncyCastle.X509.X509Certificate>();
            // certificates is the inherited list of encoded certificates with the signer first.
            // Each entry yields a certificate reference carrying a digest under algorithmAttr and
            // a base64 copy for CertificateValues.
            foreach (byte[] signingCert in certificates)
            {
                Org.BouncyCastle.X509.X509Certificate bouncyCert = new X509CertificateParser().ReadCertificate(signingCert);
                x509Certificates.Add(bouncyCert);
                certRefs.CertRefs.Cert.Add(new X509(bouncyCert, algorithmAttr));
                certValues.EncapsulatedX509Certificate.Add(Convert.ToBase64String(signingCert));
            }

            // CRLs are collected for the whole chain; an empty result leaves both CRL lists empty
            // rather than failing here.
            List<X509Crl> crlList = Utils.GetCrlFormCerts(x509Certificates);
            CompleteRevocationRefs revRefs = new CompleteRevocationRefs();
            RevocationValues revValue = new RevocationValues();
            revRefs.CRLRefs = new CRLRefs();
            foreach (X509Crl crl in crlList)
            {
                revRefs.CRLRefs.CRLRef.Add(new X509(crl, algorithmAttr, timeFormat));
                revValue.CRLValues.EncapsulatedCRLValue.Add(Convert.ToBase64String(crl.GetEncoded()));
            }


            // All four properties go into the UnsignedSignatureProperties that EnrichT created,
            // next to its SignatureTimeStamp.
            xadesSignature.XadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteCertificateRefs = certRefs;
            xadesSignature.XadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteRevocationRefs = revRefs;
            xadesSignature.XadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CertificateValues = certValues;
            xadesSignature.XadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.RevocationValues = revValue;

            // Same replace-in-place step as in EnrichT; xml becomes the live signature element
            // that the next reads come from.
            XmlElement xml = xadesSignature.GetXml(sigElement);
            if (sigElement.ParentNode != null)
            {
                sigElement.ParentNode.ReplaceChild(xml, sigElement);
            }
            else
            {
                sigElement.OwnerDocument.ReplaceChild(xml, sigElement);
            }

            // The timestamp must cover the canonical form of these elements as they now appear in
            // the document, so they are read from xml and not from the objects built above.
            byte[] signatureValue = SignedXmlImp.GetCanonicalizedOctetStream(
                xml.FirstChild.NextSibling as XmlElement, transform);
            //CompleteCertificateRefs
            XmlNode completeCertificateRefElement = xml
                .LastChild.FirstChild.LastChild.FirstChild.FirstChild;
            // The next two reads take the following siblings as the revocation references and the
            // revocation values, so their order after the certificate references is also assumed.
            byte[] completeCertificateRef = SignedXmlImp
                .GetCanonicalizedOctetStream(completeCertificateRefElement as XmlElement, transform);

            //CompleteRevocationRefs
            byte[] completeRevocationRef = SignedXmlImp
                .GetCanonicalizedOctetStream(completeCertificateRefElement.NextSibling as XmlElement, transform);

            //RevocationValues
            byte[] revocationValues = SignedXmlImp
                .GetCanonicalizedOctetStream(completeCertificateRefElement.NextSibling.NextSibling
                as XmlElement, transform);

            //concat(canonical(SigValue), canonical(CertRef), canonical(RevRef), canonical(Rev)) 
            string cat = Encoding.UTF8.GetString(signatureValue)
                + Encoding.UTF8.GetString(completeCertificateRef)
                + Encoding.UTF8.GetString(completeRevocationRef)
                + Encoding.UTF8.GetString(revocationValues);
            // Each canonical byte block is decoded as UTF-8 and the texts are joined before
            // encoding again. For example, blocks "<a/>" and "<b/>" give the bytes of "<a/><b/>".
            byte[] sigAndRef = Encoding.UTF8.GetBytes(cat);

            // Rebuilt from the element now in the document so the object includes the refs and
            // values just placed.
            xadesSignature = Serializer.Deserialize<XadesSignature>(xml.OuterXml);
            TimeStamp timestamp = new TimeStamp();
            timestamp.CanonicalizationMethod.Algorithm = CANONICALIZATION_METHOD;
            timestamp.EncapsulatedTimeStamp = TSA.GetTimeToken(sigAndRef, algorithmAttr, tsaData);
            xadesSignature.XadesObject.QualifyingProperties.UnsignedProperties
                .UnsignedSignatureProperties.SigAndRefsTimeStamp = timestamp;

            // Third replacement of the signature element in this enrichment chain; the returned
            // element is what stays in the document.
            XmlElement signature = xadesSignature.GetXml(xml);
            if (xml.ParentNode != null)
            {
                xml.ParentNode.ReplaceChild(signature, xml);
            }
            else
            {
                xml.OwnerDocument.ReplaceChild(signature, xml);
            }
            return signature;
        }

        /// <summary>
        /// Second signing phase: completes each document prepared by GenerateHash with
        /// signatureList[i], the external signature over hashList[i], and returns the finished
        /// documents in the same order. signatureList needs at least as many entries as
        /// tempDataList.
        /// </summary>
        public override List<byte[]> AppendSignautre(List<string> signatureList)
        {
            Transform transform;
            // "DSIG" keeps exclusive canonicalization; every other form name uses inclusive C14N
            // 1.0 for timestamp data.
            if (name.Equals("DSIG"))
            {
                transform = new XmlDsigExcC14NTransform();
            }
            else
            {
                transform = new XmlDsigC14NTransform();
            }
            
            Transform timeStampTransform = transform;
            // For these three forms the timestamp transform is inclusive C14N 1.0 whatever the
            // first choice was.
            if (name == OptionXmlForm.HoaDon || name == OptionXmlForm.BaoHiem || name == OptionXmlForm.BaoHiemGiamDinh)
            {
                timeStampTransform = new XmlDsigC14NTransform();
            }

            List<byte[]> result = new List<byte[]>();
            for (int i = 0; i < tempDataList.Count; i++)
            {
                XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(Encoding.UTF8.GetString(tempDataList[i]));

                XmlElement sigElement = (XmlElement)doc.SelectSingleNode("//*[@" + GetIdType(i) + "='" + xadesId + "']");
                // The second child of the Signature element is taken as SignatureValue; setting
                // its text is what turns the prepared skeleton into a signed document.
                sigElement.FirstChild.NextSibling.InnerText = signatureList[i];

                // X-L is only added on top of T, because EnrichXL reads the UnsignedProperties
                // that EnrichT created.
                if (tsa)
                {
                    XmlElement newSignature = EnrichT(sigElement, timeStampTransform);
                    if (revocation)
                    {
                        EnrichXL(newSignature, timeStampTransform);
                    }
                }

                // Serialized from the whole document, since the Enrich methods replace the
                // signature element inside doc.
                result.Add(Encoding.UTF8.GetBytes(doc.OuterXml));
            }
            return result;
        }

        /// <summary>
        /// First signing phase. It checks the timestamp settings, picks one xadesId for the whole
        /// batch, then for each document finds the node to sign and its reference URI. Each
        /// document goes to one form-specific builder, which appends one digest to hashList and one
        /// prepared document to tempDataList. The digests are what an external signer must sign
        /// before AppendSignautre is called.
        /// </summary>
        public override void GenerateHash(List<byte[]> dataToBeSign)
        {
            // Timestamp forms need both a signing time and TSA data, so both conditions are
            // rejected up front before any document is touched.
            if (tsa)
            {
                if (disableSigningTime)
                {
                    throw new Exception(description + " not support disable SigningTime");
                }
                if (tsaData == null)
                {
                    throw new Exception("TSA data can't be null");
                }
            }

            // A non-empty id_signature from the caller overrides every generated id.
            if (Publib._getValueToString(objInformation.id_signature) != "")
            {
                xadesId = Publib._getValueToString(objInformation.id_signature);
            }
            else
            {
                // The default id is the lowercased form name or signatureId, plus a hyphen and a
                // GUID, such as "dsig-" followed by the GUID's 36 characters.
                if (signatureId == null)
                    xadesId = name.ToLower() + "-" + Guid.NewGuid().ToString();
                else
                    xadesId = signatureId + "-" + Guid.NewGuid().ToString();
                // HoaDon replaces the default with "seller-" plus a 32-digit hex GUID. BaoHiem
                // uses the fixed "sigid", which matches the "#sigid" target written by
                // SignXadesForm_BaoHiem.
                if(name == OptionXmlForm.HoaDon)
                {
                    xadesId = "seller-" + createGuid();
                }
                else if(name == OptionXmlForm.BaoHiem)
                {
                    xadesId = "sigid";
                }
            }
            // Every document in this call gets a signature with the same xadesId; the per-document
            // entries in idType, hashList and tempDataList keep them apart by position.
            foreach (byte[] dataSrc in dataToBeSign)
            {
                MemoryStream memoryStream = new MemoryStream(dataSrc);
                XmlDocument doc = new XmlDocument();
                doc.Load(memoryStream);
                XmlNamespaceManager nsMgr = null;
                // A namespace manager is only built when both prefix and namespace_uri are
                // non-empty, so tag_signature can use that prefix only in that case.
                if (Publib._getValueToString(objInformation.prefix) != "" && Publib._getValueToString(objInformation.namespace_uri) != "")
                {
                    nsMgr = new XmlNamespaceManager(doc.NameTable);
                    nsMgr.AddNamespace(objInformation.prefix, objInformation.namespace_uri);
                }

                doc.PreserveWhitespace = true;
                XmlElement signingNode = null;
                string refUri = "";
                // For these three forms the node to sign is the first match of tag_signature. No
                // match makes signingNode null, and the builder fails when it appends to it. Only
                // HoaDon references a specific element (by tag_id); the other two keep an empty
                // URI.
                if (name == OptionXmlForm.HoaDon || name == OptionXmlForm.BaoHiem || name == OptionXmlForm.BaoHiemGiamDinh)
                {
                    XmlNodeList nodes = null;
                    if(nsMgr != null)
                        nodes = doc.SelectNodes(objInformation.tag_signature, nsMgr);
                    else
                        nodes = doc.SelectNodes(objInformation.tag_signature);
                    signingNode = (XmlElement)nodes.Item(0);
                    if (name == OptionXmlForm.HoaDon)
                    {
                        refUri = "#" + Publib._getValueToString(objInformation.tag_id);
                    }
                }
                else if (elementId != null)
                {
                    // Looks first for an "Id" attribute and then for "id". The name that matched
                    // is stored in the static DefautElement.idType, which is also what the
                    // signature ids are searched by later.
                    XmlNodeList nodes = doc.SelectNodes("//*[@Id='" + elementId + "']");
                    DefautElement.idType = "Id";
                    if (nodes.Count == 0)
                    {
                        nodes = doc.SelectNodes("//*[@id='" + elementId + "']");
                        DefautElement.idType = "id";
                    }

                    if (nodes.Count == 0)
                    {
                        throw new Exception("Can't found id: " + elementId);
                    }

                    signingNode = (XmlElement)nodes.Item(0);
                    // For example, an element with Id="inv1" gives the reference "#inv1".
                    refUri = "#" + signingNode.GetAttribute(DefautElement.idType);
                }
                else
                {
                    // With no elementId the document root is signed. Its own Id or id attribute
                    // gives the reference; without one the reference URI is empty, covering the
                    // whole document, and "Id" is recorded.
                    signingNode = doc.DocumentElement;
                    if (signingNode.HasAttribute("Id"))
                    {
                        DefautElement.idType = "Id";
                        refUri = "#" + signingNode.GetAttribute(DefautElement.idType);
                    }
                    else if (signingNode.HasAttribute("id"))
                    {
                        DefautElement.idType = "id";
                        refUri = "#" + signingNode.GetAttribute(DefautElement.idType);
                    }
                    else
                    {
                        if (doc.ParentNode != null)
                        {
                            throw new Exception("Element without Id must be the document root");
                        }
                        refUri = "";
                        DefautElement.idType = "Id";
                    }
                }

                // Recorded per document so AppendSignautre can search document i with the
                // attribute name in force when it was prepared.
                idType.Add(DefautElement.idType);

                //Convert cert to bounceCastle type
                Org.BouncyCastle.X509.X509CertificateParser bcparser = new Org.BouncyCastle.X509.X509CertificateParser();
                List<Org.BouncyCastle.X509.X509Certificate> signingCerts = new List<Org.BouncyCastle.X509.X509Certificate>();
                foreach (byte[] cert in certificates)
                {
                    signingCerts.Add(bcparser.ReadCertificate(cert));
                }

                X509Certificate2 signingCert = new X509Certificate2(certificates[0]);
                // Each form gets its SignedInfo canonicalization: exclusive for NganHang and
                // "DSIG", inclusive C14N 1.0 for the rest. The builder uses it to produce the
                // bytes it hashes.
                if (name == OptionXmlForm.HoaDon)
                {
                    SignXadesForm_HoaDon(refUri, signingCerts, signingNode, new XmlDsigC14NTransform());
                }
                else if (name == OptionXmlForm.BaoHiem)
                {
                    SignXadesForm_BaoHiem(refUri, signingCerts, signingNode, new XmlDsigC14NTransform());
                }
                else if (name == OptionXmlForm.BaoHiemGiamDinh)
                {
                    SignXadesForm_BaoHiemGiamDinh(refUri, signingCerts, signingNode, new XmlDsigC14NTransform());
                }
                else if (name == OptionXmlForm.NganHang)
                {
                    SignDsigForm_NganHang(refUri, signingCerts, signingNode, new XmlDsigExcC14NTransform());
                }
                else if (name.Equals("DSIG"))
                {
                    SignDsigForm(refUri, signingCerts, signingNode, new XmlDsigExcC14NTransform());
                }
                else
                {
                    SignXadesForm(refUri, signingCerts, signingNode, new XmlDsigC14NTransform());
                }

                memoryStream.Close();

            }
        }

        /// <summary>
        /// Builds the BaoHiem signature. It holds KeyValue and X509Data for the signer, one
        /// enveloped reference to the whole document (refUri is not used), and an object whose
        /// SignatureProperties has Id "proid" and targets "#sigid" with a signing time. It then
        /// appends the signature inside signingNode and records the SignedInfo digest and the
        /// document.
        /// </summary>
        void SignXadesForm_BaoHiem(string refUri, List<Org.BouncyCastle.X509.X509Certificate> signingCerts, XmlElement signingNode, Transform transform)
        {
            List<Org.BouncyCastle.X509.X509Certificate> x509Chain = new List<Org.BouncyCastle.X509.X509Certificate>();
            x509Chain.Add(signingCerts[0]);

            XadesSignature xadesSignature = new XadesSignature();

            X509Data x509Info = new X509Data();
            x509Info.X509Certificate.Add(Convert.ToBase64String(signingCerts[0].GetEncoded()));
            x509Info.X509SubjectName = signingCerts[0].SubjectDN.ToString();

            xadesSignature.KeyInfo.KeyValue = new KeyValue(signingCerts[0]);
            xadesSignature.KeyInfo.X509Datas.Add(x509Info);

            xadesSignature.SignedInfo.CanonicalizationMethod.Algorithm = CANONICALIZATION_METHOD;
            xadesSignature.SignedInfo.SignatureMethod.Algorithm = algorithmAttr.xmlSignatureMethod;

            XmlDsigEnvelopedSignatureTransform envelopedTransform = new XmlDsigEnvelopedSignatureTransform(true);
            xadesSignature.SignedInfo.Reference.Add(XmlUtils.GetReference("", algorithmAttr.xmlDigestMethod, signingNode.OwnerDocument, new Transform[] { envelopedTransform }));
            xadesSignature.SetId(xadesId);

            // algorithmAttr.value names the hash algorithm for HashAlgorithm.Create; it must match
            // the digest the external signer expects.
            HashAlgorithm mdCSP = HashAlgorithm.Create(algorithmAttr.value);

            //Add signing Tag for BaoHiem
            xadesSignature.XBHObject = new XBHObject();
            xadesSignature.XBHObject.SignatureProperties.SetId("proid");
            xadesSignature.XBHObject.SignatureProperties.SignatureProperty.Target = "#sigid";
            DateTime timeDateValue = Utils._getDateTime(objInformation);
            // Literal T and quoted Z around the date and time parts; the Z is written as text, not
            // derived from the value's kind.
            String pattern = "yyyy-MM-ddTHH:mm:ss'Z'";
            xadesSignature.XBHObject.SignatureProperties.SignatureProperty.SigningTimeSeCond = timeDateValue.ToString(pattern);


            // The signature is placed before SignedInfo is canonicalized so that its namespace
            // context in the document matches what a verifier will see.
            XmlElement signatur = xadesSignature.GetXml(signingNode);
            signingNode.AppendChild(signatur);
            // FirstChild is SignedInfo; its canonical digest is what gets signed externally and
            // later written into SignatureValue by AppendSignautre.
            byte[] dataToBeDigest = SignedXmlImp.GetCanonicalizedOctetStream((signatur.FirstChild as XmlElement), transform);
            byte[] digest = mdCSP.ComputeHash(dataToBeDigest);
            hashList.Add(Utils.ToBase64String(digest));
            tempDataList.Add(Encoding.UTF8.GetBytes(signingNode.OwnerDocument.OuterXml));


        }

        /// <summary>
        /// Builds the BaoHiemGiamDinh signature in two rounds. The first GetXml places the object
        /// with the caller's ids in the document so the reference to "#id_object_signature" can be
        /// resolved against it. The element is then rebuilt with that extra reference in SignedInfo
        /// and swapped in before hashing.
        /// </summary>
        void SignXadesForm_BaoHiemGiamDinh(string refUri, List<Org.BouncyCastle.X509.X509Certificate> signingCerts, XmlElement signingNode, Transform transform)
        {
            List<Org.BouncyCastle.X509.X509Certificate> x509Chain = new List<Org.BouncyCastle.X509.X509Certificate>();
            x509Chain.Add(signingCerts[0]);

            XadesSignature xadesSignature = new XadesSignature();

            X509Data x509Info = new X509Data();
            x509Info.X509Certificate.Add(Convert.ToBase64String(signingCerts[0].GetEncoded()));
            x509Info.X509SubjectName = signingCerts[0].SubjectDN.ToString();

            xadesSignature.KeyInfo.X509Datas.Add(x509Info);

            xadesSignature.SignedInfo.CanonicalizationMethod.Algorithm = CANONICALIZATION_METHOD;
            xadesSignature.SignedInfo.SignatureMethod.Algorithm = algorithmAttr.xmlSignatureMethod;

            XmlDsigEnvelopedSignatureTransform envelopedTransform = new XmlDsigEnvelopedSignatureTransform(true);
            xadesSignature.SignedInfo.Reference.Add(XmlUtils.GetReference(refUri, algorithmAttr.xmlDigestMethod, signingNode.OwnerDocument, new Transform[] { envelopedTransform }));
            xadesSignature.SetId(xadesId);

            HashAlgorithm mdCSP = HashAlgorithm.Create(algorithmAttr.value);



            //Add signing Tag for BaoHiem
            xadesSignature.XBHObject = new XBHObject();
            xadesSignature.XBHObject.SetId(objInformation.id_object_signature);
            xadesSignature.XBHObject.SignatureProperties.SignatureProperty.SetId(objInformation.id_signtime_signature);
            xadesSignature.XBHObject.SignatureProperties.SignatureProperty.Target = "#" + objInformation.id_object_signature;
            DateTime timeDateValue = Utils._getDateTime(objInformation);
            // Uses the inherited timeFormat, unlike the fixed pattern in the BaoHiem builder.
            xadesSignature.XBHObject.SignatureProperties.SignatureProperty.SigningTimeThree = timeDateValue.ToString(timeFormat);

            XmlElement signatur = xadesSignature.GetXml(signingNode);
            signingNode.AppendChild(signatur);
            // Added after the first append because the referenced object must already exist in
            // signingNode's document.
            xadesSignature.SignedInfo.ReferenceTimeStamp.Add(XmlUtils.GetReference("#" + objInformation.id_object_signature, null, algorithmAttr.xmlDigestMethod, signingNode.OwnerDocument));

            // Rebuilt so SignedInfo now also lists the object reference; hashing the first element
            // instead would leave that reference unsigned.
            XmlElement signature = xadesSignature.GetXml(signingNode);
            signingNode.ReplaceChild(signature, signatur);

            byte[] dataToBeDigest = SignedXmlImp.GetCanonicalizedOctetStream((signature.FirstChild as XmlElement), transform);
            byte[] digest = mdCSP.ComputeHash(dataToBeDigest);
            hashList.Add(Utils.ToBase64String(digest));
            tempDataList.Add(Encoding.UTF8.GetBytes(signingNode.OwnerDocument.OuterXml));
        }

        /// <summary>
        /// Builds the HoaDon signature in the same two rounds as BaoHiemGiamDinh. The object gets a
        /// generated "TimeStamp-" id and targets the signature's own xadesId, and SignedInfo gains
        /// a reference to that object before the final SignedInfo digest is taken.
        /// </summary>
        void SignXadesForm_HoaDon(string refUri, List<Org.BouncyCastle.X509.X509Certificate> signingCerts, XmlElement signingNode, Transform transform)
        {
            // Fresh per document, so several signatures in one batch do not share an object id.
            String idTimeStamp = "TimeStamp-" + createGuid();
            
            List<Org.BouncyCastle.X509.X509Certificate> x509Chain = new List<Org.BouncyCastle.X509.X509Certificate>();
            x509Chain.Add(signingCerts[0]);
            
            XadesSignature xadesSignature = new XadesSignature();

            X509Data x509Info = new X509Data();
            x509Info.X509SubjectName = signingCerts[0].SubjectDN.ToString();
            x509Info.X509Certificate.Add(Convert.ToBase64String(signingCerts[0].GetEncoded()));

            xadesSignature.KeyInfo.X509Datas.Add(x509Info);

            xadesSignature.SignedInfo.CanonicalizationMethod.Algorithm = CANONICALIZATION_METHOD;
            xadesSignature.SignedInfo.SignatureMethod.Algorithm = algorithmAttr.xmlSignatureMethod;

            XmlDsigEnvelopedSignatureTransform envelopedTransform = new XmlDsigEnvelopedSignatureTransform(true);
            xadesSignature.SignedInfo.Reference.Add(XmlUtils.GetReference(refUri, algorithmAttr.xmlDigestMethod, signingNode.OwnerDocument, new Transform[] { envelopedTransform }));
            xadesSignature.SetId(xadesId);

            HashAlgorithm mdCSP = HashAlgorithm.Create(algorithmAttr.value);

            
            //Add signing Tag
            xadesSignature.XObject = new XObject();
            xadesSignature.XObject.SetId(idTimeStamp);
            xadesSignature.XObject.SignatureProperties.SignatureProperty.Target = "#" + xadesId;
            
            DateTime timeDateValue = Utils._getDateTime(objInformation);
            xadesSignature.XObject.SignatureProperties.SignatureProperty.SigningTimeThree = timeDateValue.ToString(timeFormat);

            XmlElement signatur = xadesSignature.GetXml(signingNode);
            signingNode.AppendChild(signatur);

            // The object must be in the document first so this reference can be resolved.
            xadesSignature.SignedInfo.ReferenceTimeStamp.Add(XmlUtils.GetReference("#" + idTimeStamp, null, algorithmAttr.xmlDigestMethod, signingNode.OwnerDocument));

            XmlElement signature = xadesSignature.GetXml(signingNode);
            signingNode.ReplaceChild(signature, signatur);

            byte[] dataToBeDigest = SignedXmlImp.GetCanonicalizedOctetStream((signature.FirstChild as XmlElement), transform);
            byte[] digest = mdCSP.ComputeHash(dataToBeDigest);
            hashList.Add(Utils.ToBase64String(digest));
            tempDataList.Add(Encoding.UTF8.GetBytes(signingNode.OwnerDocument.OuterXml));
        }

        /// <summary>
        /// Builds a plain XML-DSig signature with the whole certificate chain in X509Data, an
        /// optional KeyValue, a SignatureValue id of xadesId plus "-sigvalue", and one enveloped
        /// reference.
        /// </summary>
        void SignDsigForm(string refUri, List<Org.BouncyCastle.X509.X509Certificate> signingCerts, XmlElement signingNode, Transform transform)
        {
            XadesSignature xadesSignature = new XadesSignature();
            xadesSignature.KeyInfo.X509Datas.Add(new X509Data(signingCerts));
            if (addPublicKey)
            {
                xadesSignature.KeyInfo.KeyValue = new KeyValue(signingCerts[0]);
            }
            xadesSignature.SignedInfo.CanonicalizationMethod.Algorithm = CANONICALIZATION_METHOD;
            xadesSignature.SignedInfo.SignatureMethod.Algorithm = algorithmAttr.xmlSignatureMethod;

            xadesSignature.SignatureValue.SetId(xadesId + "-sigvalue");
            XmlDsigEnvelopedSignatureTransform envelopedTransform = new XmlDsigEnvelopedSignatureTransform(true);
            xadesSignature.SignedInfo.Reference.Add(XmlUtils.GetReference(refUri, algorithmAttr.xmlDigestMethod, signingNode.OwnerDocument, new Transform[] { envelopedTransform }));
            xadesSignature.SetId(xadesId);
            HashAlgorithm mdCSP = HashAlgorithm.Create(algorithmAttr.value);

            XmlElement signature = xadesSignature.GetXml(signingNode);
            signingNode.AppendChild(signature);

            // The canonical bytes are taken while the signature still sits under signingNode,
            // before redirect may move it.
            byte[] dataToBeDigest = SignedXmlImp.GetCanonicalizedOctetStream((signature.FirstChild as XmlElement), transform);
            // Moving the element does not change SignedInfo's content; the enveloped reference
            // digest was already computed when the reference was built.
            redirect(signature);
            byte[] digest = mdCSP.ComputeHash(dataToBeDigest);

            hashList.Add(Utils.ToBase64String(digest));

            tempDataList.Add(Encoding.UTF8.GetBytes(signingNode.OwnerDocument.OuterXml));
        }

        /// <summary>
        /// Builds the NganHang signature: SignedInfo with one enveloped reference and the signature
        /// id, but no KeyInfo and no SignatureValue id.
        /// </summary>
        void SignDsigForm_NganHang(string refUri, List<Org.BouncyCastle.X509.X509Certificate> signingCerts, XmlElement signingNode, Transform transform)
        {
            XadesSignature xadesSignature = new XadesSignature();
            xadesSignature.SignedInfo.CanonicalizationMethod.Algorithm = CANONICALIZATION_METHOD;
            xadesSignature.SignedInfo.SignatureMethod.Algorithm = algorithmAttr.xmlSignatureMethod;

            XmlDsigEnvelopedSignatureTransform envelopedTransform = new XmlDsigEnvelopedSignatureTransform(true);
            xadesSignature.SignedInfo.Reference.Add(XmlUtils.GetReference(refUri, algorithmAttr.xmlDigestMethod, signingNode.OwnerDocument, new Transform[] { envelopedTransform }));
            xadesSignature.SetId(xadesId);
            HashAlgorithm mdCSP = HashAlgorithm.Create(algorithmAttr.value);

            XmlElement signature = xadesSignature.GetXml(signingNode);
            signingNode.AppendChild(signature);

            byte[] dataToBeDigest = SignedXmlImp.GetCanonicalizedOctetStream((signature.FirstChild as XmlElement), transform);
            redirect(signature);
            byte[] digest = mdCSP.ComputeHash(dataToBeDigest);

            hashList.Add(Utils.ToBase64String(digest));

            tempDataList.Add(Encoding.UTF8.GetBytes(signingNode.OwnerDocument.OuterXml));
        }

        /// <summary>
        /// Builds a XAdES-BES signature. It holds the chain, an optional KeyValue, SignedProperties
        /// with a signing time and a signing-certificate digest, and a second reference to those
        /// SignedProperties. It is built twice so the SignedProperties exist in the document when
        /// that reference is digested.
        /// </summary>
        void SignXadesForm(string refUri, List<Org.BouncyCastle.X509.X509Certificate> signingCerts, XmlElement signingNode, Transform transform)
        {
            //Create XadesSignature for ES-BES
            XadesSignature xadesSignature = new XadesSignature();
            xadesSignature.KeyInfo.X509Datas.Add(new X509Data(signingCerts));
            if (addPublicKey)
            {
                xadesSignature.KeyInfo.KeyValue = new KeyValue(signingCerts[0]);
            }
            xadesSignature.SignedInfo.CanonicalizationMethod.Algorithm = CANONICALIZATION_METHOD;
            xadesSignature.SignedInfo.SignatureMethod.Algorithm = algorithmAttr.xmlSignatureMethod;

            xadesSignature.SignatureValue.SetId(xadesId + "-sigvalue");
            XmlDsigEnvelopedSignatureTransform envelopedTransform = new XmlDsigEnvelopedSignatureTransform(true);
            xadesSignature.SignedInfo.Reference.Add(XmlUtils.GetReference(refUri, algorithmAttr.xmlDigestMethod, signingNode.OwnerDocument, new Transform[] { envelopedTransform }));
            xadesSignature.SetId(xadesId);
            HashAlgorithm mdCSP = HashAlgorithm.Create(algorithmAttr.value);

            xadesSignature.XadesObject = new XadesObject();
            xadesSignature.XadesObject.QualifyingProperties.Target = "#" + xadesId;
            xadesSignature.XadesObject.QualifyingProperties.SignedProperties.SetId(xadesId + "-signedprops");
            // new DateTime(long) reads timeMillis as ticks; the result is converted from local
            // time to UTC before formatting.
            DateTime timeDateValue = System.TimeZone.CurrentTimeZone.ToUniversalTime(new DateTime(timeMillis));
            xadesSignature.XadesObject.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningTime = timeDateValue.ToString(timeFormat);
            
            SigningCertificate signingCertificate = new SigningCertificate();
            // The signing certificate digest uses certificates[0], the same entry treated as
            // signer elsewhere.
            signingCertificate.Cert.Add(new X509(new X509CertificateParser().ReadCertificate(certificates[0]), algorithmAttr));

            xadesSignature.XadesObject.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate = signingCertificate;

            XmlElement signature = xadesSignature.GetXml(signingNode);
            signingNode.AppendChild(signature);
            // The type URI marks the target as SignedProperties; this reference is what Verify
            // later looks for when it matches the SignedProperties Id against the reference URIs.
            xadesSignature.SignedInfo.Reference.Add(XmlUtils.GetReference(
                "#" + xadesId + "-signedprops",
                "http://uri.etsi.org/01903#SignedProperties",
                algorithmAttr.xmlDigestMethod,
                signingNode.OwnerDocument,
                new Transform[] { new XmlDsigC14NTransform() }));

            // Rebuilt so SignedInfo includes both references before its digest is taken.
            XmlElement signature2 = xadesSignature.GetXml(signingNode);
            signingNode.ReplaceChild(signature2, signature);
            
            byte[] dataToBeDigest = SignedXmlImp.GetCanonicalizedOctetStream((signature2.FirstChild as XmlElement), transform);
            redirect(signature2);
            byte[] digest = mdCSP.ComputeHash(dataToBeDigest);
            
            hashList.Add(Utils.ToBase64String(digest));

            tempDataList.Add(Encoding.UTF8.GetBytes(signingNode.OwnerDocument.OuterXml));
        }

        /// <summary>
        /// Moves a finished signature out of the signed element. With direct set, it goes under the
        /// path below the root. Otherwise it becomes the last child of signingNode's parent, unless
        /// signingNode is the root, in which case it stays inside it. For example, signing
        /// &lt;inv&gt; in &lt;root&gt;&lt;inv/&gt;&lt;/root&gt; leaves the signature as the last
        /// child of &lt;root&gt;.
        /// </summary>
        void redirect(XmlElement signature)
        {
            if (direct != null)
            {
                // AppendChild on a node already in the document moves it rather than copying it.
                MakeXPath(signature.OwnerDocument, direct).AppendChild(signature);
            }
            else
            {
                if (signature.ParentNode.ParentNode.NodeType != XmlNodeType.Document)
                {
                    signature.ParentNode.ParentNode.AppendChild(signature);
                }
            }
        }

        /// <summary>
        /// Paths are resolved relative to the document element, so the first step names a child of
        /// the root, not the root itself.
        /// </summary>
        static XmlNode MakeXPath(XmlDocument doc, string xpath)
        {
            return MakeXPath(doc, doc.DocumentElement, xpath);
        }

        /// <summary>
        /// Walks a slash-separated path one step at a time, reusing the first matching child for
        /// each step or creating it, and returns the last node. For example, "a/b" on &lt;root/&gt;
        /// creates &lt;root&gt;&lt;a&gt;&lt;b/&gt;&lt;/a&gt;&lt;/root&gt; and returns &lt;b&gt;.
        /// Leading and trailing slashes are ignored, and an empty step ends the walk early.
        /// </summary>
        static XmlNode MakeXPath(XmlDocument doc, XmlElement parent, string xpath)
        {
            // XPath to list of steps  
            string[] steps = xpath.Trim(new char[] { '/' }).Split(new char[] { '/' });
            string name = steps.First<string>();
            if (String.IsNullOrEmpty(name))
            {
                // there are no steps left, so return current node  
                return parent;
            }
            // get node corresponding to next step  
            XmlNode node = parent.SelectSingleNode(name);
            // if doesn't exist, create it  
            if (node == null)
            {
                if (parent.NodeType == XmlNodeType.Document)
                {
                    string nsURI = doc.DocumentElement.NamespaceURI;
                    node = doc.DocumentElement.AppendChild(doc.CreateElement(name, nsURI));
                    ((XmlElement)node).RemoveAllAttributes();
                }
                else node = parent.AppendChild(doc.CreateElement(name));
            }
            // remove the current step, to get remaining steps  
            string remain = string.Join("/", steps.Skip(1).ToArray());
            // recurse passing node as parent, and remaining steps as XPath  
            return MakeXPath(doc, (XmlElement)node, remain);
        }


        /// <summary>
        /// Checks every ds:Signature in the document and returns one result each, in document
        /// order. A check that throws marks that signature unverified but still records whatever
        /// id, form and certificate were found. The revocation flag adds a certificate revocation
        /// check for verified signatures that did not reach X-L.
        /// </summary>
        public static List<VerifyResult> Verify(byte[] src, bool revocation)
        {
            List<VerifyResult> results = new List<VerifyResult>();

            if (src == null)
            {
                throw new ArgumentException("document");
            }

            // Whitespace is preserved so canonicalization sees the bytes as signed.
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(Encoding.UTF8.GetString(src));
            XmlNodeList nodeList = doc.GetElementsByTagName("Signature", "http://www.w3.org/2000/09/xmldsig#");

            for (int i = 0; i < nodeList.Count; i++)
            {
                string id = null;
                string form = null;
                bool verified = false;
                string signTime = null;
                string digestAlgo = null;
                X509Certificate2 signingCert = null;
                XmlElement signatureElement = nodeList.Item(i) as XmlElement;
                XadesSignature xadesSignature = Serializer.Deserialize<XadesSignature>(signatureElement.OuterXml);
                // Only ever switched to "id" here; otherwise the static keeps whatever value it
                // already had, which also affects later id lookups elsewhere.
                if (signatureElement.HasAttribute("id"))
                {
                    DefautElement.idType = "id";
                }
                try
                {
                    id = xadesSignature.GetId();
                    // digestAlgo holds the SignatureMethod algorithm URI, not a digest method.
                    digestAlgo = xadesSignature.SignedInfo.SignatureMethod.Algorithm;


                    try
                    {
                        //Convert-Cert
                        signingCert = new X509Certificate2(Convert.FromBase64String(xadesSignature.KeyInfo.X509Datas[0].GetCertList()[0]));
                    }
                    catch (Exception)
                    {
                        // ignored
                    }


                    // Without a readable certificate, an RSA key is rebuilt from KeyValue. A fresh
                    // provider's exported parameters serve only as the structure, and their
                    // modulus and exponent are replaced.
                    if (xadesSignature.KeyInfo.KeyValue != null && signingCert == null)
                    {
                        RSACryptoServiceProvider rsaKeyProvider = new RSACryptoServiceProvider();

                        var rsaParameter = rsaKeyProvider.ExportParameters(false);
                        rsaParameter.Modulus = Convert.FromBase64String(xadesSignature.KeyInfo.KeyValue.RSAKeyValue.Modulus);
                        rsaParameter.Exponent = Convert.FromBase64String(xadesSignature.KeyInfo.KeyValue.RSAKeyValue.Exponent);

                        verified = XmlUtils.Validate(signatureElement, xadesSignature, rsaParameter, i);
                    }
                    else
                    {
                        // With no certificate and no KeyValue, signingCert is null and this
                        // throws. A key that is not RSACryptoServiceProvider throws on the cast.
                        // Either way the catch marks the signature unverified.
                        RSACryptoServiceProvider rsaKeyProvider = (RSACryptoServiceProvider)signingCert.PublicKey.Key;
                        verified = XmlUtils.Validate(signatureElement, xadesSignature, rsaKeyProvider.ExportParameters(false), i);
                    }



                    if (verified)
                    {
                        // Any verified signature starts as the DSIG form; without a certificate no
                        // XAdES or revocation checks are possible, so its result is recorded and
                        // the loop moves on.
                        form = ("" + FormAttribute.Load(XmlForm.DSIG).name);
                        if (signingCert == null)
                        {
                            results.Add(new VerifyResult(id, form, signingCert, digestAlgo, signTime, verified));
                            continue;
                        }
                    }

                    if (xadesSignature.XadesObject != null)
                    {
                        XadesObject v1Object = xadesSignature.XadesObject;

                        //Find reference
                        if (v1Object.QualifyingProperties.SignedProperties == null)
                        {
                            throw new Exception("SignedProperties is null");
                        }

                        var verifyId = v1Object.QualifyingProperties.SignedProperties.GetId();
                        if (verifyId == null)
                        {
                            throw new Exception("BES id not found");
                        }

                        // The SignedProperties Id must appear among the SignedInfo reference URIs
                        // once '#' is removed. For example, Id "x-signedprops" matches
                        // "#x-signedprops"; without a match the properties are not covered by the
                        // signature.
                        bool verify = false;
                        foreach (var reference in xadesSignature.SignedInfo.Reference)
                        {
                            if (reference.URI != null && verifyId.Equals(reference.URI.Replace("#", "")))
                            {
                                verify = true;
                            }
                        }
                        if (!verify)
                        {
                            throw new Exception("BES target not found");
                        }
                        signTime = v1Object.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningTime;
                        // form holds the string form of the loaded FormAttribute here and at the T
                        // and X-L steps, while the DSIG case above uses its name; the revocation
                        // test below compares against the same string form.
                        form = "" + FormAttribute.Load(XmlForm.BES);

                        if (v1Object.QualifyingProperties.UnsignedProperties != null)
                        {
                            // The timestamp's recorded canonicalization picks the transform used
                            // for both the T and X-L checks. UnsignedProperties without a
                            // SignatureTimeStamp throws here and is caught.
                            string timeStampCanonicalizationMethod = v1Object.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SignatureTimeStamp.CanonicalizationMethod.Algorithm;
                            string tsToken = v1Object.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SignatureTimeStamp.EncapsulatedTimeStamp;
                            Transform transform = XmlUtils.GetTransform(timeStampCanonicalizationMethod);
                            // The time comes from the validated token, so signTime is replaced by
                            // the TSA time in UTC.
                            DateTime timeT = VerifyT(signatureElement, transform, tsToken);

                            signTime = timeT.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
                            form = "" + FormAttribute.Load(XmlForm.T);
                            // A T-level signature has no SigAndRefsTimeStamp: the X-L checks are for those that do.
                            if (v1Object.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp != null)
                            {
                            string tsTokenXL = v1Object.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp.EncapsulatedTimeStamp;
                            DateTime timeXL = VerifyXL(signatureElement, transform, tsTokenXL);
                            List<byte[]> lstCert = new List<byte[]>();
                            foreach (string cert in v1Object.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CertificateValues.EncapsulatedX509Certificate)
                            {
                                lstCert.Add(Utils.ParseBase64String(cert));
                            }

                            List<byte[]> lstCrl = new List<byte[]>();
                            foreach (string crl in v1Object.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.RevocationValues.CRLValues.EncapsulatedCRLValue)
                            {
                                lstCrl.Add(Utils.ParseBase64String(crl));
                            }

                            // X-L is granted only if the certificate was not revoked at the second
                            // timestamp's time according to the embedded certificates and CRLs;
                            // otherwise the form stays T.
                            if (Utils.CheckCertificateRevocation(signingCert.RawData, timeXL, lstCert, lstCrl))
                            {
                                signTime = timeXL.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
                                form = "" + FormAttribute.Load(XmlForm.X_L);
                            }
                            }

                        }

                    }



                    // signingCert is non-null here, since a verified signature without a
                    // certificate already left through the continue. The result of the revocation
                    // check decides verified, overriding the earlier success.
                    if (verified && revocation && !form.Equals(("" + FormAttribute.Load(XmlForm.X_L))))
                    {
                        verified = false;
                        List<byte[]> lst = Utils.CheckCertificateRevocation(signingCert.RawData);
                        if (lst.Count != 0)
                        {
                            verified = true;
                        }
                    }

                }
                catch (Exception)
                {
                    // A check that fails after the signature value verified leaves the signature invalid.
                    verified = false;
                }


                results.Add(new VerifyResult(id, form, signingCert, digestAlgo, signTime, verified));
            }
            return results;
        }

        /// <summary>
        /// Returns the time in the signature timestamp token after checking that it covers the
        /// canonical SignatureValue. The transform must match the one used when the token was
        /// requested.
        /// </summary>
        public static DateTime VerifyT(XmlElement sigElement, Transform transform, String base64Token)
        {
            byte[] signatureValue = SignedXmlImp.GetCanonicalizedOctetStream(
                sigElement.GetElementsByTagName("SignatureValue", "http://www.w3.org/2000/09/xmldsig#").Item(0) as XmlElement, transform);

            // Both the token and the data must match; a mismatch is reported by
            // TSA.ValidateTimeToken, not here.
            return TSA.ValidateTimeToken(Convert.FromBase64String(base64Token), signatureValue);
        }

        /// <summary>
        /// Returns the time in the SigAndRefs timestamp token after checking it against the
        /// canonical SignatureValue, SignatureTimeStamp, CompleteCertificateRefs and
        /// CompleteRevocationRefs, joined in that order as UTF-8 text. The XAdES elements are found
        /// by name in the DefautElement.xades namespace, taking the first of each.
        /// </summary>
        public static DateTime VerifyXL(XmlElement sigElement, Transform transform, String base64Token)
        {
            byte[] signatureValue = SignedXmlImp.GetCanonicalizedOctetStream(
                sigElement.GetElementsByTagName("SignatureValue", "http://www.w3.org/2000/09/xmldsig#").Item(0) as XmlElement, transform);

            //get UnsignedProperties
            XmlElement unsignedProperties = sigElement.GetElementsByTagName("UnsignedProperties", DefautElement.xades).Item(0) as XmlElement;

            //get SignatureTimeStamp
            byte[] timeStamp = SignedXmlImp
                .GetCanonicalizedOctetStream(unsignedProperties.GetElementsByTagName("SignatureTimeStamp", DefautElement.xades).Item(0) as XmlElement, transform);

            //CompleteCertificateRefs
            byte[] completeCertificateRef = SignedXmlImp
                .GetCanonicalizedOctetStream(unsignedProperties.GetElementsByTagName("CompleteCertificateRefs", DefautElement.xades).Item(0) as XmlElement, transform);

            //CompleteRevocationRefs
            byte[] completeRevocationRef = SignedXmlImp
                .GetCanonicalizedOctetStream(unsignedProperties.GetElementsByTagName("CompleteRevocationRefs", DefautElement.xades).Item(0) as XmlElement, transform);

            //concat(canonical(SigValue), canonical(SigTimeStamp), canonical(CertRef), canonical(RevRef)) 
            string cat = Encoding.UTF8.GetString(signatureValue)
                + Encoding.UTF8.GetString(timeStamp)
                + Encoding.UTF8.GetString(completeCertificateRef)
                + Encoding.UTF8.GetString(completeRevocationRef);
            // The joined text is encoded back to bytes so the token is checked against one
            // continuous block.
            byte[] sigAndRef = Encoding.UTF8.GetBytes(cat);
            return TSA.ValidateTimeToken(Convert.FromBase64String(base64Token), sigAndRef);
        }

        /// <summary>
        /// Returns a new GUID as 32 lowercase hex digits without hyphens, or an empty string if
        /// generation throws.
        /// </summary>
        private string createGuid()
        {
            string randomGuid = "";
            try
            {
                randomGuid = Guid.NewGuid().ToString("N").ToLower();
            }
            catch
            {

            }
            return randomGuid;
        }
    }
}
