/*
 * ObjectElement whose dsig SignatureProperties is created along with it.
 */
using solritra.lib.xml.dsig;

namespace solritra.lib.xml.xades
{
    public class XBHObject : ObjectElement
    {
        public SignatureProperties SignatureProperties { get; set; } = new SignatureProperties();
    }
}
