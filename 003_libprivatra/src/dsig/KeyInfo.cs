/*
 * Maps the XML-DSig KeyInfo element and its X509Data and RSA KeyValue children for XmlSerializer,
 * and builds them from certificates. The internal constructors fill X509Data from a BouncyCastle
 * certificate list or from one X509Certificate2, and fill KeyValue from a BouncyCastle
 * certificate's RSA public key. GetCertList gives callers a single list of every base64
 * certificate that was read back.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;

namespace lib.privatra.dsig
{
    /// <summary>
    /// The Order values fix the child sequence as KeyName, KeyValue, then one X509Data element per
    /// list entry with no wrapper element.
    /// </summary>
    public class KeyInfo
    {
        [XmlElement(Order = 1)]
        public string KeyName;

        [XmlElement(Order = 2)]
        public KeyValue KeyValue;

        [XmlElement("X509Data", Order = 3)]
        public List<X509Data> X509Datas = new List<X509Data>();
    }

    [XmlRoot("X509Data", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable = true)]
    public class X509Data
    {
        [XmlElement("X509Certificate", Order = 1)]
        public List<string> X509Certificate = new List<string>();

        [XmlElement(Order = 2)]
        public X509IssuerSerial X509IssuerSerial;

        [XmlElement(Order = 3)]
        public string X509SubjectName;

        [XmlElement(Order = 4)]
        public string X509SKI;

        [XmlElement(Order = 5)]
        public string X509CRL;

        /// <summary>
        /// Shares the X509Certificate element name with the first list but has Order 6, so entries
        /// here are written after X509CRL; GetCertList folds them into the first list.
        /// </summary>
        [XmlElement("X509Certificate", Order = 6)]
        public List<string> X509Certificate1 = new List<string>();

        /// <summary>
        /// Merges in place: the second list is appended to the X509Certificate field, which is
        /// created first if null, and that same field is returned.
        /// </summary>
        internal List<string> GetCertList()
        {
            if (X509Certificate != null)
            {
                if (X509Certificate1 != null)
                {
                    X509Certificate.AddRange(X509Certificate1);
                }
                return X509Certificate;
            }
            else
            {
                X509Certificate = new List<string>();
                if (X509Certificate1 != null)
                {
                    X509Certificate.AddRange(X509Certificate1);
                }
                return X509Certificate;
            }
        }

        internal X509Data()
        {

        }

        /// <summary>
        /// Issuer, serial and subject come from the first certificate only, so an empty list
        /// throws; every certificate in the list is added as base64 DER, first one first.
        /// </summary>
        internal X509Data(List<Org.BouncyCastle.X509.X509Certificate> signingCerts)
        {
            X509IssuerSerial = new X509IssuerSerial();
            X509IssuerSerial.X509IssuerName = signingCerts[0].IssuerDN.ToString();
            X509IssuerSerial.X509SerialNumber = System.Numerics.BigInteger.Parse(signingCerts[0].SerialNumber.ToString()).ToString();
            X509SubjectName = signingCerts[0].SubjectDN.ToString();
            foreach (var it in signingCerts)
            {
                X509Certificate.Add(System.Convert.ToBase64String(it.GetEncoded()));
            }
        }

        internal X509Data(X509Certificate2 SigningCert)
        {
            X509Certificate.Add(System.Convert.ToBase64String(SigningCert.RawData));
            X509IssuerSerial = new X509IssuerSerial();
            X509IssuerSerial.X509IssuerName = SigningCert.Issuer;
            // SerialNumber here is hex text, so it is parsed as hex and written in decimal; for
            // example "0A1F" becomes "2591".
            X509IssuerSerial.X509SerialNumber = System.Numerics.BigInteger.Parse(SigningCert.SerialNumber, System.Globalization.NumberStyles.AllowHexSpecifier).ToString();
            X509SubjectName = SigningCert.Subject;
        }
    }

    public class X509IssuerSerial
    {
        public string X509IssuerName;
        public string X509SerialNumber;
    }

    [XmlRoot("KeyValue", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable = true)]
    public class KeyValue
    {
        public RSAKeyValue RSAKeyValue = new RSAKeyValue();

        internal KeyValue()
        {

        }

        internal KeyValue(Org.BouncyCastle.X509.X509Certificate cert)
        {
            var certx509 = new X509Certificate2(cert.GetEncoded());
            // The cast requires the public key to come back as an RSACryptoServiceProvider; any
            // other key type throws.
            var key = (System.Security.Cryptography.RSACryptoServiceProvider)certx509.PublicKey.Key;
            RSAKeyValue.Exponent = System.Convert.ToBase64String(key.ExportParameters(false).Exponent);
            RSAKeyValue.Modulus =  System.Convert.ToBase64String(key.ExportParameters(false).Modulus);
        }
    }
    public class RSAKeyValue
    {
        public string Modulus;
        public string Exponent;
    }

}
