// Replaces DevExpress.XtraGrid.Views.Grid.ViewInfo (not served): where the last paint put the
// column headers, bands, rows and footer, and the cell an editor view info belongs to.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>
    /// Carries only the editor view info, while DevExpress's GridCellInfo also gives the cell's
    /// column, row handle and bounds.
    /// </summary>
    public class GridCellInfo
    {
        internal GridCellInfo(BaseEditViewInfo viewInfo) { ViewInfo = viewInfo; }
        public BaseEditViewInfo ViewInfo { get; }
    }

    public class GridColumnsInfo
    {
        internal readonly List<GridColumnInfoArgs> Items = new List<GridColumnInfoArgs>();
        public GridColumnInfoArgs this[int index] => index >= 0 && index < Items.Count ? Items[index] : null;
        public GridColumnInfoArgs this[GridColumn column] => Items.FirstOrDefault(i => i.Column == column);
    }

    public class GridViewInfo
    {
        public GridColumnsInfo ColumnsInfo { get; } = new GridColumnsInfo();
        internal readonly List<KeyValuePair<GridBand, Rectangle>> Bands = new List<KeyValuePair<GridBand, Rectangle>>();
        internal readonly List<KeyValuePair<int, Rectangle>> Rows = new List<KeyValuePair<int, Rectangle>>();
        internal readonly List<KeyValuePair<Rectangle, string>> Errors = new List<KeyValuePair<Rectangle, string>>();
        internal Rectangle BandPanel, FilterRow, Footer;

        internal string ErrorTextAt(Point p) => Errors.FirstOrDefault(e => e.Key.Contains(p)).Value;
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid.ViewInfo
{
    public class BandedGridHitInfo
    {
        public bool InBandPanel { get; internal set; }
        public GridBand Band { get; internal set; }
    }
}
