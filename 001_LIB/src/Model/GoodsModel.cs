/*
 * Loads the whole goods catalogue from whichever store the settings name, with no filter or
 * ordering, and copies each row into a GoodsModel.
 */
using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// A goods catalogue item (code, store, goods group).
    /// </summary>
    public class GoodsModel : mysql_t_ihd_goods
    {
        public static List<GoodsModel> _loadData(objSettings _objSettings)
        {
            List<GoodsModel> _result = new List<GoodsModel>();
            // An unknown connection type leaves this list empty rather than throwing.
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    // No OrderBy is applied, so the row order is whatever the database returns.
                    _result = ConvertIEnumerate(new mysql_ihoadonEntities(_objSettings._oConnectionType).mysql_t_ihd_goods.ToList());
                    break;
                case "SqlServer":
                    _result = ConvertIEnumerate(new mssql_ihoadonEntities(_objSettings._oConnectionType).mssql_t_ihd_goods.ToList());
                    break;
            }
            return _result;
        }

        /// <summary>
        /// Each source row is paired with a fresh GoodsModel. The two overloads differ only in the
        /// entity type they accept.
        /// </summary>
        public static List<GoodsModel> ConvertIEnumerate(List<mysql_t_ihd_goods> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new GoodsModel())).ToList();
        }

        public static List<GoodsModel> ConvertIEnumerate(List<mssql_t_ihd_goods> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new GoodsModel())).ToList();
        }
    }
}
