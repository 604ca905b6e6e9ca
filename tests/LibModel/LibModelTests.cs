/*
 * Tests LIB model code that needs no database: tax-code rules on UnitModel, the invoice XML built
 * by InvoiceModel, and ImportInvoice's conversion of a DataTable to a list. The XML tests build
 * one invoice with three goods lines, one of them an unnumbered note line. They decode the base64
 * result and read it with XPath in the invoice namespace, checking header fields, line formatting,
 * per-rate tax breakdowns and totals. _createInvoiceXml1 returns the XmlDocument directly and
 * covers adjustments, delivery data and the line numbering switched by _oSystemPara.IsEstate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using LIB.ConfigPara;
using LIB.Excell;
using LIB.Library;
using LIB.Model;
using Xunit;

namespace Tests.LibModel
{
    public class TaxCodeRuleTests
    {
        [Fact]
        public void TestAccountsAreTheDemoCodesAndTheReservedRange()
        {
            // The range 9999999901–9999999999 counts, while 9999999900 does not. Non-digit text
            // and null are false.
            Assert.True(UnitModel._isAcountTest("0102519043"));
            Assert.True(UnitModel._isAcountTest("9999999901"));
            Assert.True(UnitModel._isAcountTest("9999999999"));
            Assert.False(UnitModel._isAcountTest("9999999900"));
            Assert.False(UnitModel._isAcountTest("0102519047"));
            Assert.False(UnitModel._isAcountTest("abc"));
            Assert.False(UnitModel._isAcountTest(null));
        }

        [Fact]
        public void CustomerGroupsMatchWholeCodesOnly()
        {
            // Codes match only whole. The base code with a branch suffix fails here, and for
            // _checkIsPriveBex the suffixed code matches while the base code fails.
            Assert.True(UnitModel._checkIsBradeTor("2500173773"));
            Assert.False(UnitModel._checkIsBradeTor("2500173773-001"));
            Assert.True(UnitModel._checkIsPriveBex("0200140413-004"));
            Assert.False(UnitModel._checkIsPriveBex("0200140413"));
            Assert.True(UnitModel._checkIsValsatra("0109067450-001"));
            Assert.True(UnitModel._checkIsMelnoTro("0311938695-004"));
            Assert.False(UnitModel._checkIsMelnoTro(null));
        }
    }

    public class InvoiceXmlTests
    {
        const string Ns = "http://laphoadon.gdt.gov.vn/2014/09/invoicexml/v1";

        static objSettings Settings(bool estate = false)
        {
            // Only IsEstate is set, which switches how unnumbered lines are numbered.
            return new objSettings { _oSystemPara = new objSystemPara { IsEstate = estate } };
        }

        static UnitModel Unit()
        {
            return new UnitModel { C_NAME = "Công ty A", C_TAX_CODE = "0102519043", C_ADRESS = "", C_TRANSITION_ADRESS = "Số 1 Hà Nội", C_MOBILE = "0900000000", C_EMAIL = "a@a.vn", C_CONTACT_NAME = "Lan", C_REPLICENTATIVE = "Minh", C_TAX_AUTHORITIES_CODE = "10100" };
        }

        static InvoiceModel Invoice()
        {
            // C_STRUCTURE_DECIMAL asks for two decimals on quantity and unit price. The totals add
            // up from the lines: 15005 + 6000 + 100000 = 121005, and 1500 + 600 + 5000 = 7100.
            return new InvoiceModel
            {
                PK_INVOICE = "I1", C_MONEY_TYPE = "VND", C_EXCHANG_RATE = "0", C_STRUCTURE_DECIMAL = "{\"SO_LUONG\":2,\"DON_GIA\":2}",
                C_CUSTOMER_NAME = "Công ty B", C_TAX_CODE = "0100109106", C_CONTACT_NAME = "Hùng", C_CONTACT_ADRESS = "Số 2 Huế", C_PAY_TYPE = "TM/CK",
                C_PROCESS_INVOICE_STATUS = "HD_GOC", C_TOTAL = 121005, C_TOTAL_VAT = 7100, C_TOTAL_PAYMENT = 128105, C_TOTAL_PAYMENT_WORD = "Một trăm hai mươi tám nghìn một trăm linh năm đồng"
            };
        }

        static List<GoodsRelateInvoiceModel> Lines()
        {
            // C_ORDER values 5, null and 7 check that the XML renumbers lines rather than copying
            // C_ORDER.
            return new List<GoodsRelateInvoiceModel>
            {
                new GoodsRelateInvoiceModel { C_ORDER = 5, C_GOODS_CODE = "HH01", C_GOODS_NAME = "Bút bi", C_CAL_UNIT = "Cái", C_PRICE = 1500.5m, C_NUMBER = 10, C_MONEY = 15005, C_VAT = 10, C_TOTAL_VAT = 1500 },
                new GoodsRelateInvoiceModel { C_ORDER = null, C_GOODS_NAME = "Ghi chú", C_PRICE = 2000, C_NUMBER = 3, C_MONEY = 6000, C_VAT = 10, C_TOTAL_VAT = 600 },
                new GoodsRelateInvoiceModel { C_ORDER = 7, C_GOODS_CODE = "HH03", C_GOODS_NAME = "Máy in", C_PRICE = 100000, C_NUMBER = 1, C_MONEY = 100000, C_VAT = 5, C_TOTAL_VAT = 5000 },
            };
        }

        static XmlNamespaceManager Nsm(XmlDocument doc)
        {
            var m = new XmlNamespaceManager(doc.NameTable);
            m.AddNamespace("inv", Ns);
            return m;
        }

        static string Text(XmlNode n, string path, XmlNamespaceManager m)
        {
            XmlNode x = n.SelectSingleNode(path, m);
            // A missing node gives null, so assertions can test for an absent element.
            return x == null ? null : x.InnerText;
        }

        [Fact]
        public void BuildsUnsignedInvoiceXmlThatReadsBack()
        {
            var ft = new FormTypeModel { C_INVOICE_TYPE = "01GTKT", C_NUMBER_FORM = "01GTKT0/001", C_SYMBOL = "AA/23E", InvoiceTypeName = "Hóa đơn giá trị gia tăng" };
            var inv = Invoice();
            // The result is base64 of the UTF-8 XML, decoded below.
            string b64 = InvoiceModel._createXmlDataInvoice(Settings(), new List<InvoiceModel> { inv }, null, inv, Lines(), Unit(), ft, true, null);

            var doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String(b64)));
            var m = Nsm(doc);
            XmlNode d = doc.SelectSingleNode("/inv:transaction/inv:invoices/inv:invoice/inv:invoiceData", m);
            Assert.Equal("data", d.Attributes["id"].Value);
            Assert.Equal("01GTKT", Text(d, "inv:invoiceType", m));
            Assert.Equal("01GTKT0/001", Text(d, "inv:templateCode", m));
            Assert.Equal("AA/23E", Text(d, "inv:invoiceSeries", m));
            Assert.Equal("Hóa đơn giá trị gia tăng", Text(d, "inv:invoiceName", m));
            // An exchange rate of "0" is written as 1.
            Assert.Equal("1", Text(d, "inv:exchangeRate", m));
            Assert.Equal("Số 1 Hà Nội", Text(d, "inv:sellerAddressLine", m));
            Assert.Equal("VN", Text(d, "inv:sellerCountryCode", m));
            Assert.Equal("Lan", Text(d, "inv:sellerSubmittedPersonName", m));
            Assert.Equal("0100109106", Text(d, "inv:buyerTaxCode", m));
            Assert.Equal("128105", Text(d, "inv:payments/inv:payment/inv:paymentAmount", m));
            // An original invoice (HD_GOC) gets no originalInvoiceId, and no delivery block is
            // written without a delivery order number.
            Assert.Null(d.SelectSingleNode("inv:originalInvoiceId", m));
            Assert.Null(d.SelectSingleNode("inv:delivery", m));

            var items = d.SelectNodes("inv:items/inv:item", m).Cast<XmlNode>().ToList();
            // The unnumbered line gets no lineNumber. Numbered lines become 1 and 2 whatever their
            // C_ORDER.
            Assert.Equal(new[] { "1", null, "2" }, items.Select(i => Text(i, "inv:lineNumber", m)));
            // Price and quantity take the two decimals from C_STRUCTURE_DECIMAL, while the line
            // amount is written without them.
            Assert.Equal("1500.50", Text(items[0], "inv:unitPrice", m));
            Assert.Equal("10.00", Text(items[0], "inv:quantity", m));
            Assert.Equal("15005", Text(items[0], "inv:itemTotalAmountWithoutVat", m));
            Assert.Equal("10", Text(items[0], "inv:vatPercentage", m));
            Assert.Equal("0", Text(items[0], "inv:promotion", m));
            // isIncreaseItem is written only for adjustments.
            Assert.Null(items[0].SelectSingleNode("inv:isIncreaseItem", m));

            // One breakdown per rate; the taxable amount is the sum of the line amounts.
            var tax = d.SelectNodes("inv:invoiceTaxBreakdowns/inv:invoiceTaxBreakdown", m).Cast<XmlNode>()
                .ToDictionary(b => Text(b, "inv:vatPercentage", m), b => Text(b, "inv:vatTaxableAmount", m) + "/" + Text(b, "inv:vatTaxAmount", m));
            // At 10%: 15005 + 6000 = 21005 taxable and 1500 + 600 = 2100 tax, so the note line
            // counts. At 5%: one line, 100000 / 5000.
            Assert.Equal("21005/2100", tax["10"]);
            Assert.Equal("100000/5000", tax["5"]);
            Assert.Equal("121005", Text(d, "inv:totalAmountWithoutVAT", m));
            Assert.Equal("7100", Text(d, "inv:totalVATAmount", m));
            Assert.Equal("128105", Text(d, "inv:totalAmountWithVAT", m));
            Assert.Equal("0", Text(d, "inv:totalAmountWithVATFrn", m));
            // The tax office code comes from the unit's C_TAX_AUTHORITIES_CODE.
            Assert.Equal("LHD_IXVILIA", Text(doc, "//inv:invoice/inv:controlData/inv:systemCode", m));
            Assert.Equal("10100", Text(doc, "//inv:invoice/inv:controlData/inv:taxOfficeCode", m));

            // Without a form type the invoice row's own type is written, and no invoice name.
            inv.C_INVOICE_TYPE = "03XKNB";
            inv.C_DELIVERY_ORDER_NUMBER = "LDD-02";
            doc = InvoiceModel._createInvoiceXml1(Settings(), new List<InvoiceModel> { inv }, null, Lines(), Unit(), null);
            m = Nsm(doc);
            d = doc.SelectSingleNode("//inv:invoice/inv:invoiceData", m);
            Assert.Equal("03XKNB", Text(d, "inv:invoiceType", m));
            Assert.Null(d.SelectSingleNode("inv:invoiceName", m));
            // With C_DELIVERY_ORDER_NUMBER set, the delivery block appears.
            Assert.Equal("LDD-02", Text(d, "inv:delivery/inv:deliveryOrderNumber", m));
        }

        [Fact]
        public void AdjustmentsDeliveryAndEstateNumbering()
        {
            var ft = new FormTypeModel { C_INVOICE_TYPE = "03XKNB", C_NUMBER_FORM = "03XKNB0/001", C_SYMBOL = "XK/23E" };
            var down = Invoice();
            down.C_PROCESS_INVOICE_STATUS = "HD_DIEU_CHINH";
            // A DC_GIAM adjustment writes isTotalAmountPos as false and isIncreaseItem as false on
            // its lines.
            down.C_ADJUSTED_FORM = "DC_GIAM";
            down.C_DELIVERY_ORDER_NUMBER = "LDD-01";
            down.C_DELIVERY_ORDER_DATE = new DateTime(2023, 5, 6);
            var info = Invoice();
            info.C_PROCESS_INVOICE_STATUS = "HD_DIEU_CHINH";
            info.C_ADJUSTED_FORM = "DC_KHONG_THAY_DOI_TIEN";
            var lines = Lines();
            // A null VAT rate on the third line is written as -1 and gets its own breakdown.
            lines[2].C_VAT = null;
            // The original's C_CERTIFIED_ID becomes originalInvoiceId in the adjustment.
            var original = new InvoiceModel { C_CERTIFIED_ID = "CQT-123" };

            // Two invoices in the list give two invoiceData blocks, in list order.
            XmlDocument doc = InvoiceModel._createInvoiceXml1(Settings(true), new List<InvoiceModel> { down, info }, original, lines, Unit(), ft);
            var m = Nsm(doc);
            var data = doc.SelectNodes("//inv:invoice/inv:invoiceData", m).Cast<XmlNode>().ToList();
            Assert.Equal(2, data.Count);
            XmlNode d = data[0];
            Assert.Equal("CQT-123", Text(d, "inv:originalInvoiceId", m));
            Assert.Equal("LDD-01", Text(d, "inv:delivery/inv:deliveryOrderNumber", m));
            // The delivery date is written as yyyy-MM-dd.
            Assert.Equal("2023-05-06", Text(d, "inv:delivery/inv:deliveryOrderDate", m));
            Assert.Equal("false", Text(d, "inv:isTotalAmountPos", m));

            var items = d.SelectNodes("inv:items/inv:item", m).Cast<XmlNode>().ToList();
            // Estate mode: unnumbered lines get 0 and use no number.
            Assert.Equal(new[] { "1", "0", "2" }, items.Select(i => Text(i, "inv:lineNumber", m)));
            Assert.Equal("false", Text(items[0], "inv:isIncreaseItem", m));
            // The adjustment VAT amount is the line's C_TOTAL_VAT.
            Assert.Equal("1500", Text(items[0], "inv:adjustmentVatAmount", m));
            Assert.Equal("-1", Text(items[2], "inv:vatPercentage", m));
            // Breakdowns are 10 and -1 with no 5, because the 5% line's rate is now null.
            Assert.Equal(new[] { "10", "-1" }, d.SelectNodes("inv:invoiceTaxBreakdowns/inv:invoiceTaxBreakdown/inv:vatPercentage", m).Cast<XmlNode>().Select(x => x.InnerText));

            // An adjustment that changes no money has no tax breakdown.
            Assert.Null(data[1].SelectSingleNode("inv:invoiceTaxBreakdowns", m));
            // DC_KHONG_THAY_DOI_TIEN also leaves out isTotalAmountPos.
            Assert.Null(data[1].SelectSingleNode("inv:isTotalAmountPos", m));
        }
    }

    public class ImportInvoiceTests
    {
        /// <summary>
        /// These are the columns _convertToList reads. Without them a table gives null.
        /// </summary>
        internal static readonly string[] Columns = { "C_ID_EXCEL", "C_RECEIPTS_NO", "C_CUSTOMER_OBJECT", "C_TAX_CODE", "C_CUSTOMER_NAME", "C_CONTACT_NAME", "C_CONTACT_ADRESS", "C_CONTACT_MOBILE", "C_CONTACT_EMAIL", "C_PAY_TYPE", "C_ACCOUNT_NUMBER", "C_BANK_NUMBER", "C_GOODS_NAME" };

        [Fact]
        public void ImportedRowsBecomeInvoiceRows()
        {
            var dt = new DataTable();
            foreach (string c in Columns) dt.Columns.Add(c, typeof(string));
            // Each cell holds its column name plus the row number, so a value shows the column and
            // row it came from.
            dt.Rows.Add(Columns.Select(c => (object)(c + "-1")).ToArray());
            dt.Rows.Add(Columns.Select(c => (object)(c + "-2")).ToArray());

            List<ImportInvoice> rows = ImportInvoice._convertToList(dt);
            Assert.Equal(2, rows.Count);
            Assert.Equal("C_ID_EXCEL-1", rows[0].C_ID_EXCEL);
            Assert.Equal("C_TAX_CODE-1", rows[0].C_TAX_CODE);
            Assert.Equal("C_BANK_NUMBER-2", rows[1].C_BANK_NUMBER);
            Assert.Equal("C_GOODS_NAME-2", rows[1].C_GOODS_NAME);
            // C_TOTAL has no column in the table and stays null.
            Assert.Null(rows[0].C_TOTAL);
        }

        [Fact]
        public void NullOrIncompleteTableGivesNull()
        {
            // Null gives null.
            Assert.Null(ImportInvoice._convertToList(null));
            var dt = new DataTable();
            dt.Columns.Add("C_ID_EXCEL", typeof(string));
            dt.Rows.Add("X");
            // A table with rows but only one of the columns gives null.
            Assert.Null(ImportInvoice._convertToList(dt));
            // A table with no columns and no rows gives an empty list, not null.
            Assert.Empty(ImportInvoice._convertToList(new DataTable()));
        }
    }
}
