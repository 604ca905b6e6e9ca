using System.Collections.Generic;

namespace LIB.Library
{
    /// <summary>
    /// The VAN API's answer to layThongBao: status and the notices (id, title, content, create_time).
    /// </summary>
    public class NotifyDataOut
    {
        public string status { get; set; }
        public List<DataOut> data { get; set; }

        public class DataOut
        {
            public string id { get; set; }
            public string title { get; set; }
            public string content { get; set; }
            public string create_time { get; set; }
        }
    }
}
