/*
 * Obtains and checks RFC 3161 timestamp tokens. GetTimeToken hashes the data and builds a request
 * that asks for the TSA certificate. It posts the request through GetTsaResponse, validates the
 * reply against the request and returns the token as Base64. ValidateTimeToken parses a DER token
 * and compares its message imprint with a fresh hash of the given input via ValidateNonceAndHash.
 * It then finds the signer among the embedded certificates by issuer and serial, verifies the
 * signature and returns the generation time in local time, wrapping any exception it meets.
 */
using lib.privatra.exsig;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Math;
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

namespace lib.privatra.xml.lib.privatra.exsig
{
    class TSA
    {
        /// <summary>
        /// tsaData holds the TSA URL at index 0, and at indexes 1 and 2 the two Basic-auth values
        /// that GetTsaResponse joins with a colon.
        /// </summary>
        internal static string GetTimeToken(byte[] data, AlgorithmAttr algorithmAttr, string[] tsaData)
        {
            //Create hash
            HashAlgorithm hashAlgorithm = HashAlgorithm.Create(algorithmAttr.value);
            byte[] hash = hashAlgorithm.ComputeHash(data);

            //Create timestamp request
            TimeStampRequestGenerator timestampRequestGenerator = new TimeStampRequestGenerator();
            // Requesting the certificate makes the TSA embed it in the token, which is where
            // ValidateTimeToken later searches for the signer.
            timestampRequestGenerator.SetCertReq(true);

            // The nonce is the current UTC tick count, so requests made in the same tick share a
            // nonce.
            TimeStampRequest timeStampRequest = timestampRequestGenerator.Generate(algorithmAttr.oid, hash, BigInteger.ValueOf(DateTime.UtcNow.Ticks));

            //Send request and receive response
            TimeStampResponse timeStampResponse = GetTsaResponse(timeStampRequest.GetEncoded(), tsaData);
            // Throws if the response status, imprint or nonce disagree with this request, so no
            // token is returned from a mismatched reply.
            timeStampResponse.Validate(timeStampRequest);

            //Get token and encode data
            string timeStampToken = Convert.ToBase64String(timeStampResponse.TimeStampToken.GetEncoded());

            return timeStampToken;
        }
        /// <summary>
        /// timeStampToken must be raw DER bytes, not Base64. tsDigestInput is hashed again inside
        /// ValidateNonceAndHash, so it must be the same bytes that were originally timestamped.
        /// </summary>
        internal static DateTime ValidateTimeToken(byte[] timeStampToken, byte[] tsDigestInput)
        {
            try
            {
                //Prepare Input Stream
                Asn1InputStream asn1InputStream = new Asn1InputStream(timeStampToken);
                ContentInfo contentInfo = ContentInfo.GetInstance(asn1InputStream.ReadObject());
                asn1InputStream.Close();

                //Create a Reusable TimeStampToken and extract the TimeStampTokenInfo
                TimeStampToken timeStampTokenReuse = new TimeStampToken(contentInfo);
                TimeStampTokenInfo timeStampTokenInfo = timeStampTokenReuse.TimeStampInfo;

                ValidateNonceAndHash(timeStampTokenInfo, tsDigestInput);

                //Validate TimeStamp
                X509Certificate x509Certificate = null;
                IX509Store certificates = timeStampTokenReuse.GetCertificates("Collection");
                ArrayList certList = new ArrayList(certificates.GetMatches(null));
                // Both distinguished names are rendered the same way, in reverse order, so the
                // string comparison is consistent. If nothing matches, x509Certificate stays null
                // and Validate fails into the catch below.
                foreach (X509Certificate cert in certList)
                {
                    //Get certificate issuer
                    string subjectCertificate = cert.IssuerDN.ToString(true, new Hashtable());
                    //Get signer issuer
                    X509CertStoreSelector x509CertStoreSelector = timeStampTokenReuse.SignerID;
                    string issuerSignerID = x509CertStoreSelector.Issuer.ToString(true, new Hashtable());

                    if (subjectCertificate == issuerSignerID)
                    {
                        if (cert.SerialNumber.Equals(timeStampTokenReuse.SignerID.SerialNumber))
                        {
                            x509Certificate = cert;
                            break;
                        }
                    }
                }

                timeStampTokenReuse.Validate(x509Certificate);

                //Get timestamp date
                TimeZone localtz = TimeZone.CurrentTimeZone;
                // GenTime is UTC and is shifted here to the machine's time zone.
                DateTime timeStampDate = localtz.ToLocalTime(timeStampTokenReuse.TimeStampInfo.GenTime);

                return timeStampDate;
            }
            catch (Exception e)
            {
                throw new Exception("Time Token invalid", e);
            }
        }
        /// <summary>
        /// The 10 random bytes are read as a signed big-endian value, so the result can be
        /// negative.
        /// </summary>
        private static BigInteger GetRandomNonce()
        {
            //Create Random Nonce
            RandomNumberGenerator rng = RandomNumberGenerator.Create();
            byte[] randomBuffer = new byte[10];
            rng.GetBytes(randomBuffer);
            BigInteger genBigInt = new BigInteger(randomBuffer);

            return genBigInt;
        }
        private static void ValidateNonceAndHash(TimeStampTokenInfo tsi, byte[] hashToTimestamp)
        {
            //Validate hash
            //Section 3.3 case b of RFC3161 tells us to validate the nonce
            //However one of the Timestamp Servers used returns replies
            //with Nonce absent so I'll validate the message digest

            byte[] tsaDataResponded = tsi.GetMessageImprintDigest();

            // The digest algorithm comes from the token itself and is mapped to a name through
            // Utils.OIDMap. An OID missing from that map throws.
            HashAlgorithm hashAlgorithm = HashAlgorithm.Create(Utils.OIDMap[tsi.MessageImprintAlgOid]);
            byte[] tsaDataRequest = hashAlgorithm.ComputeHash(hashToTimestamp);

            // Lengths are compared first, so the element loop never indexes past the shorter
            // array.
            bool equal = tsaDataResponded.Length == tsaDataRequest.Length && !Enumerable.Range(0, tsaDataResponded.Length)
                    .Any(i => tsaDataResponded[i] != tsaDataRequest[i]);

            if (!equal)
                throw new Exception("Message imprint doesn't match.  Man-in-the-middle attack?");
        }

        internal static TimeStampResponse GetTsaResponse(byte[] tsaRequest, string[] tsaData)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(tsaData[0]);
            request.Method = "POST";
            request.ContentType = "application/timestamp-query";
            request.ContentLength = tsaRequest.Length;

            // A null at index 1 skips authentication, but the array still needs at least two
            // entries.
            if(tsaData[1] != null)
            {
                string authInfo = tsaData[1] + ":" + tsaData[2];
                string encodedAuthInfo = Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo));

                request.Headers.Add("Authorization", "Basic " + encodedAuthInfo);
            }
            
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(tsaRequest, 0, tsaRequest.Length);
            }

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                Stream responseStream = new BufferedStream(response.GetResponseStream());

                // The response is fully parsed here, before the using block disposes the HTTP
                // response and its stream.
                return new TimeStampResponse(responseStream);
            }

        }
    }
}
