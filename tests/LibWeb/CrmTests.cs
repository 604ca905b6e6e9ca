/*
 * Exercises the CRM API path with no database. Pending puts an unnumbered item into the CRM
 * fixture and returns that same object, so a test can see what the report changes in it, and
 * Issued builds a numbered invoice model to report. One test checks the fields _update sends and
 * its false result on an unknown id or a wrong password. The other runs the import under two
 * settings and checks that no wait form is left open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraSplashScreen;
using LIB.Library;
using LIB.Model;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.LibWeb
{
    [Collection("LibWeb")]
    public class CrmTests
    {
        private readonly WebServers _web;

        public CrmTests(WebServers web) { _web = web; }

        private JObject Pending(string id)
        {
            var item = JObject.Parse("{invoice:{id:'" + id + "',time:'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',invoice_number:''},customer:{id:'K1',unit_name:'Công ty Mua'},order:[]}");
            lock (_web.Crm.Invoices) _web.Crm.Invoices.Add(item);
            return item;
        }

        private static InvoiceModel Issued(string id)
        {
            // Number 15 and the fixed date produce the transaction_id and invoice_date expected in
            // J20.
            return new InvoiceModel { PK_INVOICE = id, C_NUMBER_FORM = "1", C_SYMBOL = "C24TAA", C_INVOICE_NUMBER = 15, C_TOTAL_PAYMENT = 330000, C_INVOICE_DATE = new DateTime(2024, 3, 5, 9, 30, 0), C_PROCESS_INVOICE_STATUS = "HD_GOC" };
        }

        [Fact]
        public void J20_issued_invoice_is_reported_back_to_the_crm_api()
        {
            JObject item = Pending("CRM-20");
            var unit = new UnitModel { C_TAX_CODE = WebServers.User };
            // The base64 string passed as file content comes back unchanged in file_content.
            Assert.True(InvoiceCrmModel._update(_web.Settings(), unit, null, Issued("CRM-20"), "Lan", "JVBERi0=", false));
            JObject report;
            lock (_web.Crm.Invoices) report = _web.Crm.Reports.Last();
            Assert.Equal("CRM-20", (string)report["id"]);
            Assert.Equal("1, C24TAA-" + InvoiceModel._replaceSoHoaDon(15), (string)report["transaction_id"]);
            Assert.Equal("2024-03-05 09:30:00", (string)report["invoice_date"]);
            Assert.Equal("JVBERi0=", (string)report["file_content"]);
            // The report also writes the formatted number into the pending item returned by
            // Pending.
            Assert.Equal(InvoiceModel._replaceSoHoaDon(15), (string)item.SelectToken("invoice.invoice_number"));

            // The CRM's error answer, and its refusal of wrong credentials, give false.
            Assert.False(InvoiceCrmModel._update(_web.Settings(), unit, null, Issued("KHONG-CO"), "Lan", "", false));
            objSettings wrong = _web.Settings();
            wrong._oServerConfigCrm.Pass = "sai";
            Assert.False(InvoiceCrmModel._update(wrong, unit, null, Issued("CRM-20"), "Lan", "", false));
        }

        [Fact]
        public void J19_an_import_stopped_by_an_error_closes_its_wait_form()
        {
            var unit = new UnitModel { C_TAX_CODE = WebServers.User };
            var user = new UserModel { PK_USER = "US1", C_NAME = "Lan" };
            objSettings s = _web.Settings();
            // Both runs are expected to stop on an error, and the only check is that
            // SplashScreenManager.Default is null afterwards.
            InvoiceCrmModel._layDanhSachHoaDonChoXuat(s, new List<CustomerModel>(), null, unit, user, DateTime.Now, DateTime.Today);
            Assert.Null(SplashScreenManager.Default);
            s._oSystemPara.FormReleaseDefault = "FR1";
            s._oSystemPara.KeyCrm = "sai";
            InvoiceCrmModel._layDanhSachHoaDonChoXuat(s, new List<CustomerModel>(), null, unit, user, DateTime.Now, DateTime.Today);
            Assert.Null(SplashScreenManager.Default);
        }
    }
}
