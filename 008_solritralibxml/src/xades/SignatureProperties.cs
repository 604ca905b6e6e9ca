/*
 * Wraps one SignatureProperty, created on construction so callers can fill it.
 */
using solritra.lib.xml.dsig;
using System.Xml.Serialization;

namespace solritra.lib.xml.xades
{
    [XmlRootAttribute(IsNullable = true)]
    public class SignatureProperties : DefautElement
    {
        public SignatureProperty SignatureProperty { get; set; } = new SignatureProperty();
    }
}
