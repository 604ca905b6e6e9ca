/*
 * Flat string holder for certificate details; unlike CertificateRaw it has no JSON key mapping and
 * adds issuerDN.
 */
namespace solritra.lib.common.library.MapperCertificates
{
    public class ListCertificate
    {
        public string serialNumber { get; set; }
        public string issuerDN { get; set; }
        public string keyID { get; set; }
        public string validFrom { get; set; }
        public string Certificate { get; set; }
        public string validTo { get; set; }
        public string subjectDN { get; set; }
    }
}
