/*
 * Holds the unsigned XAdES values: timestamps, certificate and revocation references, and the
 * certificate and revocation values themselves. Properties left null are omitted when serialized.
 */
namespace solritra.lib.xml.xades
{
    public class UnsignedSignatureProperties
    {
        public TimeStamp SignatureTimeStamp { get; set; }
        public CompleteCertificateRefs CompleteCertificateRefs { get; set; }
        public CompleteRevocationRefs CompleteRevocationRefs { get; set; }
        public TimeStamp SigAndRefsTimeStamp { get; set; }
        public CertificateValues CertificateValues { get; set; }
        public RevocationValues RevocationValues { get; set; }
    }
}
