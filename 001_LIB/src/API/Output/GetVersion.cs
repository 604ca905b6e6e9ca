/*
 * Reply shape whose data block carries version, auto, version_info, link_update, time and status,
 * all as text.
 */
namespace LIB.API.Output
{
    public class GetVersion
    {
        public string status { get; set; }
        public string message { get; set; }
        public DataOut data { get; set; }

        public class DataOut
        {
            public string version { get; set; }
            public string auto { get; set; }
            public string version_info { get; set; }
            public string link_update { get; set; }
            public string time { get; set; }
            public string status { get; set; }
        }
    }
}
