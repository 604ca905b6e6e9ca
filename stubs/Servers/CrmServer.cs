// Replacement for the CRM web API that LIB (001) imports invoices from and reports issued
// invoices back to. It keeps its invoices (items {invoice, customer, order, files}) and the
// reports it received; every call needs its Basic user and password. layDanhSachHoaDonChoXuat
// (POST {time, key}, or GET ?Dfrom&Dto&Cma_dvcs, also as layDanhSachHoaDonXuat) lists the
// invoices with no number yet from that time or in that date range; capNhatHoaDon {data: {id,
// invoice_number, ...}} numbers the invoice and keeps the report.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    public class CrmServer : LocalServer
    {
        public readonly string UserName, Password, Key;
        public readonly List<JObject> Invoices = new List<JObject>();
        public readonly List<JObject> Reports = new List<JObject>();

        public CrmServer(string user, string password, string key)
        {
            UserName = user;
            Password = password;
            Key = key;
        }

        protected override void Handle(HttpListenerRequest request, byte[] body, HttpListenerResponse response)
        {
            if (request.Headers["Authorization"] != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(UserName + ":" + Password)))
            {
                Send(response, 401, Error("401", "Sai tài khoản hoặc mật khẩu"));
                return;
            }
            JObject input = body.Length > 0 ? JObject.Parse(Encoding.UTF8.GetString(body)) : new JObject();
            string route = request.Url.AbsolutePath.Trim('/');
            lock (Invoices)
            {
                if (route == "capNhatHoaDon")
                {
                    JObject data = (JObject)input["data"];
                    JObject item = data == null ? null : Invoices.FirstOrDefault(p => (string)p.SelectToken("invoice.id") == (string)data["id"]);
                    if (item == null)
                    {
                        Send(response, 200, Error("404", "Không tìm thấy hóa đơn"));
                        return;
                    }
                    item["invoice"]["invoice_number"] = data["invoice_number"];
                    Reports.Add(data);
                    Send(response, 200, new JObject { ["status"] = "success", ["code"] = "", ["message"] = "Cập nhật thành công" });
                    return;
                }
                if (route != "layDanhSachHoaDonChoXuat" && route != "layDanhSachHoaDonXuat")
                {
                    Send(response, 404, Error("404", "Không có chức năng " + route));
                    return;
                }
                DateTime from, to = DateTime.MaxValue;
                if (request.HttpMethod == "GET")
                {
                    from = DateTime.Parse(request.QueryString["Dfrom"]);
                    to = DateTime.Parse(request.QueryString["Dto"]).AddDays(1);
                }
                else if ((string)input["key"] != Key)
                {
                    Send(response, 200, Error("KEY", "Sai mã kết nối"));
                    return;
                }
                else
                    from = DateTime.Parse((string)input["time"]);
                var pending = Invoices.Where(p =>
                {
                    string number = (string)p.SelectToken("invoice.invoice_number");
                    DateTime time = DateTime.Parse((string)p.SelectToken("invoice.time"));
                    return (string.IsNullOrEmpty(number) || number.Trim('0') == "") && time >= from && time < to;
                });
                Send(response, 200, new JObject
                {
                    ["status"] = "success",
                    ["data"] = new JObject { ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["item"] = new JArray(pending) }
                });
            }
        }

        private static JObject Error(string code, string message) { return new JObject { ["status"] = "error", ["code"] = code, ["message"] = message }; }
        private static void Send(HttpListenerResponse r, int status, JObject o) { Reply(r, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(o.ToString(Formatting.None))); }
    }
}
