/*
 * Maps a certificate record with snake_case JSON keys (key_id, cert_serial, cert_content and so
 * on) onto properties through JsonProperty; validity dates and certificate content stay unparsed
 * strings.
 */
using Newtonsoft.Json;

namespace solritra.lib.common.library.MapperCertificates
{
    public class CertificateRaw
    {
        [JsonProperty("key_id")]
        public string KeyId { get; set; }

        [JsonProperty("cert_serial")]
        public string SerialNumber { get; set; }

        [JsonProperty("cert_valid_from")]
        public string ValidFrom { get; set; }

        [JsonProperty("cert_valid_to")]
        public string ValidTo { get; set; }

        [JsonProperty("cert_provider")]
        public string Provider { get; set; }

        [JsonProperty("cert_content")]
        public string CertificateContent { get; set; }

        [JsonProperty("cert_subject")]
        public string SubjectDN { get; set; }
    }
}
