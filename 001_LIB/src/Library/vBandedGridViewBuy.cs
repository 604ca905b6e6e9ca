/*
 * Customizes a DevExpress banded grid that lists invoices (InvoiceBuyModel rows) or, in a second
 * mode, the goods lines of an invoice. It draws footers with a row count and totals, colors cells
 * and rows by status, adds currency codes to amounts, and sorts by clicks on band headers. The
 * first constructor wires every handler and, when the layout is active, rebuilds the gbStt bands
 * from stored column settings through _loadBand, _createBand and _getPropertiesBand. The second
 * constructor wires only the goods footer handler. Handlers cast DataSource to a model list, so
 * the list type must match the mode used.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using LIB.Model;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace LIB.Library
{
    /// <summary>
    /// Each instance adds its own handlers to the grid it is given, so building two instances over
    /// one grid subscribes every handler twice.
    /// </summary>
    public class vBandedGridViewBuy
    {
        #region Khai báo
        /// <summary>
        /// The grid whose events are handled; the _loadDefault methods reassign it, and every
        /// instance handler reads rows and the DataSource from it.
        /// </summary>
        public BandedGridView _bandedGridView;
        /// <summary>
        /// Supplies the decimal-place rules passed to Publib._formatTypeMoney, the rounding flags
        /// and the IsViewMoneyTypeInList switch.
        /// </summary>
        public objSettings _objSettings { get; set; }
        /// <summary>
        /// Only C_GROUP_UNIT_CODE is read, to turn on the quantity total in the goods footer.
        /// </summary>
        public UnitModel _oUnitModel { get; set; }

        /// <summary>
        /// Null when the second constructor is used, which also turns off saving band widths in
        /// bandedGridView_BandWidthChanged.
        /// </summary>
        public GridViewModel _oGridViewModel { get; set; }
        #endregion
        #region Khởi tạo
        /// <summary>
        /// Invoice-list mode: all nine handlers are subscribed before the bands are built, and
        /// bands are built only for an active layout model.
        /// </summary>
        public vBandedGridViewBuy(BandedGridView bandedGridView, objSettings objSettings, UnitModel oUnitModel, GridViewModel oGridViewModel)
        {
            this._bandedGridView = bandedGridView;
            this._objSettings = objSettings;
            this._oUnitModel = oUnitModel;
            this._oGridViewModel = oGridViewModel;
            //loadDefault
            this._loadDefaultEvent(this._bandedGridView);
            // A null model or any status other than HOAT_DONG leaves the bands as designed in the
            // form.
            if (this._oGridViewModel != null && this._oGridViewModel.C_STATUS == "HOAT_DONG")
            {
                // A new InvoiceBuyModel serves only as a type sample, so _createBand can choose an
                // editor from each property's type name.
                _loadBand(this._objSettings, this._bandedGridView, this._oGridViewModel, new InvoiceBuyModel());
            }
        }

        #endregion

        /// <summary>
        /// Set only by the goods-mode constructor; the invoice-list constructor leaves it at its
        /// initial value, and the footer handlers pass it as the culture for number formatting.
        /// </summary>
        public string _specificCulture = "";
        #region Khởi tạo
        /// <summary>
        /// Goods-line mode: it keeps the culture for footer numbers and subscribes only the goods
        /// footer handler; no bands are built and _oGridViewModel stays null.
        /// </summary>
        public vBandedGridViewBuy(BandedGridView bandedGridView, objSettings objSettings, string SpecificCulture, UnitModel oUnitModel)
        {
            this._bandedGridView = bandedGridView;
            this._specificCulture = SpecificCulture;
            this._objSettings = objSettings;
            this._oUnitModel = oUnitModel;
            //loadDefault
            this._loadDefaultEvent_SP(this._bandedGridView);
        }

        #endregion

        #region Load default Event
        /// <summary>
        ///  set event default
        /// </summary>
        /// <param name="bandedGridView"></param>
        public void _loadDefaultEvent(BandedGridView bandedGridView)
        {
            // A failure while subscribing is shown to the user and not rethrown, so construction
            // continues with whatever handlers were already attached.
            try
            {
                this._bandedGridView = bandedGridView;
                this._bandedGridView.CustomDrawFooterCell += new FooterCellCustomDrawEventHandler(bandedGridView_CustomDrawFooterCell);
                this._bandedGridView.CustomDrawFooter += new DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventHandler(bandedGridView_CustomDrawFooter);
                this._bandedGridView.CustomDrawBandHeader += new BandHeaderCustomDrawEventHandler(bandedGridView_CustomDrawBandHeader);
                this._bandedGridView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(bandedGridView_CustomDrawCell);
                this._bandedGridView.RowStyle += new RowStyleEventHandler(bandedGridView_RowStyle);
                this._bandedGridView.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(bandedGridView_CustomColumnDisplayText);
                this._bandedGridView.RowCellStyle += new RowCellStyleEventHandler(bandedGridView_RowCellStyle);
                this._bandedGridView.MouseDown += new MouseEventHandler(bandedGridView_MouseDown);
                this._bandedGridView.BandWidthChanged += new BandEventHandler(bandedGridView_BandWidthChanged);
            }
            catch (Exception ex)
            { Publib._showError(ex);}
        }

        /// <summary>
        ///  set event default
        /// </summary>
        /// <param name="bandedGridView"></param>
        public void _loadDefaultEvent_SP(BandedGridView bandedGridView)
        {
            // Only the footer handler is subscribed here, so in goods mode cells, rows, headers
            // and mouse clicks keep the grid's default behaviour.
            try
            {
                this._bandedGridView = bandedGridView;
                this._bandedGridView.CustomDrawFooterCell += new FooterCellCustomDrawEventHandler(bandedGridView_CustomDrawFooterCell_SP);
            }
            catch (Exception ex)
            { Publib._showError(ex); }
        }
        /// <summary>
        /// Draws the invoice-list footer. The cells at visible indexes 1 to 3 show one "Số dòng"
        /// row-count label. Each other cell draws a total that is computed only for
        /// C_TOTAL_PAYMENT, in bold blue inside a dashed border.
        /// </summary>
        public void bandedGridView_CustomDrawFooterCell(object sender, FooterCellCustomDrawEventArgs e)
        {
            Rectangle r = e.Bounds;
            decimal currencyValue = 0;

            int soLeCurrency = 0;
            var view = sender as GridView;
            // All three cells draw the same label into the same span, so it reads as one merged
            // cell; the view must be a GridView for the layout lookup below.
            if ((e.Column.VisibleIndex == 1 || e.Column.VisibleIndex == 2 || e.Column.VisibleIndex == 3) && view != null)
            {
                e.Info.Value = "Số dòng: " + ConvertObject._convertDecimalToStringN("vi-VN", NumberUtils._attemptConvertDecimal(_bandedGridView.DataRowCount), 0);
                e.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
                e.Info.DisplayText = string.Format("{0:n0}", e.Info.Value);
                Rectangle rec = e.Info.Bounds;
                string s = e.Info.DisplayText;
                // The span starts at the left edge of the second column and is as wide as the
                // second and fourth columns together, taken from the view's layout info; without
                // layout info an empty rectangle is used.
                Rectangle rectang = view.GetViewInfo() as GridViewInfo != null ? (view.GetViewInfo() as GridViewInfo).ColumnsInfo[1].Bounds : new Rectangle();
                Rectangle rectang2 = view.GetViewInfo() as GridViewInfo != null ? (view.GetViewInfo() as GridViewInfo).ColumnsInfo[3].Bounds : new Rectangle();
                e.Appearance.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));

                e.Info.Bounds = new Rectangle(rectang.Left, rec.Top, rectang.Width + rectang2.Width, rec.Height);
                e.Appearance.DrawString(e.Cache, e.Info.DisplayText, e.Info.Bounds);

                ControlPaint.DrawBorder(e.Graphics, rec, Color.FromArgb(217, 218, 224), ButtonBorderStyle.None);
                // Setting Handled stops the grid from drawing its own footer content over the
                // custom text.
                e.Handled = true;
            }
            else
            {
                try
                {
                    if (e.Column.FieldName == "C_TOTAL_PAYMENT")
                    {
                        // The DataSource must be a List<InvoiceBuyModel>; any other type throws
                        // here, and the catch below rethrows it.
                        List<InvoiceBuyModel> lstCurrencyFooter = (List<InvoiceBuyModel>)_bandedGridView.DataSource;
                        if (lstCurrencyFooter != null && lstCurrencyFooter.Count > 0)
                        {
                            // The number of decimals comes from the first row's decimal structure
                            // and currency code, so all rows are assumed to share one format.
                            soLeCurrency = Publib._formatTypeMoney(vString._getValueToString(lstCurrencyFooter[0].C_STRUCTURE_DECIMAL), "TONGTIEN_THANHTOAN", this._objSettings, lstCurrencyFooter[0].C_CURRENCY_CODE);
                            // Deleted (HD_XOA) and replaced (HD_BI_THAY_THE) invoices are left
                            // out, the same rows that bandedGridView_RowStyle strikes through.
                            // With payments 100, 200 and 50, where the 50 row is HD_XOA, the
                            // footer shows 300.
                            currencyValue = lstCurrencyFooter.Where(p => p.C_PROCESS_INVOICE_STATUS != "HD_BI_THAY_THE" && p.C_PROCESS_INVOICE_STATUS != "HD_XOA").Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_PAYMENT));
                            e.Info.Value = currencyValue;
                        }
                        else
                            e.Info.Value = 0;
                    }
                }
                catch (Exception)
                {

                    throw;
                }
                e.Appearance.ForeColor = Color.Blue;
                // Publib._IsDecimal decides between the currency's decimal count and
                // vChargeMoney._lamTronTien; for columns other than C_TOTAL_PAYMENT, currencyValue
                // is still 0 at this point.
                e.Info.DisplayText = Publib._IsDecimal(currencyValue) ? ConvertObject._convertDecimalToStringN(this._specificCulture, currencyValue, soLeCurrency) : ConvertObject._convertDecimalToStringN(this._specificCulture, currencyValue, vChargeMoney._lamTronTien);
                ControlPaint.DrawBorder(e.Graphics, r, Color.FromArgb(217, 218, 224), ButtonBorderStyle.Dashed);
                e.Appearance.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                // The two inflates shrink the text area by 1 pixel vertically and 3 pixels
                // horizontally on each side, so a 100x20 cell at (0,0) becomes a 94x18 area at
                // (3,1), inside the dashed border.
                r.Inflate(new Size(-1, -1));
                r.Inflate(new Size(-2, 0));
                e.Appearance.DrawString(e.Cache, e.Info.DisplayText, r);
                // Only C_TOTAL leaves Handled false, so the grid also runs its default footer
                // painting for that column after this text is drawn.
                if (e.Column.FieldName == "C_TOTAL")
                {
                    e.Handled = false;
                }
                else
                    e.Handled = true;
            }

        }
        /// <summary>
        /// Draws the goods-line footer: the C_STT and C_GOODS_NAME cells show a hint about adding
        /// rows with the right-click menu, and the amount columns show totals with decimals chosen
        /// per kind of value.
        /// </summary>
        public void bandedGridView_CustomDrawFooterCell_SP(object sender, FooterCellCustomDrawEventArgs e)
        {
            Rectangle r = e.Bounds;
            var view = sender as GridView;

            // Both hint cells draw the same text over the same span, so the hint shows once across
            // them.
            if ((e.Column.FieldName == "C_STT" || e.Column.FieldName == "C_GOODS_NAME") && view != null)
            {
                int column1 = view.Columns["C_STT"].VisibleIndex;
                int column2 = view.Columns["C_GOODS_NAME"].VisibleIndex;
                e.Info.Value = "Ấn chuột phải chọn 'Thêm' để thêm dòng hàng hóa";
                e.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
                e.Info.DisplayText = string.Format("{0:n0}", e.Info.Value);
                Rectangle rec = e.Info.Bounds;
                string s = e.Info.DisplayText;

                Rectangle rectc1 = view.GetViewInfo() as GridViewInfo != null ? (view.GetViewInfo() as GridViewInfo).ColumnsInfo[column1].Bounds : new Rectangle();
                Rectangle rectc2 = view.GetViewInfo() as GridViewInfo != null ? (view.GetViewInfo() as GridViewInfo).ColumnsInfo[column2].Bounds : new Rectangle();
                e.Appearance.ForeColor = Color.Blue;
                e.Appearance.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                // The hint starts 10 pixels right of the C_STT column and is widened by 100 pixels
                // beyond the two columns, so the text can run into the next footer cells.
                e.Info.Bounds = new Rectangle(rectc1.Left + 10, rec.Top, rectc1.Width + rectc2.Width + 100, rec.Height);
                e.Appearance.DrawString(e.Cache, e.Info.DisplayText, e.Info.Bounds);

                ControlPaint.DrawBorder(e.Graphics, rec, Color.FromArgb(217, 218, 224), ButtonBorderStyle.None);
                e.Handled = true;
            }
            else
            {
                decimal currencyValue = 0m;
                // A new empty model is the fallback when no real goods row exists, so the decimal
                // lookups below still get an object.
                GoodsRelateInvoiceBuyModel goods = new GoodsRelateInvoiceBuyModel();
                try
                {
                    // The DataSource must be a List<GoodsRelateInvoiceBuyModel>; a cast failure is
                    // caught below and shown to the user.
                    List<GoodsRelateInvoiceBuyModel> lstCurrencyFooter = (List<GoodsRelateInvoiceBuyModel>)_bandedGridView.DataSource;
                    if (lstCurrencyFooter != null && lstCurrencyFooter.Count > 0)
                    {
                        // Comment rows and rows with neither a goods code nor a name are dropped;
                        // the first row left supplies the money format and money type.
                        lstCurrencyFooter = lstCurrencyFooter.Where(p => p.IsComment == false && (vString._getValueToString(p.C_GOODS_CODE) != "" || vString._getValueToString(p.C_GOODS_NAME) != "")).ToList();
                        if (lstCurrencyFooter != null && lstCurrencyFooter.Count > 0)
                            goods = lstCurrencyFooter[0];

                        // A new InvoiceBuyModel that carries only the goods row's money format;
                        // the totals below are read from this object.
                        InvoiceBuyModel oInvoiceModel = new InvoiceBuyModel();
                        oInvoiceModel.C_STRUCTURE_DECIMAL = vString._getValueToString(goods.C_MONEY_FORMAT);
                        if (e.Column.FieldName == "C_TOTAL_PAYMENT")
                        {
                            // With rounding on, the value is rounded to -RoundNumber digits, so
                            // the RoundNumber setting counts places to the left of the decimal
                            // point.
                            if (_objSettings._oSystemPara.IsRound)
                                currencyValue = NumberUtils.Round(NumberUtils._attemptConvertDecimal(oInvoiceModel.C_TOTAL_PAYMENT), -NumberUtils._attemptConvertInt(_objSettings._oSystemPara.RoundNumber));
                            else
                                currencyValue = NumberUtils._attemptConvertDecimal(oInvoiceModel.C_TOTAL_PAYMENT);
                        }
                        else
                            if (e.Column.FieldName == "C_TOTAL_VAT")
                                currencyValue = NumberUtils._attemptConvertDecimal(oInvoiceModel.C_TOTAL_VAT5) + NumberUtils._attemptConvertDecimal(oInvoiceModel.C_TOTAL_VAT10) + NumberUtils._attemptConvertDecimal(oInvoiceModel.C_TOTAL_VAT_OTHER);
                            else if (e.Column.FieldName == "C_TOTAL_DISCOUNT")
                                currencyValue = NumberUtils._attemptConvertDecimal(oInvoiceModel.C_TOTAL_DISCOUNT);
                            else if (e.Column.FieldName == "C_MONEY")
                                currencyValue = NumberUtils._attemptConvertDecimal(oInvoiceModel.C_TOTAL);

                        // For the DIEN-NUOC unit group the quantity column shows a total. Only
                        // rows with a non-zero price are counted, so quantities 3, 2 and 5 at
                        // prices 1000, 0 and 500 give 8.
                        if (this._oUnitModel.C_GROUP_UNIT_CODE == "DIEN-NUOC")
                        {
                            if (e.Column.FieldName == "C_NUMBER")
                                currencyValue = NumberUtils._attemptConvertDecimal(lstCurrencyFooter.Where(p => NumberUtils._attemptConvertDecimal(p.C_PRICE) != 0).Sum(p => NumberUtils._attemptConvertDecimal(p.C_NUMBER)));
                        }
                        e.Info.Value = currencyValue;
                        //neu du lieu rong
                    }
                    else
                        e.Info.Value = 0;
                }
                catch (Exception ex) { Publib._showError(ex); }
                // Each decimal count is looked up for a different kind of value (quantity, unit
                // price, amount, tax, total), all from the first goods row's format and money
                // type.
                int soLe = Publib._formatTypeMoney(vString._getValueToString(goods.C_MONEY_FORMAT), "SO_LUONG", this._objSettings, goods.C_MONEY_TYPE);
                int soLeDonGia = Publib._formatTypeMoney(vString._getValueToString(goods.C_MONEY_FORMAT), "DON_GIA", this._objSettings, goods.C_MONEY_TYPE);
                int soLeMoney = Publib._formatTypeMoney(vString._getValueToString(goods.C_MONEY_FORMAT), "THANH_TIEN", this._objSettings, goods.C_MONEY_TYPE);
                int soLeVat = Publib._formatTypeMoney(vString._getValueToString(goods.C_MONEY_FORMAT), "TIEN_THUE", this._objSettings, goods.C_MONEY_TYPE);
                int soLeTotal = Publib._formatTypeMoney(vString._getValueToString(goods.C_MONEY_FORMAT), "TONG_TIEN", this._objSettings, goods.C_MONEY_TYPE);
                // The payment total does not pass the goods row's money format; only the money
                // type takes part.
                int soLeTotalPayment = Publib._formatTypeMoney("", "TONGTIEN_THANHTOAN", this._objSettings, goods.C_MONEY_TYPE);

                e.Appearance.ForeColor = Color.Blue;
                // Only C_MONEY, C_TOTAL_VAT, C_TOTAL_PAYMENT and, in DIEN-NUOC, C_NUMBER get new
                // display text; every other footer cell redraws the text it already had.
                if (e.Column.FieldName == "C_MONEY")
                    e.Info.DisplayText = ConvertObject._convertDecimalToStringN(this._specificCulture, currencyValue, soLeMoney);

                if (e.Column.FieldName == "C_TOTAL_VAT")
                    e.Info.DisplayText = ConvertObject._convertDecimalToStringN(this._specificCulture, currencyValue, soLeVat);

                if (e.Column.FieldName == "C_TOTAL_PAYMENT")
                {
                    e.Info.DisplayText = ConvertObject._convertDecimalToStringN(this._specificCulture, currencyValue, soLeTotalPayment);
                }

                if (this._oUnitModel.C_GROUP_UNIT_CODE == "DIEN-NUOC")
                {
                    if (e.Column.FieldName == "C_NUMBER")
                        e.Info.DisplayText = ConvertObject._convertDecimalToStringN(this._specificCulture, currencyValue, soLe);
                }
                ControlPaint.DrawBorder(e.Graphics, r, Color.FromArgb(217, 218, 224), ButtonBorderStyle.Dashed);
                e.Appearance.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                r.Inflate(new Size(-1, -1));
                r.Inflate(new Size(-2, 0));
                e.Appearance.DrawString(e.Cache, e.Info.DisplayText, r);
                // Handled is set for every footer cell in this mode, so the grid's own summaries
                // are never painted on top.
                e.Handled = true;
            }
        }
        /// <summary>
        /// Paints the whole footer panel white with a solid light-grey border before the cell
        /// handlers draw; Handled blocks the default panel background.
        /// </summary>
        public static void bandedGridView_CustomDrawFooter(object sender, DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventArgs e)
        {
            Brush gradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(e.Bounds,
              Color.White, Color.White,
               System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            e.Graphics.FillRectangle(gradientBrush, e.Bounds);
            Rectangle rec = e.Bounds;
            ControlPaint.DrawBorder(e.Graphics, rec, Color.FromArgb(217, 218, 224), ButtonBorderStyle.Solid);
            e.Handled = true;
        }

        /// <summary>
        /// Subscribed but empty; Handled stays false, so band headers keep their default look.
        /// </summary>
        public static void bandedGridView_CustomDrawBandHeader(object sender, BandHeaderCustomDrawEventArgs e)
        {
        }

        /// <summary>
        /// Colors data cells by status. Negative row handles, such as group or filter rows, are
        /// skipped, and any exception (for example a null sync status) is swallowed, so the cell
        /// then draws with its default look.
        /// </summary>
        void bandedGridView_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            if (e.RowHandle >= 0)
            {
                try
                {
                    // The sync-status column is colored by C_STATUS_SYNCHRONOUS in bold: one color
                    // each for not synced, synced and syncing, and a fourth color for any other
                    // value.
                    if (e.Column.FieldName == "Status_Synchronous")
                    {
                        var view = sender as GridView;
                        string statusSyntronous = view.GetRowCellValue(e.RowHandle, "C_STATUS_SYNCHRONOUS").ToString();
                        if (statusSyntronous == "CHUA_DONG_BO")
                        {
                            e.Appearance.ForeColor = Color.FromArgb(250, 206, 156);
                            e.Appearance.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                        }
                        else if (statusSyntronous == "DA_DONG_BO")
                        {
                            e.Appearance.ForeColor = Color.FromArgb(19, 119, 210);
                            e.Appearance.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                        }
                        else if (statusSyntronous == "DANG_DONG_BO")
                        {
                            e.Appearance.ForeColor = Color.FromArgb(0, 192, 0);
                            e.Appearance.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                        }
                        else // loi dong bo
                        {
                            e.Appearance.ForeColor = Color.FromArgb(197, 0, 35);
                            e.Appearance.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                        }
                    }
                    // These two columns read the bound model straight from the list, so the
                    // DataSource must be a List<InvoiceBuyModel> here.
                    if (e.Column.FieldName == "Invoice_number_display" || e.Column.FieldName == "Status_receive_invoice")
                    {
                        List<InvoiceBuyModel> lstInvoiceBuy = (List<InvoiceBuyModel>)_bandedGridView.DataSource;
                        InvoiceBuyModel item = new InvoiceBuyModel();
                        if (lstInvoiceBuy != null && lstInvoiceBuy.Count > 0)
                            item = lstInvoiceBuy[_bandedGridView.GetDataSourceRowIndex(e.RowHandle)];
                        if (e.Column.FieldName == "Invoice_number_display")
                            e.Appearance.ForeColor = Color.FromArgb(32, 81, 165);
                        if (e.Column.FieldName == "Status_receive_invoice")
                        {
                            // Statuses that are not listed keep the default color.
                            switch (item.C_STATUS)
                            {
                                case "CHO_KY":
                                    e.Appearance.ForeColor = Color.DarkCyan;
                                    break;
                                case "GHI_TAM":
                                    e.Appearance.ForeColor = Color.FromArgb(222, 169, 96);
                                    break;
                                case "XUAT_LOI":
                                    e.Appearance.ForeColor = Color.Red;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Every other column, including the sync-status column handled above, is
                        // tinted by C_STATUS; a null status becomes an empty string and matches
                        // none of the cases.
                        var view = sender as GridView;
                        string C_STATUS = view.GetRowCellValue(e.RowHandle, "C_STATUS") != null ? (view.GetRowCellValue(e.RowHandle, "C_STATUS")).ToString() : "";
                        string C_PROCESS_INVOICE_STATUS = view.GetRowCellValue(e.RowHandle, "C_PROCESS_INVOICE_STATUS") != null ? (view.GetRowCellValue(e.RowHandle, "C_PROCESS_INVOICE_STATUS")).ToString() : "";

                        if (e.Column.FieldName != "Invoice_number_display" && C_STATUS == "GHI_TAM")
                            e.Appearance.ForeColor = Color.FromArgb(222, 169, 96);
                        if (e.Column.FieldName != "Invoice_number_display" && C_STATUS == "GIU_SO")
                            e.Appearance.ForeColor = Color.DarkCyan;
                        if (e.Column.FieldName != "Invoice_number_display" && C_STATUS == "XUAT_LOI")
                            e.Appearance.ForeColor = Color.Red;
                        if (e.Column.FieldName != "Invoice_number_display" && C_STATUS == "CHO_KY")
                            e.Appearance.ForeColor = Color.DarkCyan;
                        // Held-number (GIU_SO) invoices also show the customer name in bold;
                        // bandedGridView_CustomColumnDisplayText supplies the text when the name
                        // is empty.
                        if (e.Column.FieldName == "CustomerNameDisplay" && C_STATUS == "GIU_SO")
                        {
                            e.Appearance.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                        }
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Deleted and replaced invoices are drawn with strikeout, matching the rows the payment
        /// footer leaves out; every other row gets the regular font back.
        /// </summary>
        private void bandedGridView_RowStyle(object sender, RowStyleEventArgs e)
        {
            var view = sender as GridView;
            // Missing values become empty strings, so rows without a process status fall to the
            // regular branch.
            string C_PROCESS_INVOICE_STATUS = view.GetRowCellValue(e.RowHandle, "C_PROCESS_INVOICE_STATUS") != null ? (view.GetRowCellValue(e.RowHandle, "C_PROCESS_INVOICE_STATUS")).ToString() : "";
            string C_STATUS = view.GetRowCellValue(e.RowHandle, "C_STATUS") != null ? (view.GetRowCellValue(e.RowHandle, "C_STATUS")).ToString() : "";
            if (C_PROCESS_INVOICE_STATUS == "HD_XOA" || C_PROCESS_INVOICE_STATUS == "HD_BI_THAY_THE")
            {
                e.Appearance.Font = new Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Strikeout, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            }
            else
                e.Appearance.Font = new Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));

        }

        /// <summary>
        /// Changes display text: a placeholder for an empty customer name on held invoices, a
        /// search hint for cells whose list index is int.MinValue, and a currency suffix on amount
        /// columns.
        /// </summary>
        private void bandedGridView_CustomColumnDisplayText(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
        {
            var view = sender as GridView;
            // The list index is turned back into a row handle so the row's other fields can be
            // read through the view.
            int index = view.GetRowHandle(e.ListSourceRowIndex);
            if (e.DisplayText.Trim() == "")
            {
                string C_STATUS = view.GetRowCellValue(index, "C_STATUS") != null ? (view.GetRowCellValue(index, "C_STATUS")).ToString() : "";
                if (e.Column.FieldName == "CustomerNameDisplay" && C_STATUS == "GIU_SO")
                {
                    e.DisplayText = "Hóa đơn chưa ký";
                }
            }
            // Text that already equals the hint is treated as empty, so repeated calls keep the
            // same placeholder; the StatusLabel and Select columns never get it.
            if (e.DisplayText.Trim() == "" || e.DisplayText.Trim() == "Tìm kiếm...")
            {
                if (e.ListSourceRowIndex == int.MinValue && e.Column.FieldName != "StatusLabel" && e.Column.FieldName != "Select")
                    e.DisplayText = "Tìm kiếm...";
            }

            // Only the five total columns get the suffix, and only when the setting is on; a null
            // _oSystemPara skips it.
            if (this._objSettings._oSystemPara != null && this._objSettings._oSystemPara.IsViewMoneyTypeInList && (e.Column.FieldName == "C_TOTAL" || e.Column.FieldName == "C_TOTAL_VAT" || e.Column.FieldName == "C_TOTAL_VAT10" || e.Column.FieldName == "C_TOTAL_DISCOUNT" || e.Column.FieldName == "C_TOTAL_PAYMENT"))
            {
                string money_type = view.GetRowCellValue(index, "C_MONEY_TYPE") != null ? (view.GetRowCellValue(index, "C_MONEY_TYPE")).ToString().Trim() : "";
                // An empty or VND money type is shown as VNĐ, so "1.500.000" becomes "1.500.000
                // (VNĐ)", and a USD row becomes "1.500.000 (USD)".
                if (money_type == "" || money_type == "VND")
                    money_type = "VNĐ";
                // Text that already holds the code is left as it is, so running this handler again
                // does not add a second suffix.
                if (!e.DisplayText.Contains(money_type))
                {
                    if (e.DisplayText != "")
                        e.DisplayText = e.DisplayText + " (" + money_type + ")";
                }
            }
        }
        /// <summary>
        /// Draws the auto filter row in silver on white, so the "Tìm kiếm..." hint looks greyed
        /// out.
        /// </summary>
        private void bandedGridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            if (e.RowHandle == DevExpress.XtraGrid.GridControl.AutoFilterRowHandle)
            {
                e.Appearance.ForeColor = Color.Silver;
                e.Appearance.BackColor = Color.White;
            }
        }

        /// <summary>
        /// A click on a band header locks that band's width, sets its minimum to 10 pixels and
        /// sorts its first column, switching to descending after ascending and to ascending
        /// otherwise. All other bands have their sorting cleared, so only one column is ever sorted
        /// this way.
        /// </summary>
        private void bandedGridView_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                BandedGridHitInfo info = this._bandedGridView.CalcHitInfo(e.Location);
                if (info.InBandPanel)
                {
                    info.Band.OptionsBand.FixedWidth = true;
                    info.Band.MinWidth = 10;
                    for (int i = 0; i < this._bandedGridView.Bands.Count; i++)
                    {
                        // Bands are matched by name; the gridBandChon band is never sorted and has
                        // its sort cleared even when it is the one clicked.
                        if (this._bandedGridView.Bands[i].Name == info.Band.Name && this._bandedGridView.Bands[i].Name != "gridBandChon")
                        {
                            // The clicked band must have a column; an empty one throws here and
                            // the error is shown by the catch below.
                            if (this._bandedGridView.Bands[i].Columns[0].SortOrder == DevExpress.Data.ColumnSortOrder.Ascending)
                                this._bandedGridView.Bands[i].Columns[0].SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
                            else
                                this._bandedGridView.Bands[i].Columns[0].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                        }
                        else
                            if (this._bandedGridView.Bands[i].Columns.Count > 0)
                            this._bandedGridView.Bands[i].Columns[0].SortOrder = DevExpress.Data.ColumnSortOrder.None;
                    }
                }
            }
            catch (Exception ex) { Publib._showError(ex); }

        }
        /// <summary>
        /// luu do rong cua band
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bandedGridView_BandWidthChanged(object sender, BandEventArgs e)
        {
            // Saves a resized band's width into its stored column setting; runs only in
            // invoice-list mode, for bands named gbStt followed by a positive number.
            if (_oGridViewModel != null)
            {
                if (e.Band.Name.Contains("gbStt"))
                {
                    e.Band.OptionsBand.FixedWidth = true;
                    // The number after gbStt is the C_ORDER that _createBand used to pick the
                    // band, so gbStt7 maps back to the setting with C_ORDER 7.
                    int _index = NumberUtils._attemptConvertInt(e.Band.Name.Replace("gbStt", ""));
                    if (_index > 0)
                    {
                        // The column settings are reloaded on every resize, and the first one with
                        // the matching order is updated.
                        var _oGridViewColumnModel = GridViewColumnModel._loadData(_objSettings, _oGridViewModel).Where(p => p.C_ORDER == _index).FirstOrDefault();
                        if (_oGridViewColumnModel != null)
                        {
                            if (vString._getValueToString(_oGridViewColumnModel.C_PROPERTIES) == "")
                            {
                                // Properties are semicolon-separated key=value pairs; with none
                                // stored, a 150-pixel band saves "Width=150;".
                                _oGridViewColumnModel.C_PROPERTIES = "Width=" + e.Band.Width + ";";
                            }
                            else
                            {
                                List<string> lstProperties = _oGridViewColumnModel.C_PROPERTIES.Split(';').ToList();
                                string _propertiesTransform = lstProperties.Where(p => p.Contains("Width")).FirstOrDefault();
                                if (vString._getValueToString(_propertiesTransform) != "")
                                {
                                    // The whole entry that holds Width is replaced, so
                                    // "Width=120;View=true;" becomes "Width=150;View=true;" and
                                    // the other entries stay unchanged.
                                    _oGridViewColumnModel.C_PROPERTIES = _oGridViewColumnModel.C_PROPERTIES.Replace(_propertiesTransform, "Width=" + e.Band.Width);
                                }
                                else
                                    _oGridViewColumnModel.C_PROPERTIES += "Width=" + e.Band.Width + ";";
                            }
                            // The minimum width is raised to the new width, so the band cannot be
                            // dragged narrower than the value just saved.
                            e.Band.MinWidth = e.Band.Width;
                            GridViewColumnModel._update(_objSettings, _oGridViewColumnModel, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tạo band
        /// </summary>
        /// <param name="_objSettings"></param>
        /// <param name="bandedGridView"></param>
        /// <param name="_oGridViewModel"></param>
        /// <param name="_model"></param>
        public static void _loadBand<T>(objSettings _objSettings, BandedGridView bandedGridView, GridViewModel _oGridViewModel, T _model)
        {
            // Rebuilds the gbStt bands from the grid's active column settings. T is used only as a
            // type sample for choosing editors, and one user lookup editor is shared by every user
            // column.
            if (_oGridViewModel != null)
            {
                RepositoryItemGridLookUpEdit riItemNguoiLap = _loadNguoiSuDung(_objSettings);
                List<GridViewColumnModel> lstColumnModel = GridViewColumnModel._loadData(_objSettings, _oGridViewModel).Where(p => p.C_STATUS == "HOAT_DONG").ToList();
                if (lstColumnModel != null && lstColumnModel.Count > 0)
                {
                    // Bands gbStt0 to gbStt29 are hidden and lose their first column before any
                    // band is built, so a reload does not stack a second column under a band; with
                    // no active settings the form's bands stay untouched.
                    for (int i = 0; i < 30; i++)
                    {
                        string gbStt = "gbStt" + i;
                        var gridBand = bandedGridView.Bands[gbStt];
                        if (gridBand != null)
                        {
                            gridBand.Visible = false;
                            if (gridBand.Columns.Count > 0)
                            {
                                gridBand.Columns.RemoveAt(0);
                            }
                        }
                    }
                    // Settings whose C_ORDER has no matching band are skipped inside _createBand.
                    foreach (GridViewColumnModel item in lstColumnModel)
                    {
                        _createBand<T>(bandedGridView, item, _model, riItemNguoiLap);
                    }
                }
            }
            else
            {

            }
        }

        /// <summary>
        /// Tao band
        /// </summary>
        /// <param name="bandedGridView"></param>
        /// <param name="_obj"></param>
        public static void _createBand<T>(BandedGridView bandedGridView, GridViewColumnModel _obj, T _model, RepositoryItemGridLookUpEdit rpNguoiLap)
        {
            // Each setting goes into the band named after its C_ORDER and adds one
            // BandedGridColumn bound to the property named by C_CODE.
            string bandName = "gbStt" + _obj.C_ORDER;
            var gridBand = bandedGridView.Bands[bandName];
            if (gridBand != null)
            {
                BandedGridColumn bandedColumn = new BandedGridColumn();
                bandedColumn.AppearanceCell.Font = new Font("Microsoft Sans Serif", 9.75F);
                bandedColumn.AppearanceCell.Options.UseFont = true;
                bandedColumn.AppearanceCell.Options.UseTextOptions = true;

                // Dung cho ListChungTu
                string Summary = _getPropertiesBand(_obj.C_PROPERTIES, "SummaryItemType.Sum");
                if (vString._getValueToString(Summary) != "")
                {
                    bandedColumn.Summary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[]{new DevExpress.XtraGrid.GridColumnSummaryItem(DevExpress.Data.SummaryItemType.Sum, _obj.C_CODE, Summary)});
                }
                bandedColumn.Caption = vString._getValueToString(_obj.C_NAME);
                // The editor depends on the property type name returned for C_CODE; type names not
                // listed here leave the column without an editor.
                switch (Publib._getProperties(_model, _obj.C_CODE))
                {
                    case "String":
                        // The creator, approver and deleter columns use the shared user lookup, so
                        // stored user keys show as user names.
                        if (_obj.C_CODE == "FK_USER" || _obj.C_CODE == "FK_APPROVER" || _obj.C_CODE == "FK_USER_DELETE")
                            bandedColumn.ColumnEdit = rpNguoiLap;
                        else
                            bandedColumn.ColumnEdit = vRepository._rpMemoEdit();
                        break;
                    case "Boolean":
                        bandedColumn.ColumnEdit = vRepository._rpCheck();
                        break;
                    case "Single":
                    case "Decimal":
                    // Nullable`1 is the name .NET gives every Nullable<T>, so nullable dates also
                    // land here, which is why the known date codes are checked before the numeric
                    // default.
                    case "Nullable`1":
                    case "Int32":
                        if (_obj.C_CODE == "C_INVOICE_DATE"
                            || _obj.C_CODE == "C_DELIVERY_DATE"
                            || _obj.C_CODE == "C_ADDITIONAL_REFERENCE_DATE"
                            || _obj.C_CODE == "C_CREATE_DATE"
                            || _obj.C_CODE == "C_PAYMENT_TERM"
                            || _obj.C_CODE == "C_DATE_CONVERSION"
                            || _obj.C_CODE == "C_RECEIVED_DATE"
                            || _obj.C_CODE == "C_DELIVERY_ORDER_DATE"
                            || _obj.C_CODE == "C_DELIVERY_DATE"
                            || _obj.C_CODE == "C_DELETE_DATE"
                            )
                        {
                            bandedColumn.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                            // A View entry set to true shows the date as dd/MM/yyyy text without
                            // an editor; View set to false gives neither a format nor an editor;
                            // with no View entry, a dd/MM/yyyy masked editor is used.
                            string isView = _getPropertiesBand(_obj.C_PROPERTIES, "View");
                            if (isView != "")
                            {
                                if (NumberUtils._attemptConvertBool(isView))
                                {
                                    bandedColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
                                    bandedColumn.DisplayFormat.FormatString = "dd/MM/yyyy";
                                }
                            }
                            else
                                bandedColumn.ColumnEdit = vRepository._maskDatetime("dd/MM/yyyy");
                        }
                        else
                        {
                            bandedColumn.ColumnEdit = vRepository._rpDecimal(0);
                            bandedColumn.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                        }
                        break;
                    case "DateTime":
                        bandedColumn.ColumnEdit = vRepository._rpMemoEdit();
                        break;
                }

                // An explicit alignment entry, stored as an integer and cast to HorzAlignment,
                // overrides the alignment chosen by type above.
                string _alignmentHeader = _getPropertiesBand(_obj.C_PROPERTIES, "AppearanceCell.TextOptions.HAlignment");
                if (vString._getValueToString(_alignmentHeader) != "")
                {
                    bandedColumn.AppearanceCell.TextOptions.HAlignment = (DevExpress.Utils.HorzAlignment)NumberUtils._attemptConvertInt(_alignmentHeader);
                }
                bandedColumn.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
                bandedColumn.FieldName = vString._getValueToString(_obj.C_CODE);
                bandedColumn.Name = "col" + vString._getValueToString(_obj.C_CODE);
                // Column width, band width and band minimum width all take the stored Width, and
                // FixedWidth is off so the user can resize the band, which
                // bandedGridView_BandWidthChanged then saves.
                int _widthColumn = NumberUtils._attemptConvertInt(_getPropertiesBand(_obj.C_PROPERTIES, "Width"));
                bandedColumn.Width = _widthColumn;
                gridBand.Width = _widthColumn;
                gridBand.MinWidth = _widthColumn;
                bandedColumn.Visible = true;
                gridBand.Visible = true;
                gridBand.OptionsBand.FixedWidth = false;
                gridBand.Caption = vString._getValueToString(_obj.C_NAME);
                gridBand.Columns.Add(bandedColumn);
            }
        }

        /// <summary>
        /// lấy giá trị properties
        /// </summary>
        /// <param name="_propertiesValue"></param>
        /// <param name="_properties"></param>
        /// <returns></returns>
        public static string _getPropertiesBand(string _propertiesValue, string _properties)
        {
            try
            {
                List<string> lstProperties = vString._getValueToString(_propertiesValue).Split(';').ToList();
                lstProperties = lstProperties.Where(p => vString._getValueToString(p) != "").ToList();
                // Matching uses Contains, so the key only needs to appear somewhere in the entry,
                // not be the entire key.
                string _propertiesTransform = lstProperties.Where(p => p.Contains(_properties)).FirstOrDefault();
                if (vString._getValueToString(_propertiesTransform) != "")
                {
                    lstProperties = _propertiesTransform.Split('=').ToList();
                    // Only the part between the first and second '=' is returned, so a value that
                    // itself holds '=' is cut off at it.
                    if (lstProperties.Count > 1) { return lstProperties[1]; }
                    else { return ""; }
                }
                else
                    return "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Lookup Edit Người lập
        /// </summary>
        /// <param name="_objSettings"></param>
        /// <returns></returns>
        private static RepositoryItemGridLookUpEdit _loadNguoiSuDung(objSettings _objSettings)
        {
            RepositoryItemGridLookUpEdit rp = new RepositoryItemGridLookUpEdit();
            rp.View.OptionsView.ShowAutoFilterRow = true;

            List<UserModel> oUserList = UserModel._loadData(_objSettings, new UserModel());
            rp.DataSource = oUserList;
            rp.DisplayMember = "C_NAME";
            rp.ValueMember = "PK_USER";

            GridColumn colUserCode = new GridColumn();
            GridColumn colUserName = new GridColumn();
            colUserCode.FieldName = "PK_USER";
            colUserCode.Caption = "Mã";
            colUserCode.Visible = true;
            colUserCode.VisibleIndex = 0;
            colUserCode.Width = 10;
            colUserCode.AppearanceHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            colUserCode.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            colUserCode.AppearanceHeader.Options.UseFont = true;
            colUserCode.AppearanceHeader.Options.UseTextOptions = true;
            colUserCode.AppearanceCell.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            colUserCode.AppearanceCell.Options.UseFont = true;
            colUserCode.AppearanceCell.Options.UseTextOptions = true;
            colUserCode.OptionsFilter.AllowFilter = false;

            colUserName.FieldName = "C_NAME";
            colUserName.Caption = "Tên người lập";
            colUserName.Visible = true;
            colUserName.VisibleIndex = 0;
            colUserName.AppearanceHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            colUserName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            colUserName.AppearanceHeader.Options.UseFont = true;
            colUserName.AppearanceHeader.Options.UseTextOptions = true;
            colUserName.AppearanceCell.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            colUserName.AppearanceCell.Options.UseFont = true;
            colUserName.AppearanceCell.Options.UseTextOptions = true;
            colUserName.OptionsFilter.AllowFilter = false;

            rp.View.Columns.AddRange(new GridColumn[] { colUserCode, colUserName });
            rp.View.Columns["PK_USER"].OptionsFilter.AutoFilterCondition = DevExpress.XtraGrid.Columns.AutoFilterCondition.Contains;
            rp.View.Columns["PK_USER"].OptionsFilter.AllowAutoFilter = true;
            rp.View.Columns["C_NAME"].OptionsFilter.AutoFilterCondition = DevExpress.XtraGrid.Columns.AutoFilterCondition.Contains;
            rp.View.Columns["C_NAME"].OptionsFilter.AllowAutoFilter = true;
            // Typing in the editor filters the popup by prefix and opens it at once, and clearing
            // the editor is allowed, so a user column may hold null.
            rp.PopupFilterMode = PopupFilterMode.StartsWith;
            rp.TextEditStyle = TextEditStyles.Standard;
            rp.ImmediatePopup = true;
            rp.AllowNullInput = DefaultBoolean.True;
            return rp;
        }
    }
    #endregion
}
