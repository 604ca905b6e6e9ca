/*
 * Produces enveloped XML-DSig and XAdES signatures in two phases, then checks them afterwards.
 * GenerateHash parses each input document and builds a signature skeleton inside the chosen
 * element. It digests the canonicalized SignedInfo into hashList, keeps the modified document in
 * tempDataList and records the id attribute name used; all documents of one call share one
 * generated xadesId. AppendSignautre must run afterwards with one signature value per stored
 * document, in the same order: it finds each skeleton by xadesId, writes the value and, depending
 * on tsa and revocation, adds a signature timestamp and then certificate and CRL material with a
 * second timestamp. The static Verify walks every ds:Signature in a document, checks it with the
 * embedded certificate or RSA key value and assigns a level from the evidence it finds; VerifyT
 * and VerifyXL rebuild the timestamped byte sequences that EnrichT and EnrichXL produced.
 */
using Newtonsoft.Json;
using Org.BouncyCastle.X509;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using lib.privatra.xades;
using lib.privatra.dsig;
using lib.privatra.xml.lib.privatra.exsig;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;
using Transform = System.Security.Cryptography.Xml.Transform;

namespace lib.privatra.exsig.xml
{

    /// <summary>
    /// Settings given through the public setters before GenerateHash decide where and how the
    /// signature is placed, and the state GenerateHash fills in is consumed later by
    /// AppendSignautre.
    /// </summary>
    public class XmlProfile : Profile
    {
        /// <summary>
        /// Attribute name ("Id" or "id") that identifies the signature in each prepared document,
        /// one entry per document in the order GenerateHash processed them; AppendSignautre reads
        /// it back by the same index.
        /// </summary>
        [JsonProperty]
        protected List<string> idType = new List<string>();

        /// <summary>
        /// Fixed at construction from the form and written into SignedInfo and into each TimeStamp
        /// element this class creates.
        /// </summary>
        [JsonProperty]
        private readonly String CANONICALIZATION_METHOD;
        /// <summary>
        /// Only consulted by GenerateHash, which rejects a TSA-enabled profile when this is set.
        /// </summary>
        protected bool disableSigningTime = false;
        /// <summary>
        /// Slash-separated element path; when set, redirect moves each new signature under that
        /// path, creating missing elements, instead of next to the signed element.
        /// </summary>
        protected string direct = null;
        /// <summary>
        /// Value of an Id or id attribute naming the element to sign; null signs the document root.
        /// </summary>
        protected string elementId;
        /// <summary>
        /// Identifier shared by the signatures of one GenerateHash call, built from signatureId (or
        /// the lowercased profile name) plus a fresh GUID; AppendSignautre locates each signature
        /// element by this value.
        /// </summary>
        [JsonProperty]
        protected string xadesId;
        /// <summary>
        /// When true, both signing paths also put a KeyValue built from the first certificate into
        /// KeyInfo, which Verify falls back on when no certificate can be read.
        /// </summary>
        protected bool addPublicKey = false;

        /// <summary>
        /// The index is the document's position in tempDataList.
        /// </summary>
        protected string GetIdType(int index)
        {
            return idType[index];
        }

        public void DisableSignedProperties()
        {
            this.disableSigningTime = true;
        }

        public void SetSigningElementId(string elementId)
        {
            this.elementId = elementId;
        }

        /// <summary>
        /// signatureId becomes the prefix of xadesId at the next GenerateHash call.
        /// </summary>
        public void SetSignatureId(string signatureId)
        {
            this.signatureId = signatureId;
        }

        public void RedirectSignature(string direct)
        {
            this.direct = direct;
        }

        public void AddPublicKey(bool addPublicKey)
        {
            this.addPublicKey = addPublicKey;
        }

        /**
         * <p>
         * constructor
         * </p>
         *
         * @param algorithmproperty
         */
        public XmlProfile(XmlForm form, Algorithm algorithm)
                : base(algorithm)
        {
            // XmlForm.DSIG yields the exclusive c14n URI and any other form the inclusive one;
            // GenerateHash and AppendSignautre pick their Transform by branching on name, so the
            // two choices have to agree.
            CANONICALIZATION_METHOD = (form == XmlForm.DSIG) ? "http://www.w3.org/2001/10/xml-exc-c14n#" : "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
            // name, tsa and revocation come from the form's attributes; tsa enables the T step in
            // AppendSignautre, and revocation additionally enables the XL step.
            FormAttribute attribute = FormAttribute.Load(form);
            this.name = attribute.name;
            this.tsa = attribute.tsa;
            this.revocation = attribute.revocation;
        }

