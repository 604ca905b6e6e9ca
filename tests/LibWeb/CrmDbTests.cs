/*
 * Runs the CRM import and report-back against a real MariaDB. Each test gets its settings through
 * Settings, which seeds a form type and the default form release, then pushes pending items into
 * the shared CRM fixture before calling InvoiceCrmModel._layDanhSachHoaDonChoXuat. The imported
 * rows are read back through the model's own loaders and checked field by field, including money
 * totals worked out from the line data. Later steps number an invoice and run the import again, so
 * each test relies on the order import, number, rerun. One test replaces the CRM API with an
 * intermediate MySQL database described by XML column maps and checks that _update writes the
 * number back there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LIB.Library;
using LIB.Model;
using MySql.Data.MySqlClient;
using Newtonsoft.Json.Linq;
using Tests.Db;
using Xunit;

namespace Tests.LibWeb
{
    /// <summary>J19 and J20 with the main database: over the CRM API and through the intermediate database.</summary>
    [Collection("LibWeb")]
    public class CrmDbTests
    {
        private readonly WebServers _web;
        private readonly MariaDb _db;
        /// <summary>
        /// _unit uses the fixture's user name as both tax code and user name, and that is the
        /// account key the invoice fixture is indexed by further down.
        /// </summary>
        private readonly UnitModel _unit = new UnitModel { C_TAX_CODE = WebServers.User, C_USER_NAME = WebServers.User };
        /// <summary>
        /// PK_USER and C_NAME come back as the invoice's FK_USER and as the person_name reported to
        /// the CRM.
        /// </summary>
        private readonly UserModel _user = new UserModel { PK_USER = "US1", C_NAME = "Lan" };

        public CrmDbTests(WebServers web, MariaDb db) { _web = web; _db = db; }

        /// <summary>
        /// Builds the settings for the database named by name, where each test passes its own name.
        /// Points the CRM config at the web fixture and seeds the form data that imported invoices
        /// are expected to use.
        /// </summary>
        private objSettings Settings(string name)
        {
            objSettings s = LibDb.LibDb.Settings(_db, name);
            // Only the CRM server config is copied from the web fixture here; the invoice server
            // config is copied in later, and only by the test that needs it.
            s._oServerConfigCrm = _web.Settings()._oServerConfigCrm;
            s._oSystemPara.KeyCrm = "crm-key";
            // FR1 is the release seeded below and the release an imported invoice is expected to
            // carry.
            s._oSystemPara.FormReleaseDefault = "FR1";
            using (var c = new MySqlConnection(s._oConnectionType.ConnectionString))
            {
                c.Open();
                // One command with two statements seeds form type FT1 and release FR1. The form
                // number '1' and symbol 'C24TAA' later appear in the CRM report and in the
                // transaction id.
                new MySqlCommand("insert into mysql_t_ihd_form_type (PK_FORM_TYPE, C_NUMBER_FORM, C_SYMBOL) values ('FT1', '1', 'C24TAA');"
                    + "insert into mysql_t_ihd_form_release (PK_FORM_RELEASE, FK_FORM_TYPE, C_RELEASE_NUMBER, C_FROM_NUMBER, C_ORDER) values ('FR1', 'FT1', 100, 1, 1)", c).ExecuteNonQuery();
            }
            return s;
        }

        /// <summary>
        /// Traces one CRM item from import to report. Line one is 10 × 15000 = 150000 at 10%,
        /// giving VAT 15000 and 165000. Line two is 2 × 50000 = 100000 at 5%, giving 5000 and
        /// 105000. The header sums to 250000 before tax and 250000 + 15000 + 5000 = 270000 payable.
        /// </summary>
        [Fact]
        public void J19_pending_crm_invoices_are_imported_then_reported_once_numbered()
        {
            objSettings s = Settings("w19");
            // The item's time is now, so it falls inside the range passed to the import, and
            // invoice_number is left empty as for a pending item.
            JObject item = JObject.Parse("{invoice:{id:'CRM-19',time:'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',invoice_number:'',note:'Giao sáng'},"
                + "customer:{tax_number:'0100109106',code:'KH01',unit_name:'Công ty Mua',email:'mua@a.vn'},"
                + "order:[{item_code:'HH01',item_name:'Bút',unit_name:'Cái',amount:10,price:15000,money:150000,vat_percentage:10,order:'1'},"
                + "{item_code:'HH02',item_name:'Sách',amount:2,price:50000,money:100000,vat_percentage:5,order:'2'}]}");
            // Additions to the fixture's list are made under a lock on the list itself, as in
            // every test here.
            lock (_web.Crm.Invoices) _web.Crm.Invoices.Add(item);

            // The first run imports the item, and the stored invoice keeps the CRM id CRM-19 as
            // its primary key, which the lookup below relies on.
            InvoiceCrmModel._layDanhSachHoaDonChoXuat(s, new List<CustomerModel>(), null, _unit, _user, DateTime.Now, DateTime.Today);
            InvoiceModel inv = InvoiceModel._getInvoiceById(s, "CRM-19");
            // Status codes are compared as they stand, and C_LOCAL_NOTE is expected to receive the
            // CRM note.
            Assert.Equal(new[] { "CHO_DUYET", "HD_GOC", "CRM", "FR1", "US1", "Giao sáng" }, new[] { inv.C_STATUS, inv.C_PROCESS_INVOICE_STATUS, inv.C_INVOICE_SOURCE, inv.FK_FORM_RELEASE, inv.FK_USER, inv.C_LOCAL_NOTE });
            Assert.Equal(new decimal?[] { 250000, 15000, 5000, 270000 }, new[] { inv.C_TOTAL, inv.C_TOTAL_VAT10, inv.C_TOTAL_VAT5, inv.C_TOTAL_PAYMENT });
            Assert.Equal("Hai trăm bảy mươi nghìn đồng chẵn.", inv.C_TOTAL_PAYMENT_WORD);
            // The buyer is stored as a customer found by tax number, and the invoice links to that
            // customer's key.
            Assert.Equal("Công ty Mua", CustomerModel._getDataByTaxcode(s, "0100109106").C_NAME);
            Assert.Equal(CustomerModel._getDataByTaxcode(s, "0100109106").PK_CUSTOMER, inv.FK_CUSTOMER);
            List<GoodsRelateInvoiceModel> lines = GoodsRelateInvoiceModel._loadDataByInvoice(s, "CRM-19").OrderBy(l => l.C_ORDER).ToList();
            // Each line becomes name:money:VAT:payment with the decimals cast to int, so
            // differences in decimal scale do not affect the comparison.
            Assert.Equal(new[] { "Bút:150000:15000:165000", "Sách:100000:5000:105000" }, lines.Select(l => l.C_GOODS_NAME + ":" + (int)l.C_MONEY + ":" + (int)l.C_TOTAL_VAT + ":" + (int)l.C_TOTAL_PAYMENT));

            // Numbered here, with no link and no form on the invoice: the next run takes the link
            // from the invoice service, reports the form release's form to the CRM and imports nothing again.
            inv.C_INVOICE_NUMBER = 7;
            // The number is saved before the rerun, and the rerun then treats the invoice as
            // issued instead of importing it.
            Assert.True(InvoiceModel._update(s, inv, true));
            // Gives the invoice service a matching issued invoice with the same form number,
            // symbol and the number as _replaceSoHoaDon formats it, so the rerun has a PDF link to
            // report.
            _web.EInvoice.Accounts[WebServers.User].Invoices.Add(new JObject { ["number_form"] = "1", ["symbol"] = "C24TAA", ["invoice_number"] = InvoiceModel._replaceSoHoaDon(7), ["link_download_pdf"] = "http://127.0.0.1/hd7.pdf" });
            s._oServerConfigHoaDon = _web.Settings()._oServerConfigHoaDon;
            // The rerun needs a token for the invoice service, so the test logs in against the web
            // fixture.
            s.jwt_token = vAPI._dangNhapTaiKhoan(_web.Settings(), false).data.jwt_token;
            InvoiceCrmModel._layDanhSachHoaDonChoXuat(s, new List<CustomerModel>(), null, _unit, _user, DateTime.Now, DateTime.Today);
            // The rerun writes the formatted number back into the CRM item object itself.
            Assert.Equal(InvoiceModel._replaceSoHoaDon(7), (string)item.SelectToken("invoice.invoice_number"));
            JObject report;
            // Reports is read under the same lock object that guards Invoices.
            lock (_web.Crm.Invoices) report = _web.Crm.Reports.Last();
            // transaction_id is built as "form number, symbol-number", and link_file is the PDF
            // link set up above.
            Assert.Equal(new[] { "CRM-19", "1", "C24TAA", "1, C24TAA-" + InvoiceModel._replaceSoHoaDon(7), "http://127.0.0.1/hd7.pdf", "Lan" },
                new[] { (string)report["id"], (string)report["number_form"], (string)report["symbol"], (string)report["transaction_id"], (string)report["link_file"], (string)report["person_name"] });
            // Still two lines and no invoice numbered 8 under FT1, so the rerun imported nothing a
            // second time.
            Assert.Equal(2, GoodsRelateInvoiceModel._loadDataByInvoice(s, "CRM-19").Count);
            Assert.Null(InvoiceModel._getInvoiceByInvoiceNumber(s, FormTypeModel._loadDataById(s, "FT1"), 8));
        }

        /// <summary>
        /// Discount case: 10 × 20000 = 200000 with 5% off gives 10000, VAT at 10% is taken on
        /// 190000 giving 19000, and 190000 + 19000 = 209000 is payable. The header keeps C_TOTAL at
        /// 200000 and carries the line's discount.
        /// </summary>
        [Fact]
        public void J19_line_discounts_reach_the_header_and_a_numbered_invoice_is_not_imported_over()
        {
            objSettings s = Settings("w19d");
            lock (_web.Crm.Invoices)
                _web.Crm.Invoices.Add(JObject.Parse("{invoice:{id:'CRM-51',time:'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'},customer:{tax_number:'0100109108',unit_name:'Công ty C'},"
                    + "order:[{item_name:'Vở',amount:10,price:20000,money:200000,vat_percentage:10,discount_percentage:5,order:'1'}]}"));
            // This customer has only a tax number and a unit name, with no code or email.
            InvoiceCrmModel._layDanhSachHoaDonChoXuat(s, new List<CustomerModel>(), null, _unit, _user, DateTime.Now, DateTime.Today);
            InvoiceModel inv = InvoiceModel._getInvoiceById(s, "CRM-51");
            Assert.Equal(new decimal?[] { 200000, 10000, 19000, 209000 }, new[] { inv.C_TOTAL, inv.C_TOTAL_DISCOUNT, inv.C_TOTAL_VAT10, inv.C_TOTAL_PAYMENT });
            GoodsRelateInvoiceModel line = GoodsRelateInvoiceModel._loadDataByInvoice(s, "CRM-51").Single();
            Assert.Equal(new decimal?[] { 10000, 19000, 209000 }, new[] { line.C_TOTAL_DISCOUNT, line.C_TOTAL_VAT, line.C_TOTAL_PAYMENT });

            // Numbered here under a form release that is gone: the next run leaves it as it is.
            inv.C_INVOICE_NUMBER = 8;
            // FR-X is not seeded, so the invoice now points at a release that does not exist.
            inv.FK_FORM_RELEASE = "FR-X";
            Assert.True(InvoiceModel._update(s, inv, true));
            // Rerun while the CRM item still has no invoice number.
            InvoiceCrmModel._layDanhSachHoaDonChoXuat(s, new List<CustomerModel>(), null, _unit, _user, DateTime.Now, DateTime.Today);
            inv = InvoiceModel._getInvoiceById(s, "CRM-51");
            // Both the number and the unknown release come through the rerun unchanged.
            Assert.Equal(new object[] { 8, "FR-X" }, new object[] { inv.C_INVOICE_NUMBER, inv.FK_FORM_RELEASE });
        }

        /// <summary>
        /// For a unit with tax code 0700525789 the import takes another path: the stored invoice
        /// gets its own key and keeps the CRM id in C_INVOICE_ID_CRM.
        /// </summary>
        [Fact]
        public void J19_valsatra_units_ask_by_date_range_and_keep_the_crm_id_apart()
        {
            objSettings s = Settings("w19v");
            // Empty tax number and an empty order list.
            lock (_web.Crm.Invoices)
                _web.Crm.Invoices.Add(JObject.Parse("{invoice:{id:'V-1',time:'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',invoice_number:''},customer:{tax_number:'',unit_name:'Khách lẻ'},order:[]}"));
            var unit = new UnitModel { C_TAX_CODE = "0700525789", C_USER_NAME = "0700525789" };
            // Two runs over the same item check that the second run adds no copy.
            for (int run = 0; run < 2; run++)
                InvoiceCrmModel._layDanhSachHoaDonChoXuat(s, new List<CustomerModel>(), null, unit, _user, DateTime.Now, DateTime.Today);
            // Looked up by CRM id, because PK_INVOICE is not the CRM id on this path.
            InvoiceModel inv = InvoiceModel._getInvoiceByIdGocCrmEMCHUAXUAT(s, "V-1");
            Assert.NotEqual("V-1", inv.PK_INVOICE);
            Assert.Equal(new[] { "XUAT_CHO_KY", "TM/CK", "Khách lẻ" }, new[] { inv.C_EXPORT_FORM, inv.C_PAY_TYPE, inv.C_CUSTOMER_NAME });
            Assert.Null(InvoiceModel._getInvoiceById(s, "V-1"));
            // Exactly one row carries the CRM id after both runs.
            DataRowText(s._oConnectionType.ConnectionString, "select count(*) from mysql_t_ihd_invoice where C_INVOICE_ID_CRM = 'V-1'", "1");
        }

        /// <summary>
        /// Switches the source to an intermediate database, where table hd holds headers, hd_ct
        /// holds lines, and XML files map the model's field codes to their columns. M1 has no
        /// number and is dated now, while M2 already has number '5' and an old date and is expected
        /// to be skipped.
        /// </summary>
        [Fact]
        public void J19_J20_intermediate_database_import_and_update()
        {
            objSettings s = Settings("w19m");
            // A separate database holds the intermediate tables and is reached through its own
            // connection string.
            string mediate = _db.CreateDatabase("w19crm");
            using (var c = new MySqlConnection(mediate))
            {
                c.Open();
                // The detail row stores VAT 29999.6 and total 329999.6, while the asserts below
                // expect 30000 and 330000, so these stored figures are not taken as they stand.
                new MySqlCommand("create table hd (ma_hd varchar(20), so_hd varchar(10), ngay varchar(20), tong decimal(18,2), thanh_toan decimal(18,2), mst varchar(20), ten_kh varchar(100), ky_hieu varchar(10), mau_so varchar(10), ngay_ky varchar(40));"
                    + "create table hd_ct (ma_ct varchar(20), ma_hd varchar(20), ten_hang varchar(100), so_luong decimal(18,2), don_gia decimal(18,2), thanh_tien decimal(18,2), thue_suat decimal(5,2), tien_thue decimal(18,2), tong decimal(18,2), ky_hieu varchar(10), so_hd varchar(10), mau_so varchar(10), ngay_ky varchar(40));"
                    + "insert into hd values ('M1', '', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "', 300000, 330000, '0100109107', 'Trường B', null, null, null), ('M2', '5', '2024-01-01', 1, 1, '', '', null, null, null);"
                    + "insert into hd_ct values ('C1', 'M1', 'Học phí', 1, 300000, 300000, 10, 29999.6, 329999.6, null, null, null, null)", c).ExecuteNonQuery();
            }
            // The four *_ref mappings are shared by both tables and name the columns that _update
            // writes the symbol, number, form number and signing date back into.
            string refs = Map("symbol_ref", "ky_hieu") + Map("invoice_number_ref", "so_hd") + Map("number_form_ref", "mau_so") + Map("invoice_date_ref", "ngay_ky");
            // Each file is named after its table and lists code-to-column rows built by Map.
            File.WriteAllText(Publib.PathXMLDataList + "hd.xml", "<root><data_list>" + Map("id", "ma_hd") + Map("id_invoice", "ma_hd") + Map("invoice_number", "so_hd") + Map("time", "ngay")
                + Map("total", "tong") + Map("total_payment", "thanh_toan") + Map("tax_number", "mst") + Map("unit_name", "ten_kh") + refs + "</data_list></root>");
            File.WriteAllText(Publib.PathXMLDataList + "hd_ct.xml", "<root><data_list>" + Map("id", "ma_ct") + Map("id_invoice", "ma_hd") + Map("item_name", "ten_hang") + Map("amount", "so_luong")
                + Map("price", "don_gia") + Map("money", "thanh_tien") + Map("vat_percentage", "thue_suat") + Map("money_vat", "tien_thue") + Map("total_payment", "tong") + refs + "</data_list></root>");
            // TypeIntegratedCrm selects the intermediate-database path, and the two table names
            // match the XML file names written above.
            s._oSystemPara.TypeIntegratedCrm = "DBTRUNGGIAN";
            s._oSystemPara.TableInvoiceDB = "hd";
            s._oSystemPara.TableInvoiceDetailDB = "hd_ct";
            // The connection is wrapped in an objSettings whose type is MySqlServer and whose
            // string points at the intermediate database.
            s._oSystemPara.ConnStringDb = new objSettings { _oConnectionType = new objConnectionType { ConnectionType = "MySqlServer", ConnectionString = mediate } };

            InvoiceCrmModel._layDanhSachHoaDonChoXuat(s, new List<CustomerModel>(), null, _unit, _user, DateTime.Now, DateTime.Today);
            Assert.Null(InvoiceModel._getInvoiceById(s, "M2"));
            InvoiceModel inv = InvoiceModel._getInvoiceById(s, "M1");
            // 300000 at 10% gives 30000, so 330000 is payable.
            Assert.Equal(new decimal?[] { 300000, 30000, 330000 }, new[] { inv.C_TOTAL, inv.C_TOTAL_VAT10, inv.C_TOTAL_PAYMENT });
            Assert.Equal("Trường B", inv.C_CUSTOMER_NAME);
            // The payable 330000 expressed in words.
            Assert.Equal("Ba trăm ba mươi nghìn đồng chẵn.", inv.C_TOTAL_PAYMENT_WORD);
            Assert.Equal("Học phí", GoodsRelateInvoiceModel._loadDataByInvoice(s, "M1").Single().C_GOODS_NAME);
            Assert.Equal(330000m, GoodsRelateInvoiceModel._loadDataByInvoice(s, "M1").Single().C_TOTAL_PAYMENT);

            inv.C_INVOICE_NUMBER = 9;
            inv.C_INVOICE_DATE = new DateTime(2024, 5, 6, 7, 8, 9);
            // _update with number 9 and the fixed date writes back into both intermediate tables.
            Assert.True(InvoiceCrmModel._update(s, _unit, null, inv, "Lan", "", false));
            DataRowText(mediate, "select concat(ky_hieu, '|', so_hd, '|', mau_so) from hd where ma_hd = 'M1'", "C24TAA|9|1");
            // The expected date is built from the default string form of C_INVOICE_DATE, the same
            // form the detail column is expected to hold.
            DataRowText(mediate, "select concat(ky_hieu, '|', so_hd, '|', ngay_ky) from hd_ct where ma_hd = 'M1'", "C24TAA|9|" + inv.C_INVOICE_DATE);
            // With M1 now numbered and M2 numbered from the start, the intermediate source returns
            // no data.
            Assert.Null(InvoiceCrmModel._getDataFromDBMediate(s).data);
            // The mapping files sit in the shared data-list folder and are removed at the end of
            // the test.
            File.Delete(Publib.PathXMLDataList + "hd.xml");
            File.Delete(Publib.PathXMLDataList + "hd_ct.xml");
        }

        /// <summary>
        /// Builds one data_list row, with C_CODE holding the model's field code and C_NAME the
        /// column name.
        /// </summary>
        private static string Map(string code, string column) => "<row><C_CODE>" + code + "</C_CODE><C_NAME>" + column + "</C_NAME></row>";

        /// <summary>
        /// Runs a scalar query on its own connection and compares the result's string form with
        /// expected; Convert.ToString turns a null result into an empty string.
        /// </summary>
        private static void DataRowText(string connection, string sql, string expected)
        {
            using (var c = new MySqlConnection(connection))
            {
                c.Open();
                Assert.Equal(expected, Convert.ToString(new MySqlCommand(sql, c).ExecuteScalar()));
            }
        }
    }
}
