/*
 * Starts one e-invoice, one CRM and one signing test server for the "LibWeb" collection, which
 * turns off parallel runs because `Config` statics are process-wide. The constructor seeds the
 * e-invoice server with one account and two invoice templates, then points the static `Config`
 * addresses, seller key and API credentials at these servers. `Settings` builds an `objSettings`
 * with no database, with every server config aimed at the matching test server. `Dispose` shuts
 * all three servers down when the collection ends.
 */
using System;
using LIB.Admin;
using LIB.ConfigPara;
using LIB.Library;
using Newtonsoft.Json.Linq;
using Servers;
using Xunit;

namespace Tests.LibWeb
{
    /// <summary>
    /// The e-invoice, CRM and signing server replacements, started once; the tests run alone
    /// because Admin.Config and the process-wide proxy are shared.
    /// </summary>
    [CollectionDefinition("LibWeb", DisableParallelization = true)]
    public class WebCollection : ICollectionFixture<WebServers>, ICollectionFixture<Tests.Db.MariaDb> { }

    public class WebServers : IDisposable
    {
        /// <summary>
        /// The account every test logs in with. `WebDbTests` copies these values into both account
        /// configs.
        /// </summary>
        public const string User = "0102519043", Pass = "Mk@2024";
        public readonly EInvoiceServer EInvoice = new EInvoiceServer();
        public readonly CrmServer Crm = new CrmServer("crm", "crm-pass", "crm-key");
        public readonly SignServer Sign = new SignServer();

        public WebServers()
        {
            // The profile fields set here are what the seller login copies into the unit row.
            // `WebDbTests` also reads `Profile["id"]` back as the unit's `FK_ACCOUNT`.
            EInvoiceServer.Account a = EInvoice.AddAccount(User, Pass, User, "Công ty Bán");
            a.Profile["address_business"] = "Số 1 Hà Nội";
            a.Profile["phone_number"] = "0243000000";
            a.Profile["cert_serial"] = "5A0B";
            a.Profile["service_status"] = SEnum.TrangThai.GoiDichVu.DaKichHoat;
            // T1 carries every field, including `is_multi_vat`. T2 leaves out the sign position,
            // form file and `is_multi_vat`, which the template test expects to come back empty.
            a.Templates.Add(new JObject { ["id"] = "T1", ["invoice_type"] = "01GTKT", ["number_form"] = "1", ["symbol"] = "C24TAA", ["sign_position"] = "1", ["form_file"] = "<html/>", ["is_multi_vat"] = true });
            a.Templates.Add(new JObject { ["id"] = "T2", ["invoice_type"] = "02GTTT", ["number_form"] = "2", ["symbol"] = "C24TBB" });
            // These statics are shared by the whole process. Setting them once here sends every
            // test in the collection to these servers.
            Config.ApiAddressConfigVan = EInvoice.Url;
            Config.ApiAddressKeKhaiHoaDonV3 = EInvoice.Url;
            Config.PASS_IVAN_NEW = EInvoice.SellerKey;
            Config.UserNameAuthorizationApi = "api";
            Config.PassAuthorizationApi = "api-pass";
            // The "api" user matches the authorization pair set just above, and "rs" matches the
            // RS config that `Settings` builds.
            Sign.Users["api"] = "api-pass";
            Sign.Users["rs"] = "rs-pass";
            Sign.Slots["1"] = "1234";
        }

        /// <summary>Settings as _getAllSettings leaves them, without a database.</summary>
        public objSettings Settings(string user = User, string pass = Pass)
        {
            // Only the HoaDon and Van configs take the `user` and `pass` arguments, so a caller
            // can build settings for another account or a wrong password.
            return new objSettings
            {
                _oConnectionType = new objConnectionType(),
                _oSystemPara = new objSystemPara { AddressPortE = Sign.Url, ApiCrm = Crm.Url, UsernameCrm = "crm", PasswordCrm = "crm-pass", KeyCrm = "crm-key" },
                _oProxyClient = new objProxyClient(),
                _oServerConfigHoaDon = new objServerConfig { Url = EInvoice.Url, UserName = user, Pass = pass },
                _oServerConfigVan = new objServerConfig { Url = EInvoice.Url, UserName = user, Pass = pass },
                _oServerConfigCrm = new objServerConfig { Url = Crm.Url, UserName = "crm", Pass = "crm-pass" },
                _oServerConfigRS = new objServerConfig { Url = Sign.Url, UserName = "rs", Pass = "rs-pass" },
            };
        }

        public void Dispose()
        {
            EInvoice.Dispose();
            Crm.Dispose();
            Sign.Dispose();
        }
    }
}
