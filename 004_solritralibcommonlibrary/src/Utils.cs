using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509;

namespace solritra.lib.common.library
{
    /// <summary>
    /// ENG: Shared helpers of the signing libraries: the certificate chain through the issuers'
    /// AIA addresses, CRLs through their distribution points, revocation checks, conversions.
    /// </summary>
    public static class Utils
    {
        public static readonly Dictionary<string, string> OIDMap = new Dictionary<string, string>
        {
            { "1.2.840.113549.2.5", "MD5" },
            { "1.3.14.3.2.26", "SHA1" },
            { "2.16.840.1.101.3.4.2.1", "SHA256" },
            { "2.16.840.1.101.3.4.2.2", "SHA384" },
            { "2.16.840.1.101.3.4.2.3", "SHA512" }
        };

        /// <summary>
        /// The chain of the certificate, signer first, each issuer fetched from the caIssuers
        /// address of the certificate before it, up to a self-signed certificate.
        /// </summary>
        public static List<X509Certificate> GetCertPath(byte[] certificate)
        {
            List<X509Certificate> chain = new List<X509Certificate>();
            X509Certificate cert = new X509CertificateParser().ReadCertificate(certificate);
            chain.Add(cert);
            while (chain.Count < 10 && !cert.SubjectDN.Equivalent(cert.IssuerDN))
            {
                X509Certificate issuer = null;
                foreach (string url in GetUrls(cert, X509Extensions.AuthorityInfoAccess))
                {
                    foreach (X509Certificate c in ReadCertificates(Download(url)))
                    {
                        if (c.SubjectDN.Equivalent(cert.IssuerDN))
                        {
                            issuer = c;
                        }
                    }
                    if (issuer != null) break;
                }
                if (issuer == null)
                {
                    throw new Exception("Issuer of " + cert.SubjectDN + " not found");
                }
                cert.Verify(issuer.GetPublicKey());
                chain.Add(issuer);
                cert = issuer;
            }
            return chain;
        }

        /// <summary>
        /// The CRLs named by the distribution points of the certificates, each fetched once.
        /// </summary>
        public static List<X509Crl> GetCrlFormCerts(List<X509Certificate> certs)
        {
            List<X509Crl> crls = new List<X509Crl>();
            List<string> done = new List<string>();
            foreach (X509Certificate cert in certs)
            {
                foreach (string url in GetUrls(cert, X509Extensions.CrlDistributionPoints))
                {
                    if (done.Contains(url)) continue;
                    done.Add(url);
                    crls.Add(new X509CrlParser().ReadCrl(Download(url)));
                }
            }
            return crls;
        }

