using Newtonsoft.Json.Linq;
using solritra.lib.common.library;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace solritra.lib.xml.library
{
    /// <summary>
    /// Đăng nhập, kiểm tra file và dữ liệu tạm của dịch vụ ký. The sign-in record of a user is
    /// the one the sign-in service saves in Publib.PathFileAccountServer as user_name.json (keys of
    /// Publib.jsonLogin).
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// "" when the user is signed in, else the error response. With is_use_request_login the
        /// request's auth_data must be the user's access_token.
        /// </summary>
        public static Task<string> checkLogin(string json)
        {
            JObject request = JObject.Parse(json);
            string user_name = Publib._getValueToString(request["user_name"]);
            string file = Publib.PathFileAccountServer + user_name + ".json";
            if (user_name == "" || user_name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !File.Exists(file))
            {
                return Task.FromResult(ResponseHelper.CreateErrorResponse(MaTrangThai.KhongXacDinh, "Chưa đăng nhập", "error"));
            }
            JObject login = JObject.Parse(Publib.readTextFile(file));
            string access_token = Publib._getValueToString(login["access_token"]);
            DateTime expired;
            if (access_token == "" || (DateTime.TryParse(Publib._getValueToString(login["expired_date"]), CultureInfo.InvariantCulture, DateTimeStyles.None, out expired) && expired < DateTime.Now))
            {
                return Task.FromResult(ResponseHelper.CreateErrorResponse(MaTrangThai.KhongXacDinh, "Phiên đăng nhập đã hết hạn", "error"));
            }
            if ((bool?)request["is_use_request_login"] == true && Publib._getValueToString(request["auth_data"]) != access_token)
            {
                return Task.FromResult(ResponseHelper.CreateErrorResponse(MaTrangThai.KhongXacDinh, "Thông tin đăng nhập không đúng", "error"));
            }
            return Task.FromResult("");
        }

        public static bool ValidateFileInfo(JToken file, string user_name, List<objFile> lstError)
        {
            string file_id = Publib._getValueToString(file["file_id"]);
            string file_name = Publib._getValueToString(file["file_name"]);
            if (file_id == "" || file_name == "" || Publib._getValueToString(file["content_file"]) == "")
            {
                addFileError(new objFile() { file_id = file_id, file_name = file_name }, "Thiếu thông tin file", user_name, lstError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the keys in the saved data of the file (dir + hex of file_id + ".json"), keeping
        /// the others.
        /// </summary>
        public static void UpdateJsonFile(string dir, string file_id, Dictionary<string, string> values)
        {
            string file = dir + Utils.EncodeToHex(file_id) + ".json";
            JObject data = File.Exists(file) && new FileInfo(file).Length > 0 ? JObject.Parse(Publib.readTextFile(file)) : new JObject();
            foreach (KeyValuePair<string, string> item in values)
            {
                data[item.Key] = item.Value;
            }
            File.WriteAllText(file, data.ToString());
        }

        public static void addFileError(objFile file, string message, string user_name, List<objFile> lstError)
        {
            file.status = "error";
            lstError.Add(file);
            Trace.WriteLine(user_name + " " + file.file_id + ": " + message);
        }
    }
}
