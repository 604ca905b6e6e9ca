/*
 * Lists two digest algorithms, each tagged with an AlgorithmAttr holding its name, MIME type,
 * object identifier, XML signature URIs and signature algorithm name.
 */
namespace solritra.lib.common.library
{
    public enum Algorithm
    {
        [AlgorithmAttr("SHA1", "application/sha1-binary", "1.3.14.3.2.26", "http://www.w3.org/2000/09/xmldsig#rsa-sha1", "http://www.w3.org/2000/09/xmldsig#sha1", "SHA-1withRSA")]
        SHA1,
        [AlgorithmAttr("SHA256", "application/sha256-binary", "2.16.840.1.101.3.4.2.1", "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256", "http://www.w3.org/2001/04/xmlenc#sha256", "SHA-256withRSA")]
        SHA256
    }
}
