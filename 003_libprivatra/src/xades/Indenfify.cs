using System.Xml.Serialization;

namespace lib.privatra.xades
{
    /// <summary>
    /// Identifies a certificate (IssuerSerial: X509IssuerName, X509SerialNumber) or a CRL
    /// (CRLIdentifier: Issuer, IssueTime, Number). Fields left null are omitted.
    /// </summary>
    public class Indenfify
    {
        [XmlElement(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
        public string X509IssuerName;
        [XmlElement(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
        public string X509SerialNumber;
        public string Issuer;
        public string IssueTime;
        public string Number;
    }
}
