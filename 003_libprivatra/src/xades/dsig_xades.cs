/*
 * Models XML digital signatures and their XAdES extensions as XmlSerializer-annotated classes and
 * turns them into XML text. Each signature variant overrides Build to serialize its own runtime
 * type into an indented string, registering prefixes so xmldsig is the default namespace and
 * xades, xades141 and, for the Office variant, mdssi get named prefixes. X509 fills certificate or
 * CRL reference data by hashing the DER encoding with the algorithm named in an AlgorithmAttr and
 * copying issuer, serial, update time and CRL number. UnsignedProperties serializes itself the
 * same way and reparses the text so it can be imported into an existing signature document.
 */
using lib.privatra.dsig;
using lib.privatra.exsig;
using Org.BouncyCastle.Asn1.X509;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace lib.privatra.xades
{
    [XmlRoot("Signature", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable = true)]
    public class DsigSignature : Signature
    {
        internal override string Build()
        {
            var setting = new XmlWriterSettings()
            {
                Indent = true,
                OmitXmlDeclaration = false,
                Encoding = Encoding.UTF8,
            };
            var ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            // Mapping the empty prefix to the xmldsig namespace makes it the default namespace, so
            // Signature and its child elements are written without a prefix.
            ns.Add("", "http://www.w3.org/2000/09/xmldsig#");

            // Using the runtime type rather than the base Signature type makes the serializer
            // include the fields declared on this subclass.
            var xs = new XmlSerializer(this.GetType());
            var sb = new StringBuilder();
            var writer = XmlWriter.Create(sb, setting);
            xs.Serialize(writer, this, ns);

            return sb.ToString();
        }
    }

    [XmlRoot("Signature", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable = true)]
    public class OfficeXadesSignature : Signature
    {
        /// <summary>
        /// All three fields serialize as Object elements; the rising Order values fix their
        /// sequence as OfficeObject, OfficeDetailsObject, then XadesObject.
        /// </summary>
        [XmlElement("Object", Order = 254)]
        public OfficeObject OfficeObject;
        [XmlElement("Object", Order = 255)]
        public OfficeDetailsObject OfficeDetailsObject;
        [XmlElement("Object", Order = 256)]
        public XadesObject XadesObject;

        /// <summary>
        /// Indexes the manifest references by URI. A null OfficeObject or Manifest throws
        /// NullReferenceException, a null URI throws ArgumentNullException, and two references with
        /// the same URI make Dictionary.Add throw ArgumentException.
        /// </summary>
        internal Dictionary<string, Reference> GetManifate()
        {
            var manifateDict = new Dictionary<string, Reference>();
            foreach(var reference in OfficeObject.Manifest.Reference)
            {
                manifateDict.Add(reference.URI, reference);
            }
            return manifateDict;
        }
        internal override string Build()
        {
            var setting = new XmlWriterSettings()
            {
                Indent = true,
                OmitXmlDeclaration = false,
                Encoding = Encoding.UTF8,
            };
            var ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            ns.Add("", "http://www.w3.org/2000/09/xmldsig#");
            ns.Add("xades", "http://uri.etsi.org/01903/v1.3.2#");
            ns.Add("xades141", "http://uri.etsi.org/01903/v1.4.1#");
            ns.Add("mdssi", "http://schemas.openxmlformats.org/package/2006/digital-signature");

            var xs = new XmlSerializer(this.GetType());
            var sb = new StringBuilder();
            var writer = XmlWriter.Create(sb, setting);
            xs.Serialize(writer, this, ns);

            return sb.ToString();
        }
    }

    [XmlRoot("Signature", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable = true)]
    public class XadesSignature : Signature
    {
        [XmlElement("Object", Order = 256)]
        public XadesObject XadesObject;

        internal override string Build()
        {
            var setting = new XmlWriterSettings()
            {
                Indent = true,
                OmitXmlDeclaration = false,
                Encoding = Encoding.UTF8,
            };
            var ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            ns.Add("", "http://www.w3.org/2000/09/xmldsig#");
            ns.Add("xades", "http://uri.etsi.org/01903/v1.3.2#");
            ns.Add("xades141", "http://uri.etsi.org/01903/v1.4.1#");

            var xs = new XmlSerializer(this.GetType());
            var sb = new StringBuilder();
            var writer = XmlWriter.Create(sb, setting);
            xs.Serialize(writer, this, ns);

            return sb.ToString();
        }
    }

    public class OfficeDetailsObject : ObjectElement
    {
        public Signature.SignatureProperty SignatureProperty;
    }
    public class Manifest: DefautElement
    {
        /// <summary>
        /// Initialized to an empty list so the manifest serializes as zero or more Reference
        /// elements without a null check.
        /// </summary>
        [XmlElement(Order = 1)]
        public List<Reference> Reference = new List<Reference>();
    }

    public class SignedProperties : DefautElement
    {
        public SignedSignatureProperties SignedSignatureProperties = new SignedSignatureProperties();
    }
    public class SignedSignatureProperties
    {
        public string SigningTime;
        public SigningCertificate SigningCertificate;
        public SignaturePolicyIdentifier SignaturePolicyIdentifier;
    }
    public class SignaturePolicyIdentifier
    {
        /// <summary>
        /// An empty string, not null, makes the serializer write an empty SignaturePolicyImplied
        /// element; a null string would be omitted.
        /// </summary>
        public string SignaturePolicyImplied = "";
    }

    public class SigningCertificate
    {
        [XmlElement(Order = 1)]
        public List<X509> Cert = new List<X509>();
    }
    /// <summary>
    /// Reuses the Cert list of SigningCertificate; the element name comes from the CertRefs field
    /// in CompleteCertificateRefs.
    /// </summary>
    public class CertRefs : SigningCertificate
    {
    }

    public class CRLRefs
    {
        [XmlElement(Order = 1)]
        public List<X509> CRLRef = new List<X509>();

    }

    /// <summary>
    /// Holds either a certificate reference (CertDigest and IssuerSerial) or a CRL reference
    /// (DigestAlgAndValue and CRLIdentifier); whichever pair the chosen constructor leaves null is
    /// omitted from the XML.
    /// </summary>
    public class X509
    {
        public Digest CertDigest;
        public Indenfify IssuerSerial;

        public Digest DigestAlgAndValue;
        public Indenfify CRLIdentifier;

        /// <summary>
        /// The parameterless constructor is required by XmlSerializer.
        /// </summary>
        public X509() { }

        public X509(Org.BouncyCastle.X509.X509Certificate x509Certificate, AlgorithmAttr algorithmAttr)
        {
            // HashAlgorithm.Create returns null for a name it does not recognise, which makes the
            // ComputeHash call below throw.
            var digest = HashAlgorithm.Create(algorithmAttr.value);
            CertDigest = new Digest();
            CertDigest.DigestMethod.Algorithm = algorithmAttr.xmlDigestMethod;
            CertDigest.DigestValue = Convert.ToBase64String(digest.ComputeHash(x509Certificate.GetEncoded()));

            IssuerSerial = new Indenfify();
            IssuerSerial.X509IssuerName = x509Certificate.IssuerDN.ToString();
            // A missing serial number is written as an empty string rather than leaving the
            // element out.
            IssuerSerial.X509SerialNumber = x509Certificate.SerialNumber?.ToString() ?? "";
        }

        public X509(Org.BouncyCastle.X509.X509Crl x509Crl, AlgorithmAttr algorithmAttr, string timeFormat)
        {
            var digest = HashAlgorithm.Create(algorithmAttr.value);

            DigestAlgAndValue = new Digest();
            DigestAlgAndValue.DigestMethod.Algorithm = algorithmAttr.xmlDigestMethod;
            DigestAlgAndValue.DigestValue = Convert.ToBase64String(digest.ComputeHash(x509Crl.GetEncoded()));

            CRLIdentifier = new Indenfify();

            // The BouncyCastle issuer name is reparsed so the stored issuer uses the .NET
            // X500DistinguishedName formatting.
            var x500DistinguishedName = new X500DistinguishedName(x509Crl.IssuerDN.ToString());
            CRLIdentifier.Issuer = x500DistinguishedName.Name;
            var timezone = TimeZone.CurrentTimeZone;
            // ThisUpdate is passed through the machine's current time zone before being formatted
            // with the caller's timeFormat, so the same CRL can produce different IssueTime text
            // on differently configured machines.
            var localTime = timezone.ToLocalTime(x509Crl.ThisUpdate);
            CRLIdentifier.IssueTime = localTime.ToString(timeFormat);
            var crlNumber = GetCrlNumber(x509Crl);
            // When the CRL has no readable CRL number, Number stays null and its element is left
            // out.
            if (crlNumber != null)
            {
                CRLIdentifier.Number = crlNumber.ToString();
            }

        }

        /// <summary>
        /// GetExtensionValue yields the extension's OCTET STRING, whose contents are a DER INTEGER;
        /// the octets are parsed again to reach it. For contents 02 01 05 the result is 5.
        /// </summary>
        private Org.BouncyCastle.Math.BigInteger GetCrlNumber(Org.BouncyCastle.X509.X509Crl crl)
        {
            var extension = crl.GetExtensionValue(X509Extensions.CrlNumber);
            if (extension == null)
                return null;
            try
            {
                using (var asn1InputStream = new Org.BouncyCastle.Asn1.Asn1InputStream(((Org.BouncyCastle.Asn1.DerOctetString)extension).GetOctets()))
                {
                    return ((Org.BouncyCastle.Asn1.DerInteger)asn1InputStream.ReadObject()).PositiveValue;
                }
            }
            catch (IOException)
            {
                // A malformed encoding that raises IOException is treated like a missing
                // extension.
                return null;
            }
        }
    }

    public class DigestMethod : DefautElement
    {

    }

    [XmlRoot("UnsignedProperties", Namespace = "http://uri.etsi.org/01903/v1.3.2#", IsNullable = true)]
    public class UnsignedProperties : DefautElement
    {
        /// <summary>
        /// Mirrors the signature Build methods but registers only the xades prefix, since this
        /// element lives in the XAdES namespace.
        /// </summary>
        string Build()
        {
            var setting = new XmlWriterSettings()
            {
                Indent = true,
                OmitXmlDeclaration = false,
                Encoding = Encoding.UTF8,
            };
            var ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            ns.Add("xades", "http://uri.etsi.org/01903/v1.3.2#");

            var xs = new XmlSerializer(this.GetType());
            var sb = new StringBuilder();
            var writer = XmlWriter.Create(sb, setting);
            xs.Serialize(writer, this, ns);

            return sb.ToString();
        }

        /// <summary>
        /// Serializes, parses into a separate document, then deep-imports the root into the
        /// signature's owner document so the caller can append it there; the node is not appended
        /// here.
        /// </summary>
        internal XmlElement GetXml(XmlElement signature)
        {
            var xmlString = Build();
            var doc = new XmlDocument();
            doc.LoadXml(xmlString);
            var node = signature.OwnerDocument.ImportNode(doc.DocumentElement, true) as XmlElement;
            return node;
        }

        /// <summary>
        /// Always created so the UnsignedSignatureProperties element is present; its child fields
        /// start null and are omitted until set.
        /// </summary>
        public UnsignedSignatureProperties UnsignedSignatureProperties = new UnsignedSignatureProperties();
    }

    public class UnsignedSignatureProperties
    {
        public TimeStamp SignatureTimeStamp;
        public CompleteCertificateRefs CompleteCertificateRefs;
        public CompleteRevocationRefs CompleteRevocationRefs;
        public TimeStamp SigAndRefsTimeStamp;

        public CertificateValues CertificateValues;
        public RevocationValues RevocationValues;

    }

    public class RevocationValues
    {
        public CRLValues CRLValues = new CRLValues();
    }
    public class CRLValues
    {
        /// <summary>
        /// XmlElement on the list writes each string as its own EncapsulatedCRLValue element
        /// instead of wrapping them in an array element.
        /// </summary>
        [XmlElement(Order = 1)]
        public List<string> EncapsulatedCRLValue = new List<string>();
    }

    public class CertificateValues
    {
        /// <summary>
        /// Each certificate string becomes a separate EncapsulatedX509Certificate element, in list
        /// order.
        /// </summary>
        [XmlElement(Order = 1)]
        public List<string> EncapsulatedX509Certificate = new List<string>();
    }

    public class CompleteCertificateRefs
    {
        public CertRefs CertRefs;
    }
    public class CompleteRevocationRefs
    {
        public CRLRefs CRLRefs;
    }

    class MyXmlDocument : XmlDocument
    {
        /// <summary>
        /// Creates default attributes as ordinary attributes, which are marked as specified, so
        /// DTD-supplied defaults are kept when the document is written back out.
        /// </summary>
        protected override XmlAttribute CreateDefaultAttribute(string prefix, string localName, string namespaceURI)
        {
            return this.CreateAttribute(prefix, localName, namespaceURI);
        }
    }

}