        /// <summary>
        /// Adds a signature timestamp: the canonicalized SignatureValue (the second child of the
        /// signature element, after SignedInfo) is sent to the TSA, and the token is stored as
        /// SignatureTimeStamp in a fresh UnsignedProperties. Returns the rebuilt element, because
        /// the replacement detaches the one passed in.
        /// </summary>
        private XmlElement EnrichT(XmlElement sigElement, Transform transform)
        {
            byte[] octets = SignedXmlImp.GetCanonicalizedOctetStream(sigElement.FirstChild.NextSibling as XmlElement, transform);
            // The element is round-tripped through the object model so the unsigned part can be
            // added and the XML regenerated.
            XadesSignature signature = Serializer.Deserialize<XadesSignature>(sigElement.OuterXml);
            // Any existing unsigned properties are replaced, so running this twice keeps only the
            // latest timestamp.
            signature.XadesObject.QualifyingProperties.UnsignedProperties = new UnsignedProperties();
            TimeStamp timestamp = new TimeStamp();
            timestamp.CanonicalizationMethod.Algorithm = CANONICALIZATION_METHOD;
            timestamp.EncapsulatedTimeStamp = TSA.GetTimeToken(octets, this.algorithmAttr, this.tsaData);
            signature.XadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SignatureTimeStamp = timestamp;
            XmlElement newElement = signature.GetXml(sigElement);
            if (sigElement.ParentNode != null)
            {
                sigElement.ParentNode.ReplaceChild(newElement, sigElement);
            }
            else
            {
                sigElement.OwnerDocument.ReplaceChild(newElement, sigElement);
            }
            return newElement;

        }

        /// <summary>
        /// Adds XL material to a signature that already carries the UnsignedProperties created by
        /// EnrichT: references and encoded values for each certificate in this.certificates and for
        /// each CRL obtained from them. It then adds a SigAndRefsTimeStamp over the concatenated
        /// canonical bytes of SignatureValue, SignatureTimeStamp, CompleteCertificateRefs and
        /// CompleteRevocationRefs.
        /// </summary>
        private XmlElement EnrichXL(XmlElement sigElement, Transform transform)
        {
            XadesSignature signature = Serializer.Deserialize<XadesSignature>(sigElement.OuterXml);

            CertificateValues certificateValues = new CertificateValues();
            CompleteCertificateRefs completeCertificateRefs = new CompleteCertificateRefs();
            completeCertificateRefs.CertRefs = new CertRefs();
            List<X509Certificate> certs = new List<X509Certificate>();

            // Certificate references and values keep the order of this.certificates, so the first
            // certificate stays first in both lists.
            foreach (byte[] c in this.certificates)
            {
                X509Certificate cert = new X509CertificateParser().ReadCertificate(c);
                certs.Add(cert);
                completeCertificateRefs.CertRefs.Cert.Add(new X509(cert, this.algorithmAttr));
                certificateValues.EncapsulatedX509Certificate.Add(Convert.ToBase64String(c));
            }

            // CRLs are derived from the parsed certificates; an empty list leaves CRLRefs and
            // CRLValues without entries.
            List<Org.BouncyCastle.X509.X509Crl> crls = Utils.GetCrlFormCerts(certs);
            CompleteRevocationRefs completeRevocationRefs = new CompleteRevocationRefs();
            RevocationValues revocationValues = new RevocationValues();
            completeRevocationRefs.CRLRefs = new CRLRefs();
            foreach (Org.BouncyCastle.X509.X509Crl crl in crls)
            {
                completeRevocationRefs.CRLRefs.CRLRef.Add(new X509(crl, this.algorithmAttr, this.timeFormat));
                revocationValues.CRLValues.EncapsulatedCRLValue.Add(Convert.ToBase64String(crl.GetEncoded()));
            }

            signature.XadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteCertificateRefs = completeCertificateRefs;
            signature.XadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteRevocationRefs = completeRevocationRefs;
            signature.XadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CertificateValues = certificateValues;
            signature.XadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.RevocationValues = revocationValues;

            // The element is rendered and put into the tree first, because the timestamp input is
            // canonicalized from the live elements rather than from the object model.
            XmlElement partialElement = signature.GetXml(sigElement);
            if (sigElement.ParentNode != null)
            {
                sigElement.ParentNode.ReplaceChild(partialElement, sigElement);
            }
            else
            {
                sigElement.OwnerDocument.ReplaceChild(partialElement, sigElement);
            }
            byte[] signatureValue = SignedXmlImp.GetCanonicalizedOctetStream(partialElement.FirstChild.NextSibling as XmlElement, transform);
            // Walks last, first, last, first and first child to reach the element used as
            // SignatureTimeStamp, then takes its next two siblings as the certificate and
            // revocation references; this depends on the child order that GetXml emits.
            XmlNode signatureTimeStampNode = partialElement.LastChild.FirstChild.LastChild.FirstChild.FirstChild;
            
            byte[] signatureTimeStampTagBytes = SignedXmlImp.GetCanonicalizedOctetStream(signatureTimeStampNode as XmlElement, transform);
            byte[] completeCertRefTagBytes = SignedXmlImp.GetCanonicalizedOctetStream(signatureTimeStampNode.NextSibling as XmlElement, transform);
            byte[] completeRevocationRefTagBytes = SignedXmlImp.GetCanonicalizedOctetStream(signatureTimeStampNode.NextSibling.NextSibling as XmlElement, transform);

            // The four canonical byte blocks are joined in this fixed order through UTF-8 strings;
            // VerifyXL rebuilds the same sequence, so the order and the transform must stay in
            // step with it.
            string timeStampStr = Encoding.UTF8.GetString(signatureValue)
                   + Encoding.UTF8.GetString(signatureTimeStampTagBytes)
                   + Encoding.UTF8.GetString(completeCertRefTagBytes)
                   + Encoding.UTF8.GetString(completeRevocationRefTagBytes);
            byte[] octets = Encoding.UTF8.GetBytes(timeStampStr);

            // Deserialized again from the updated element so the object model holds everything
            // just written before SigAndRefsTimeStamp is added.
            signature = Serializer.Deserialize<XadesSignature>(partialElement.OuterXml);
            TimeStamp sigAndRefsTimeStamp = new TimeStamp();
            sigAndRefsTimeStamp.CanonicalizationMethod.Algorithm = CANONICALIZATION_METHOD;
            sigAndRefsTimeStamp.EncapsulatedTimeStamp = TSA.GetTimeToken(octets, this.algorithmAttr, this.tsaData);
            signature.XadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp = sigAndRefsTimeStamp;

            XmlElement elementResult = signature.GetXml(partialElement);
            if (partialElement.ParentNode != null)
            {
                partialElement.ParentNode.ReplaceChild(elementResult, partialElement);
            }
            else
            {
                partialElement.OwnerDocument.ReplaceChild(elementResult, partialElement);
            }
            return elementResult;

        }

