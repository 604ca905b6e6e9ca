/*
 * XAdES model classes for certificate and revocation data: encapsulated certificate and CRL values
 * held as strings, and reference lists built from X509 entries. Lists start empty, and each item
 * serializes as its own repeated element with no wrapper.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace solritra.lib.xml.xades
{
    public class CertificateValues
    {
        [XmlElement(Order = 1)]
        public List<string> EncapsulatedX509Certificate { get; set; } = new List<string>();
    }

    /// <summary>
    /// Reuses SigningCertificate's Cert list unchanged.
    /// </summary>
    public class CertRefs : SigningCertificate
    {

    }

    public class CompleteCertificateRefs
    {
        public CertRefs CertRefs { get; set; }
    }

    public class CompleteRevocationRefs
    {
        public CRLRefs CRLRefs { get; set; }
    }

    public class CRLRefs
    {
        [XmlElement(Order = 1)]
        public List<X509> CRLRef { get; set; } = new List<X509>();
    }

    public class CRLValues
    {
        [XmlElement(Order = 1)]
        public List<string> EncapsulatedCRLValue { get; set; } = new List<string>();
    }
}
