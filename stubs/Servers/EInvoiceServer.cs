// Replacement for the e-invoice provider's web services that LIB (001) calls: the VAN API
// (dangNhapTaiKhoan, layThongTinTaiKhoan, layDanhSachMauHoaDon, layThongBao), the invoice API
// (layThoiGian, layThongTinHoaDon) and the seller API (login, templates). It keeps its accounts
// (password, lock, profile, templates, issued invoices) and notices. A login gets a JWT (HS256)
// that expires after TokenLifetime on the server's Clock; the data routes take only such a token.
// A locked account is answered with code VE017; an account whose profile sets no service_status
// has an expired service package (HET_HAN). Notices travel as base64 of zlib-compressed UTF-8 text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Utilities.Zlib;

namespace Servers
{
    public class EInvoiceServer : LocalServer
    {
        public class Account
        {
            public string Password;
            public bool Locked;
            /// <summary>The customer record (the VAN API's field names: tax_code, name, ...).</summary>
            public JObject Profile = new JObject();
            /// <summary>Templates with the VAN API's field names (number_form, symbol, form_file, ...).</summary>
            public List<JObject> Templates = new List<JObject>();
            /// <summary>Issued invoices (number_form, symbol, invoice_number, link_download_pdf, ...).</summary>
            public List<JObject> Invoices = new List<JObject>();
        }

        public class Notice
        {
            public string Id, Title, Content;
            public DateTime Time;
        }

        public readonly ConcurrentDictionary<string, Account> Accounts = new ConcurrentDictionary<string, Account>();
        public readonly List<Notice> Notices = new List<Notice>();
        /// <summary>The seller API's superadmin password (also its seller id).</summary>
        public string SellerKey = Guid.NewGuid().ToString("N");
        private readonly TimeSpan TokenLifetime = TimeSpan.FromHours(1);
        public Func<DateTime> Clock = () => DateTime.Now;
        private readonly Jwt _jwt = new Jwt();

        // The seller API's template field names for the VAN API's.
        private static readonly Dictionary<string, string> SellerNames = new Dictionary<string, string>
        {
            { "number_form", "template_code" }, { "symbol", "invoice_series" }, { "sign_position", "seller_sign_position" },
            { "display_no_vat", "symbol_no_vat" }, { "create_date", "created_at" }, { "update_date", "updated_at" }, { "form_file", "raw_file" }
        };

        public Account AddAccount(string user, string password, string taxCode, string name)
        {
            var a = new Account { Password = password };
            a.Profile["id"] = Guid.NewGuid().ToString();
            a.Profile["username"] = user;
            a.Profile["tax_code"] = taxCode;
            a.Profile["name"] = name;
            Accounts[user] = a;
            return a;
        }

        private string Token(string user)
        {
            return _jwt.Issue(user, Clock() + TokenLifetime);
        }

        /// <summary>The user of a valid, unexpired bearer token whose account is open, or null.</summary>
        private string User(string authorization)
        {
            string user = _jwt.User(authorization, Clock());
            return user != null && Accounts.ContainsKey(user) && !Accounts[user].Locked ? user : null;
        }