        /// <summary>
        /// Second signing phase: signatureList[i] must hold the value for the hash at index i of
        /// hashList, and one entry is read per stored document, so a shorter list throws. The
        /// output keeps the order of tempDataList.
        /// </summary>
        public override List<byte[]> AppendSignautre(List<string> signatureList)
        {
            Transform transform;
            // Picks the transform used to canonicalize timestamp inputs, matching the one
            // GenerateHash used for SignedInfo.
            if (this.name.Equals("DSIG"))
            {
                transform = new XmlDsigExcC14NTransform();
            }
            else
            {
                transform = new XmlDsigC14NTransform();
            }

            List<byte[]> result = new List<byte[]>();
            for (int i = 0; i < this.tempDataList.Count(); i++)
            {           
                XmlDocument doc = new XmlDocument();
                // A null XmlResolver stops the parser from fetching external resources referenced
                // by the stored document.
                doc.XmlResolver = null;
                doc.LoadXml(Encoding.UTF8.GetString(this.tempDataList[i]));

                XmlElement sigElement = (XmlElement)doc.SelectSingleNode("//*[@" + GetIdType(i) + "='" + xadesId + "']");
                // The second child of the signature element is SignatureValue, so its text becomes
                // the value supplied by the caller.
                sigElement.FirstChild.NextSibling.InnerText = signatureList[i];
                // tsa adds the T timestamp; XL is added only on top of T and only when revocation
                // is also set.
                if (this.tsa)
                {
                    XmlElement sigElementT = EnrichT(sigElement, transform);
                    if (this.revocation)
                    {
                        EnrichXL(sigElementT, transform);
                    }
                }
                // The whole document is returned for each input, not only the signature.
                result.Add(Encoding.UTF8.GetBytes(doc.OuterXml));
            }
            return result;
        }

