/*
 * Its SignedSignatureProperties child is created on construction so callers can fill it.
 */
using solritra.lib.xml.dsig;

namespace solritra.lib.xml.xades
{
    public class SignedProperties : DefautElement
    {
        public SignedSignatureProperties SignedSignatureProperties { get; set; } = new SignedSignatureProperties();
    }
}
