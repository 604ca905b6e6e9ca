/*
 * Runs LIB's report and export builders over four in-memory invoices, with the goods, group, list,
 * user and customer rows they look up seeded into a "report" database. The constructor seeds those
 * rows through EF. Invoices() builds new InvoiceModel objects on each call, so a test can change
 * them without touching the others. Each test calls one builder, sometimes in several layouts, and
 * checks the rows it emits (group headers, invoice rows, counts and totals) and the sums carried
 * into them. I4 is marked HD_XOA, and its amounts appear in none of the money totals checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LIB.Category;
using LIB.Database.MySql;
using LIB.Export;
using LIB.Find;
using LIB.Library;
using LIB.Model;
using Tests.Db;
using Xunit;

namespace Tests.LibDb
{
    [Collection("MariaDb")]
    public class ReportTests
    {
        readonly objSettings _s;

        public ReportTests(MariaDb db)
        {
            _s = LibDb.Settings(db, "report");
            using (var ctx = new mysql_ihoadonEntities(_s._oConnectionType))
            {
                // Only HH1 has a goods row, giving it group NH1 and store KHO1. HH2 and HH3 show
                // no group name and no store in the reports.
                ctx.mysql_t_ihd_goods.Add(new mysql_t_ihd_goods { PK_GOODS = "G", C_GOODS_CODE = "HH1", C_STORE_CODE = "KHO1", C_GROUP_GOODS = "NH1" });
                ctx.mysql_t_ihd_group_goods.Add(new mysql_t_ihd_group_goods { PK_GROUP_GOODS = "N", C_CODE = "NH1", C_NAME = "Nhóm học phí" });
                // The list type and list item define discount code MIEN_GIAM_50, which I1's
                // C_FREE_REDUCED refers to and which J33's note shows by name. L2 points to list
                // type LT2, which has no row.
                ctx.mysql_t_telterex_listtype.Add(new mysql_t_telterex_listtype { PK_LISTTYPE = "LT1", C_CODE = "DM_TY_LE_MIEN_GIAM_HOC_PHI" });
                ctx.mysql_t_telterex_list.Add(new mysql_t_telterex_list { PK_LISTTYPE = "L1", FK_LISTTYPE = "LT1", C_CODE = "MIEN_GIAM_50", C_NAME = "Giảm 50%" });
                ctx.mysql_t_telterex_list.Add(new mysql_t_telterex_list { PK_LISTTYPE = "L2", FK_LISTTYPE = "LT2", C_CODE = "DN", C_NAME = "Doanh nghiệp" });
                // U1 is the FK_USER of every invoice, so the by-user report puts them all under
                // this user's name.
                ctx.mysql_t_ihd_user.Add(new mysql_t_ihd_user { PK_USER = "U1", C_NAME = "Lan", C_ORDER = 1 });
                // Two students in group LOP1 feed the tuition debt report. HS1 is I1's customer,
                // and HS2 has no invoice.
                ctx.mysql_t_ihd_customer.Add(new mysql_t_ihd_customer { PK_CUSTOMER = "C1", C_CODE = "HS1", C_NAME = "Nguyễn Văn An", C_GROUP_CODE = "LOP1", C_ORDER = 1 });
                ctx.mysql_t_ihd_customer.Add(new mysql_t_ihd_customer { PK_CUSTOMER = "C2", C_CODE = "HS2", C_NAME = "Trần Bình", C_GROUP_CODE = "LOP1", C_ORDER = 2 });
                int n = 0;
                // Each tuple holds an invoice, a goods code, a price, a VAT rate and a discount
                // flag. Quantity is 1, so money equals price, VAT is price × rate / 100, and
                // payment is price × (100 + rate) / 100. For example, 100 at 10% gives 10 VAT and
                // 110. I2's 20 line on HH1 is marked as a discount.
                foreach (var g in new[] { Tuple.Create("I1", "HH1", 100m, 10m, ""), Tuple.Create("I2", "HH2", 200m, 10m, ""), Tuple.Create("I2", "HH1", 20m, 10m, "True"),
                                          Tuple.Create("I3", "HH3", 50m, 5m, ""), Tuple.Create("I4", "HH3", 999m, 10m, "") })
                    ctx.mysql_t_ihd_goods_relate_invoice.Add(new mysql_t_ihd_goods_relate_invoice { PK_GOODS_RELATE_INVOICE = "GL" + ++n, FK_INVOICE = g.Item1, C_GOODS_CODE = g.Item2, C_GOODS_NAME = "Hàng " + g.Item2,
                        C_ORDER = n, C_NUMBER = 1, C_PRICE = g.Item3, C_MONEY = g.Item3, C_VAT = g.Item4, C_TOTAL_VAT = g.Item3 * g.Item4 / 100, C_TOTAL_PAYMENT = g.Item3 * (100 + g.Item4) / 100, C_IS_DISCOUNT = g.Item5 });
                ctx.SaveChanges();
            }
        }

        /// <summary>I1, I2 (with a discount line) at 10% on 02/05, I3 at 5% on 03/05, I4 deleted.</summary>
        static List<InvoiceModel> Invoices()
        {
            // Invoice 28353 (I3) is dated 3 May and the rest 2 May. DN invoices use FR1 and put
            // their VAT in VAT10, while the others use FR2 and VAT5.
            Func<string, int, string, string, string, decimal, decimal, InvoiceModel> inv = (id, no, type, dept, cust, total, vat) => new InvoiceModel
            {
                PK_INVOICE = id, C_INVOICE_NUMBER = no, C_INVOICE_DATE = new DateTime(2024, 5, no == 28353 ? 3 : 2), C_CUSTOMER_TYPE = type, C_USER_DEPARTMENT = dept, FK_USER = "U1",
                C_CUSTOMER_CODE = cust, C_CUSTOMER_NAME = "KH " + id, FK_FORM_RELEASE = type == "DN" ? "FR1" : "FR2", C_NUMBER_FORM = "1", C_SYMBOL = "AA/24E", C_TOTAL = total, C_TOTAL_VAT = vat,
                C_TOTAL_VAT10 = type == "DN" ? vat : 0, C_TOTAL_VAT5 = type == "DN" ? 0 : vat, C_TOTAL_PAYMENT = total + vat, C_PROCESS_INVOICE_STATUS = id == "I4" ? "HD_XOA" : "HD_GOC", C_EXCHANG_RATE = "0",
                C_FREE_REDUCED = id == "I1" ? "MIEN_GIAM_50" : null, C_REASON = "Thu học phí"
            };
            // I2's total of 180 is its 200 line less the 20 discount line, with 18 VAT.
            return new List<InvoiceModel> { inv("I1", 28351, "DN", "PB1", "HS1", 100, 10), inv("I2", 28352, "DN", "PB1", "KH2", 180, 18), inv("I3", 28353, "CN", "PB2", "KH3", 50, 2.5m), inv("I4", 28354, "DN", "PB2", "KH4", 999, 99.9m) };
        }

        [Fact]
        public void J31_DetailedSalesReportLayouts()
        {
            // This list maps only DN to a display name, so the CN group header shows the raw code.
            var lop = new List<objGennerateSelectBox> { new objGennerateSelectBox { C_CODE = "DN", C_NAME = "Doanh nghiệp" } };
            List<objBaoCaoChiTiet> r = objBaoCaoChiTiet._loadData(_s, Invoices(), lop);
            // Rows come grouped by customer type, with CN first even though DN invoices lead the
            // input. Each group is a header, then invoice numbers zero-padded to seven digits. A
            // last row gives the invoice count.
            Assert.Equal(new[] { "CN", "0028353", "Doanh nghiệp", "0028351", "0028352", "3 hóa đơn" }, r.Select(p => p.SoHoaDon));
            // CN: 50 + 2.5 = 52.5. DN: 110 + 198 = 308. Together 360.5.
            Assert.Equal(new decimal?[] { 52.5m, 52.5m, 308, 110, 198, 360.5m }, r.Select(p => p.TongTien));

            r = objBaoCaoChiTiet._loadDataByGroupCustomer(_s, Invoices());
            Assert.Equal(new[] { "Doanh nghiệp", "1", "2", "3", " ", "1" }, r.Select(p => p.STT));
            Assert.Equal(new[] { null, "Nhóm học phí", null, "Nhóm học phí", null, null }, r.Select(p => p.TenNhomDichVu));
            // The DN header's 352 is 110 + 220 + 22. It adds line payments, and I2's discount line
            // counts as positive.
            Assert.Equal(new decimal?[] { 352, 110, 220, 22, 52.5m, 52.5m }, r.Select(p => p.TongTienMatHang));

            r = objBaoCaoChiTiet._loadDataByPhongBan(_s, Invoices(), new List<objGennerateSelectBox> { new objGennerateSelectBox { C_CODE = "PB1", C_NAME = "Phòng 1" } }, lop, new List<objGennerateSelectBox>());
            // PB1 takes its name from the list, while PB2 has none and shows its code. Under each
            // department, a customer-type row with an empty SoHoaDon puts the type in MauSo.
            // Invoice rows carry C_NUMBER_FORM ("1") as MauSo.
            Assert.Equal(new[] { "Phòng 1", "", "0028351", "0028352", "PB2", "", "0028353", "3 hóa đơn" }, r.Select(p => p.SoHoaDon));
            Assert.Equal(new[] { "", "Doanh nghiệp", "1", "1", "", "CN", "1", null }, r.Select(p => p.MauSo));

            r = objBaoCaoChiTiet._loadDataByUser(_s, Invoices(), UserModel._loadData(_s, null), new List<objGennerateSelectBox>());
            Assert.Equal(new[] { "Lan (3 hóa đơn)", "0028351", "0028352", "0028353", "3 hóa đơn" }, r.Select(p => p.SoHoaDon));
            // Rows list invoices in ascending number, but STT runs the other way: 28353 is 1 and
            // 28351 is 3.
            Assert.Equal(new[] { "1", "2", "3" }, new[] { "0028353", "0028352", "0028351" }.Select(n => r.Single(p => p.SoHoaDon == n).STT));
            Assert.Equal(360.5m, r.Last().TongTien);

            r = objBaoCaoChiTiet._loadDataInvoice(_s, Invoices(), "0102519043");
            // NguoiBan comes from the user row. LyDoHuy is empty for an original invoice and holds
            // C_REASON for the deleted I4 at index 3.
            Assert.Equal(new[] { "Lan", "", "Thu học phí" }, new[] { r[0].NguoiBan, r[0].LyDoHuy, r[3].LyDoHuy });
            // The count of 4 includes I4, but the money totals don't: 100 + 180 + 50 = 330, and 10
            // + 18 + 2.5 = 30.5.
            Assert.Equal(new object[] { "4 hóa đơn", 330m, 30.5m, 360.5m }, new object[] { r[4].SoHoaDon, r[4].TienHang, r[4].TienThue, r[4].TongTien });
        }

        [Fact]
        public void J31_UndatedInvoiceAndInterleavedCustomerTypes()
        {
            List<InvoiceModel> inv = Invoices();
            // I3 loses its date and moves to PB1, so one department holds DN, CN and DN invoices
            // in that input order.
            inv[2].C_INVOICE_DATE = null;
            inv[2].C_USER_DEPARTMENT = "PB1";
            var lop = new List<objGennerateSelectBox> { new objGennerateSelectBox { C_CODE = "DN", C_NAME = "Doanh nghiệp" } };
            List<objBaoCaoChiTiet> r = objBaoCaoChiTiet._loadDataByPhongBan(_s, new List<InvoiceModel> { inv[0], inv[2], inv[1] }, new List<objGennerateSelectBox>(), lop, new List<objGennerateSelectBox>());
            // Types are still grouped, CN before DN. STT starts again at 1 in each type block and
            // the last row reads "Tổng:".
            Assert.Equal(new[] { "PB1", "", "0028353", "", "0028351", "0028352", "3 hóa đơn" }, r.Select(p => p.SoHoaDon));
            Assert.Equal(new[] { "", "CN", "1", "Doanh nghiệp", "1", "1", null }, r.Select(p => p.MauSo));
            Assert.Equal(new[] { "", "", "1", "", "1", "2", "Tổng:" }, r.Select(p => p.STT));
            Assert.Equal("", r[2].NgayHoaDon);

            inv = Invoices();
            inv.ForEach(p => p.C_INVOICE_DATE = null);
            r = objBaoCaoChiTiet._loadDataInvoice(_s, inv, "0102519043");
            // The flat list shows an empty date for each undated invoice.
            Assert.Equal(new[] { "", "", "", "" }, r.Take(4).Select(p => p.NgayHoaDon));
        }

        [Fact]
        public void J32_ReportByVatRate()
        {
            List<objBCTheoMucThueSuat> r = objBCTheoMucThueSuat._loadData(_s, Invoices());
            // One row per VAT rate, 5% first.
            Assert.Equal(new[] { "5 %", "10 %" }, r.Select(p => p.ThueSuat));
            // 352 sums the 10% lines' payments (110 + 220 + 22), not the invoice totals.
            Assert.Equal(new decimal?[] { 52.5m, 352 }, r.Select(p => p.TongTien));
        }

        [Fact]
        public void J33_TuitionDebtReport()
        {
            // By these numbers, HS2's fee is 400 (four times this 100). HS1's 50% reduction halves
            // it to 200, giving 600 in all. HS1 has paid 110, leaving 90 owed, and 90 + 400 = 490.
            _s._oSystemPara.MoneyOfMonth = 100;
            // An empty last argument lists every student of LOP1: a group header, one row per
            // student, and a total row.
            var r = objBCChiTietCongNoThuHocPhi._loadData(_s, Invoices(), "LOP1", new FindInvoice { KyHoaDon = "KY_I", LoaiHoaDon = "02GTTT" }, "");
            Assert.Equal(new[] { "LOP1", "1", "2", "Tổng cộng: " }, r.Select(p => p.STT));
            Assert.Equal(new decimal?[] { 600, 200, 400, 600 }, r.Select(p => p.MucHocPhi));
            Assert.Equal(new decimal?[] { 490, 90, 400, 490 }, r.Select(p => p.CongNo));
            // The note gives the reduction's name, then each paid invoice with its date, number,
            // goods and total.
            Assert.Equal("Hưởng miễn, giảm: Giảm 50%\r\nKhoản thu đã nộp:\r\n- Ngày hóa đơn 02/05/2024, số hóa đơn 0028351: Hàng HH1, Tổng tiền: 110 đồng.", r[1].GhiChu);

            // Paid only: a student with two invoices is counted once, each payment once.
            List<InvoiceModel> inv = Invoices();
            inv[1].C_CUSTOMER_CODE = "HS1";
            r = objBCChiTietCongNoThuHocPhi._loadData(_s, inv, "LOP1", new FindInvoice { KyHoaDon = "KY_I", LoaiHoaDon = "02GTTT" }, "DA_THU");
            Assert.Equal(new[] { "LOP1", "1", "Tổng cộng: " }, r.Select(p => p.STT));
            // With "DA_THU", HS2 drops out and HS1 appears once, having paid 110 + 198 = 308.
            Assert.Equal(new decimal?[] { 308, 308, 308 }, r.Select(p => p.SoTienDaNop));
        }

        [Fact]
        public void J34_AccountingExports()
        {
            // Only I1–I3 are used. FR1 covers numbers 1–100, and I3's FR2 has no form release
            // entry.
            var inv = Invoices().Take(3).ToList();
            var fr = new List<FormReleaseModel> { new FormReleaseModel { PK_FORM_RELEASE = "FR1", C_FROM_NUMBER = 1, C_TO_NUMBER = 100 } };
            List<objExportDataDramevia> r = objExportDataDramevia._loadData(_s, inv, fr, "BC/DLMISA");
            // There is one row per goods line. Voucher numbers are "BH", then yyMMdd, then a
            // three-digit count within the day, so I2's two lines both carry BH240502002.
            Assert.Equal(new[] { "BH240503001", "BH240502001", "BH240502002", "BH240502002" }, r.Select(p => p.SoChungTu));
            // Only HH1 lines get a store code, from its goods row.
            Assert.Equal(new[] { null, "KHO1", null, "KHO1" }, r.Select(p => p.MaKho));

            r = objExportDataDramevia._loadData(_s, inv, fr, "BC/CTHHDVHOADON");
            // Each form gets a header of "form - symbol ( from-to )". FR2 has no release entry, so
            // its range shows as "( 0- )".
            Assert.Equal(new[] { "1 - AA/24E ( 1-100 )", "0028351", "0028352", "0028352", "1 - AA/24E ( 0- )", "0028353" }, r.Select(p => p.SoHoaDon));

            r = objExportDataDramevia._loadData(_s, inv, fr, "BC/BANG_KE_BAN_RA");
            // STT starts again at 1 for I3.
            Assert.Equal(new[] { "1", "2", "1" }, r.Select(p => p.STT));
            // The amounts are invoice totals (C_TOTAL and C_TOTAL_VAT), one row per invoice.
            Assert.Equal(new decimal?[] { 100, 180, 50 }, r.Select(p => p.ThanhTien));
            Assert.Equal(new decimal?[] { 10, 18, 2.5m }, r.Select(p => p.TienVAT));
        }
    }
}
