// Replaces DevExpress.XtraGrid.Views.BandedGrid (not served): a grid view whose columns sit under
// bands; band headers are painted above the column headers, and dragging a band header's right
// edge resizes the band and raises BandWidthChanged.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>
    /// Here a band's columns sit in a single row under it. DevExpress banded columns can also be
    /// stacked in several rows within a band.
    /// </summary>
    public class BandedGridColumn : GridColumn { }

    public class OptionsBand
    {
        public bool FixedWidth { get; set; }
    }

    public class GridBand
    {
        private int _width;
        internal BandedGridView View;

        public GridBand() { Columns = new GridBandColumnCollection(this); }

        public string Name { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public int MinWidth { get; set; } = 10;
        public OptionsBand OptionsBand { get; } = new OptionsBand();
        public GridBandColumnCollection Columns { get; }

        /// <summary>The width set, else the sum of the visible columns' widths.</summary>
        public int Width
        {
            get { return _width > 0 ? _width : Columns.Where(c => c.Visible).Sum(c => c.Width); }
            set { _width = value; }
        }
    }

    public class GridBandColumnCollection : Collection<BandedGridColumn>
    {
        private readonly GridBand _band;
        internal GridBandColumnCollection(GridBand band) { _band = band; }

        protected override void InsertItem(int index, BandedGridColumn item)
        {
            base.InsertItem(index, item);
            if (_band.View != null && !_band.View.Columns.Contains(item)) _band.View.Columns.Add(item);
        }
    }

    public class GridBandCollection : Collection<GridBand>
    {
        private readonly BandedGridView _view;
        internal GridBandCollection(BandedGridView view) { _view = view; }

        public GridBand this[string name] => this.FirstOrDefault(b => b.Name == name);

        protected override void InsertItem(int index, GridBand item)
        {
            item.View = _view;
            base.InsertItem(index, item);
            foreach (BandedGridColumn c in item.Columns)
                if (!_view.Columns.Contains(c)) _view.Columns.Add(c);
        }
    }

    public class BandedGridView : GridView
    {
        private GridBand _sizing;
        private int _sizingFrom;

        public BandedGridView() { Bands = new GridBandCollection(this); }

        public GridBandCollection Bands { get; }
        public event BandHeaderCustomDrawEventHandler CustomDrawBandHeader;
        public event BandEventHandler BandWidthChanged;

        internal override List<GridColumn> VisibleColumns()
        {
            return Bands.Where(b => b.Visible).SelectMany(b => b.Columns.Where(c => c.Visible)).Cast<GridColumn>().ToList();
        }

        /// <summary>Each visible band takes its width; its visible columns share it in proportion to their widths.</summary>
        internal override int CalcHeaders(GridViewInfo vi, Rectangle r, int y)
        {
            int x = r.Left;
            foreach (GridBand band in Bands.Where(b => b.Visible))
            {
                int bw = band.Width;
                vi.Bands.Add(new KeyValuePair<GridBand, Rectangle>(band, new Rectangle(x, y, bw, HeaderHeight)));
                List<BandedGridColumn> cols = band.Columns.Where(c => c.Visible).ToList();
                int sum = cols.Sum(c => c.Width), cx = x;
                for (int i = 0; i < cols.Count; i++)
                {
                    int w = i == cols.Count - 1 ? x + bw - cx : sum > 0 ? bw * cols[i].Width / sum : bw / cols.Count;
                    vi.ColumnsInfo.Items.Add(new GridColumnInfoArgs(cols[i], new Rectangle(cx, y + HeaderHeight, w, HeaderHeight)));
                    cx += w;
                }
                x += bw;
            }
            vi.BandPanel = new Rectangle(r.Left, y, x - r.Left, HeaderHeight);
            return y + 2 * HeaderHeight;
        }

        internal override void DrawHeaders(GraphicsCache cache, GridViewInfo vi)
        {
            foreach (KeyValuePair<GridBand, Rectangle> b in vi.Bands)
            {
                var e = new BandHeaderCustomDrawEventArgs(cache, b.Value, HeaderAppearance(HorzAlignment.Center), b.Key);
                CustomDrawBandHeader?.Invoke(this, e);
                if (!e.Handled) DrawHeader(cache, b.Value, b.Key.Caption, e.Appearance, ColumnSortOrder.None);
            }
            base.DrawHeaders(cache, vi);
        }

        public BandedGridHitInfo CalcHitInfo(Point pt)
        {
            GridViewInfo vi = GetViewInfo();
            // Only InBandPanel and Band are filled in. DevExpress hit info also reports the rows,
            // columns and other parts of the view under the point.
            var hit = new BandedGridHitInfo { InBandPanel = vi.BandPanel.Contains(pt) };
            if (hit.InBandPanel) hit.Band = vi.Bands.FirstOrDefault(b => b.Value.Contains(pt)).Key;
            return hit;
        }

        private KeyValuePair<GridBand, Rectangle> EdgeAt(Point p)
        {
            GridViewInfo vi = GetViewInfo();
            return vi.BandPanel.Contains(p) ? vi.Bands.FirstOrDefault(b => Math.Abs(b.Value.Right - p.X) <= 3) : default(KeyValuePair<GridBand, Rectangle>);
        }

        internal override void OnMouseDown(MouseEventArgs e)
        {
            _sizing = EdgeAt(e.Location).Key;
            _sizingFrom = _sizing?.Width ?? 0;
            base.OnMouseDown(e);
        }

        internal override void OnMouseMove(MouseEventArgs e)
        {
            if (GridControl != null) GridControl.Cursor = _sizing != null || EdgeAt(e.Location).Key != null ? Cursors.VSplit : Cursors.Default;
            if (_sizing == null) return;
            Rectangle b = GetViewInfo().Bands.FirstOrDefault(x => x.Key == _sizing).Value;
            _sizing.Width = Math.Max(_sizing.MinWidth, e.X - b.Left);
            GridControl?.Invalidate();
        }

        internal override void OnMouseUp(MouseEventArgs e)
        {
            GridBand band = _sizing;
            _sizing = null;
            if (band != null && band.Width != _sizingFrom) BandWidthChanged?.Invoke(this, new BandEventArgs(band));
        }
    }
}
