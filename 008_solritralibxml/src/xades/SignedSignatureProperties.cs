/*
 * Signing time as preformatted text, plus the signing certificate references and policy
 * identifier.
 */
namespace solritra.lib.xml.xades
{
    public class SignedSignatureProperties
    {
        public string SigningTime { get; set; }
        public SigningCertificate SigningCertificate { get; set; }
        public SignaturePolicyIdentifier SignaturePolicyIdentifier { get; set; }
    }
}
