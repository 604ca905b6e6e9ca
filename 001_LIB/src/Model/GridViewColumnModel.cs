/*
 * Reads and saves the columns of a saved grid layout in whichever store the settings name. Loading
 * filters by the layout's PK_GRIDVIEW and orders by C_ORDER. Saving either adds a copy of the
 * column, or finds the stored row by its key and copies the column onto it inside the same
 * context, so that SaveChanges writes the changed tracked row. Each call opens its own context.
 */
using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// One column (band) of a saved grid layout: field code, caption, order and properties text.
    /// </summary>
    public class GridViewColumnModel : mysql_t_ihd_gridview_column
    {
        /// <summary>
        /// The columns of the layout, by C_ORDER.
        /// </summary>
        public static IEnumerable<GridViewColumnModel> _loadData(objSettings _objSettings, GridViewModel _oGridViewModel)
        {
            // Only the layout key is used. A layout with no stored columns gives an empty
            // sequence, not null.
            string _id = _oGridViewModel.PK_GRIDVIEW;
            List<GridViewColumnModel> _result = new List<GridViewColumnModel>();
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    // Ordering by C_ORDER inside the query sets the order in which the columns
                    // come back.
                    _result = ConvertIEnumerate(new mysql_ihoadonEntities(_objSettings._oConnectionType).mysql_t_ihd_gridview_column.Where(p => p.FK_GRIDVIEW == _id).OrderBy(p => p.C_ORDER).ToList());
                    break;
                case "SqlServer":
                    _result = ConvertIEnumerate(new mssql_ihoadonEntities(_objSettings._oConnectionType).mssql_t_ihd_gridview_column.Where(p => p.FK_GRIDVIEW == _id).OrderBy(p => p.C_ORDER).ToList());
                    break;
            }
            return _result;
        }

        /// <summary>
        /// _isUpdate false inserts a copy of _obj; true copies _obj onto the row with the same
        /// PK_GRIDVIEW_COLUMN, and writes nothing when there is none. Any save that does not throw gives true;
        /// an unknown connection type gives false.
        /// </summary>
        public static bool _update(objSettings _objSettings, GridViewColumnModel _obj, bool _isUpdate)
        {
            bool _result = false;
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    mysql_ihoadonEntities _context_mysql = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                    // On the insert path the new entity carries whatever PK_GRIDVIEW_COLUMN _obj
                    // has, because no key is made here.
                    if (!_isUpdate)
                        _context_mysql.mysql_t_ihd_gridview_column.Add(CloneObject._copyPropertiesTo(_obj, new mysql_t_ihd_gridview_column()));
                    else
                    {
                        // The row is fetched through this same context, so it is tracked, and
                        // copying onto it lets SaveChanges below write the changed values.
                        mysql_t_ihd_gridview_column _row_mysql = _context_mysql.mysql_t_ihd_gridview_column.Where(p => p.PK_GRIDVIEW_COLUMN == _obj.PK_GRIDVIEW_COLUMN).FirstOrDefault();
                        // With no matching row nothing is changed, SaveChanges writes zero rows,
                        // and the method still returns true.
                        if (_row_mysql != null) CloneObject._copyPropertiesTo(_obj, _row_mysql);
                    }
                    _result = _context_mysql.SaveChanges() >= 0;
                    break;
                case "SqlServer":
                    mssql_ihoadonEntities _context_mssql = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                    // The same two paths run against the SQL Server context and its own table.
                    if (!_isUpdate)
                        _context_mssql.mssql_t_ihd_gridview_column.Add(CloneObject._copyPropertiesTo(_obj, new mssql_t_ihd_gridview_column()));
                    else
                    {
                        mssql_t_ihd_gridview_column _row_mssql = _context_mssql.mssql_t_ihd_gridview_column.Where(p => p.PK_GRIDVIEW_COLUMN == _obj.PK_GRIDVIEW_COLUMN).FirstOrDefault();
                        if (_row_mssql != null) CloneObject._copyPropertiesTo(_obj, _row_mssql);
                    }
                    _result = _context_mssql.SaveChanges() >= 0;
                    break;
            }
            return _result;
        }

        /// <summary>
        /// Each row is paired with a fresh GridViewColumnModel. The overloads differ only in the
        /// entity type.
        /// </summary>
        public static List<GridViewColumnModel> ConvertIEnumerate(List<mysql_t_ihd_gridview_column> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new GridViewColumnModel())).ToList();
        }

        public static List<GridViewColumnModel> ConvertIEnumerate(List<mssql_t_ihd_gridview_column> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new GridViewColumnModel())).ToList();
        }
    }
}
