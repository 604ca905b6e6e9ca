/*
 * Builds banded grid views the way a screen's designer leaves them, with hidden numbered bands,
 * and has vBandedGridViewBuy fill them from layout rows. Each test then shows the view in a
 * GridHost form and reads back what the library's handlers produced: band captions and widths,
 * cell text and colours, row strikeout, footer text and sorting. Handlers added by the tests are
 * attached after the library's constructor, so they run after its handlers and record the final
 * values in dictionaries keyed by row and field. The database test stores the layout, loads the
 * view from it, drags a band edge and checks that the new width is saved and then used by the next
 * load.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.BandedGrid;
using LIB.ConfigPara;
using LIB.Library;
using LIB.Model;
using Tests.Db;
using Xunit;

namespace Tests.LibUi
{
    /// <summary>
    /// Joins the non-parallel UI collection, because these tests show real forms on the shared UI
    /// thread.
    /// </summary>
    [Collection("LibUi")]
    public class vBandedGridViewBuyTests
    {
        /// <summary>The screen's designer bands gbStt1..n, hidden until a layout column fills them (as _loadBand leaves them).</summary>
        internal static BandedGridView Designer(int bands)
        {
            var view = new BandedGridView();
            // The footer is switched on so footer cells are drawn and the footer assertions have
            // text to read.
            view.OptionsView.ShowFooter = true;
            // Names run from gbStt1 to gbStt{bands}, so a layout row with C_ORDER n can be found
            // as gbStt{n}.
            for (int i = 1; i <= bands; i++) view.Bands.Add(new GridBand { Name = "gbStt" + i, Visible = false });
            return view;
        }

        /// <summary>The layout rows t_ihd_gridview_column would hold: code, caption, properties.</summary>
        private static readonly string[][] Layout =
        {
            new[] { "C_STATUS", "Trạng thái", "Width=110;" },
            new[] { "C_PROCESS_INVOICE_STATUS", "Xử lý", "Width=110;" },
            new[] { "C_CURRENCY_CODE", "Loại tiền", "Width=90;" },
            new[] { "C_TOTAL", "Tiền hàng", "Width=120;AppearanceCell.TextOptions.HAlignment=3;" },
            new[] { "C_TOTAL_VAT10", "Thuế 10%", "Width=100;" },
            new[] { "C_TOTAL_PAYMENT", "Tổng thanh toán", "Width=140;" },
        };

        /// <summary>
        /// With money type shown in the list, amounts display with a currency suffix, as in "100
        /// (VNĐ)" below.
        /// </summary>
        private static objSettings Settings() => new objSettings { _oSystemPara = new objSystemPara { IsViewMoneyTypeInList = true } };

        private static BandedGridView PurchaseGrid()
        {
            // One hidden band per layout row, so every row has a band to fill.
            BandedGridView view = Designer(Layout.Length);
            // Passing a null grid model means no layout is read from a database; the bands are
            // filled one layout row at a time by the loop below.
            new vBandedGridViewBuy(view, Settings(), new UnitModel(), null);
            // C_ORDER is i + 1, so row i lands in gbStt(i+1): C_TOTAL at index 3 fills gbStt4,
            // which the first test inspects.
            for (int i = 0; i < Layout.Length; i++)
                vBandedGridViewBuy._createBand(view, new GridViewColumnModel { C_ORDER = i + 1, C_CODE = Layout[i][0], C_NAME = Layout[i][1], C_PROPERTIES = Layout[i][2], C_STATUS = "HOAT_DONG" }, new InvoiceBuyModel(), null);
            return view;
        }

        /// <summary>
        /// Row 1 is marked HD_XOA and row 2 is in USD; the footer total 165 is 110 + 55, which
        /// leaves out row 1's 220.
        /// </summary>
        private static List<InvoiceBuyModel> Invoices() => new List<InvoiceBuyModel>
        {
            new InvoiceBuyModel { C_STATUS = "GHI_TAM", C_TOTAL = 100, C_TOTAL_VAT10 = 10, C_TOTAL_PAYMENT = 110 },
            new InvoiceBuyModel { C_STATUS = "CHO_KY", C_PROCESS_INVOICE_STATUS = "HD_XOA", C_TOTAL = 200, C_TOTAL_VAT10 = 20, C_TOTAL_PAYMENT = 220 },
            new InvoiceBuyModel { C_STATUS = "XUAT_LOI", C_CURRENCY_CODE = "USD", C_MONEY_TYPE = "USD", C_TOTAL = 50, C_TOTAL_VAT10 = 5, C_TOTAL_PAYMENT = 55 },
        };

        [Fact]
        public void Purchase_grid_shows_the_layout_bands_rows_and_footer_totals()
        {
            BandedGridView view = PurchaseGrid();
            // Turns on the auto filter row so its placeholder text and colour can be checked too.
            view.OptionsView.ShowAutoFilterRow = true;
            // What the screen shows, read after the library's own handlers.
            var footer = new Dictionary<string, string>();
            var colour = new Dictionary<string, Color>();
            var text = new Dictionary<string, string>();
            var strike = new Dictionary<int, bool>();
            Color filterText = Color.Empty;
            view.RowCellStyle += (s, e) => { if (e.RowHandle == GridControl.AutoFilterRowHandle) filterText = e.Appearance.ForeColor; };
            view.CustomDrawFooterCell += (s, e) => footer[e.Column.FieldName] = e.Info.DisplayText;
            view.CustomDrawCell += (s, e) => colour[e.RowHandle + e.Column.FieldName] = e.Appearance.ForeColor;
            view.CustomColumnDisplayText += (s, e) => text[e.ListSourceRowIndex + e.Column.FieldName] = e.DisplayText;
            view.RowStyle += (s, e) => strike[e.RowHandle] = e.Appearance.Font.Strikeout;
            // Rendering paints every cell, header and footer once, which raises the handlers
            // above; the host is disposed as soon as the picture is taken.
            using (var host = new GridHost(view, Invoices()))
                host.Render("vBandedGridViewBuy.png");

            GridBand band = view.Bands["gbStt4"];
            Assert.True(band.Visible);
            Assert.Equal("Tiền hàng", band.Caption);
            // Both the width and the minimum width come from "Width=120;" in the layout
            // properties.
            Assert.Equal(120, band.Width);
            Assert.Equal(120, band.MinWidth);
            var total = band.Columns.Single();
            Assert.Equal("colC_TOTAL", total.Name);
            // VisibleIndex is zero-based, so C_ORDER 4 gives 3.
            Assert.Equal(3, total.VisibleIndex);
            // The property value HAlignment=3 is applied as HorzAlignment.Far.
            Assert.Equal(HorzAlignment.Far, total.AppearanceCell.TextOptions.HAlignment);
            Assert.IsType<RepositoryItemTextEdit>(total.ColumnEdit);
            Assert.IsType<RepositoryItemMemoEdit>(view.Bands["gbStt1"].Columns[0].ColumnEdit);

            // Row 0 has no currency of its own and shows the VNĐ suffix, while row 2 shows its own
            // USD.
            Assert.Equal("100 (VNĐ)", text["0C_TOTAL"]);
            Assert.Equal("55 (USD)", text["2C_TOTAL_PAYMENT"]);
            Assert.Equal("CHO_KY", text["1C_STATUS"]);
            Assert.Equal(Color.FromArgb(222, 169, 96), colour["0C_TOTAL"]);
            Assert.Equal(Color.DarkCyan, colour["1C_STATUS"]);
            Assert.Equal(Color.Red, colour["2C_CURRENCY_CODE"]);
            // The auto filter row's status cell shows the search placeholder, recorded under the
            // key that starts with int.MinValue.
            Assert.Equal("Tìm kiếm...", text[int.MinValue + "C_STATUS"]);
            Assert.Equal(Color.Silver, filterText);
            // Only row 1, the HD_XOA invoice, is drawn struck out.
            Assert.Equal(new[] { false, true, false }, strike.OrderBy(p => p.Key).Select(p => p.Value));

            // Visible columns 1..3 show the row count; the payment total leaves out the deleted invoice.
            Assert.Equal("Số dòng: 3", footer["C_PROCESS_INVOICE_STATUS"]);
            Assert.Equal("Số dòng: 3", footer["C_TOTAL"]);
            // 110 + 55 = 165: the 220 of the HD_XOA row is not added.
            Assert.Equal("165", footer["C_TOTAL_PAYMENT"]);
            Assert.Equal("0", footer["C_TOTAL_VAT10"]);
        }

        [Fact]
        public void Clicking_a_band_header_sorts_by_its_column_and_toggles()
        {
            BandedGridView view = PurchaseGrid();
            // An extra band outside the layout, whose colour the test checks after sorting.
            var receive = new GridBand { Name = "gbReceive" };
            receive.Columns.Add(new BandedGridColumn { FieldName = "Status_receive_invoice", Visible = true, Width = 90 });
            view.Bands.Add(receive);
            var colour = new Dictionary<int, Color>();
            view.CustomDrawCell += (s, e) => { if (e.Column.FieldName == "Status_receive_invoice") colour[e.RowHandle] = e.Appearance.ForeColor; };
            using (var host = new GridHost(view, Invoices()))
            {
                // ColumnsInfo[3] is the C_TOTAL column header; a point 10 pixels above it falls in
                // its band header.
                Rectangle header = view.GetViewInfo().ColumnsInfo[3].Bounds;
                var inBand = new Point(header.X + 10, header.Y - 10);
                // The first press sorts ascending, so the smallest total, 50 from row 2, comes
                // first.
                host.Grid.Press(inBand);
                GridBand band = view.Bands["gbStt4"];
                Assert.Equal(ColumnSortOrder.Ascending, band.Columns[0].SortOrder);
                Assert.Equal(50m, view.GetRowCellValue(0, "C_TOTAL"));
                host.Render();
                // After sorting, row handle 0 is the XUAT_LOI invoice, and the extra column is
                // coloured by that row's status.
                Assert.Equal(Color.Red, colour[0]);   // the sorted row's own status (XUAT_LOI)
                // The click also leaves the band fixed-width with a minimum width of 10.
                Assert.True(band.OptionsBand.FixedWidth);
                Assert.Equal(10, band.MinWidth);
                // A second press on the same band toggles to descending, so the largest total,
                // 200, comes first.
                host.Grid.Press(inBand);
                Assert.Equal(ColumnSortOrder.Descending, band.Columns[0].SortOrder);
                Assert.Equal(200m, view.GetRowCellValue(0, "C_TOTAL"));

                // Pressing another band's header clears the first band's sort and sorts that
                // band's column ascending, so one band sorts at a time.
                host.Grid.Press(new Point(view.GetViewInfo().ColumnsInfo[0].Bounds.X + 10, header.Y - 10));
                Assert.Equal(ColumnSortOrder.None, band.Columns[0].SortOrder);
                Assert.Equal(ColumnSortOrder.Ascending, view.Bands["gbStt1"].Columns[0].SortOrder);
            }
        }

        [Fact]
        public void Goods_grid_footer_shows_the_hint_and_for_water_and_power_the_priced_quantity()
        {
            // No numbered bands: this test adds its own bands for goods fields directly.
            BandedGridView view = Designer(0);
            foreach (string field in new[] { "C_STT", "C_GOODS_NAME", "C_NUMBER", "C_PRICE" })
            {
                var band = new GridBand { Name = "gb" + field, Caption = field };
                band.Columns.Add(new BandedGridColumn { FieldName = field, Visible = true, Width = field == "C_GOODS_NAME" ? 200 : 90 });
                view.Bands.Add(band);
            }
            var goods = new List<GoodsRelateInvoiceBuyModel>
            {
                new GoodsRelateInvoiceBuyModel { C_GOODS_NAME = "Điện", C_NUMBER = 10, C_PRICE = 2000 },
                new GoodsRelateInvoiceBuyModel { C_GOODS_NAME = "Điện miễn phí", C_NUMBER = 5, C_PRICE = 0 },
                new GoodsRelateInvoiceBuyModel { C_GOODS_NAME = "Ghi chú", C_NUMBER = 7, C_PRICE = 1, IsComment = true },
            };
            // Runs after the bands exist, with the DIEN-NUOC unit group that selects the
            // priced-quantity footer.
            new vBandedGridViewBuy(view, Settings(), "vi-VN", new UnitModel { C_GROUP_UNIT_CODE = "DIEN-NUOC" });
            var footer = new Dictionary<string, string>();
            // Attached after the constructor, so it records the footer text the library has set.
            view.CustomDrawFooterCell += (s, e) => footer[e.Column.FieldName] = e.Info.DisplayText;
            using (var host = new GridHost(view, goods))
                host.Render("vBandedGridViewBuy_SP.png");
            // The first column's footer shows the hint for adding rows.
            Assert.Equal("Ấn chuột phải chọn 'Thêm' để thêm dòng hàng hóa", footer["C_STT"]);
            // The quantity total counts only the priced row that is not a comment: 10, not 10 + 5
            // + 7.
            Assert.Equal("10", footer["C_NUMBER"]);
        }
    }

    /// <summary>
    /// Uses the shared MariaDb fixture, which xUnit injects into the constructor.
    /// </summary>
    [Collection("MariaDb")]
    public class vBandedGridViewBuyDbTests
    {
        readonly MariaDb _db;
        public vBandedGridViewBuyDbTests(MariaDb db) { _db = db; }

        [Fact]
        public void Grid_layout_and_users_come_from_the_database_and_band_widths_are_saved_back()
        {
            objSettings s = LibDb.LibDb.Settings(_db, "j27");
            var gv = new GridViewModel { PK_GRIDVIEW = "GV_BUY", C_STATUS = "HOAT_DONG" };
            // C_NOTE is KHONG_HOAT_DONG, so only the first five layout rows get visible bands.
            string[][] layout = { new[] { "C_STATUS", "Trạng thái", "View=true;Width=110;", "HOAT_DONG" }, new[] { "FK_USER", "Người lập", "Width=130;", "HOAT_DONG" },
                                  new[] { "C_TOTAL", "Tiền hàng", "Width=120;", "HOAT_DONG" }, new[] { "C_TOTAL_PAYMENT", "Tổng", "Width=120;", "HOAT_DONG" },
                                  new[] { "Status_Synchronous", "Đồng bộ", "Width=90;", "HOAT_DONG" }, new[] { "C_NOTE", "Ghi chú", "Width=90;", "KHONG_HOAT_DONG" } };
            // Each layout row is written through the library and must report success before the
            // view is built.
            for (int i = 0; i < layout.Length; i++)
                Assert.True(GridViewColumnModel._update(s, new GridViewColumnModel { PK_GRIDVIEW_COLUMN = "C" + i, FK_GRIDVIEW = "GV_BUY", C_ORDER = i + 1, C_CODE = layout[i][0], C_NAME = layout[i][1], C_PROPERTIES = layout[i][2], C_STATUS = layout[i][3] }, false));
            using (var ctx = new LIB.Database.MySql.mysql_ihoadonEntities(s._oConnectionType))
            {
                // One user and one USD invoice; later assertions expect exactly this user and this
                // currency.
                ctx.mysql_t_ihd_user.Add(new LIB.Database.MySql.mysql_t_ihd_user { PK_USER = "U1", C_NAME = "Lan", C_ORDER = 1 });
                ctx.mysql_t_ihd_invoice_buy.Add(new LIB.Database.MySql.mysql_t_ihd_invoice_buy { PK_INVOICE_BUY = "B1", C_TOTAL = 100, C_MONEY_TYPE = "USD", C_STATUS_SYNCHRONOUS = "CHUA_DONG_BO" });
                ctx.SaveChanges();
            }
            List<InvoiceBuyModel> rows;
            using (var ctx = new LIB.Database.MySql.mysql_ihoadonEntities(s._oConnectionType))
                rows = ctx.mysql_t_ihd_invoice_buy.ToList().Select(b => b._copyPropertiesTo(new InvoiceBuyModel())).ToList();
            // Set after the settings are loaded from the database, so currency suffixes are shown.
            s._oSystemPara.IsViewMoneyTypeInList = true;

            BandedGridView view = vBandedGridViewBuyTests.Designer(layout.Length);
            // With a grid model, the constructor reads the layout from the database instead of
            // being handed it.
            new vBandedGridViewBuy(view, s, new UnitModel(), gv);
            Assert.Equal(new[] { "Trạng thái", "Người lập", "Tiền hàng", "Tổng", "Đồng bộ" }, view.Bands.Where(b => b.Visible).Select(b => b.Caption));
            Assert.Equal(110, view.Bands["gbStt1"].Width);
            var text = new Dictionary<string, string>();
            var colour = new Dictionary<string, Color>();
            view.CustomColumnDisplayText += (sender, e) => text[e.ListSourceRowIndex + e.Column.FieldName] = e.DisplayText;
            view.CustomDrawCell += (sender, e) => colour[e.RowHandle + e.Column.FieldName] = e.Appearance.ForeColor;
            using (var host = new GridHost(view, rows))
            {
                host.Render();
                // The row's own currency and sync status, as the database holds them.
                Assert.Equal("100 (USD)", text["0C_TOTAL"]);
                // The sync-status cell is coloured from the row's CHUA_DONG_BO value.
                Assert.Equal(Color.FromArgb(250, 206, 156), colour["0Status_Synchronous"]);
                Rectangle first = view.GetViewInfo().ColumnsInfo[0].Bounds;
                // Drags the right edge of the first band's header 50 pixels to the right, taking
                // its width from 110 to 160.
                host.Grid.Drag(new Point(first.Right, first.Y - 10), new Point(first.Right + 50, first.Y - 10));
            }
            // The new width replaces the old one in the stored properties, and the other entries
            // such as View=true are kept.
            Assert.Equal("View=true;Width=160;", GridViewColumnModel._loadData(s, gv).First().C_PROPERTIES);

            // The next load (here with the sales invoice model, whose FK_USER shows the users) takes the saved width.
            BandedGridView next = vBandedGridViewBuyTests.Designer(layout.Length);
            vBandedGridViewBuy._loadBand(s, next, gv, new InvoiceModel());
            Assert.Equal(160, next.Bands["gbStt1"].Width);
            var users = Assert.IsType<RepositoryItemGridLookUpEdit>(next.Bands["gbStt2"].Columns[0].ColumnEdit);
            // The lookup lists the single user added above.
            Assert.Equal("Lan", Assert.Single((List<UserModel>)users.DataSource).C_NAME);
        }
    }
}
