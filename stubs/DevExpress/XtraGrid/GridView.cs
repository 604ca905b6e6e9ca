// Replaces DevExpress.XtraGrid.Views.Grid.GridView (not served): reads the rows of the grid
// control's DataSource (DataTable, DataView or list), sorts them by the sorted column, and paints
// headers, rows and footer summaries, raising the style, display-text and custom draw events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridOptionsView
    {
        public bool ShowAutoFilterRow { get; set; }
        public bool ShowFooter { get; set; }
    }

    public class GridView
    {
        internal const int RowHeight = 22, HeaderHeight = 24, FooterHeight = 26;
        private static readonly Pen _gridLine = new Pen(Color.FromArgb(214, 214, 214));
        private IList _list;
        private PropertyDescriptorCollection _props;
        private int[] _rows;
        private GridViewInfo _viewInfo;

        public GridView() { Columns = new GridColumnCollection(this); }

        public GridControl GridControl { get; internal set; }
        public GridColumnCollection Columns { get; }
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public object DataSource => GridControl?.DataSource;
        public int TopRowIndex { get; set; }

        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event RowObjectCustomDrawEventHandler CustomDrawFooter;
        public event FooterCellCustomDrawEventHandler CustomDrawFooterCell;
        public event RowStyleEventHandler RowStyle;
        public event RowCellStyleEventHandler RowCellStyle;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event MouseEventHandler MouseDown;

        #region Rows
        internal void ResetRows() { _rows = null; }

        private void EnsureRows()
        {
            if (_rows != null) return;
            object source = DataSource;
            _list = source == null ? null : ListBindingHelper.GetList(source) as IList;
            _props = _list == null ? null : ListBindingHelper.GetListItemProperties(source);
            IEnumerable<int> rows = Enumerable.Range(0, _list?.Count ?? 0);
            // Only the first column with a sort order is used here, and the rest are ignored.
            // DevExpress sorts by all sorted columns, in their sort index order.
            GridColumn sort = Columns.FirstOrDefault(c => c.SortOrder != ColumnSortOrder.None);
            if (sort != null)
            {
                var cmp = Comparer<object>.Create(_compare);
                rows = sort.SortOrder == ColumnSortOrder.Ascending ? rows.OrderBy(i => ListValue(i, sort.FieldName), cmp) : rows.OrderByDescending(i => ListValue(i, sort.FieldName), cmp);
            }
            _rows = rows.ToArray();
        }

        private static int _compare(object a, object b)
        {
            bool na = a == null || a is DBNull, nb = b == null || b is DBNull;
            if (na || nb) return na == nb ? 0 : na ? -1 : 1;
            if (a.GetType() == b.GetType() && a is IComparable) return ((IComparable)a).CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
        }

        private object ListValue(int listIndex, string fieldName)
        {
            PropertyDescriptor p = _props?.Find(fieldName ?? "", true);
            return p?.GetValue(_list[listIndex]);
        }

        public int DataRowCount { get { EnsureRows(); return _rows.Length; } }

        public int GetRowHandle(int listSourceRowIndex)
        {
            EnsureRows();
            int handle = Array.IndexOf(_rows, listSourceRowIndex);
            return handle < 0 ? GridControl.InvalidRowHandle : handle;
        }

        /// <summary>The data source index of the row shown at rowHandle; InvalidRowHandle for other handles.</summary>
        public int GetDataSourceRowIndex(int rowHandle)
        {
            EnsureRows();
            return rowHandle >= 0 && rowHandle < _rows.Length ? _rows[rowHandle] : GridControl.InvalidRowHandle;
        }

        /// <summary>The value of any field of the data source row shown at rowHandle; null for other handles.</summary>
        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            EnsureRows();
            return rowHandle >= 0 && rowHandle < _rows.Length ? ListValue(_rows[rowHandle], fieldName) : null;
        }

        /// <summary>
        /// Non-numeric and null values are skipped whatever the item's summary type. For example,
        /// the values 2, "x" and 3.5 sum to 5.5.
        /// </summary>
        private object SummaryValue(GridSummaryItem item)
        {
            decimal sum = 0;
            foreach (int i in _rows)
            {
                object v = ListValue(i, item.FieldName);
                TypeCode t = v == null ? TypeCode.Empty : Type.GetTypeCode(v.GetType());
                if (t >= TypeCode.SByte && t <= TypeCode.Decimal) sum += Convert.ToDecimal(v);
            }
            return sum;
        }
        #endregion

        #region Layout
        internal virtual List<GridColumn> VisibleColumns()
        {
            return Columns.Where(c => c.Visible).OrderBy(c => c._visibleIndex < 0 ? int.MaxValue : c._visibleIndex).ToList();
        }

        public GridViewInfo GetViewInfo()
        {
            if (_viewInfo == null) CalcViewInfo(GridControl?.ClientRectangle ?? new Rectangle(0, 0, 800, 600));
            return _viewInfo;
        }

        /// <summary>Puts the column headers at y; returns the y below the headers.</summary>
        internal virtual int CalcHeaders(GridViewInfo vi, Rectangle r, int y)
        {
            // Columns keep their set widths, so the row may run past the view or stop short of it.
            // DevExpress, with ColumnAutoWidth on by default, stretches the columns to fill the
            // view's width.
            int x = r.Left;
            foreach (GridColumn c in VisibleColumns())
            {
                vi.ColumnsInfo.Items.Add(new GridColumnInfoArgs(c, new Rectangle(x, y, c.Width, HeaderHeight)));
                x += c.Width;
            }
            return y + HeaderHeight;
        }

        private void CalcViewInfo(Rectangle r)
        {
            EnsureRows();
            var vi = new GridViewInfo();
            // Headers start at the very top here: no group panel and no row indicator column are
            // laid out, though DevExpress shows both by default.
            int y = CalcHeaders(vi, r, r.Top);
            int width = vi.ColumnsInfo.Items.Count == 0 ? 0 : vi.ColumnsInfo.Items.Last().Bounds.Right - r.Left;
            // Here the auto filter row is only painted, with empty cells, and no rows are ever
            // filtered. In DevExpress, typing into it filters the view, following the columns'
            // OptionsFilter settings.
            if (OptionsView.ShowAutoFilterRow)
            {
                vi.FilterRow = new Rectangle(r.Left, y, width, RowHeight);
                y += RowHeight;
            }
            int bottom = r.Bottom;
            if (OptionsView.ShowFooter)
            {
                bottom -= FooterHeight;
                vi.Footer = new Rectangle(r.Left, bottom, Math.Max(width, r.Width), FooterHeight);
            }
            TopRowIndex = Math.Max(0, Math.Min(TopRowIndex, _rows.Length - 1));
            for (int h = TopRowIndex; h < _rows.Length && y + RowHeight <= bottom; h++, y += RowHeight)
                vi.Rows.Add(new KeyValuePair<int, Rectangle>(h, new Rectangle(r.Left, y, width, RowHeight)));
            _viewInfo = vi;
        }
        #endregion

        #region Painting
        internal void Draw(Graphics g, Rectangle r)
        {
            ResetRows();
            CalcViewInfo(r);
            GridViewInfo vi = _viewInfo;
            var cache = new GraphicsCache(g);
            g.FillRectangle(Brushes.White, r);
            DrawHeaders(cache, vi);
            if (!vi.FilterRow.IsEmpty)
                foreach (GridColumnInfoArgs ci in vi.ColumnsInfo.Items)
                    DrawCell(cache, vi, GridControl.AutoFilterRowHandle, GridControl.InvalidRowHandle, ci.Column, new Rectangle(ci.Bounds.X, vi.FilterRow.Y, ci.Bounds.Width, RowHeight), new AppearanceObject());
            foreach (KeyValuePair<int, Rectangle> row in vi.Rows)
            {
                var rs = new RowStyleEventArgs(row.Key, new AppearanceObject());
                RowStyle?.Invoke(this, rs);
                foreach (GridColumnInfoArgs ci in vi.ColumnsInfo.Items)
                    DrawCell(cache, vi, row.Key, _rows[row.Key], ci.Column, new Rectangle(ci.Bounds.X, row.Value.Y, ci.Bounds.Width, RowHeight), rs.Appearance);
            }
            if (!vi.Footer.IsEmpty) DrawFooter(cache, vi);
        }

        internal static AppearanceObject HeaderAppearance(HorzAlignment h)
        {
            var a = new AppearanceObject { BackColor = Color.FromArgb(240, 240, 240), ForeColor = Color.Black };
            a.TextOptions.HAlignment = h;
            return a;
        }

        internal static void DrawHeader(GraphicsCache cache, Rectangle b, string text, AppearanceObject a, ColumnSortOrder sort)
        {
            Graphics g = cache.Graphics;
            using (var brush = new SolidBrush(a.BackColor)) g.FillRectangle(brush, b);
            g.DrawRectangle(Pens.Silver, b.X, b.Y, b.Width - 1, b.Height - 1);
            Rectangle t = b;
            t.Inflate(-4, 0);
            if (sort != ColumnSortOrder.None)
            {
                t.Width -= 10;
                int x = b.Right - 12, y = b.Top + b.Height / 2;
                g.FillPolygon(Brushes.DimGray, sort == ColumnSortOrder.Ascending
                    ? new[] { new Point(x, y + 2), new Point(x + 8, y + 2), new Point(x + 4, y - 3) }
                    : new[] { new Point(x, y - 2), new Point(x + 8, y - 2), new Point(x + 4, y + 3) });
            }
            a.DrawString(cache, text, t);
        }

        internal virtual void DrawHeaders(GraphicsCache cache, GridViewInfo vi)
        {
            foreach (GridColumnInfoArgs ci in vi.ColumnsInfo.Items)
                DrawHeader(cache, ci.Bounds, ci.Column.Caption ?? ci.Column.FieldName, HeaderAppearance(HorzAlignment.Near).Combine(ci.Column.AppearanceHeader), ci.Column.SortOrder);
        }

        /// <summary>
        /// Cell look, lowest first: the view's, RowStyle's, the column's AppearanceCell, then what
        /// RowCellStyle and CustomDrawCell set. The text is the editor's display text as
        /// CustomColumnDisplayText leaves it.
        /// </summary>
        private void DrawCell(GraphicsCache cache, GridViewInfo vi, int rowHandle, int listIndex, GridColumn col, Rectangle b, AppearanceObject rowAppearance)
        {
            Graphics g = cache.Graphics;
            AppearanceObject a = new AppearanceObject { BackColor = Color.White, ForeColor = Color.Black }.Combine(rowAppearance).Combine(col.AppearanceCell);
            RowCellStyle?.Invoke(this, new RowCellStyleEventArgs(rowHandle, col, a));
            object value = GetRowCellValue(rowHandle, col.FieldName);
            var text = new CustomColumnDisplayTextEventArgs(col, value, col.GetDisplayText(value), listIndex);
            CustomColumnDisplayText?.Invoke(this, text);
            var info = new BaseEditViewInfo(col.ColumnEdit) { Bounds = b, Appearance = a, EditValue = value, DisplayText = text.DisplayText };
            info.CalcViewInfo(g);
            var e = new RowCellCustomDrawEventArgs(cache, b, a, rowHandle, col, new GridCellInfo(info));
            CustomDrawCell?.Invoke(this, e);
            if (!e.Handled)
            {
                using (var brush = new SolidBrush(a.BackColor)) g.FillRectangle(brush, b);
                info.Draw(cache);
                if (!info.ErrorIconBounds.IsEmpty) vi.Errors.Add(new KeyValuePair<Rectangle, string>(info.ErrorIconBounds, info.ErrorIconText));
            }
            g.DrawLine(_gridLine, b.Right - 1, b.Top, b.Right - 1, b.Bottom - 1);
            g.DrawLine(_gridLine, b.Left, b.Bottom - 1, b.Right - 1, b.Bottom - 1);
        }

        /// <summary>Each column's footer cell shows its first summary item (the sum over all rows) unless CustomDrawFooterCell handles it.</summary>
        private void DrawFooter(GraphicsCache cache, GridViewInfo vi)
        {
            Graphics g = cache.Graphics;
            var footer = new RowObjectCustomDrawEventArgs(cache, vi.Footer, new AppearanceObject { BackColor = Color.FromArgb(240, 240, 240) });
            CustomDrawFooter?.Invoke(this, footer);
            if (!footer.Handled)
            {
                using (var brush = new SolidBrush(footer.Appearance.BackColor)) g.FillRectangle(brush, vi.Footer);
                g.DrawLine(Pens.Silver, vi.Footer.Left, vi.Footer.Top, vi.Footer.Right, vi.Footer.Top);
            }
            foreach (GridColumnInfoArgs ci in vi.ColumnsInfo.Items)
            {
                var b = new Rectangle(ci.Bounds.X, vi.Footer.Y + 2, ci.Bounds.Width, vi.Footer.Height - 4);
                GridSummaryItem item = ci.Column.Summary.FirstOrDefault();
                object value = item == null ? null : SummaryValue(item);
                var info = new FooterCellInfoArgs { Bounds = b, Value = value, DisplayText = item == null ? "" : item.GetDisplayText(value) };
                var a = new AppearanceObject { ForeColor = Color.Black };
                a.TextOptions.HAlignment = HorzAlignment.Far;
                var e = new FooterCellCustomDrawEventArgs(cache, b, a, ci.Column, info);
                CustomDrawFooterCell?.Invoke(this, e);
                if (e.Handled) continue;
                if (item != null) g.DrawRectangle(Pens.Silver, b.X + 1, b.Y, b.Width - 3, b.Height - 1);
                Rectangle t = e.Info.Bounds;
                t.Inflate(-4, 0);
                e.Appearance.DrawString(cache, e.Info.DisplayText, t);
            }
        }
        #endregion

        #region Mouse
        /// <summary>
        /// A click here only raises MouseDown. Clicking a header does not change the sort, unlike
        /// DevExpress, where it toggles the column's sort order.
        /// </summary>
        internal virtual void OnMouseDown(MouseEventArgs e) { MouseDown?.Invoke(this, e); }
        internal virtual void OnMouseMove(MouseEventArgs e) { }
        internal virtual void OnMouseUp(MouseEventArgs e) { }
        #endregion
    }
}
