/*
 * Holds a status code, error text, server time and token expiry; only the code is numeric.
 */
namespace solritra.lib.common.library.output
{
    public class TimeServer
    {
        public int status_code { get; set; }
        public string error_desc { get; set; }
        public string time_server { get; set; }
        public string tokenExpiredTo { get; set; }
    }
}
