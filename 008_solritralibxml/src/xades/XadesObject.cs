/*
 * ObjectElement wrapping a QualifyingProperties, created on construction and serialized in the
 * ETSI XAdES v1.3.2 namespace.
 */
using solritra.lib.xml.dsig;
using System.Xml.Serialization;

namespace solritra.lib.xml.xades
{
    public class XadesObject : ObjectElement
    {
        [XmlElement(Namespace = "http://uri.etsi.org/01903/v1.3.2#")]
        public QualifyingProperties QualifyingProperties { get; set; } = new QualifyingProperties();
    }
}
