/*
 * An issuer name and serial number pair that identifies a certificate, both held as text.
 */
namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class X509IssuerSerial
    /// </summary>

    public class X509IssuerSerial
    {
        public string X509IssuerName;

        public string X509SerialNumber;

    }
}
