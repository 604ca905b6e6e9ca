/*
 * Holds one certificate record (identity, thumbprint, issuer, validity window, status and
 * supported auth modes) with a response code and message, as settable properties with no logic.
 */
namespace solritra.lib.common.library.output
{
    public class Certificates
    {
        public string certificate { get; set; }
        public string certificateDN { get; set; }
        public string certificateThumbprint { get; set; }
        public string issuerDN { get; set; }
        public int responseCode { get; set; }
        public string responseMessage { get; set; }
        /// <summary>
        /// Validity bounds are kept as unparsed strings.
        /// </summary>
        public string validFrom { get; set; }
        public string validTo { get; set; }
        public string status { get; set; }
        public string billCode { get; set; }
        public string[] authModeSupported { get; set; }
    }
}
