// Replaces DevExpress.Data (not served): the sort and summary kinds the grid replacement honours.
namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }
    public enum SummaryItemType { Sum }
}

namespace DevExpress.Data.Filtering
{
    /// <summary>Only a using names this namespace (001_LIB/src/Library/objDanhMucChuyenDoi.cs).</summary>
    public abstract class CriteriaOperator { }
}
