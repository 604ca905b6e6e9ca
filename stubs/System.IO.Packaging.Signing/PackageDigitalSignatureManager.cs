// Replacement for WindowsBase's System.IO.Packaging.PackageDigitalSignatureManager (throws
// NotImplementedException on Mono), on the System.IO.Packaging 6.0.1 package API and SignedXml:
// OPC package signing. Sign writes an XML signature whose package object holds the manifest (a
// digest per signed part, and per relationships part through the relationship transform) and the
// signing time, stores it in a signature part linked from the origin part, and links the origin
// from the package.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace System.IO.Packaging
{
    public class PackageDigitalSignatureManager
    {
        const string mdssi = "http://schemas.openxmlformats.org/package/2006/digital-signature";
        const string relationshipTransform = "http://schemas.openxmlformats.org/package/2006/RelationshipTransform";
        const string relationshipsNamespace = "http://schemas.openxmlformats.org/package/2006/relationships";
        const string relationshipsContentType = "application/vnd.openxmlformats-package.relationships+xml";
        const string originRelationshipType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin";
        const string signatureRelationshipType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/signature";
        const string originContentType = "application/vnd.openxmlformats-package.digital-signature-origin";
        const string signatureContentType = "application/vnd.openxmlformats-package.digital-signature-xmlsignature+xml";

        static readonly Dictionary<string, string> _signatureMethods = new Dictionary<string, string>
        {
            { SignedXml.XmlDsigSHA1Url, SignedXml.XmlDsigRSASHA1Url },
            { SignedXml.XmlDsigSHA256Url, SignedXml.XmlDsigRSASHA256Url },
        };

        internal static readonly XmlNamespaceManager _namespaces = _newNamespaces();

        readonly Package _package;

        public PackageDigitalSignatureManager(Package package)
        {
            _package = package;
        }

        /// <summary>
        /// Defaults to InSignaturePart and Sign never reads it, always putting the certificate in
        /// the KeyInfo; WindowsBase defaults to InCertificatePart and honours the option.
        /// </summary>
        public CertificateEmbeddingOption CertificateOption { get; set; } = CertificateEmbeddingOption.InSignaturePart;

        /// <summary>
        /// Defaults to SHA-256 here, whereas WindowsBase defaults to SHA-1; Sign only accepts the
        /// two digest URLs keyed in _signatureMethods and throws KeyNotFoundException on the lookup
        /// for any other.
        /// </summary>
        public string HashAlgorithm { get; set; } = SignedXml.XmlDsigSHA256Url;

        public ReadOnlyCollection<PackageDigitalSignature> Signatures
        {
            get
            {
                List<PackageDigitalSignature> signatures = new List<PackageDigitalSignature>();
                PackagePart origin = _origin(false);
                if (origin != null)
                    foreach (PackageRelationship relationship in origin.GetRelationshipsByType(signatureRelationshipType))
                        signatures.Add(new PackageDigitalSignature(_package.GetPart(PackUriHelper.ResolvePartUri(origin.Uri, relationship.TargetUri))));
                return signatures.AsReadOnly();
            }
        }

        /// <summary>
        /// objectReferences is never read here, so no Reference beyond the package object is added
        /// to SignedInfo, unlike WindowsBase, which signs them too; signatureObjects are embedded
        /// but stay unsigned unless something references them.
        /// </summary>
        public PackageDigitalSignature Sign(IEnumerable<Uri> parts, X509Certificate certificate,
            IEnumerable<PackageRelationshipSelector> relationshipSelectors, string signatureId,
            IEnumerable<DataObject> signatureObjects, IEnumerable<Reference> objectReferences)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement content = doc.CreateElement("Object", SignedXml.XmlDsigNamespaceUrl);
            XmlElement manifest = _append(content, "Manifest", SignedXml.XmlDsigNamespaceUrl);
            foreach (Uri partUri in parts)
                _manifestReference(manifest, partUri + "?ContentType=" + _package.GetPart(partUri).ContentType, null);
            foreach (IGrouping<Uri, PackageRelationshipSelector> source in relationshipSelectors.GroupBy(s => s.SourceUri))
            {
                XmlElement transforms = doc.CreateElement("Transforms", SignedXml.XmlDsigNamespaceUrl);
                XmlElement transform = _append(transforms, "Transform", SignedXml.XmlDsigNamespaceUrl);
                transform.SetAttribute("Algorithm", relationshipTransform);
                foreach (PackageRelationshipSelector selector in source)
                    _append(transform, "RelationshipReference", mdssi).SetAttribute("SourceId", selector.SelectionCriteria);
                _append(transforms, "Transform", SignedXml.XmlDsigNamespaceUrl).SetAttribute("Algorithm", SignedXml.XmlDsigC14NTransformUrl);
                _manifestReference(manifest, PackUriHelper.GetRelationshipPartUri(source.Key) + "?ContentType=" + relationshipsContentType, transforms);
            }
            XmlElement property = _append(_append(content, "SignatureProperties", SignedXml.XmlDsigNamespaceUrl), "SignatureProperty", SignedXml.XmlDsigNamespaceUrl);
            property.SetAttribute("Id", "idSignatureTime");
            property.SetAttribute("Target", "#" + signatureId);
            XmlElement time = _append(property, "SignatureTime", mdssi);
            _append(time, "Format", mdssi).InnerText = "YYYY-MM-DDThh:mm:ssTZD";
            _append(time, "Value", mdssi).InnerText = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");

            SignedXml signedXml = new SignedXml();
            signedXml.Signature.Id = signatureId;
            signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigC14NTransformUrl;
            signedXml.SignedInfo.SignatureMethod = _signatureMethods[HashAlgorithm];
            signedXml.SigningKey = new X509Certificate2(certificate).GetRSAPrivateKey();
            signedXml.AddObject(new DataObject { Id = "idPackageObject", Data = content.ChildNodes });
            signedXml.AddReference(new Reference("#idPackageObject") { Type = SignedXml.XmlDsigNamespaceUrl + "Object", DigestMethod = HashAlgorithm });
            foreach (DataObject signatureObject in signatureObjects ?? new DataObject[0])
                signedXml.AddObject(signatureObject);
            signedXml.KeyInfo.AddClause(new KeyInfoX509Data(certificate));
            signedXml.ComputeSignature();

            PackagePart origin = _origin(true);
            Uri signatureUri = PackUriHelper.CreatePartUri(new Uri("/package/services/digital-signature/xml-signature/" + Guid.NewGuid().ToString("N") + ".psdsxs", UriKind.Relative));
            PackagePart signaturePart = _package.CreatePart(signatureUri, signatureContentType);
            origin.CreateRelationship(signatureUri, TargetMode.Internal, signatureRelationshipType);
            using (Stream stream = signaturePart.GetStream(FileMode.Create, FileAccess.Write))
            using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                signedXml.GetXml().WriteTo(writer);
            return new PackageDigitalSignature(signaturePart);
        }

        PackagePart _origin(bool create)
        {
            foreach (PackageRelationship relationship in _package.GetRelationshipsByType(originRelationshipType))
                return _package.GetPart(PackUriHelper.ResolvePartUri(new Uri("/", UriKind.Relative), relationship.TargetUri));
            if (!create)
                return null;
            Uri originUri = PackUriHelper.CreatePartUri(new Uri("/package/services/digital-signature/origin.psdsor", UriKind.Relative));
            PackagePart origin = _package.CreatePart(originUri, originContentType);
            _package.CreateRelationship(originUri, TargetMode.Internal, originRelationshipType);
            return origin;
        }

        void _manifestReference(XmlElement manifest, string uri, XmlElement transforms)
        {
            XmlElement reference = _append(manifest, "Reference", SignedXml.XmlDsigNamespaceUrl);
            reference.SetAttribute("URI", uri);
            if (transforms != null)
                reference.AppendChild(transforms);
            _append(reference, "DigestMethod", SignedXml.XmlDsigNamespaceUrl).SetAttribute("Algorithm", HashAlgorithm);
            _append(reference, "DigestValue", SignedXml.XmlDsigNamespaceUrl).InnerText = Convert.ToBase64String(_digest(_package, reference));
        }

        /// <summary>
        /// The digest of a manifest reference over the package as it is now: the part's bytes run
        /// through the reference's transforms. Null when the part with that content type is missing.
        /// </summary>
        internal static byte[] _digest(Package package, XmlElement reference)
        {
            string[] uri = reference.GetAttribute("URI").Split('?');
            Uri partUri = PackUriHelper.CreatePartUri(new Uri(Uri.UnescapeDataString(uri[0]), UriKind.Relative));
            if (!package.PartExists(partUri) || (uri.Length > 1 && uri[1] != "ContentType=" + package.GetPart(partUri).ContentType))
                return null;
            // The relationship transform comes first and reads the relationships, not the part.
            XmlNodeList transforms = reference.SelectNodes("ds:Transforms/ds:Transform", _namespaces);
            bool relationships = transforms.Count > 0 && ((XmlElement)transforms[0]).GetAttribute("Algorithm") == relationshipTransform;
            using (Stream part = relationships ? _relationships(package, partUri, (XmlElement)transforms[0])
                : package.GetPart(partUri).GetStream(FileMode.Open, FileAccess.Read))
            {
                Stream data = part;
                foreach (XmlElement transform in transforms.OfType<XmlElement>().Skip(relationships ? 1 : 0))
                {
                    Transform c14n = (Transform)CryptoConfig.CreateFromName(transform.GetAttribute("Algorithm"));
                    c14n.LoadInput(data);
                    data = (Stream)c14n.GetOutput(typeof(Stream));
                }
                string method = reference.SelectSingleNode("ds:DigestMethod/@Algorithm", _namespaces).Value;
                return ((System.Security.Cryptography.HashAlgorithm)CryptoConfig.CreateFromName(method)).ComputeHash(data);
            }
        }

        /// <summary>
        /// The OPC relationship transform: the selected relationships of the part's source, sorted
        /// by Id, with TargetMode always written.
        /// </summary>
        static Stream _relationships(Package package, Uri relationshipPartUri, XmlElement transform)
        {
            Uri source = PackUriHelper.GetSourcePartUriFromRelationshipPartUri(relationshipPartUri);
            PackageRelationshipCollection all = source.OriginalString == "/" ? package.GetRelationships() : package.GetPart(source).GetRelationships();
            HashSet<string> ids = new HashSet<string>(), types = new HashSet<string>();
            foreach (XmlElement selector in transform.ChildNodes.OfType<XmlElement>())
            {
                ids.Add(selector.GetAttribute("SourceId"));
                types.Add(selector.GetAttribute("SourceType"));
            }
            MemoryStream output = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(output, new XmlWriterSettings { Encoding = new UTF8Encoding(false), OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("Relationships", relationshipsNamespace);
                foreach (PackageRelationship relationship in all.Where(r => ids.Contains(r.Id) || types.Contains(r.RelationshipType)).OrderBy(r => r.Id, StringComparer.Ordinal))
                {
                    writer.WriteStartElement("Relationship", relationshipsNamespace);
                    writer.WriteAttributeString("Id", relationship.Id);
                    writer.WriteAttributeString("Target", relationship.TargetUri.OriginalString);
                    writer.WriteAttributeString("TargetMode", relationship.TargetMode.ToString());
                    writer.WriteAttributeString("Type", relationship.RelationshipType);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            output.Position = 0;
            return output;
        }

        static XmlElement _append(XmlElement parent, string name, string ns)
        {
            return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(ns == mdssi ? "mdssi:" + name : name, ns));
        }

        static XmlNamespaceManager _newNamespaces()
        {
            XmlNamespaceManager namespaces = new XmlNamespaceManager(new NameTable());
            namespaces.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
            return namespaces;
        }
    }
}
