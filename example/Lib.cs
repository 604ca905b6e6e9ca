/*
 * Two command handlers for the invoice library. One builds a single-line VAT invoice from optional
 * command-line values and prints the XML the library creates for it. The other reads an Excel
 * sheet into rows, groups them by their C_ID_EXCEL value and prints one summary line per group.
 * Both switch console output to UTF-8 without a byte order mark, so Vietnamese text prints intact.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using LIB.ConfigPara;
using LIB.Excell;
using LIB.Library;
using LIB.Model;

namespace Example
{
    /// <summary>
    /// 001 LIB: one invoice's XML, and the invoices imported from one workbook.
    /// </summary>
    public static partial class Program
    {
        /// <summary>invoice-xml [customer] [quantity] [unit price]: the unsigned TT32 invoice XML.</summary>
        static void InvoiceXml(string[] a)
        {
            // Missing arguments fall back to 2 items at 150000 each; decimal.Parse throws on text
            // it can't read, and Main prints that exception's message and returns 1.
            decimal qty = a.Length > 1 ? decimal.Parse(a[1]) : 2, price = a.Length > 2 ? decimal.Parse(a[2]) : 150000;
            // VAT is a fixed 10 percent of the net amount, matching C_VAT = 10 on the goods line.
            // With the defaults, 2 × 150000 = 300000 net, 30000 VAT and 330000 to pay, which is
            // also the amount spelled out in words.
            decimal money = qty * price, vat = money / 10;
            var settings = new objSettings { _oSystemPara = new objSystemPara() };
            var unit = new UnitModel { C_NAME = "Công ty Bán", C_TAX_CODE = "0102519043", C_TRANSITION_ADRESS = "Số 1 Hà Nội" };
            var form = new FormTypeModel { C_INVOICE_TYPE = "01GTKT", C_NUMBER_FORM = "01GTKT0/001", C_SYMBOL = "AA/23E", InvoiceTypeName = "Hóa đơn giá trị gia tăng" };
            var inv = new InvoiceModel
            {
                PK_INVOICE = Guid.NewGuid().ToString(), C_MONEY_TYPE = "VND", C_EXCHANG_RATE = "0", C_PAY_TYPE = "TM/CK", C_PROCESS_INVOICE_STATUS = "HD_GOC",
                C_CUSTOMER_NAME = a.Length > 0 ? a[0] : "Công ty Mua", C_TAX_CODE = "0100109106", C_INVOICE_DATE = DateTime.Today,
                C_TOTAL = money, C_TOTAL_VAT = vat, C_TOTAL_PAYMENT = money + vat, C_TOTAL_PAYMENT_WORD = Publib._docTienBangChu(money + vat, settings) + " đồng chẵn."
            };
            var lines = new List<GoodsRelateInvoiceModel>
            {
                new GoodsRelateInvoiceModel { C_ORDER = 1, C_GOODS_CODE = "HH01", C_GOODS_NAME = "Hàng hóa", C_CAL_UNIT = "Cái", C_NUMBER = qty, C_PRICE = price, C_MONEY = money, C_VAT = 10, C_TOTAL_VAT = vat }
            };
            var doc = InvoiceModel._createInvoiceXml1(settings, new List<InvoiceModel> { inv }, null, lines, unit, form);
            Console.OutputEncoding = new UTF8Encoding(false);
            Console.WriteLine(doc.OuterXml);
        }

        /// <summary>excel path [sheet]: the invoices of an import sheet (a row of column codes from C_ID_EXCEL), each with its goods lines.</summary>
        static void Excel(string[] a)
        {
            // The sheet index comes from the second argument and defaults to 0, the first sheet.
            DataTable dt = vDataTable._createDataTableToFileExCell(a[0], a.Length > 1 ? int.Parse(a[1]) : 0, "C_ID_EXCEL", "C_ID_EXCEL");
            List<ImportInvoice> rows = ImportInvoice._convertToList(dt);
            // The code treats a null list as a workbook or sheet it could not import, and stops
            // before grouping.
            if (rows == null) { Console.WriteLine("the workbook or sheet can't be imported"); return; }
            Console.OutputEncoding = new UTF8Encoding(false);
            // Rows that share a C_ID_EXCEL form one invoice. The customer name and tax code are
            // taken from its first row, and every row adds its goods name to the list.
            foreach (IGrouping<string, ImportInvoice> inv in rows.GroupBy(r => r.C_ID_EXCEL))
                Console.WriteLine(inv.Key + "\t" + inv.First().C_CUSTOMER_NAME + "\t" + inv.First().C_TAX_CODE + "\t" + string.Join("; ", inv.Select(r => r.C_GOODS_NAME)));
        }
    }
}
