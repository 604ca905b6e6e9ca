// Replacement for WindowsBase's System.IO.Packaging.PackageDigitalSignature (throws
// NotImplementedException on Mono): one signature part of a package, checked with SignedXml and
// against the digests of the signed parts and relationships in its manifest.
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace System.IO.Packaging
{
    public class PackageDigitalSignature
    {
        public PackagePart SignaturePart { get; }
        /// <summary>
        /// Here a SignedXml loaded from the signature part, read-only, unlike WindowsBase, where
        /// this property is an xmldsig Signature that can also be set.
        /// </summary>
        public SignedXml Signature { get; }

        internal PackageDigitalSignature(PackagePart signaturePart)
        {
            SignaturePart = signaturePart;
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            using (Stream stream = signaturePart.GetStream(FileMode.Open, FileAccess.Read))
                doc.Load(stream);
            Signature = new SignedXml(doc);
            Signature.LoadXml(doc.DocumentElement);
        }

        public VerifyResult Verify()
        {
            X509Certificate2 signer = null;
            // Only a certificate in the signature's KeyInfo is used, whereas WindowsBase also
            // finds one kept in a separate certificate part.
            foreach (KeyInfoClause clause in Signature.KeyInfo)
                if (signer == null && clause is KeyInfoX509Data data && data.Certificates != null && data.Certificates.Count > 0)
                    signer = (X509Certificate2)data.Certificates[0];
            if (signer == null)
                return VerifyResult.CertificateRequired;
            if (!Signature.CheckSignature(signer, true))
                return VerifyResult.InvalidSignature;
            XmlNodeList references = Signature.GetXml().SelectNodes(
                "ds:Object[@Id='idPackageObject']/ds:Manifest/ds:Reference", PackageDigitalSignatureManager._namespaces);
            if (references.Count == 0)
                return VerifyResult.InvalidSignature;
            foreach (XmlElement reference in references)
            {
                byte[] digest = PackageDigitalSignatureManager._digest(SignaturePart.Package, reference);
                if (digest == null)
                    return VerifyResult.ReferenceNotFound;
                if (Convert.ToBase64String(digest) != reference["DigestValue", SignedXml.XmlDsigNamespaceUrl].InnerText)
                    return VerifyResult.InvalidSignature;
            }
            return VerifyResult.Success;
        }
    }
}
