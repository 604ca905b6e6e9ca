/*
 * XML-serializable identity record: X509IssuerName and X509SerialNumber go in the XML-DSig
 * namespace, while Issuer, IssueTime and Number carry no explicit namespace.
 */
using System.Xml.Serialization;

namespace solritra.lib.xml.xades
{
    public class Indenfify
    {
        [XmlElement(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
        public string X509IssuerName { get; set; }
        [XmlElement(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
        public string X509SerialNumber { get; set; }
        public string Issuer { get; set; }
        public string IssueTime { get; set; }
        public string Number { get; set; }
    }
}
