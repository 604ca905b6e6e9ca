/*
 * Holds a reply with status, code and message strings plus a nested block carrying a JWT token,
 * its expiration time, service and switch status and a report file id.
 */
using Newtonsoft.Json;

namespace LIB.API.Output
{
    public class ApiDangNhapTaiKhoan
    {
        public string status { get; set; }
        public string code { get; set; }
        public string message { get; set; }
        public DataOut data { get; set; }

        public class DataOut
        {
            public string jwt_token { get; set; }
            public string expiration_time { get; set; }
            public string service_status { get; set; }
            public string switch_status { get; set; }
            public string report_file_id { get; set; }
        }
        /// <summary>
        /// Returns a shallow copy, so the copy and the original share the same nested data object.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
