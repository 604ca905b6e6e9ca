// Replaces the DevExpress.XtraGrid event arguments and handlers (not served): what the grid
// replacement passes to custom draw, style and display-text handlers, and reads back from them.
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace DevExpress.XtraGrid.Drawing
{
    public class FooterCellInfoArgs
    {
        public Rectangle Bounds { get; set; }
        public object Value { get; set; }
        public string DisplayText { get; set; }
    }

    public class GridColumnInfoArgs
    {
        internal GridColumnInfoArgs(GridColumn column, Rectangle bounds) { Column = column; Bounds = bounds; }
        public GridColumn Column { get; }
        public Rectangle Bounds { get; }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>Set Handled to skip the grid's own painting of the element.</summary>
    public class CustomDrawEventArgs : EventArgs
    {
        internal CustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance)
        {
            Cache = cache;
            Bounds = bounds;
            Appearance = appearance;
        }
        public GraphicsCache Cache { get; }
        public Graphics Graphics => Cache.Graphics;
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public bool Handled { get; set; }
    }

    public class RowObjectCustomDrawEventArgs : CustomDrawEventArgs
    {
        internal RowObjectCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance) : base(cache, bounds, appearance) { }
    }

    public class RowCellCustomDrawEventArgs : CustomDrawEventArgs
    {
        /// <summary>
        /// Unlike the DevExpress class, these arguments carry no CellValue or DisplayText
        /// properties.
        /// </summary>
        internal RowCellCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, int rowHandle, GridColumn column, object cell)
            : base(cache, bounds, appearance)
        {
            RowHandle = rowHandle;
            Column = column;
            Cell = cell;
        }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Cell { get; }
    }

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        internal CustomColumnDisplayTextEventArgs(GridColumn column, object value, string displayText, int listSourceRowIndex)
        {
            Column = column;
            Value = value;
            DisplayText = displayText;
            ListSourceRowIndex = listSourceRowIndex;
        }
        public GridColumn Column { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
        public int ListSourceRowIndex { get; }
    }

    public delegate void RowObjectCustomDrawEventHandler(object sender, RowObjectCustomDrawEventArgs e);
    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class FooterCellCustomDrawEventArgs : Base.CustomDrawEventArgs
    {
        internal FooterCellCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, GridColumn column, FooterCellInfoArgs info)
            : base(cache, bounds, appearance)
        {
            Column = column;
            Info = info;
        }
        public GridColumn Column { get; }
        public FooterCellInfoArgs Info { get; }
    }

    public class RowStyleEventArgs : EventArgs
    {
        internal RowStyleEventArgs(int rowHandle, AppearanceObject appearance) { RowHandle = rowHandle; Appearance = appearance; }
        public int RowHandle { get; }
        public AppearanceObject Appearance { get; }
    }

    public class RowCellStyleEventArgs : EventArgs
    {
        internal RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance) { RowHandle = rowHandle; Column = column; Appearance = appearance; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public AppearanceObject Appearance { get; }
    }

    public delegate void FooterCellCustomDrawEventHandler(object sender, FooterCellCustomDrawEventArgs e);
    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);
}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    public class BandHeaderCustomDrawEventArgs : Base.CustomDrawEventArgs
    {
        internal BandHeaderCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, GridBand band) : base(cache, bounds, appearance) { Band = band; }
        public GridBand Band { get; }
    }

    public class BandEventArgs : EventArgs
    {
        public BandEventArgs(GridBand band) { Band = band; }
        public GridBand Band { get; }
    }

    public delegate void BandHeaderCustomDrawEventHandler(object sender, BandHeaderCustomDrawEventArgs e);
    public delegate void BandEventHandler(object sender, BandEventArgs e);
}
