/*
 * SignaturePolicyImplied defaults to empty, so it serializes as an empty element.
 */
using System.Xml.Serialization;

namespace solritra.lib.xml.xades
{
    public class SignaturePolicyIdentifier
    {
        public string SignaturePolicyImplied { get; set; } = "";
    }
}