        /// <summary>
        /// First signing phase: for each input document it picks the element to sign, builds the
        /// signature skeleton and appends one entry each to idType, hashList and tempDataList,
        /// which AppendSignautre later pairs by index.
        /// </summary>
        public override void GenerateHash(List<byte[]> dataToBeSign)
        {
            if (this.tsa)
            {
                // A timestamped profile needs SigningTime and TSA connection data, so both are
                // checked before any document is touched.
                if (disableSigningTime) throw new Exception(this.description + " not support disable SigningTime");
                if (this.tsaData == null) throw new Exception("TSA data can't be null");
            }
            // One xadesId is drawn per call and shared by every document in dataToBeSign; for
            // example, signatureId "inv" gives "inv-" followed by a new GUID.
            if (signatureId == null) xadesId = name.ToLower() + "-" + Guid.NewGuid().ToString();
            else xadesId = signatureId + "-" + Guid.NewGuid().ToString();

            foreach (byte[] d in dataToBeSign)
            {
                MemoryStream stream = new MemoryStream(d);
                XmlDocument doccumentDom = new XmlDocument();
                doccumentDom.XmlResolver = null;
                doccumentDom.Load(stream);

                XmlElement signingNode;
                string uri;

                // Looks the element up by an "Id" attribute first and then by "id"; the first
                // match in document order is signed, and its attribute name is recorded for the
                // later lookup.
                if (this.elementId != null)
                {
                    XmlNodeList nodeList = doccumentDom.SelectNodes(@"//*[@Id='" + this.elementId + "']");
                    DefautElement.idType = "Id";
                    if (nodeList.Count == 0)
                    {
                        nodeList = doccumentDom.SelectNodes(@"//*[@id='" + this.elementId + "']");
                        DefautElement.idType = "id";
                    }
                    if (nodeList.Count == 0)
                        throw new Exception("Can't found id: " + this.elementId);
                    signingNode = (XmlElement)nodeList.Item(0);
                    // For example, elementId "part1" gives the reference URI "#part1".
                    uri = "#" + signingNode.GetAttribute(DefautElement.idType);
                }
                else
                {
                    // Without elementId the root is signed, referenced by its own Id or id
                    // attribute when it has one.
                    signingNode = doccumentDom.DocumentElement;

                    if (signingNode.HasAttribute("Id"))
                    {
                        DefautElement.idType = "Id";
                        uri = "#" + signingNode.GetAttribute(DefautElement.idType);
                    }
                    else if (signingNode.HasAttribute("id"))
                    {
                        DefautElement.idType = "id";
                        uri = "#" + signingNode.GetAttribute(DefautElement.idType);
                    }
                    else
                    {
                        if (doccumentDom.ParentNode != null)
                            throw new Exception("Element without Id must be the document root");
                        // An empty URI references the whole document, and "Id" is recorded as the
                        // attribute name for the signature.
                        uri = "";
                        DefautElement.idType = "Id";
                    }
                }
                this.idType.Add(DefautElement.idType);

                // The full chain from this.certificates goes into KeyInfo, and index 0 is treated
                // as the signing certificate, so an empty list fails at the index-0 access below.
                var certParser = new X509CertificateParser();
                var chain = new List<X509Certificate>();
                foreach (byte[] cert in this.certificates)
                {
                    chain.Add(certParser.ReadCertificate(cert));
                }
                var signingCertificate = new X509Certificate2(this.certificates[0]);

                // DSIG profiles sign with exclusive c14n and a plain signature; all other profiles
                // build a XAdES signature with inclusive c14n.
                if (this.name.Equals("DSIG"))
                {
                    Transform transform = new XmlDsigExcC14NTransform();
                    this.SignDsigForm(uri, chain, signingNode, transform);
                }
                else
                {
                    Transform transform = new XmlDsigC14NTransform();
                    this.SignXadesForm(uri, chain, signingNode, transform);
                }
                stream.Close();
            }
        }

