// Replaces DevExpress.XtraGrid.Columns.GridColumn and the summary items (not served): a column's
// field, caption, width, visibility, order, sort, format, editor, appearances and footer summary.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridSummaryItem
    {
        public string FieldName { get; set; }
        public string DisplayFormat { get; set; }

        internal string GetDisplayText(object value)
        {
            return string.IsNullOrEmpty(DisplayFormat) ? Convert.ToString(value) : string.Format(DisplayFormat, value);
        }
    }

    public class GridColumnSummaryItem : GridSummaryItem
    {
        /// <summary>
        /// The summaryType argument is dropped, so every footer summary comes out as a sum of the
        /// numeric values. DevExpress computes the type given, such as Count, Average, Min or Max.
        /// </summary>
        public GridColumnSummaryItem(SummaryItemType summaryType, string fieldName, string displayFormat)
        {
            FieldName = fieldName;
            DisplayFormat = displayFormat;
        }
    }

    public class GridColumnSummaryItemCollection : Collection<GridSummaryItem>
    {
        public void AddRange(GridSummaryItem[] items)
        {
            foreach (GridSummaryItem item in items) Add(item);
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public enum AutoFilterCondition { Default, Contains }

    public class OptionsColumnFilter
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowAutoFilter { get; set; } = true;
        public AutoFilterCondition AutoFilterCondition { get; set; }
    }

    public class GridColumn
    {
        private static readonly RepositoryItem _textEdit = new RepositoryItem();
        private ColumnSortOrder _sortOrder;
        internal int _visibleIndex = -1;
        internal bool _visible;
        internal GridView View;

        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public string Caption { get; set; }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public string FieldName { get; set; } = "";
        public string Name { get; set; }
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public GridColumnSummaryItemCollection Summary { get; } = new GridColumnSummaryItemCollection();
        public RepositoryItem ColumnEdit { get; set; }
        public int Width { get; set; } = 75;
        public bool Visible { get { return _visible; } set { _visible = value; } }

        /// <summary>The column's place among the view's visible columns (bands first, for a banded view); -1 when hidden.</summary>
        public int VisibleIndex
        {
            get { return View != null ? View.VisibleColumns().IndexOf(this) : _visible ? _visibleIndex : -1; }
            set { _visibleIndex = value; _visible = value >= 0; }
        }

        public ColumnSortOrder SortOrder
        {
            get { return _sortOrder; }
            set { _sortOrder = value; View?.ResetRows(); View?.GridControl?.Invalidate(); }
        }

        /// <summary>The column's DisplayFormat when set, else the editor's, applied by the editor.</summary>
        internal string GetDisplayText(object value)
        {
            return (ColumnEdit ?? _textEdit).GetDisplayText(DisplayFormat.FormatType != FormatType.None ? DisplayFormat : null, value);
        }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly GridView _view;
        internal GridColumnCollection(GridView view) { _view = view; }

        public GridColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);

        public void AddRange(GridColumn[] columns)
        {
            foreach (GridColumn c in columns) Add(c);
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            item.View = _view;
            base.InsertItem(index, item);
        }
    }
}
