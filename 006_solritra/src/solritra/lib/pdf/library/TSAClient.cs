/*
 * Fetches an RFC 3161 timestamp token for iTextSharp PDF signing. It builds the request with
 * BouncyCastle, posts it through vAPI.CallTsa to the configured TSA endpoint, and checks the
 * reply. accesstoken and username are read on each call and sent with the request. The digest
 * algorithm fixed in the constructor selects both the message digest and the algorithm OID placed
 * in the request.
 */
using Org.BouncyCastle.Asn1.Cmp;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Tsp;
using solritra.lib.common.library;
using System;
using System.Text;

namespace solritra.lib.pdf.library
{
    public class TSAClient : iTextSharp.text.pdf.security.ITSAClient
    {
        /// <summary>
        /// 4096 until the first successful GetTimeStampToken call, then that token's size plus 32.
        /// </summary>
        protected internal int tokenSizeEstimate = 4096;
        protected internal string digestAlgorithm;
        public string accesstoken = "";
        public string username = "";
        public TSAClient(string digestAlgorithm)
        {
            this.digestAlgorithm = digestAlgorithm;
        }
        public IDigest GetMessageDigest()
        {
            return iTextSharp.text.pdf.security.DigestAlgorithms.GetMessageDigest(digestAlgorithm);
        }

        /// <summary>
        /// Round-trips the imprint through hex, requests a certificate in the reply with a
        /// tick-based nonce, posts the request, and validates the response against it. It then
        /// checks the failure info and extracts the token. A non-empty message from CallTsa becomes
        /// an exception before any parsing.
        /// </summary>
        public byte[] GetTimeStampToken(byte[] imprint)
        {
            try
            {
                byte[] hash = hexDecode(Publib._getValueToString(byteArrayToHexString(imprint)));
                TimeStampRequestGenerator generator = new TimeStampRequestGenerator();
                generator.SetCertReq(true);

                BigInteger nonce = BigInteger.ValueOf(DateTime.Now.Ticks);
                TimeStampRequest request = generator.Generate(iTextSharp.text.pdf.security.DigestAlgorithms.GetAllowedDigests(digestAlgorithm), hash, nonce);
                byte[] requestBytes = request.GetEncoded();
                objSettingApi objsetting = new objSettingApi();
                solritra.lib.common.library.objConfig objconfig = ConfigService.Instance.ResolveConfig("");
                objsetting.Url = objconfig.tsa_link_api; objsetting.is_log = Publib._attemptConvertBool(objconfig.is_log);
                objsetting.jwt_token = Publib._getValueToString(accesstoken);
                // Slashes become underscores, giving 'api_v2_cert_get-tsr-v2'.
                objsetting.api_name = "api/v2/cert/get-tsr-v2".Replace("/", "_");
                objsetting.UserNameSOLRITRA = Publib._getValueToString(username);
                string message = "";
                var responseBytes = vAPI.CallTsa(objsetting, "api/v2/cert/get-tsr-v2", requestBytes, ref message, "POST");
                if (!string.IsNullOrEmpty(message))
                {
                    throw new Exception(message);
                }
                // Check response
                TimeStampResponse response = new TimeStampResponse(responseBytes);
                // Validate throws if the response does not answer this request, for example when
                // the nonce or imprint differs.
                response.Validate(request);
                PkiFailureInfo failure = response.GetFailInfo();
                int value = failure == null ? 0 : failure.IntValue;
                if (value != 0)
                {
                    var sb = new StringBuilder();
                    var status = response.Status;
                    sb.AppendFormat("TSA error: {0} - {1}", status, response.GetStatusString());
                    throw new Exception(sb.ToString());
                }
                // Extract token
                TimeStampToken tsToken = response.TimeStampToken;
                byte[] encoded = tsToken.GetEncoded();
                // Later signatures then reserve space close to the real token size.
                tokenSizeEstimate = encoded.Length + 32;
                return encoded;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public int GetTokenSizeEstimate()
        {
            return tokenSizeEstimate;
        }
        /// <summary>
        /// Writes two lowercase hex digits per byte, then upper-cases the result. A null array
        /// yields an empty string through the catch.
        /// </summary>
        public static string byteArrayToHexString(byte[] data)
        {
            try
            {
                StringBuilder result = new StringBuilder();
                for (int i = 0; i < data.Length; i++)
                {
                    result.Append(data[i].ToString("x2"));
                }
                return result.ToString().ToUpper();
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Reads hex digits in pairs. An odd trailing digit is dropped by the integer division, and
        /// a non-hex pair throws FormatException.
        /// </summary>
        public static byte[] hexDecode(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Byte.Parse(hex.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
            }
            return bytes;
        }
    }
}