        /// <summary>
        /// Offline check at a given time with the certificates and CRLs kept in a signature: the
        /// certificate is valid then, a CRL of its issuer signed by that issuer is present, and it
        /// does not list the certificate as revoked before that time.
        /// </summary>
        public static bool CheckCertificateRevocation(byte[] certificate, DateTime time, List<byte[]> certs, List<byte[]> crls)
        {
            try
            {
                X509Certificate cert = new X509CertificateParser().ReadCertificate(certificate);
                if (!cert.IsValid(time.ToUniversalTime())) return false;
                X509Certificate issuer = certs.Select(c => new X509CertificateParser().ReadCertificate(c))
                    .FirstOrDefault(c => c.SubjectDN.Equivalent(cert.IssuerDN));
                if (issuer == null) return false;
                cert.Verify(issuer.GetPublicKey());
                bool found = false;
                foreach (byte[] c in crls)
                {
                    X509Crl crl = new X509CrlParser().ReadCrl(c);
                    if (!crl.IssuerDN.Equivalent(cert.IssuerDN)) continue;
                    crl.Verify(issuer.GetPublicKey());
                    found = true;
                    X509CrlEntry entry = crl.GetRevokedCertificate(cert.SerialNumber);
                    if (entry != null && entry.RevocationDate <= time.ToUniversalTime()) return false;
                }
                return found;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Online check now: builds the chain and fetches its CRLs. Returns the encoded CRLs when
        /// the certificate is good, an empty list when it is revoked, expired or can't be checked.
        /// </summary>
        public static List<byte[]> CheckCertificateRevocation(byte[] certificate)
        {
            List<byte[]> result = new List<byte[]>();
            try
            {
                List<X509Certificate> chain = GetCertPath(certificate);
                List<byte[]> crls = GetCrlFormCerts(chain).Select(c => c.GetEncoded()).ToList();
                if (CheckCertificateRevocation(certificate, DateTime.Now, chain.Select(c => c.GetEncoded()).ToList(), crls))
                {
                    result = crls;
                }
            }
            catch (Exception)
            {
                // ignored: nothing could be checked
            }
            return result;
        }

        private static List<string> GetUrls(X509Certificate cert, DerObjectIdentifier extension)
        {
            List<string> urls = new List<string>();
            Asn1OctetString value = cert.GetExtensionValue(extension);
            if (value == null) return urls;
            Asn1Object ext = Asn1Object.FromByteArray(value.GetOctets());
            if (extension.Equals(X509Extensions.AuthorityInfoAccess))
            {
                foreach (AccessDescription ad in AuthorityInformationAccess.GetInstance(ext).GetAccessDescriptions())
                {
                    if (ad.AccessMethod.Equals(AccessDescription.IdADCAIssuers) && ad.AccessLocation.TagNo == GeneralName.UniformResourceIdentifier)
                        urls.Add(DerIA5String.GetInstance(ad.AccessLocation.Name).GetString());
                }
            }
            else
            {
                foreach (DistributionPoint dp in CrlDistPoint.GetInstance(ext).GetDistributionPoints())
                {
                    if (dp.DistributionPointName == null || dp.DistributionPointName.PointType != DistributionPointName.FullName) continue;
                    foreach (GeneralName gn in GeneralNames.GetInstance(dp.DistributionPointName.Name).GetNames())
                    {
                        if (gn.TagNo == GeneralName.UniformResourceIdentifier)
                            urls.Add(DerIA5String.GetInstance(gn.Name).GetString());
                    }
                }
            }
            return urls;
        }

        private static List<X509Certificate> ReadCertificates(byte[] data)
        {
            // A .cer holds one certificate, a .p7b a PKCS#7 bag of them: the parser reads both.
            return new X509CertificateParser().ReadCertificates(data).Cast<X509Certificate>().ToList();
        }

        private static byte[] Download(string url)
        {
            using (WebClient client = new WebClient())
            {
                return client.DownloadData(url);
            }
        }

        public static byte[] StringToByteArray(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        public static string ByteArrayToString(byte[] data)
        {
            return Encoding.UTF8.GetString(data);
        }

        public static byte[] HexStringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }

        /// <summary>
        /// The signing time: date_sign when it is given in one of Publib.formatTime, else now.
        /// </summary>
        public static DateTime _getDateTime(InforSignature inforSignature)
        {
            DateTime time;
            string date_sign = inforSignature == null ? "" : Publib._getValueToString(inforSignature.date_sign);
            if (date_sign != "" && DateTime.TryParseExact(date_sign, Publib.formatTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                return time;
            }
            return DateTime.Now;
        }

        public static string ToBase64String(byte[] data)
        {
            return Convert.ToBase64String(data);
        }

        public static byte[] ParseBase64String(string base64)
        {
            return Convert.FromBase64String(base64);
        }

        /// <summary>
        /// Hex of the UTF-8 text: a file id that is safe as a file name.
        /// </summary>
        public static string EncodeToHex(string text)
        {
            return BitConverter.ToString(Encoding.UTF8.GetBytes(text)).Replace("-", string.Empty);
        }

        public static string _getContentFile(string path)
        {
            return Convert.ToBase64String(File.ReadAllBytes(path));
        }
    }
}
