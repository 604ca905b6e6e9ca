/*
 * Timestamp element: a CanonicalizationMethod, created up front and serialized in the XML-DSig
 * namespace, plus the EncapsulatedTimeStamp text.
 */
using solritra.lib.xml.dsig;
using System.Xml.Serialization;

namespace solritra.lib.xml.xades
{
    public class TimeStamp
    {
        [XmlElement(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
        public CanonicalizationMethod CanonicalizationMethod { get; set; } = new CanonicalizationMethod();
        public string EncapsulatedTimeStamp { get; set; }
    }
}
