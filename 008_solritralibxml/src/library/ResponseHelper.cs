using Newtonsoft.Json;
using System.Collections.Generic;

namespace solritra.lib.xml.library
{
    /// <summary>
    /// Phản hồi JSON của dịch vụ ký: mã trạng thái, trạng thái, thông báo và dữ liệu.
    /// </summary>
    public static class ResponseHelper
    {
        public static string CreateErrorResponse(MaTrangThai maTrangThai, string message, string status)
        {
            return JsonConvert.SerializeObject(new { code = maTrangThai, status = status, message = message });
        }

        public static string CreateSuccessResponse(MaTrangThai maTrangThai, string message, Dictionary<string, object> data)
        {
            return JsonConvert.SerializeObject(new { code = maTrangThai, status = "success", message = message, data = data });
        }
    }
}