        /// <summary>
        /// Builds a plain enveloped XML-DSig signature inside signingNode, hashes its canonicalized
        /// SignedInfo, then moves it as redirect decides and stores the hash and the whole document
        /// for AppendSignautre.
        /// </summary>
        private void SignDsigForm(string refUri, List<X509Certificate> signingCerts, XmlElement signingNode,
            Transform transform)
        {

            XadesSignature signature = new XadesSignature();
            signature.KeyInfo.X509Datas.Add(new X509Data(signingCerts));

            // add publickey info
            if (addPublicKey)
            {
                signature.KeyInfo.KeyValue = new KeyValue(signingCerts[0]);
            }

            signature.SignedInfo.CanonicalizationMethod.Algorithm = CANONICALIZATION_METHOD;
            signature.SignedInfo.SignatureMethod.Algorithm = this.algorithmAttr.xmlSignatureMethod;
            // SignatureValue gets the id xadesId + "-sigvalue" and stays empty until
            // AppendSignautre fills it.
            signature.SignatureValue.SetId(this.xadesId + "-sigvalue");

            // The enveloped-signature transform makes the reference digest leave out the signature
            // element itself, which sits inside the signed content.
            XmlDsigEnvelopedSignatureTransform envelopedSignatureTransform = new XmlDsigEnvelopedSignatureTransform(true);
            signature.SignedInfo.Reference.Add(XmlUtils.GetReference(refUri, this.algorithmAttr.xmlDigestMethod,
                            signingNode.OwnerDocument, envelopedSignatureTransform));

            // reset Id
            signature.SetId(this.xadesId);

            // HashAlgorithm.Create returns null for an unrecognized name, which would surface as a
            // NullReferenceException at ComputeHash.
            HashAlgorithm digestEngine = HashAlgorithm.Create(this.algorithmAttr.value);
            XmlElement partialElement = signature.GetXml(signingNode);
            signingNode.AppendChild(partialElement);

            // SignedInfo is the first child of the rendered signature; it is canonicalized before
            // redirect moves the element.
            byte[] signedInfoCanonicalizedBytes = SignedXmlImp
                    .GetCanonicalizedOctetStream(partialElement.FirstChild as XmlElement, transform);

            redirect(partialElement);

            byte[] hash = digestEngine.ComputeHash(signedInfoCanonicalizedBytes);

            this.hashList.Add(Convert.ToBase64String(hash));
            // The stored document keeps the empty SignatureValue; AppendSignautre later reloads it
            // from tempDataList.
            this.tempDataList.Add(Encoding.UTF8.GetBytes(signingNode.OwnerDocument.OuterXml));

        }
        /// <summary>
        /// Builds a XAdES-BES signature: the same skeleton as SignDsigForm, plus a
        /// QualifyingProperties object with signing time and signing certificate, and a second
        /// SignedInfo reference covering SignedProperties.
        /// </summary>
        private void SignXadesForm(string refUri, List<X509Certificate> signingCerts, XmlElement signingNode,
            Transform transform)
        {
            XadesSignature signature = new XadesSignature();
            signature.KeyInfo.X509Datas.Add(new X509Data(signingCerts));

            // add publickey info
            if (addPublicKey)
            {
                signature.KeyInfo.KeyValue = new KeyValue(signingCerts[0]);
            }

            signature.SignedInfo.CanonicalizationMethod.Algorithm = CANONICALIZATION_METHOD;
            signature.SignedInfo.SignatureMethod.Algorithm = this.algorithmAttr.xmlSignatureMethod;
            signature.SignatureValue.SetId(this.xadesId + "-sigvalue");

            XmlDsigEnvelopedSignatureTransform envelopedSignatureTransform = new XmlDsigEnvelopedSignatureTransform(true);
            signature.SignedInfo.Reference.Add(XmlUtils.GetReference(refUri, this.algorithmAttr.xmlDigestMethod,
                            signingNode.OwnerDocument, envelopedSignatureTransform));

            // reset Id
            signature.SetId(this.xadesId);

            HashAlgorithm digestEngine = HashAlgorithm.Create(this.algorithmAttr.value);

            XadesObject xadesObject = new XadesObject();
            // Target ties the qualifying properties to the signature by its id; SignedProperties
            // gets the id xadesId + "-signedprops", which the second reference points to.
            xadesObject.QualifyingProperties.Target = "#" + xadesId;
            xadesObject.QualifyingProperties.SignedProperties.SetId(xadesId + "-signedprops");

            // timeMillis is passed to DateTime as a tick count, treated as local time and
            // converted to UTC before it is formatted with timeFormat.
            DateTime dt = TimeZone.CurrentTimeZone.ToUniversalTime(new DateTime(this.timeMillis));
            xadesObject.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningTime
                = dt.ToString(timeFormat);

            SigningCertificate signingCertificate = new SigningCertificate();
            // SigningCertificate describes only the first certificate, with digest settings from
            // algorithmAttr.
            signingCertificate.Cert.Add(new X509(new X509CertificateParser().ReadCertificate(this.certificates[0]), this.algorithmAttr));
            xadesObject.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate = signingCertificate;
            signature.XadesObject = xadesObject;

            // First rendering: puts SignedProperties into the document so that the
            // "#...-signedprops" fragment exists in the owner document handed to GetReference
            // below.
            XmlElement partialElement = signature.GetXml(signingNode);
            signingNode.AppendChild(partialElement);

            signature.SignedInfo.Reference.Add(XmlUtils.GetReference("#" + xadesId + "-signedprops",
                    "http://uri.etsi.org/01903#SignedProperties", this.algorithmAttr.xmlDigestMethod, signingNode.OwnerDocument,
                    new XmlDsigC14NTransform()));

            // The second rendering includes both references and takes the first rendering's place.
            XmlElement elementRoot = signature.GetXml(signingNode);
            signingNode.ReplaceChild(elementRoot, partialElement);

            // The digest is taken from this final SignedInfo, so a reference added after this
            // point would not be covered.
            byte[] signedInfoCanonicalizedBytes = SignedXmlImp
                    .GetCanonicalizedOctetStream(elementRoot.FirstChild as XmlElement, transform);

            redirect(elementRoot);

            byte[] hash = digestEngine.ComputeHash(signedInfoCanonicalizedBytes);

            this.hashList.Add(Convert.ToBase64String(hash));
            this.tempDataList.Add(Encoding.UTF8.GetBytes(signingNode.OwnerDocument.OuterXml));
        }

