/*
 * Reads a BouncyCastle CRL's CRL Number extension as a non-negative BigInteger. It returns null
 * when the extension is absent or when reading it raises an IOException.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;
using System.IO;

namespace solritra.lib.xml.xades
{
    public partial class X509
    {
        private Org.BouncyCastle.Math.BigInteger GetCrlNumber(X509Crl crl)
        {
            var extension = crl.GetExtensionValue(X509Extensions.CrlNumber);
            if (extension == null)
                return null;
            try
            {
                // The extension value is an OCTET STRING that wraps a DER INTEGER, so its octets
                // are parsed again to reach that integer.
                using (var asn1InputStream = new Asn1InputStream(((DerOctetString)extension).GetOctets()))
                {
                    return ((DerInteger)asn1InputStream.ReadObject()).PositiveValue;
                }
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
