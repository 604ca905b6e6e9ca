/*
 * Obtains and checks RFC 3161 time-stamp tokens with BouncyCastle. GetTimeToken hashes the data
 * and builds a request that asks for the TSA certificate. It posts the request through
 * GetTsaResponse and returns the token Base64-encoded. ValidateTimeToken takes the DER token and
 * the same original data, and rehashes the data to match the token's message imprint through
 * ValidateNonceAndHash. It then verifies the signature with the embedded signer certificate,
 * requires that certificate to chain to a locally trusted root, and returns the stamp time in
 * local time.
 */
using iTextSharp.text.pdf.security;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.X509;

using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Tsp;

using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

using Org.BouncyCastle.Asn1.Misc;
using Org.BouncyCastle.Asn1.Oiw;
using Org.BouncyCastle.Asn1.TeleTrust;

namespace solritra.lib.common.library
{
    internal class TSA
    {
        /// <summary>
        /// algorithmAttr.value names the .NET hash algorithm and algorithmAttr.oid the OID written
        /// into the request, so both must name the same algorithm; tsaData is passed through
        /// unchanged as URL, user and password.
        /// </summary>
        internal static String GetTimeToken(byte[] data, AlgorithmAttr algorithmAttr, String[] tsaData)
        {
            var hashAlgo = HashAlgorithm.Create(algorithmAttr.value);
            byte[] digest = hashAlgo.ComputeHash(data);
            TimeStampRequestGenerator tsrGenerator = new TimeStampRequestGenerator();
            tsrGenerator.SetCertReq(true);
            // The current UTC tick count serves as the nonce, which response.Validate below
            // compares against the reply.
            var request = tsrGenerator.Generate(algorithmAttr.oid, digest, Org.BouncyCastle.Math.BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            TimeStampResponse response = GetTsaResponse(request.GetEncoded(), tsaData);

            // Throws if the response status, nonce or imprint disagree with the request, so a
            // mismatching reply is never returned as a token.
            response.Validate(request);

            return Convert.ToBase64String(response.TimeStampToken.GetEncoded());
        }

        /// <summary>
        /// tsDigestInput is the original data, not its digest, because ValidateNonceAndHash hashes
        /// it again. Any failure, including a malformed token, is rethrown as one wrapped
        /// exception.
        /// </summary>
        internal static DateTime ValidateTimeToken(byte[] timeStampToken, byte[] tsDigestInput)
        {
            try
            {
                Asn1InputStream aIn = new Asn1InputStream(timeStampToken);
                ContentInfo contentInfo = ContentInfo.GetInstance(aIn.ReadObject());
                aIn.Close();

                var tsToken = new TimeStampToken(contentInfo);
                ValidateNonceAndHash(tsToken.TimeStampInfo, tsDigestInput);

                X509Certificate cert = null;
                // Picks the embedded certificate whose issuer and serial number match the
                // SignerID; if none matches, cert stays null and the steps below fail into the
                // catch.
                foreach (var cert2 in new ArrayList(tsToken.GetCertificates("Collection").GetMatches(null)))
                {
                    X509Certificate c2 = (X509Certificate)cert2;
                    // Both DNs are rendered in the same reversed form, so plain string equality
                    // compares them.
                    var certIssuerDN = c2.IssuerDN.ToString(true, new Hashtable());
                    var signerIssuerDN = ((X509CertStoreSelector)tsToken.SignerID).Issuer.ToString(true, new Hashtable());
                    if (certIssuerDN == signerIssuerDN
                        && c2.SerialNumber.Equals(((X509CertStoreSelector)tsToken.SignerID).SerialNumber))
                    {
                        cert = c2;
                        break;
                    }
                }
                
                // Checks the token signature against the chosen certificate.
                tsToken.Validate(cert);
                // The signer must also chain, at the token's time, to a root this machine trusts: a
                // certificate carried in the token proves nothing by itself.
                var chain = new System.Security.Cryptography.X509Certificates.X509Chain();
                // Revocation is not consulted, so path building and validity at GenTime alone
                // decide trust.
                chain.ChainPolicy.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;
                chain.ChainPolicy.VerificationTime = tsToken.TimeStampInfo.GenTime;
                // Token certificates only help build the path; the root must still be trusted by
                // the machine for Build to succeed.
                foreach (X509Certificate c in tsToken.GetCertificates("Collection").GetMatches(null))
                    chain.ChainPolicy.ExtraStore.Add(new System.Security.Cryptography.X509Certificates.X509Certificate2(c.GetEncoded()));
                if (!chain.Build(new System.Security.Cryptography.X509Certificates.X509Certificate2(cert.GetEncoded())))
                {
                    throw new Exception("Time Token signer not trusted");
                }

                // GenTime is UTC and is converted to the machine's local zone before returning.
                return System.TimeZone.CurrentTimeZone.ToLocalTime(tsToken.TimeStampInfo.GenTime);
            }
            catch (Exception ex)
            {
                throw new Exception("Time Token invalid", ex);
            }
        }

        private static Org.BouncyCastle.Math.BigInteger GetRandomNonce()
        {
            RandomNumberGenerator rng = RandomNumberGenerator.Create();
            var nonce = new byte[10];
            rng.GetBytes(nonce);
            return new Org.BouncyCastle.Math.BigInteger(nonce);
        }

        private static void ValidateNonceAndHash(TimeStampTokenInfo tsi, byte[] hashToTimestamp)
        {
            var messageImprintDigest = tsi.GetMessageImprintDigest();
            // The hash algorithm comes from the token's imprint OID through Utils.OIDMap, so a
            // token stamped with SHA-256 is checked with SHA-256.
            var hashAlgo = HashAlgorithm.Create(Utils.OIDMap[tsi.MessageImprintAlgOid]);
            var digest = hashAlgo.ComputeHash(hashToTimestamp);

            // Lengths are compared first so the indexed comparison cannot run past digest; for
            // example, a 32-byte imprint against a 20-byte digest fails at once.
            if (((messageImprintDigest.Length != digest.Length) || (Enumerable.Range(0, messageImprintDigest.Length).Any(i => messageImprintDigest[i] != digest[i]))))
            {
                throw new Exception("Message doesn't match");
            };
        }

        /// <summary>
        /// tsaData[0] is the TSA URL and tsaData[1] and [2] are user and password. Credentials are
        /// sent only when [1] is non-null, so the array needs at least two entries.
        /// </summary>
        internal static TimeStampResponse GetTsaResponse(byte[] tsaRequest, String[] tsaData)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(tsaData[0]);

            request.Method = "POST";
            request.ContentType = "application/timestamp-query";
            request.ContentLength = tsaRequest.Length;

            if (tsaData[1] != null)
            {
                var username = tsaData[1];
                var password = tsaData[2];

                var auth = String.Format("{0}:{1}", username, password);
                string encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(auth));
                request.Headers.Add("Authorization", "Basic " + encoded);
            }

            using (Stream requestStream = request.GetRequestStream())
                requestStream.Write(tsaRequest, 0, tsaRequest.Length);

            using (WebResponse response = request.GetResponse())
                return new TimeStampResponse(new BufferedStream(response.GetResponseStream()));
        }
    }
}