        /// <summary>
        /// Moves a freshly built signature out of the signed element. With direct set, the
        /// signature goes under the found or created path. Otherwise, when the signed element is
        /// not the root, it becomes the last child of the signed element's parent: signing
        /// &lt;b&gt; in &lt;a&gt;&lt;b Id="x"/&gt;&lt;/a&gt; ends with the signature after
        /// &lt;b&gt; inside &lt;a&gt;. A signature on the root stays enveloped.
        /// </summary>
        private void redirect(XmlElement signature)
        {
            if (this.direct != null)
            {
                XmlNode XmlSecurityNode = MakeXPath(signature.OwnerDocument, this.direct);
                XmlSecurityNode.AppendChild(signature);
            }
            else
            {
                //  if parent's parent is not document
                if (!(signature.ParentNode.ParentNode.NodeType == XmlNodeType.Document))
                {
                    signature.ParentNode.ParentNode.AppendChild(signature);
                }
            }
        }

        /// <summary>
        /// Resolves a slash-separated path starting at the document element.
        /// </summary>
        private static XmlNode MakeXPath(XmlDocument doc, string xpath)
        {
            return MakeXPath(doc, doc.DocumentElement, xpath);
        }

        /// <summary>
        /// Handles one segment per call: the first segment is selected under parent and created
        /// without a namespace if it is missing, then the rest of the path recurses, and an empty
        /// remainder returns the current element. For example, "/Header/Security" under a root
        /// without Header appends &lt;Header&gt;, then &lt;Security&gt; inside it.
        /// </summary>
        private static XmlNode MakeXPath(XmlDocument doc, XmlElement parent, string xpath)
        {
            // Select
            string[] path = xpath.Trim('/').Split('/');
            var name = path.First();
            if (string.IsNullOrEmpty(name))
                return parent;
            // Each segment serves both as an XPath expression here and as the element name when
            // one is created, so it has to work as both.
            XmlNode result = parent.SelectSingleNode(name);

            // Make it, if it doesn't exist
            if (result == null)
            {
                if (parent.NodeType == XmlNodeType.Document)
                {
                    var ns = doc.DocumentElement.NamespaceURI;
                    result = doc.DocumentElement.AppendChild(doc.CreateElement(name, ns));
                    ((XmlElement)result).RemoveAllAttributes();
                }
                else
                    result = parent.AppendChild(doc.CreateElement(name));
            }

            // Walk down the xpath
            var next = string.Join("/", path.Skip(1).ToArray());
            return MakeXPath(doc, (XmlElement)result, next);
        }

