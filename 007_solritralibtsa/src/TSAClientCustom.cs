/*
 * Builds an RFC 3161 time-stamp request for a digest, sends it over an HTTP POST through the
 * shared API layer, and returns the encoded time-stamp token for iText to embed. The digest goes
 * through a hex round trip, then into a BouncyCastle request with a tick-based nonce and a
 * certificate request. The response is checked against that request before the token is extracted.
 * The constructor copies the TSA access token and user name from the sign request, and every call
 * reads the endpoint and logging flag from configuration.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using iText.Kernel.Pdf;
using iText.Signatures;
using iText.Kernel.Crypto;
using iText.Commons.Digest;
using Org.BouncyCastle.Tsp;
using solritra.lib.common.library;
using System.Text;
using System.Security.Cryptography;

namespace solritra.lib.tsa
{
    public class TSAClientCustom : ITSAClient
    {
        /// <summary>
        /// Set after each successful call to the token length plus 32, so a 3000-byte token gives
        /// 3032.
        /// </summary>
        protected internal int tokenSizeEstimate;

        /**
          * String value that takes the name of {@link DigestAlgorithms}.
          */
        protected internal string digestAlgorithm;

        protected internal string accesstoken = "";
        protected internal string username = "";

         /// <summary>
         /// The digest name given here is used both for the request's hash OID and for the digest
         /// that iText computes.
         /// </summary>
         public TSAClientCustom(string digestAlgorithm, solritra.lib.common.library.SignRequest signRequest)
         {
            this.digestAlgorithm = digestAlgorithm;
            accesstoken = signRequest.access_token_tsa;
            username = signRequest.user_name_tsa;
         } 

        /**
         * Obtains an encoded timestamp token.
         *
         * @param imprint the message digest to be time-stamped
         *
         * @return encoded time stamp token.
         * 
         * @throws Exception when timestamp token retrieval fails
         */
        public byte[] GetTimeStampToken(byte[] imprint)
        {
            try
            {
                // Upper-case hex of the imprint, passed through Publib and decoded back to bytes
                // before it goes into the request.
                string sImprint = byteArrayToHexString(imprint);
                byte[] hash = hexDecode(Publib._getValueToString(sImprint));

                var generator = new TimeStampRequestGenerator();
                generator.SetCertReq(true);


                DateTime dateNow = DateTime.Now;
                // The nonce is the local clock's tick count, and response.Validate later compares
                // it with the reply.
                var nonce = Org.BouncyCastle.Math.BigInteger.ValueOf(dateNow.Ticks);

                var request = generator.Generate
                (
                    DigestAlgorithms.GetAllowedDigest(digestAlgorithm),
                    hash,
                    nonce
                );

                byte[] requestBytes = request.GetEncoded();

                // Call the communications layer
                solritra.lib.common.library.objSettingApi objApi = new solritra.lib.common.library.objSettingApi();
                objConfig objCfg = ConfigService.Instance.ResolveConfig("");

                objApi.Url = objCfg.tsa_link_api;

                objApi.is_log = Publib._attemptConvertBool(objCfg.is_log);
                objApi.jwt_token = Publib._getValueToString(accesstoken);

                // Gives "api_v2_cert_get-tsr-v2" as the name under which this call is logged.
                objApi.api_name = "api/v2/cert/get-tsr-v2".Replace("/", "_");
                objApi.UserNameSOLRITRA = Publib._getValueToString(username);
                
                string message = "";
                byte[] responseBytes = vAPI.CallTsa(objApi, "api/v2/cert/get-tsr-v2", requestBytes, ref message, "POST");
                // A non-empty message from the transport layer means failure, so the response
                // bytes are never parsed.
                if (!(string.IsNullOrEmpty(message)))
                {
                    throw new System.Exception(message);
                }                

                // Handle the TSA response
                var response = new TimeStampResponse(responseBytes);

                // validate communication level attributes (RFC 3161 PKIStatus)
                response.Validate(request);
                // Only PKIStatus 0 (granted) is accepted, and any other status is raised with the
                // TSA's status text.
                if (response.Status != 0)
                    throw new Exception("TSA error: " + response.Status + " - " + response.GetStatusString());

                // extract just the time-stamp token (RFC 3161 is defining a CMS SignedData object, with
                // encapsulated time-stamp token!)
                TimeStampToken timeStampToken = response.TimeStampToken;
                byte[] tokenEncoded = timeStampToken.GetEncoded();

                tokenSizeEstimate = tokenEncoded.Length + 32;
                return tokenEncoded;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
        }

        /**
         * @return a fixed estimate of <code>4096</code> bytes for the size of the time stamp token.
         */
        public int GetTokenSizeEstimate()
        {
            // Use 4KB as a safe estimate.
            return 4096;
        }       
        

        /// <summary>
        /// Writes two lower-case hex digits per byte and upper-cases the whole, so {0x0A, 0xFF}
        /// gives "0AFF"; a null array is caught and yields an empty string.
        /// </summary>
        public string byteArrayToHexString(byte[] data)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < data.Length; i++)
                {
                    sb.Append(data[i].ToString("x2"));
                }
                return sb.ToString().ToUpper();
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Reads pairs of hex digits, so "0AFF" gives {10, 255} and "ABC" gives just {0xAB}; a
        /// non-hex pair throws FormatException.
        /// </summary>
        public byte[] hexDecode(string hex)
        {
            byte[] result = new byte[hex.Length / 2];
            for (int i = 0; i < result.Length; i++)
                result[i] = byte.Parse(hex.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            return result;
        }

        /// <summary>
        /// Explicit implementation, reachable only through ITSAClient; iText hashes with this
        /// digest before calling GetTimeStampToken.
        /// </summary>
        IMessageDigest ITSAClient.GetMessageDigest()
        {
            return DigestAlgorithms.GetMessageDigest(this.digestAlgorithm);
        }

    }
}
