using System.Security.Cryptography.X509Certificates;

namespace solritra.lib.common.library
{
    /// <summary>
    /// One verified signature: its id, level (form), signer certificate, signature method,
    /// signing time and whether it is valid.
    /// </summary>
    public class VerifyResult
    {
        public string id;
        public string form;
        public X509Certificate2 certificate;
        public string signatureMethod;
        public string signTime;
        public bool valid;

        public VerifyResult(string id, string form, X509Certificate2 certificate, string signatureMethod, string signTime, bool valid)
        {
            this.id = id;
            this.form = form;
            this.certificate = certificate;
            this.signatureMethod = signatureMethod;
            this.signTime = signTime;
            this.valid = valid;
        }
    }
}
