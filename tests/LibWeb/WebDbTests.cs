/*
 * Runs the `vAPI`, `NotifyModel` and `vDateTime` calls against the e-invoice test server in
 * `WebServers` and checks the config, activation and unit rows they leave in the `MariaDb`
 * fixture's database. Each test builds its settings through `Settings`, which loads a named
 * connection file and then points the invoice config and both accounts at the fixture's server.
 * Tests then read single config rows back through `Row`. The account lock, the notice list, the
 * server clock and `PASS_IVAN_NEW` are all shared by the whole collection. Tests that change them
 * restore them in `finally` or edit them under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LIB.API.Output;
using LIB.Library;
using LIB.Message;
using LIB.Model;
using Servers;
using Tests.Db;
using Xunit;

namespace Tests.LibWeb
{
    /// <summary>The web jobs that keep what they fetch in the main database (MariaDB).</summary>
    [Collection("LibWeb")]
    public class WebDbTests
    {
        /// <summary>
        /// Both fixtures are shared by every test in the "LibWeb" collection, so a change made to
        /// either one is seen by the tests that run after it.
        /// </summary>
        private readonly WebServers _web;
        private readonly MariaDb _db;

        public WebDbTests(WebServers web, MariaDb db) { _web = web; _db = db; }

        /// <summary>Settings from the connection file, then the account the login form gives.</summary>
        private objSettings Settings(string name)
        {
            objSettings s = LibDb.LibDb.Settings(_db, name);
            s._oServerConfigHoaDon.Url = _web.EInvoice.Url;
            // The same user and password go on the HoaDon and Van configs, so whichever config the
            // login code reads matches the one account seeded on the test server.
            s._oServerConfigHoaDon.UserName = s._oServerConfigVan.UserName = WebServers.User;
            s._oServerConfigHoaDon.Pass = s._oServerConfigVan.Pass = WebServers.Pass;
            return s;
        }

        /// <summary>
        /// `Single()` throws when the name has no row or several rows, so a missing or duplicated
        /// config row fails the test instead of one row being picked.
        /// </summary>
        private static string Row(objSettings s, string name) => ConfigModel._loadDataByName(s, name).Single().C_VALUE;

        [Fact]
        public void J5_login_keeps_token_account_and_lock_rows()
        {
            objSettings s = Settings("w5");
            ApiDangNhapTaiKhoan r = vAPI._dangNhapTaiKhoan(s, true);
            Assert.Equal(r.data.jwt_token, s.jwt_token);
            // The row joins the token and its expiration time with ';', as in "token;expiration".
            Assert.Equal(r.data.jwt_token + ";" + r.data.expiration_time, Row(s, "JWT_TOKEN"));
            Assert.Equal("true", Row(s, "LOCK_ACCOUNT"));
            // A fresh `objSettings` carrying only the file name goes back through
            // `_getAllSettings`. The two asserts therefore show that the password and URL kept by
            // the login can be read again from storage.
            objSettings again = objSettings._getAllSettings(new objSettings { FileConfigName = s.FileConfigName });
            Assert.Equal(WebServers.Pass, again._oServerConfigHoaDon.Pass);
            Assert.Equal(_web.EInvoice.Url, again._oServerConfigVan.Url);

            EInvoiceServer.Account a = _web.EInvoice.Accounts[WebServers.User];
            a.Locked = true;
            // The `finally` unlocks the shared account even when the assert throws, so later tests
            // in the collection can still log in.
            try { Assert.Equal("VE017", vAPI._dangNhapTaiKhoan(s, true).code); }
            finally { a.Locked = false; }
            // After the refused login the row reads "false" while `_khoataikhoan` is true. The
            // next successful login turns both back.
            Assert.Equal("false", Row(s, "LOCK_ACCOUNT"));
            Assert.True(s._khoataikhoan);
            Assert.Equal("success", vAPI._dangNhapTaiKhoan(s, true).status);
            Assert.Equal("true", Row(s, "LOCK_ACCOUNT"));
            Assert.False(s._khoataikhoan);
        }

        [Fact]
        public void J5_password_typed_again_is_the_one_resent()
        {
            objSettings s = Settings("w5p");
            // Both configs start with a password the server rejects, which makes
            // `_dangNhapTaiKhoan` open the `MessageConfirmPass` prompt.
            s._oServerConfigHoaDon.Pass = s._oServerConfigVan.Pass = "cũ";
            int shown = 0;
            // A Windows Forms timer ticks on the thread's message loop. Its ticks therefore run
            // inside the modal prompt's loop while `_dangNhapTaiKhoan` is blocked on that prompt.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (o, e) =>
            {
                MessageConfirmPass f = Application.OpenForms.OfType<MessageConfirmPass>().FirstOrDefault();
                if (f == null) return;
                // `shown++ == 0` is true only for the first tick that finds a form, which types
                // the right password and accepts. Any later prompt is cancelled so it cannot hang
                // the test, and it still shows up as `shown` above 1.
                if (shown++ == 0) { f.txtPass.Text = WebServers.Pass; ((Button)f.AcceptButton).PerformClick(); }
                else ((Button)f.CancelButton).PerformClick();
            };
            timer.Start();
            ApiDangNhapTaiKhoan r = vAPI._dangNhapTaiKhoan(s, true);
            timer.Dispose();
            Assert.Equal(1, shown);
            Assert.Equal("success", r.status);
            // The stored value is base64 of user and password joined by ':', and it uses the
            // password typed into the prompt.
            Assert.Equal(Security._base64Encode(WebServers.User + ":" + WebServers.Pass), Row(s, "CONFIG_ACCOUNT_INFO"));
        }

        [Fact]
        public void J5_J10_seller_login_creates_the_activation_and_unit_rows_and_lists_templates()
        {
            objSettings s = Settings("w5s");
            s._oSystemPara.IsLoginBySeller = true;
            // `PASS_IVAN_NEW` is a process-wide static that `WebServers` sets to the server's
            // seller key. It is saved and put back in `finally` so the second login and later
            // tests see the right key.
            string key = LIB.Admin.Config.PASS_IVAN_NEW;
            LIB.Admin.Config.PASS_IVAN_NEW = "sai";
            try { Assert.Equal("VE401", vAPI._dangNhapTaiKhoan(s, false).code); }
            finally { LIB.Admin.Config.PASS_IVAN_NEW = key; }
            // The refused seller login creates no activation row.
            Assert.Null(ActiveModel._loadDataByUsername(s));
            Assert.Equal("success", vAPI._dangNhapTaiKhoan(s, false).status);
            Assert.StartsWith(s.jwt_token + ";", Row(s, "JWT_TOKEN"));
            ActiveModel active = ActiveModel._loadDataByUsername(s);
            // Comparing arrays checks the transaction code and both empty dates in one assert.
            Assert.Equal(new[] { WebServers.User, "", "" }, new[] { active.C_TRANSACTION_CODE, active.C_ACTIVE_DATE, active.C_TO_DATE });
            UnitModel unit = UnitModel._loadDataByUsername(s, WebServers.User);
            Assert.Equal("Công ty Bán", unit.C_NAME);
            Assert.Equal((string)_web.EInvoice.Accounts[WebServers.User].Profile["id"], unit.FK_ACCOUNT);

            // The seller API's templates, renamed to the model's fields.
            string message = "";
            List<FormTypeOutput.formtype> sold = FormTypeModel._layDanhSachMauHoaDon(s, unit, true, ref message);
            // Each template is flattened to id:number_form:symbol:sign_position:form_file. T2 is
            // seeded without a sign position or form file, so both come back empty and give
            // "T2:2:C24TBB::". The order follows the server's list.
            Assert.Equal(new[] { "T1:1:C24TAA:1:<html/>", "T2:2:C24TBB::" }, sold.Select(f => f.id + ":" + f.number_form + ":" + f.symbol + ":" + f.sign_position + ":" + f.form_file));
            Assert.True(sold[0].is_multi_vat);
        }

        [Fact]
        public void J12_notices_are_kept_with_the_last_time()
        {
            // Edits to the notice list are made under the list's own lock.
            lock (_web.EInvoice.Notices)
            {
                _web.EInvoice.Notices.Clear();
                _web.EInvoice.Notices.Add(new EInvoiceServer.Notice { Id = "K1", Title = "Bảo trì", Content = "Tối nay", Time = new DateTime(2024, 4, 1, 8, 0, 0) });
            }
            objSettings s = Settings("w12");
            // The notice calls need the token from a fresh login.
            s.jwt_token = vAPI._dangNhapTaiKhoan(s, false).data.jwt_token;
            NotifyModel._loadDataOnServer(s, null);
            Assert.Equal("2024-04-01 08:00:00", Row(s, "NOTIFY_LAST"));

            lock (_web.EInvoice.Notices)
                _web.EInvoice.Notices.Add(new EInvoiceServer.Notice { Id = "K2", Title = "Phiên bản", Content = "2.1", Time = new DateTime(2024, 4, 2, 9, 0, 0) });
            // The second fetch passes the stored last time. The row then holds the newer notice's
            // time plus one second, so 09:00:00 gives 09:00:01.
            NotifyModel._loadDataOnServer(s, DateTime.Parse(Row(s, "NOTIFY_LAST")));
            Assert.Equal("2024-04-02 09:00:01", Row(s, "NOTIFY_LAST"));
            List<NotifyModel> kept = NotifyModel._loadData(s);
            // Both notices are kept, newest first.
            Assert.Equal(new[] { "K2:Phiên bản", "K1:Bảo trì" }, kept.Select(n => n.PK_NOTIFY + ":" + n.C_TITLE));
        }

        [Fact]
        public void J21_client_date_behind_the_database_takes_the_invoice_api_date()
        {
            objSettings s = Settings("w21");
            // With `IsTimeClient` false the date comes from the server. The local date is set
            // three days behind so that `_getDateTime` has to take the API's date.
            s._oSystemPara.IsTimeClient = false;
            DateTime api = DateTime.Today.AddDays(2).AddHours(9);
            s._oConnectionType.DateCurent = DateTime.Today.AddDays(-3);
            Func<DateTime> clock = _web.EInvoice.Clock;
            _web.EInvoice.Clock = () => api;
            try
            {
                // The result has the API's date but the local time of day. `DateCurent` is
                // replaced by the full API time.
                DateTime got = vDateTime._getDateTime(s, false);
                Assert.Equal(api, s._oConnectionType.DateCurent);
                Assert.Equal(api.Date, got.Date);
                // `Duration()` makes the difference absolute. The one-minute window allows for
                // time passing during the call.
                Assert.True((DateTime.Now.TimeOfDay - got.TimeOfDay).Duration() < TimeSpan.FromMinutes(1));
            }
            finally { _web.EInvoice.Clock = clock; }
        }
    }
}
