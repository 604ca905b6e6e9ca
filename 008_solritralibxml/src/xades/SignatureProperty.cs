/*
 * Three properties share the element name SigningTime in three different namespaces. Which one
 * appears depends on which is set, since null strings are left out.
 */
using solritra.lib.xml.dsig;
using System.Xml.Serialization;

namespace solritra.lib.xml.xades
{
    public class SignatureProperty : DefautElement
    {
        [XmlElement(Namespace = "https://hoadondientu.gdt.gov.vn")]
        public string SigningTime { get; set; }
        [XmlElement("SigningTime", Namespace = "http://example.org/#signatureProperties")]
        public string SigningTimeSeCond { get; set; }
        [XmlElement("SigningTime")]
        public string SigningTimeThree { get; set; }
    }
}
