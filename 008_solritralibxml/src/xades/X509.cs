/*
 * One model type for two XAdES reference shapes: a certificate reference and a CRL reference. Each
 * constructor fills only its own pair, leaving the other pair null so XmlSerializer omits it.
 * Digests are Base64 hashes of the object's encoded form.
 */
using Org.BouncyCastle.X509;
using solritra.lib.common.library;
using solritra.lib.xml.dsig;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace solritra.lib.xml.xades
{
    public partial class X509
    {
        public Digest CertDigest { get; set; }
        public Indenfify IssuerSerial { get; set; }
        public Digest DigestAlgAndValue { get; set; }
        public Indenfify CRLIdentifier { get; set; }
        public X509() { }
        public X509(X509Certificate x509Certificate, AlgorithmAttr algorithmAttr)
        {
            // algorithmAttr.value names the .NET hash algorithm, while xmlDigestMethod is the URI
            // written into DigestMethod.
            var hashAlgorithm = HashAlgorithm.Create(algorithmAttr.value);
            CertDigest = new Digest();
            CertDigest.DigestMethod.Algorithm = algorithmAttr.xmlDigestMethod;
            CertDigest.DigestValue = Convert.ToBase64String(hashAlgorithm.ComputeHash(x509Certificate.GetEncoded()));
            IssuerSerial = new Indenfify();
            // Issuer name and serial number come from BouncyCastle's string forms, the serial in
            // decimal.
            IssuerSerial.X509IssuerName = x509Certificate.IssuerDN + "";
            IssuerSerial.X509SerialNumber = x509Certificate.SerialNumber + "";
        }

        public X509(X509Crl x509Crl, AlgorithmAttr algorithmAttr, string timeFormat)
        {
            var hashAlgorithm = HashAlgorithm.Create(algorithmAttr.value);
            DigestAlgAndValue = new Digest();
            DigestAlgAndValue.DigestMethod.Algorithm = algorithmAttr.xmlDigestMethod;
            DigestAlgAndValue.DigestValue = Convert.ToBase64String(hashAlgorithm.ComputeHash(x509Crl.GetEncoded()));
            CRLIdentifier = new Indenfify();
            // The issuer string is reparsed by .NET, so Issuer carries X500DistinguishedName's
            // Name formatting.
            X500DistinguishedName distinguishedName = new X500DistinguishedName(x509Crl.IssuerDN + "");
            CRLIdentifier.Issuer = distinguishedName.Name;
            // ThisUpdate is converted to the machine's local time zone before formatting with
            // timeFormat.
            var time = TimeZone.CurrentTimeZone.ToLocalTime(x509Crl.ThisUpdate);
            CRLIdentifier.IssueTime = time.ToString(timeFormat);
            var number = GetCrlNumber(x509Crl);
            // Number stays unset when no CRL number is found.
            if (number != null)
            {
                CRLIdentifier.Number = number + "";
            }
        }
    }
}
