/*
 * Models an X509Data element and fills it from either a BouncyCastle certificate list or a .NET
 * certificate. The issuer name and decimal serial go into X509IssuerSerial, the subject into
 * X509SubjectName, and each certificate as Base64 DER into X509Certificate. GetCertList joins both
 * certificate lists into one.
 */
using solritra.lib.xml.xades;
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class X509Data
    /// </summary>

    [XmlRoot("X509Data", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable = true)]
    public class X509Data
    {
        [XmlElement(Order = 1)]
        public string X509SubjectName;

        [XmlElement(Order = 3)]
        public X509IssuerSerial X509IssuerSerial;

        [XmlElement(Order = 4)]
        public string X509SKI;

        [XmlElement(Order = 5)]
        public string X509CRL;

        /// <summary>
        /// Hàm lấy danh sách chứng thư
        /// </summary>
        public List<string> GetCertList()
        {
            // Returns a new list: the X509Certificate entries, then the X509Certificate1 entries.
            // Neither list gains entries; a null X509Certificate is replaced with an empty one first.
            if (X509Certificate != null)
            {
                List<string> certs = new List<string>(this.X509Certificate);
                if (X509Certificate1 != null)
                {
                    certs.AddRange(X509Certificate1);
                }
                return certs;
            }
            else
            {
                this.X509Certificate = new List<string>();
                List<string> certs = new List<string>();
                if (X509Certificate1 != null)
                {
                    certs.AddRange(X509Certificate1);
                }
                return certs;
            }
        }

        [XmlElement("X509Certificate", Order = 2)]
        public List<string> X509Certificate = new List<string>();


        /// <summary>
        /// This list shares the X509Certificate element name with the list above but has order 6,
        /// so its entries are written after X509CRL.
        /// </summary>
        [XmlElement("X509Certificate", Order = 6)]
        public List<string> X509Certificate1 = new List<string>();
        public X509Data()
        {

        }

        /// <summary>
        /// The first certificate supplies the issuer, serial and subject, so an empty list throws
        /// on signingCerts[0]; every certificate, the first included, is added in list order.
        /// </summary>
        public X509Data(List<X509Certificate> signingCerts)
        {
            this.X509IssuerSerial = new X509IssuerSerial();
            this.X509IssuerSerial.X509IssuerName = signingCerts[0].IssuerDN.ToString(); ;
            // The BouncyCastle serial prints in decimal, and Parse reads it back with the same
            // value.
            this.X509IssuerSerial.X509SerialNumber = System.Numerics.BigInteger.Parse(signingCerts[0].SerialNumber.ToString()).ToString() ?? "";
            this.X509SubjectName = signingCerts[0].SubjectDN.ToString();
            foreach (var item in signingCerts)
            {
                this.X509Certificate.Add(Convert.ToBase64String(item.GetEncoded()));
            }
        }

        public X509Data(System.Security.Cryptography.X509Certificates.X509Certificate2 SigningCert)
        {
            this.X509Certificate.Add(Convert.ToBase64String(SigningCert.RawData));
            this.X509IssuerSerial = new X509IssuerSerial();
            this.X509IssuerSerial.X509IssuerName = SigningCert.Issuer;
            // SerialNumber here is a hex string, parsed with AllowHexSpecifier and printed in
            // decimal; for example, "0A1B" becomes 2587.
            this.X509IssuerSerial.X509SerialNumber = System.Numerics.BigInteger.Parse(SigningCert.SerialNumber, System.Globalization.NumberStyles.AllowHexSpecifier).ToString() ?? "";
            this.X509SubjectName = SigningCert.Subject;
        }
    }
}