        /// <summary>
        /// Checks every ds:Signature in the document on its own and returns one VerifyResult per
        /// signature, in document order. Any exception inside the try block gives valid false,
        /// together with whatever id, level and time were gathered up to then; exceptions from a
        /// null src, LoadXml or deserialization reach the caller.
        /// </summary>
        public static List<VerifyResult> Verify(byte[] src, Boolean revocation)
        {
            List<VerifyResult> result = new List<VerifyResult>();
            if (src == null)
                throw new ArgumentException("document");
            // Whitespace is preserved so that canonicalization sees the document exactly as it was
            // signed.
            var xmlDoc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            xmlDoc.LoadXml(Encoding.UTF8.GetString(src));
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            for (int i = 0; i < nodeList.Count; i++)
            {
                string id = null;
                string level = null;
                bool valid = false;
                string signingTime = null;
                string hashMethod = null;
                X509Certificate2 signingCertificate = null;

                XmlElement sigElement = nodeList.Item(i) as XmlElement;
                XadesSignature signature = Serializer.Deserialize<XadesSignature>(sigElement.OuterXml);

                // DefautElement.idType is set from the signature element's own attribute before
                // the object model is queried for ids.
                DefautElement.idType = sigElement.HasAttribute("id") ? "id" : "Id";

                try
                {
                    id = signature.GetId();
                    hashMethod = signature.SignedInfo.SignatureMethod.Algorithm;

                    try
                    {
                        // A missing or unreadable certificate is ignored here, so that the RSA
                        // KeyValue can be tried instead.
                        X509Data _dsigX509Data = signature.KeyInfo.X509Datas[0];
                        signingCertificate = new X509Certificate2(Convert.FromBase64String(_dsigX509Data.GetCertList()[0]));
                    }
                    catch (Exception) { }

                    // Without a certificate, the public key is assembled from the embedded modulus
                    // and exponent; the new RSA provider only supplies the parameter structure.
                    // With neither a certificate nor a KeyValue, the else branch dereferences null
                    // and the signature ends up invalid.
                    if (signingCertificate == null && signature.KeyInfo.KeyValue != null)
                    {
                        RSACryptoServiceProvider cs = new RSACryptoServiceProvider();
                        RSAParameters rsApara = cs.ExportParameters(false);
                        rsApara.Modulus = Convert.FromBase64String(signature.KeyInfo.KeyValue.RSAKeyValue.Modulus);
                        rsApara.Exponent = Convert.FromBase64String(signature.KeyInfo.KeyValue.RSAKeyValue.Exponent);

                        valid = XmlUtils.Validate(sigElement, signature, rsApara, i);
                    }
                    else
                    {
                        // The cast succeeds only for RSA keys exposed as RSACryptoServiceProvider;
                        // other key types throw, and the signature is reported invalid.
                        RSACryptoServiceProvider key = (RSACryptoServiceProvider)signingCertificate.PublicKey.Key;
                        valid = XmlUtils.Validate(sigElement, signature, key.ExportParameters(false), i);
                    }

                    // A valid signature is first given the DSIG level; one verified only through a
                    // KeyValue is reported right away and skips the XAdES checks.
                    if (valid)
                    {
                        level = FormAttribute.Load(XmlForm.DSIG).name;
                        if (signingCertificate == null)
                        {
                            result.Add(new VerifyResult(id, level, signingCertificate, hashMethod, signingTime, valid));
                            continue;
                        }

                    }
                    //  verify bes

                    if (signature.XadesObject != null)
                    {
                        // BES needs SignedProperties with an id and a SignedInfo reference to it;
                        // for example, the id "s-signedprops" matches the URI "#s-signedprops"
                        // once "#" is removed. A missing piece throws and marks the signature
                        // invalid.
                        XadesObject xadesObject = signature.XadesObject;
                        if (xadesObject.QualifyingProperties.SignedProperties == null)
                        {
                            throw new Exception("SignedProperties is null");
                        }


                        string signedPropertiesId = xadesObject.QualifyingProperties.SignedProperties.GetId();
                        if (signedPropertiesId == null)
                        {
                            throw new Exception("BES id not found");
                        }
                        bool foundBESTarget = false;

                        foreach (lib.privatra.dsig.Reference reference in signature.SignedInfo.Reference)
                        {
                            if (reference.URI != null)
                            {
                                if (signedPropertiesId.Equals(reference.URI.Replace("#", "")))
                                {
                                    foundBESTarget = true;
                                }
                            }
                        }
                        if (!foundBESTarget)
                        {
                            throw new Exception("BES target not found");
                        }

                        // The SigningTime from SignedProperties is reported unless a timestamp
                        // replaces it below.
                        signingTime = xadesObject.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningTime;

                        level = FormAttribute.Load(XmlForm.BES).ToString();

                        //  if have unsigned properties
                        if (xadesObject.QualifyingProperties.UnsignedProperties != null)
                        {
                            // The canonicalization method recorded in SignatureTimeStamp picks the
                            // transform for both timestamp checks.
                            string timeStampMethod
                                = xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SignatureTimeStamp.CanonicalizationMethod.Algorithm;

                            string t = xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SignatureTimeStamp.EncapsulatedTimeStamp;
                            Transform transform = XmlUtils.GetTransform(timeStampMethod);
                            DateTime timestamp = XmlProfile.VerifyT(sigElement, transform, t);

                            // The token time replaces the claimed SigningTime and is formatted in
                            // UTC with a trailing Z.
                            signingTime = timestamp.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
                            level = FormAttribute.Load(XmlForm.T).ToString();

                            // verify xl; a T signature has no SigAndRefsTimeStamp: it stays at T.
                            if (xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp != null)
                            {
                            // XL check: the second token must match the concatenation that
                            // VerifyXL rebuilds, and the embedded certificates and CRLs are then
                            // checked against that token's time.
                            string tt = xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp.EncapsulatedTimeStamp;
                            DateTime timestampX = XmlProfile.VerifyXL(sigElement, transform, tt);
                            List<byte[]> certValues = new List<byte[]>();
                            foreach (string cert in xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CertificateValues.EncapsulatedX509Certificate)
                            {
                                certValues.Add(Convert.FromBase64String(cert));
                            }

                            List<byte[]> crlValues = new List<byte[]>();
                            foreach (string cert in xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.RevocationValues.CRLValues.EncapsulatedCRLValue)
                            {
                                crlValues.Add(Convert.FromBase64String(cert));
                            }

                            // The level rises to X-L, with the XL token time reported, only when
                            // this offline check passes; otherwise it stays at T and valid is
                            // unchanged.
                            if (Utils.CheckCertificateRevocation(signingCertificate.RawData, timestampX, certValues, crlValues))
                            {
                                signingTime = timestampX.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
                                level = FormAttribute.Load(XmlForm.X_L).ToString();
                            }
                            }
                        }
                    }

                    //  revocation
                    if (revocation && !level.Equals(FormAttribute.Load(XmlForm.X_L).ToString()))
                    {
                        //  check revocation online
                        if (Utils.CheckCertificateRevocation(signingCertificate.RawData).Count == 0)
                        {
                            // When revocation is requested and the level is not X-L, an empty
                            // result from the online check marks the signature invalid.
                            valid = false;
                        }
                    }
                }
                catch (Exception)
                {
                    // A failure anywhere above leaves the result invalid, but the signature is
                    // still reported.
                    valid = false;
                }
                result.Add(new VerifyResult(id, level, signingCertificate, hashMethod, signingTime, valid));
            }
            return result;
        }


