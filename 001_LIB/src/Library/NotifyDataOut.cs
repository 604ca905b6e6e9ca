using System.Collections.Generic;

namespace LIB.Library
{
    /// <summary>
    /// The VAN API's answer to layThongBao: status and the notices (id, title, content, create_time).
    /// </summary>
    public class NotifyDataOut
    {
        public string status { get; set; }
        public List<dynamic> data { get; set; }
    }
}
