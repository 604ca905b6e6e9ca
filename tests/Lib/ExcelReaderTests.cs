/*
 * Tests the vDataTable spreadsheet readers against workbooks that Book writes on the fly; the
 * Theory tests run once for .xls and once for .xlsx. Each test writes a temp file, calls one or
 * more readers, checks column names and cell text, and deletes the file in finally. Goods models
 * the import template: a title, a header row starting with "STT", a numbering row, the row of
 * column codes, then three data rows, one of which has no name. The asserts expect the readers to
 * find the header by a given text or by "STT" and to drop rows whose filter column is empty. They
 * also expect the text a cell displays rather than its raw number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using LIB.Excell;
using LIB.Library;
using Tests.LibModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Tests.Lib
{
    public class ExcelReaderTests
    {
        /// <summary>A workbook file made with NPOI: sheets of rows; a double gets the format #,##0.00.</summary>
        static string Book(string ext, params object[][][] sheets)
        {
            // .xls gets the HSSF (binary) model and any other extension gets XSSF.
            IWorkbook wb = ext == ".xls" ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ICellStyle money = wb.CreateCellStyle();
            // Each style is created once per workbook and shared by every cell of that kind; dates
            // get dd/mm/yyyy the same way.
            money.DataFormat = wb.CreateDataFormat().GetFormat("#,##0.00");
            ICellStyle date = wb.CreateCellStyle();
            date.DataFormat = wb.CreateDataFormat().GetFormat("dd/mm/yyyy");
            for (int s = 0; s < sheets.Length; s++)
            {
                ISheet sh = wb.CreateSheet("S" + s);
                for (int r = 0; r < sheets[s].Length; r++)
                {
                    IRow row = sh.CreateRow(r);
                    for (int c = 0; c < sheets[s][r].Length; c++)
                    {
                        object v = sheets[s][r][c];
                        // A null creates no cell at all, so the row has a real gap rather than an
                        // empty string.
                        if (v == null) continue;
                        ICell cell = row.CreateCell(c);
                        // Only doubles get the money style, so 1234.5 reads back as "1,234.50".
                        // Ints stay unstyled, so 12 reads back as "12".
                        if (v is double d) { cell.SetCellValue(d); cell.CellStyle = money; }
                        else if (v is int i) cell.SetCellValue(i);
                        else if (v is DateTime t) { cell.SetCellValue(t); cell.CellStyle = date; }
                        else cell.SetCellValue(v.ToString());
                    }
                }
            }
            // A GUID keeps the name unique; deleting the file is left to the caller.
            string path = Path.Combine(Path.GetTempPath(), "libx_" + Guid.NewGuid().ToString("N") + ext);
            using (var fs = File.Create(path)) wb.Write(fs);
            return path;
        }

        /// <summary>
        /// Row 0 is the title, row 1 holds "STT", row 2 the numbering, row 3 the codes, and rows 4
        /// to 6 the data; row 5 has a null name so it can be filtered out.
        /// </summary>
        static readonly object[][] Goods =
        {
            new object[] { "BẢNG KÊ HÀNG HÓA" },
            new object[] { "STT", "Tên hàng", "Số lượng", "Đơn giá" },
            new object[] { "(1)", "(2)", "(3)", "(4)" },
            new object[] { "C_ORDER", "C_NAME", "C_NUMBER", "C_PRICE" },
            new object[] { 1, "Bút bi", 12, 1234.5 },
            new object[] { 2, null, 1, 10.0 },
            new object[] { 3, "Vở", 3, 5000.0 },
        };

        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void ReadsSheetFromHeaderText(string ext)
        {
            // Goods is placed at sheet index 1, so picking the sheet by index is part of what is
            // tested.
            string path = Book(ext, new[] { new object[] { "other sheet" } }, Goods);
            try
            {
                // sheet 1, header row where "C_ORDER" stands, rows without C_NAME dropped
                DataTable dt = vDataTable._createDataTableToFileExCell(path, 1, "C_ORDER", "C_NAME");
                // Only the first four column names are checked.
                Assert.Equal(new[] { "C_ORDER", "C_NAME", "C_NUMBER", "C_PRICE" }, dt.Columns.Cast<DataColumn>().Take(4).Select(c => c.ColumnName));
                Assert.Equal(new[] { "Bút bi", "Vở" }, dt.AsEnumerable().Select(r => r.Field<string>("C_NAME")));
                // 1234.5 in the "#,##0.00" format is displayed as 1,234.50, and that display text
                // is what the reader returns.
                Assert.Equal("1,234.50", dt.Rows[0]["C_PRICE"]);   // the text the sheet shows
                Assert.Equal("12", dt.Rows[0]["C_NUMBER"]);

                // missing sheet or file: null
                Assert.Null(vDataTable._createDataTableToFileExCell(path, 5, "C_ORDER", "C_NAME"));
                // A path that does not exist is expected to give null rather than throw.
                Assert.Null(vDataTable._createDataTableToFileExCell(path + ".none", 0, "C_ORDER", "C_NAME"));
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void ReadsTemplateBelowSttAndFixedRows()
        {
            string path = Book(".xlsx", Goods);
            try
            {
                // "STT" found at row 1: the column names are two rows further down
                DataTable dt = vDataTable._createDataTableToFileExCell(path);
                // With no arguments, the nameless row is still dropped, leaving "Bút bi" and "Vở".
                Assert.Equal(2, dt.Rows.Count);
                Assert.Equal("Vở", dt.Rows[1]["C_NAME"]);

                int start = 0;
                // "STT" is in row 1 and the codes are two rows below it, so start comes back as 3.
                DataTable head = vDataTable._getHeaderToFileExCell(path, ref start, "");
                Assert.Equal(3, start);
                // The header table is named from the code row, so column 3 is C_PRICE.
                Assert.Equal("C_PRICE", head.Columns[3].ColumnName);

                // the by-sheet overload starts at row 4 (the first data row names the columns)
                Assert.Equal("Bút bi", vDataTable._createDataTableToFileExCell(path, 0).Columns[1].ColumnName);
                // a start row and no filter column: every row kept, the empty name too
                Assert.Equal(3, vDataTable._createDataTableToFileExCell(path, 3, "").Rows.Count);
                using (File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }   // and the file is let go
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void ReadsSmsSheetKeepingNamedRows()
        {
            // The first row itself names the columns, and the phone numbers are stored as text so
            // their leading zeros survive.
            string path = Book(".xls", new[]
            {
                new object[] { "so_dien_thoai", "ten", "noi_dung" },
                new object[] { "0912345678", "An", "Hóa đơn 1" },
                new object[] { "0987654321", null, "Hóa đơn 2" },
            });
            try
            {
                DataTable dt = vDataTable._createDataTableToFileExCellSMS(path);
                // The row with no "ten" value is dropped.
                Assert.Single(dt.Rows);
                Assert.Equal("0912345678", dt.Rows[0]["so_dien_thoai"]);
            }
            finally { File.Delete(path); }
        }

        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void ElectricSheetsGiveTypedValuesUnderTemplateNames(string ext)
        {
            // Only the first of the 24 header cells says "STT"; the rest are placeholders. The
            // asserted names therefore come from the reader's template, not from the sheet.
            object[] head = Enumerable.Range(0, 24).Select(i => (object)("H" + i)).ToArray();
            head[0] = "STT";
            // 24 values, one per header cell. Index 11 is the item name, 3 the buyer name, 5 the
            // tax-code-like text, 16 the price 1800.5, and 23 the end date.
            object[] line = { 1, "G1", "KH01", "Nguyễn Văn A", "Hà Nội", "0100109106", "0912", "a@b.vn", "TM", "VND", "DIEN", "Điện sinh hoạt", "kWh", 100, 150, 50, 1800.5, 90025.0, 10, 9002.5, 0, 99027.5, new DateTime(2024, 1, 1), new DateTime(2024, 1, 31) };
            // The copy differs only in index 11, so that row is the one the item-name filter
            // should drop.
            object[] noName = (object[])line.Clone();
            noName[11] = null;
            string path = Book(ext, new[] { new object[] { "other" } }, new[] { new object[] { "TIỀN ĐIỆN" }, head, line, noName });
            try
            {
                // The values come back typed: 1800.5 as a double and the end date as a DateTime,
                // not as display text.
                DataTable dt = vDataTable._createDataTableExcelElectricSolviVel(path, 1, "STT", "itemName");
                Assert.Single(dt.Rows);
                Assert.Equal("Nguyễn Văn A", dt.Rows[0]["buyerName"]);
                Assert.Equal(1800.5, dt.Rows[0]["itemPrice"]);
                Assert.Equal(new DateTime(2024, 1, 31), dt.Rows[0]["endDate"]);

                // Filtering on buyerName keeps both rows; in this template index 5 lands under
                // buyerPhone.
                DataTable el = vDataTable._createDataTableExcelElectric(path, 1, "STT", "buyerName");
                Assert.Equal(2, el.Rows.Count);
                Assert.Equal("0100109106", el.Rows[0]["buyerPhone"]);   // the other template's order
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void InvoicesAreImportedFromASheetWithTheirGoodsLines()
        {
            // The import template: a title, then the row of column codes; goods lines of one invoice share its C_ID_EXCEL.
            object[] Line(string id, string goods) => ImportInvoiceTests.Columns.Select(c => c == "C_ID_EXCEL" ? id : c == "C_GOODS_NAME" ? goods
                : c == "C_CUSTOMER_NAME" ? "Công ty " + id : c == "C_ACCOUNT_NUMBER" ? (object)123456789 : null).ToArray();
            // The trailing totals row has no C_ID_EXCEL, so filtering on that column should drop
            // it rather than make a third group.
            string path = Book(".xlsx", new[] { new object[] { "DANH SÁCH HÓA ĐƠN" }, ImportInvoiceTests.Columns, Line("HD1", "Bút bi"), Line("HD1", "Vở"), Line("HD2", "Máy in"), new object[] { null, "Tổng cộng" } });
            try
            {
                // C_ID_EXCEL is both the header text that locates the code row and the column that
                // must be non-empty.
                List<ImportInvoice> rows = ImportInvoice._convertToList(vDataTable._createDataTableToFileExCell(path, 0, "C_ID_EXCEL", "C_ID_EXCEL"));
                // GroupBy keeps groups in order of first appearance, so HD1 comes before HD2.
                var invoices = rows.GroupBy(r => r.C_ID_EXCEL).ToList();
                Assert.Equal(new[] { "HD1", "HD2" }, invoices.Select(g => g.Key));
                Assert.Equal(new[] { "Bút bi", "Vở" }, invoices[0].Select(r => r.C_GOODS_NAME));
                Assert.Equal("Công ty HD2", invoices[1].Single().C_CUSTOMER_NAME);
                Assert.Equal("123456789", rows[0].C_ACCOUNT_NUMBER);   // a number cell comes as its text
            }
            finally { File.Delete(path); }
        }
    }
}
