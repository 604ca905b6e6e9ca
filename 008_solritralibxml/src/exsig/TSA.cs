/*
 * Obtains and checks RFC 3161 timestamp tokens with BouncyCastle. GetTimeToken hashes the data,
 * posts a request through GetTsaResponse, checks the reply against that request and returns the
 * token as Base64. ValidateTimeToken parses a token, checks its message imprint against the given
 * input, finds the signer certificate inside the token, verifies the token and returns its time as
 * local time.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using solritra.lib.common.library;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace solritra.lib.xml.exsig
{
    /// <summary>
    /// Ký cấp 4
    /// </summary>

    public class TSA
    {
        /// <summary>
        /// Hàm tạo Token cấp 4
        /// </summary>
        /// <param name="data">Dữ liệu cần ký</param>
        /// <param name="algorithmAttr">Thuật toán ký</param>
        /// <param name="tsaData">Thông tin máy chủ TSA</param>
        public static string GetTimeToken(byte[] data, AlgorithmAttr algorithmAttr, string[] tsaData)
        {
            // algorithmAttr.value names the hash for HashAlgorithm.Create, and algorithmAttr.oid
            // must name the same algorithm in the request; an unknown name yields null, and
            // ComputeHash then throws.
            byte[] digest = System.Security.Cryptography.HashAlgorithm.Create(algorithmAttr.value).ComputeHash(data);
            TimeStampRequestGenerator reqGen = new TimeStampRequestGenerator();
            // Asks the server to include its certificate in the token, which ValidateTimeToken
            // needs in order to find the signer.
            reqGen.SetCertReq(true);
            // The current UTC tick count serves as the request nonce.
            TimeStampRequest req = reqGen.Generate(algorithmAttr.oid, digest, BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            byte[] reqBytes = req.GetEncoded();

            TimeStampResponse timeStampResponse = GetTsaResponse(reqBytes, tsaData);
            // Throws if the response does not answer this request, so a mismatched token is not
            // returned.
            timeStampResponse.Validate(req);
            return Convert.ToBase64String(timeStampResponse.TimeStampToken.GetEncoded());
        }

        /// <summary>
        /// Hàm check timmeToken
        /// </summary>
        public static DateTime ValidateTimeToken(byte[] timeStampToken, byte[] tsDigestInput)
        {
            try
            {
                Asn1InputStream asnInputStream = new Asn1InputStream(timeStampToken);
                ContentInfo ci = ContentInfo.GetInstance(asnInputStream.ReadObject());
                asnInputStream.Close();
                TimeStampToken ts = new TimeStampToken(ci);
                // The token's imprint must equal the hash of tsDigestInput, so callers pass the
                // timestamped bytes themselves, not their digest.
                ValidateNonceAndHash(ts.TimeStampInfo, tsDigestInput);
                X509Certificate cert = null;
                // The signer is matched against the token's certificates by issuer DN and serial
                // number; if none matches, cert is still null when passed to Validate.
                ArrayList found = new ArrayList(ts.GetCertificates("Collection").GetMatches(null));
                foreach (X509Certificate c in found)
                {
                    string issuerDN1 = c.IssuerDN.ToString(true, new Hashtable());
                    string issuerDN2 = ((X509CertStoreSelector)ts.SignerID).Issuer.ToString(true, new Hashtable());
                    if (issuerDN1 == issuerDN2 && c.SerialNumber.Equals(((X509CertStoreSelector)ts.SignerID).SerialNumber))
                    {
                        cert = c;
                        break;
                    }
                }
                ts.Validate(cert);
                // GenTime is in UTC and is converted using the machine's current time zone.
                return System.TimeZone.CurrentTimeZone.ToLocalTime(ts.TimeStampInfo.GenTime);
            }
            catch (Exception ex)
            {
                // Every failure, including an imprint mismatch, surfaces as this exception, with
                // the cause kept as the inner exception.
                throw new Exception("Time Token invalid", ex);
            }
        }
        private static BigInteger GetRandomNonce()
        {
            var random = RandomNumberGenerator.Create();
            byte[] randomBytes = new byte[10];
            random.GetBytes(randomBytes);
            return new BigInteger(randomBytes);
        }

        private static void ValidateNonceAndHash(TimeStampTokenInfo tsi, byte[] hashToTimestamp)
        {
            var dataReceived = tsi.GetMessageImprintDigest();
            // Uses the hash algorithm the token itself names, looked up by its OID in
            // Utils.OIDMap.
            var hasher = HashAlgorithm.Create(Utils.OIDMap[tsi.MessageImprintAlgOid]);
            var tsaDataRequest = hasher.ComputeHash(hashToTimestamp);
            // Lengths are compared first so that the indexed comparison stays in range.
            if (dataReceived.Length != tsaDataRequest.Length || Enumerable.Range(0, dataReceived.Length).Any(i => dataReceived[i] != tsaDataRequest[i]))
                throw new Exception("Message doesn't match");
        }

        internal static TimeStampResponse GetTsaResponse(byte[] tsaRequest, string[] tsaData)
        {           
            // tsaData[0] is the server URL; tsaData[1] is read on every call, so the array needs
            // at least two entries, and three when a user name is given.
            var webRequest = (HttpWebRequest)WebRequest.Create(tsaData[0]);
            webRequest.Method = "POST";
            webRequest.ContentType = "application/timestamp-query";
            webRequest.ContentLength = tsaRequest.Length;
            #region Xử lý authorization

            if (tsaData[1] != null)
            {
                // Basic authentication: user "a" and password "b" give "a:b", which is sent as
                // "Basic YTpi".
                var encoded = tsaData[1] + ":" + tsaData[2];
                var auth = Convert.ToBase64String(Encoding.UTF8.GetBytes(encoded));
                webRequest.Headers.Add("Authorization", "Basic " + auth);
            }
            #endregion
            using (var requestStream = webRequest.GetRequestStream())
            {
                requestStream.Write(tsaRequest, 0, tsaRequest.Length);
            }
            // The response body is parsed as a timestamp response; the response is closed after.
            using (var response = (HttpWebResponse)webRequest.GetResponse())
            {
                // An error HTTP status makes GetResponse throw a WebException before any parsing
                // takes place.
                return new TimeStampResponse(new BufferedStream(response.GetResponseStream()));
            }
        }

    }
}
