/*
 * SignedProperties is created with the object, while UnsignedProperties stays null until something
 * assigns it.
 */
using solritra.lib.xml.dsig;

namespace solritra.lib.xml.xades
{
    public class QualifyingProperties : DefautElement
    {
        public SignedProperties SignedProperties { get; set; } = new SignedProperties();
        public UnsignedProperties UnsignedProperties { get; set; }
    }
}
