/*
 * Builds the RSA public key of an XML signature KeyValue, as modulus and exponent, from a
 * BouncyCastle certificate.
 */
using Org.BouncyCastle.X509;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;
using RSACryptoServiceProvider = System.Security.Cryptography.RSACryptoServiceProvider;
namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class KeyValue
    /// </summary>

    [XmlRoot("KeyValue", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable = true)]
    public class KeyValue
    {
        public RSAKeyValue RSAKeyValue = new RSAKeyValue();


        internal KeyValue()
        {

        }
        internal KeyValue(X509Certificate cert)
        {
            // The certificate is re-encoded and loaded into the .NET certificate type; the cast
            // fails for a key that is not an RSACryptoServiceProvider.
            X509Certificate2 pk = new X509Certificate2(cert.GetEncoded());
            RSACryptoServiceProvider csp = (RSACryptoServiceProvider)pk.PublicKey.Key;
            // Each value is Base64 of the big-endian key bytes; for example, exponent 65537 is
            // bytes 01 00 01 and becomes "AQAB".
            this.RSAKeyValue.Exponent = Convert.ToBase64String(csp.ExportParameters(false).Exponent);
            this.RSAKeyValue.Modulus = Convert.ToBase64String(csp.ExportParameters(false).Modulus);
        }
    }
}