        /// <summary>
        /// Verify if a timestamp token signature is valid
        /// </summary>
        /// <param name="sigElement"></param>
        /// <returns>DateTime</returns>
        public static DateTime VerifyT(XmlElement sigElement, Transform transform, string base64Token)
        {
            // Takes the first ds:SignatureValue inside the signature by name, the same element
            // EnrichT canonicalized as the second child, so both sides hash identical bytes when
            // they use the same transform.
            XmlElement signatureValueElement = sigElement.GetElementsByTagName("SignatureValue",
                                "http://www.w3.org/2000/09/xmldsig#").Item(0) as XmlElement;

            byte[] signatureValue = SignedXmlImp.GetCanonicalizedOctetStream(signatureValueElement, transform);

            // Returns the time from the token once the token is validated against the canonical
            // bytes.
            return TSA.ValidateTimeToken(Convert.FromBase64String(base64Token), signatureValue);
        }

        /// <summary>
        /// Verify if a timestamp token signature is valid
        /// </summary>
        /// <param name="sigElement"></param>
        /// <returns>DateTime</returns>
        public static DateTime VerifyXL(XmlElement sigElement, Transform transform, string base64Token)
        {
            //  1. canonicalization signature value
            XmlElement signatureValueElement = sigElement.GetElementsByTagName("SignatureValue",
                                    "http://www.w3.org/2000/09/xmldsig#").Item(0) as XmlElement;

            // Rebuilds the XL input exactly as EnrichXL did: canonical SignatureValue,
            // SignatureTimeStamp, CompleteCertificateRefs and CompleteRevocationRefs, joined in
            // that order through UTF-8 strings, with elements found by name in the xades namespace
            // rather than by position.
            byte[] signatureValue = SignedXmlImp.GetCanonicalizedOctetStream(signatureValueElement, transform);
            XmlElement unsignedPropertiesElement
                    = sigElement.GetElementsByTagName("UnsignedProperties", DefautElement.xades).Item(0) as XmlElement;

            // 2. canonicalization signatureTimeStamp
            XmlElement signatureTimeStampElement
                                                        = unsignedPropertiesElement.GetElementsByTagName("SignatureTimeStamp", DefautElement.xades).Item(0) as XmlElement;

            byte[] signatureTimeStamp = SignedXmlImp.GetCanonicalizedOctetStream(signatureTimeStampElement, transform);

            // 3. canonicalization completeCertificateRefs
            XmlElement completeCertificateRefsElement = unsignedPropertiesElement.GetElementsByTagName("CompleteCertificateRefs", DefautElement.xades).Item(0) as XmlElement;

            byte[] completeCertificateRefsValue = SignedXmlImp.GetCanonicalizedOctetStream(completeCertificateRefsElement, transform);

            XmlElement completeRevocationRefsElement = unsignedPropertiesElement.GetElementsByTagName("CompleteRevocationRefs", DefautElement.xades).Item(0) as XmlElement;
            byte[] completeRevocationRefsvalue = SignedXmlImp.GetCanonicalizedOctetStream(completeRevocationRefsElement, transform);

            string s = Encoding.UTF8.GetString(signatureValue) + Encoding.UTF8.GetString(signatureTimeStamp) + Encoding.UTF8.GetString(completeCertificateRefsValue) + Encoding.UTF8.GetString(completeRevocationRefsvalue);

            byte[] sigAndRefs = Encoding.UTF8.GetBytes(s);

            // The token must cover these joined bytes; the returned time is the one Verify uses
            // for the offline revocation check.
            return TSA.ValidateTimeToken(Convert.FromBase64String(base64Token), sigAndRefs);

        }

    }
}
