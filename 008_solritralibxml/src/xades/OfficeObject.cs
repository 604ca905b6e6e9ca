/*
 * ObjectElement holding a Manifest and a Signature.SignatureProperties; both stay null until set.
 */
using solritra.lib.xml.dsig;

namespace solritra.lib.xml.xades
{
    public class OfficeObject : ObjectElement
    {
        public Manifest Manifest { get; set; }
        public Signature.SignatureProperties SignatureProperties { get; set; }
    }
}
