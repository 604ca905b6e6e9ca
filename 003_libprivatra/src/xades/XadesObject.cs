using lib.privatra.dsig;
using System.Xml.Serialization;

namespace lib.privatra.xades
{
    /// <summary>
    /// The ds:Object that carries the XAdES QualifyingProperties.
    /// </summary>
    public class XadesObject : ObjectElement
    {
        [XmlElement(Namespace = "http://uri.etsi.org/01903/v1.3.2#")]
        public QualifyingProperties QualifyingProperties = new QualifyingProperties();
    }
}
