using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using solritra.lib.common.library.input;

namespace solritra.lib.common.library
{
    /// <summary>
    /// A request to the signing service: the user and sign-in data, the signer certificate, the
    /// files to hash (files) or to finish (listFile), and the TSA access of the user.
    /// </summary>
    public class SignRequest
    {
        public string user_name { get; set; }
        public string auth_data { get; set; }
        public bool is_use_request_login { get; set; }
        public string certificate { get; set; }
        public List<JToken> files { get; set; }
        public List<objFile> listFile { get; set; }
        public string user_name_tsa { get; set; }
        public string access_token_tsa { get; set; }

        public SignRequest() { }

        /// <summary>
        /// A request for the TSA user of a decrypted SignTsaRequest (SignTsaRequestHelper).
        /// </summary>
        public SignRequest(SignTsaRequest signTsaRequest)
        {
            user_name_tsa = signTsaRequest.user_name;
            access_token_tsa = signTsaRequest.access_token;
        }
    }
}