        protected override void Handle(HttpListenerRequest request, byte[] body, HttpListenerResponse response)
        {
            JObject input = body.Length > 0 ? JObject.Parse(Encoding.UTF8.GetString(body)) : new JObject();
            string route = request.Url.AbsolutePath.Trim('/');
            switch (route)
            {
                case "layThoiGian":
                    Send(response, 200, Success(new JObject { ["time"] = Clock().ToString("yyyy-MM-dd HH:mm:ss") }));
                    return;
                case "dangNhapTaiKhoan":
                    Login((string)input.SelectToken("user.username"), (string)input.SelectToken("user.password"), response);
                    return;
                case "login":
                    SellerLogin(request, input, response);
                    return;
            }
            string user = User(request.Headers["Authorization"]);
            if (user == null)
            {
                Send(response, 401, Error("VE401", "Phiên đăng nhập không hợp lệ hoặc đã hết hạn"));
                return;
            }
            Account a = Accounts[user];
            switch (route)
            {
                case "layThongTinTaiKhoan":
                    Send(response, 200, Success(new JObject { ["customer"] = a.Profile }));
                    break;
                case "layDanhSachMauHoaDon":
                    if ((string)input.SelectToken("param.tax_code") != (string)a.Profile["tax_code"])
                        Send(response, 200, Error("VE403", "Mã số thuế không thuộc tài khoản"));
                    else
                        Send(response, 200, Success(new JObject { ["list_invoice_form"] = new JArray(a.Templates) }));
                    break;
                case "templates":
                    bool raw = request.QueryString["options[raw_file]"] == "1";
                    var list = a.Templates.Select(t => new JObject(t.Properties()
                        .Where(p => raw || p.Name != "form_file")
                        .Select(p => new JProperty(SellerNames.ContainsKey(p.Name) ? SellerNames[p.Name] : p.Name, p.Value))));
                    Send(response, 200, Success(new JObject { ["templates"] = new JArray(list) }));
                    break;
                case "layThongTinHoaDon":
                    JObject invoice = a.Invoices.FirstOrDefault(i => new[] { "number_form", "symbol", "invoice_number" }.All(k => (string)i[k] == (string)input[k]));
                    Send(response, 200, invoice == null ? Error("VE404", "Không tìm thấy hóa đơn") : Success(new JObject { ["invoice"] = invoice }));
                    break;
                case "layThongBao":
                    string last = (string)input.SelectToken("param.last_time");
                    DateTime from = string.IsNullOrEmpty(last) ? DateTime.MinValue : DateTime.Parse(last);
                    List<Notice> found;
                    lock (Notices) found = Notices.Where(n => n.Time >= from).ToList();
                    Send(response, 200, new JObject
                    {
                        ["status"] = "success",
                        ["data"] = new JArray(found.Select(n => new JObject
                        {
                            ["id"] = n.Id, ["title"] = Zip(n.Title), ["content"] = Zip(n.Content), ["create_time"] = n.Time.ToString("yyyy-MM-dd HH:mm:ss")
                        }))
                    });
                    break;
                default:
                    Send(response, 404, Error("404", "Không có chức năng " + route));
                    break;
            }
        }

        private void Login(string user, string password, HttpListenerResponse response)
        {
            Account a;
            if (user == null || !Accounts.TryGetValue(user, out a) || a.Password != password)
                Send(response, 200, Error("VE001", "Sai tên đăng nhập hoặc mật khẩu"));
            else if (a.Locked)
                Send(response, 200, Error("VE017", "Tài khoản đã bị khóa"));
            else
                Send(response, 200, Success(new JObject
                {
                    ["jwt_token"] = Token(user),
                    ["expiration_time"] = (Clock() + TokenLifetime).ToString("yyyy-MM-dd HH:mm:ss"),
                    ["service_status"] = a.Profile["service_status"] ?? "HET_HAN"
                }));
        }

        /// <summary>The seller API logs an account in by its tax code (0100000000-001 for a branch)
        /// under the superadmin's Basic credentials and seller id.</summary>
        private void SellerLogin(HttpListenerRequest request, JObject input, HttpListenerResponse response)
        {
            string basic = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("superadmin:" + SellerKey));
            if (request.Headers["Authorization"] != basic || (string)input["seller_id"] != SellerKey)
            {
                Send(response, 401, Error("VE401", "Sai thông tin xác thực"));
                return;
            }
            string code = ((string)input["username"] ?? "").Replace("-", "");
            var found = Accounts.FirstOrDefault(p => ((string)p.Value.Profile["tax_code"] ?? "").Replace("-", "") == code);
            if (found.Value == null)
                Send(response, 200, Error("VE001", "Không tìm thấy tài khoản"));
            else if (found.Value.Locked)
                Send(response, 200, Error("VE017", "Tài khoản đã bị khóa"));
            else
                Send(response, 200, Success(new JObject { ["access_token"] = Token(found.Key), ["account"] = found.Value.Profile }));
        }

        /// <summary>Base64 of the zlib stream (header, deflate, Adler-32) of the UTF-8 text.</summary>
        private static string Zip(string text)
        {
            var ms = new MemoryStream();
            using (var z = new ZOutputStream(ms, JZlib.Z_BEST_COMPRESSION))
            {
                byte[] data = Encoding.UTF8.GetBytes(text ?? "");
                z.Write(data, 0, data.Length);
            }
            return Convert.ToBase64String(ms.ToArray());
        }

        private static JObject Success(JObject data) { return new JObject { ["status"] = "success", ["code"] = "", ["message"] = "", ["data"] = data }; }
        private static JObject Error(string code, string message) { return new JObject { ["status"] = "error", ["code"] = code, ["message"] = message }; }
        private static void Send(HttpListenerResponse r, int status, JObject o) { Reply(r, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(o.ToString(Formatting.None))); }
    }
}
