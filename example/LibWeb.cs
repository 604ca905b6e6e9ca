/*
 * Starts a local e-invoice server seeded with one account and two templates, logs in through the
 * library's API client and prints the account's templates. The JWT from the login answer is stored
 * on the settings before templates are requested, so that request runs as the logged-in account.
 * The server is disposed when the using block ends, whether the job returns early or finishes.
 */
using System;
using System.Text;
using LIB.Admin;
using LIB.API.Output;
using LIB.ConfigPara;
using LIB.Library;
using LIB.Model;
using Newtonsoft.Json.Linq;
using Servers;

namespace Example
{
    /// <summary>
    /// 001 LIB: log in to the e-invoice service (its local replacement, started here) and list the
    /// account's invoice templates.
    /// </summary>
    public static partial class Program
    {
        /// <summary>einvoice-templates [user] [password]: the server holds 0102519043 / Mk@2024.</summary>
        static void EInvoiceTemplates(string[] a)
        {
            using (var server = new EInvoiceServer())
            {
                EInvoiceServer.Account acc = server.AddAccount("0102519043", "Mk@2024", "0102519043", "Công ty Bán");
                acc.Templates.Add(new JObject { ["id"] = "T1", ["invoice_type"] = "01GTKT", ["number_form"] = "1", ["symbol"] = "C24TAA" });
                acc.Templates.Add(new JObject { ["id"] = "T2", ["invoice_type"] = "02GTTT", ["number_form"] = "2", ["symbol"] = "C24TBB" });
                Config.ApiAddressConfigVan = server.Url;
                // With no arguments, the login uses the same user name and password the account
                // was seeded with above.
                var login = new objServerConfig { Url = server.Url, UserName = a.Length > 0 ? a[0] : "0102519043", Pass = a.Length > 1 ? a[1] : "Mk@2024" };
                var settings = new objSettings
                {
                    _oConnectionType = new objConnectionType(), _oSystemPara = new objSystemPara(), _oProxyClient = objProxyClient._getProxyClient(),
                    _oServerConfigHoaDon = login, _oServerConfigVan = (objServerConfig)login.Clone()
                };
                // The VAN config is cloned from the login config, and its Url is then set to the
                // global VAN address pointed at the local server, so both configs target it.
                settings._oServerConfigVan.Url = Config.ApiAddressConfigVan;
                Console.OutputEncoding = new UTF8Encoding(false);
                ApiDangNhapTaiKhoan r = vAPI._dangNhapTaiKhoan(settings, false);
                // A missing answer and a non-success status are reported differently, and either
                // one stops the job before templates are requested.
                if (r == null || r.status != "success")
                {
                    Console.WriteLine("login failed: " + (r == null ? "no answer" : r.code + " " + r.message));
                    return;
                }
                Console.WriteLine("logged in, token valid until " + r.data.expiration_time);
                settings.jwt_token = r.data.jwt_token;
                string message = "";
                // The unit's tax code is taken from the login user name. message is passed by
                // reference, and it is printed afterwards only when the call filled it in.
                foreach (FormTypeOutput.formtype f in FormTypeModel._layDanhSachMauHoaDon(settings, new UnitModel { C_TAX_CODE = login.UserName }, true, ref message))
                    Console.WriteLine(f.id + "\t" + f.invoice_type + "\t" + f.number_form + "\t" + f.symbol);
                if (message != "") Console.WriteLine(message);
            }
        }
    }
}
