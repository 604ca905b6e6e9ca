/*
 * Request body where token_data and time_stamp_query come from JSON; SignTsaRequestHelper
 * overwrites the last three from the decrypted token.
 */
namespace solritra.lib.common.library.input
{
    public class SignTsaRequest
    {
        public string token_data { get; set; }

        public string time_stamp_query { get; set; }

        public string user_name { get; set; }
        public string access_token { get; set; }
        public string expired_date { get; set; }
    }
}
