/*
 * Calls the e-invoice API fixture through the library's login, unit profile, template, notice and
 * server-time methods. LoggedIn logs in and stores the token in the settings. The token-dependent
 * tests compare that with plain settings, which the server refuses. Two tests replace the
 * fixture's Clock and put it back in finally, because the fixture is shared across the LibWeb
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LIB.API.Output;
using LIB.Library;
using LIB.Model;
using Servers;
using Xunit;

namespace Tests.LibWeb
{
    [Collection("LibWeb")]
    public class EInvoiceApiTests
    {
        private readonly WebServers _web;

        public EInvoiceApiTests(WebServers web) { _web = web; }

        private objSettings LoggedIn()
        {
            objSettings s = _web.Settings();
            s.jwt_token = vAPI._dangNhapTaiKhoan(s, false).data.jwt_token;
            return s;
        }

        [Fact]
        public void J5_login_returns_a_token_wrong_password_fails()
        {
            ApiDangNhapTaiKhoan ok = vAPI._dangNhapTaiKhoan(_web.Settings(), false);
            Assert.Equal("success", ok.status);
            // A JWT is three dot-separated parts.
            Assert.Equal(3, ok.data.jwt_token.Split('.').Length);
            // The token has to stay valid for more than 50 minutes from now.
            Assert.True(DateTime.Parse(ok.data.expiration_time) > DateTime.Now.AddMinutes(50));
            Assert.Equal(SEnum.TrangThai.GoiDichVu.DaKichHoat, ok.data.service_status);
            // A service package that nobody paid for has expired.
            _web.EInvoice.AddAccount("0102519044", WebServers.Pass, "0102519044", "Công ty Hết hạn");
            Assert.Equal(SEnum.TrangThai.GoiDichVu.HetHan, vAPI._dangNhapTaiKhoan(_web.Settings("0102519044"), false).data.service_status);

            ApiDangNhapTaiKhoan bad = vAPI._dangNhapTaiKhoan(_web.Settings(pass: "sai"), false);
            Assert.Equal("error", bad.status);
            // A wrong password gives status error, code VE001 and no data.
            Assert.Equal("VE001", bad.code);
            Assert.Null(bad.data);
        }

        [Fact]
        public void J6_account_profile_merges_into_the_unit()
        {
            var unit = new UnitModel { PK_UNIT = "U1", C_WARDS_CODE = "00001", C_DISTRICTS_CODE = "001" };
            // The server profile is merged into the passed unit, so the same instance comes back.
            // PK_UNIT and the ward code keep their values, while the district code ends up empty.
            UnitModel u = UnitModel._layThongTinDonVi(LoggedIn(), unit);
            Assert.Same(unit, u);
            Assert.Equal("U1", u.PK_UNIT);
            Assert.Equal(WebServers.User, u.C_TAX_CODE);
            Assert.Equal("Công ty Bán", u.C_NAME);
            Assert.Equal("Số 1 Hà Nội", u.C_ADRESS);
            Assert.Equal("0243000000", u.C_PHONE);
            Assert.Equal("5A0B", u.C_SERIAL_NUMBER);
            Assert.Equal("00001", u.C_WARDS_CODE);
            Assert.Equal("", u.C_DISTRICTS_CODE);

            // Without a token the server refuses and the unit is left as it was.
            var other = new UnitModel { C_NAME = "Cũ" };
            // Without a token the unit comes back unchanged.
            Assert.Equal("Cũ", UnitModel._layThongTinDonVi(_web.Settings(), other).C_NAME);
        }

        [Fact]
        public void J10_templates_of_the_unit()
        {
            string message = "";
            var unit = new UnitModel { C_TAX_CODE = WebServers.User };
            // Templates come back in server order, each with number form, symbol, the multi-VAT
            // flag and the form file.
            List<FormTypeOutput.formtype> van = FormTypeModel._layDanhSachMauHoaDon(LoggedIn(), unit, true, ref message);
            Assert.Equal(new[] { "1:C24TAA", "2:C24TBB" }, van.Select(f => f.number_form + ":" + f.symbol));
            Assert.True(van[0].is_multi_vat);
            Assert.Equal("<html/>", van[0].form_file);

            // Another unit's tax code: the server's message, no templates.
            Assert.Empty(FormTypeModel._layDanhSachMauHoaDon(LoggedIn(), new UnitModel { C_TAX_CODE = "0100109106" }, true, ref message));
            Assert.Equal("Mã số thuế không thuộc tài khoản", message);
        }

        [Fact]
        public void J12_notices_newest_first_and_only_after_the_last_time()
        {
            // The notice list is replaced under a lock on the list.
            lock (_web.EInvoice.Notices)
            {
                _web.EInvoice.Notices.Clear();
                _web.EInvoice.Notices.Add(new EInvoiceServer.Notice { Id = "N1", Title = "Bảo trì", Content = "Hệ thống bảo trì <b>22h</b>", Time = new DateTime(2024, 3, 1, 8, 0, 0) });
                _web.EInvoice.Notices.Add(new EInvoiceServer.Notice { Id = "N2", Title = "Phiên bản mới", Content = "Cập nhật 2.1", Time = new DateTime(2024, 3, 5, 9, 30, 0) });
            }
            objSettings s = LoggedIn();
            List<NotifyModel> all = NotifyModel._loadDataOnServer(s, null);
            Assert.Equal(new[] { "N2", "N1" }, all.Select(n => n.PK_NOTIFY));
            Assert.Equal("Hệ thống bảo trì <b>22h</b>", all[1].C_CONTENT);
            Assert.Equal("Phiên bản mới", all[0].C_TITLE);
            Assert.Equal(new DateTime(2024, 3, 5, 9, 30, 0), all[0].C_NOTIFY_DATE);

            // A since-time one second after N1 keeps only N2.
            Assert.Equal(new[] { "N2" }, NotifyModel._loadDataOnServer(s, new DateTime(2024, 3, 1, 8, 0, 1)).Select(n => n.PK_NOTIFY));
            // Without a token the list is empty.
            Assert.Empty(NotifyModel._loadDataOnServer(_web.Settings(), null));
        }

        [Fact]
        public void Expired_token_is_refused()
        {
            objSettings s = LoggedIn();
            Func<DateTime> clock = _web.EInvoice.Clock;
            // With the server clock two hours ahead the token is refused, and since a null unit is
            // passed in, a unit with no tax code comes back.
            _web.EInvoice.Clock = () => DateTime.Now.AddHours(2);
            try { Assert.Null(UnitModel._layThongTinDonVi(s, null).C_TAX_CODE); }
            finally { _web.EInvoice.Clock = clock; }
        }

        [Fact]
        public void J21_trusted_time_is_the_invoice_api_clock()
        {
            DateTime server = DateTime.Today.AddDays(3).AddHours(10).AddMinutes(15);
            Func<DateTime> clock = _web.EInvoice.Clock;
            _web.EInvoice.Clock = () => server;
            // With the server reachable, the returned time equals the fixture's clock exactly.
            try { Assert.Equal(server, vDateTime._getDateTimeServer(_web.Settings(), true)); }
            finally { _web.EInvoice.Clock = clock; }

            objSettings off = _web.Settings();
            // Nothing listens on loopback port 1, so the time falls back to local time, checked to
            // within one minute.
            off._oServerConfigHoaDon.Url = "http://127.0.0.1:1/";
            Assert.True((DateTime.Now - vDateTime._getDateTimeServer(off, true)).Duration() < TimeSpan.FromMinutes(1));
        }
    }
}
