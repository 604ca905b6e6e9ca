/*
 * Object element carrying one Signature.SignatureProperty beyond what ObjectElement holds.
 */
using solritra.lib.xml.dsig;

namespace solritra.lib.xml.xades
{
    public class OfficeDetailsObject : ObjectElement
    {
        public Signature.SignatureProperty SignatureProperty { get; set; }
    }
}
