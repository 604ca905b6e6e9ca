/*
 * Checks the vValidate cell painters by calling all of them from one CustomDrawCell handler for
 * every cell, each given the field it guards. The handler records whether the cell got an error
 * icon and its text; the rendered bitmap is then sampled inside each cell for the error background
 * and a red icon. The expected marks assume each painter only marks cells of its own field. The
 * second test checks that an empty message sets no icon and that RequiredAndSpecialCheck rejects
 * empty text and special characters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using LIB.Library;
using Xunit;

namespace Tests.LibUi
{
    [Collection("LibUi")]
    public class vValidateTests
    {
        /// <summary>
        /// Taken from the library, so the pixel check compares against whatever error colour it
        /// defines.
        /// </summary>
        private static readonly Color Error = Publib.BackgroundColorError;

        /// <summary>The painted cells: error text (null when unmarked) and bounds, by row and field.</summary>
        private static Dictionary<string, KeyValuePair<string, Rectangle>> Paint(DataTable data, out Bitmap shot)
        {
            var view = new GridView();
            foreach (DataColumn c in data.Columns)
                view.Columns.Add(new DevExpress.XtraGrid.Columns.GridColumn { FieldName = c.ColumnName, Caption = c.ColumnName, Visible = true, Width = 120 });
            // A fixed current date keeps the future-date checks stable; the third row's birth date
            // and year fall after it.
            DateTime today = new DateTime(2024, 6, 15);
            var marks = new Dictionary<string, KeyValuePair<string, Rectangle>>();
            view.CustomDrawCell += (s, e) =>
            {
                // Reads the painted row's value as a string, so the painters receive text for
                // every cell.
                Func<string, string> v = f => Convert.ToString(view.GetRowCellValue(e.RowHandle, f));
                // Rows 1 and 2 share code B1, so both get two entries and are marked as
                // duplicates; row 0's A1 matches only itself.
                var sameCode = data.Rows.Cast<DataRow>().Where(r => (string)r["C_CODE"] == v("C_CODE")).ToList();
                vValidate._requiredAndSpecialDraw(e, "C_NAME", "Tên", v("C_NAME"), v("C_CODE"));
                vValidate._duplicateDraw(e, "C_CODE", "Mã", sameCode);
                // False checks a full day/month/year date; the next call passes true to check a
                // year only.
                vValidate.vDateTime._ngayThangNamDraw(e, "C_BIRTH", "Ngày sinh", v("C_BIRTH"), false, today);
                vValidate.vDateTime._ngayThangNamDraw(e, "C_YEAR", "Năm sinh", v("C_YEAR"), true, today);
                vValidate.vDateTime._dateFormatDraw(e, "C_MONTH", "Tháng", v("C_MONTH"), DateFormat.DateSeparator_MMyyyy);
                var info = ((GridCellInfo)e.Cell).ViewInfo;
                // Error text is recorded only when the icon is shown, so an unmarked cell maps to
                // null.
                marks[e.RowHandle + e.Column.FieldName] = new KeyValuePair<string, Rectangle>(info.ShowErrorIcon ? info.ErrorIconText : null, e.Bounds);
            };
            using (var host = new GridHost(view, data))
                shot = host.Render("vValidate.png");
            return marks;
        }

        /// <summary>
        /// Each string array fills the five columns in the order listed.
        /// </summary>
        private static DataTable Rows(params string[][] rows)
        {
            var t = new DataTable();
            foreach (string c in new[] { "C_NAME", "C_CODE", "C_BIRTH", "C_YEAR", "C_MONTH" }) t.Columns.Add(c);
            foreach (string[] r in rows) t.Rows.Add(r);
            return t;
        }

        /// <summary>
        /// Formats the date as day/month/year, then converts its separators with the same library
        /// call used for the month text below.
        /// </summary>
        private static string D(int y, int m, int d) => DateFormat._convertDateSeparator(new DateTime(y, m, d).ToString("dd/MM/yyyy"));

        [Fact]
        public void Painters_mark_bad_cells_with_the_error_colour_and_icon_and_leave_good_cells()
        {
            string month = DateFormat._convertDateSeparator("05/2024");
            // Row 0 is valid in every field; row 1 breaks each format or leaves the name empty;
            // row 2 has special characters, a duplicate code, future values and an empty month.
            var marks = Paint(Rows(
                new[] { "Hàng A", "A1", D(2000, 1, 31), "1990", month },
                new[] { "", "B1", "31-31-2000", "19x0", "13/2024" },
                new[] { "Hàng <C>", "B1", D(2030, 1, 1), "2031", "" }), out Bitmap shot);

            // A cell counts as marked only if the background colour, the recorded error text and a
            // reddish pixel near its right edge all agree.
            Func<int, string, bool> marked = (row, field) =>
            {
                Rectangle b = marks[row + field].Value;
                Color back = shot.GetPixel(b.Left + 1, b.Top + 1), icon = shot.GetPixel(b.Right - 15, b.Top + b.Height / 2);
                bool coloured = back.ToArgb() == Error.ToArgb();
                Assert.Equal(coloured, marks[row + field].Key != null);
                Assert.Equal(coloured, icon.R > 200 && icon.G < 80);
                return coloured;
            };
            foreach (string f in new[] { "C_NAME", "C_CODE", "C_BIRTH", "C_YEAR", "C_MONTH" })
                Assert.False(marked(0, f), f);
            Assert.True(marked(1, "C_NAME"));
            Assert.Equal("<TÊN> không được để trống.", marks["1C_NAME"].Key);
            Assert.True(marked(2, "C_NAME"));
            Assert.Equal("<TÊN> không được chứa ký tự đặc biệt.", marks["2C_NAME"].Key);
            Assert.True(marked(1, "C_CODE") && marked(2, "C_CODE"));
            Assert.StartsWith("<MÃ> bị trùng", marks["1C_CODE"].Key);
            Assert.Equal("<NGÀY SINH> không đúng định dạng Ngày/Tháng/Năm", marks["1C_BIRTH"].Key);
            Assert.Equal("<NGÀY SINH> không được lớn hơn năm hiện tại", marks["2C_BIRTH"].Key);
            Assert.Equal("<NĂM SINH> không đúng định dạng Năm", marks["1C_YEAR"].Key);
            Assert.Equal("<NĂM SINH> không được lớn hơn năm hiện tại", marks["2C_YEAR"].Key);
            Assert.True(marked(1, "C_MONTH"));
            Assert.StartsWith("<THÁNG> không đúng định dạng Tháng/Năm. Ví dụ: ", marks["1C_MONTH"].Key);
            // An empty month is not marked.
            Assert.False(marked(2, "C_MONTH"));
        }

        [Fact]
        public void Empty_message_leaves_the_cell_and_required_check_rejects_empty_and_special_text()
        {
            var view = new GridView();
            view.Columns.Add(new DevExpress.XtraGrid.Columns.GridColumn { FieldName = "C_NAME", Visible = true });
            bool? shown = null;
            view.CustomDrawCell += (s, e) =>
            {
                var info = ((GridCellInfo)e.Cell).ViewInfo;
                // An empty message must leave the cell without an error icon.
                vValidate._setMessageError(info, "");
                shown = info.ShowErrorIcon;
            };
            using (var host = new GridHost(view, Rows(new[] { "x", "", "", "", "" })))
                host.Render();
            Assert.False(shown);

            var banded = new BandedGridView();
            Assert.True(vValidate.RequiredAndSpecialCheck(banded, "String", 0, "C_NAME", "Tên", "Hàng A", DateTime.Now));
            Assert.False(vValidate.RequiredAndSpecialCheck(banded, "String", 0, "C_NAME", "Tên", "", DateTime.Now));
            // "a&b" is rejected for its special character, not for being empty.
            Assert.False(vValidate.RequiredAndSpecialCheck(banded, "String", 0, "C_NAME", "Tên", "a&b", DateTime.Now));
        }
    }
}
