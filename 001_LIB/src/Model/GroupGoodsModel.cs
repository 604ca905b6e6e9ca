/*
 * Loads every goods group from whichever store the settings name and copies each row into a
 * GroupGoodsModel, in no set order.
 */
using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// A goods group (code and name).
    /// </summary>
    public class GroupGoodsModel : mysql_t_ihd_group_goods
    {
        public static List<GroupGoodsModel> _loadData(objSettings _objSettings)
        {
            List<GroupGoodsModel> _result = new List<GroupGoodsModel>();
            // Only the exact type names match. Any other value returns an empty list.
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    // There is no filter or OrderBy, so the whole table is read into memory in the
                    // order the database gives.
                    _result = ConvertIEnumerate(new mysql_ihoadonEntities(_objSettings._oConnectionType).mysql_t_ihd_group_goods.ToList());
                    break;
                case "SqlServer":
                    _result = ConvertIEnumerate(new mssql_ihoadonEntities(_objSettings._oConnectionType).mssql_t_ihd_group_goods.ToList());
                    break;
            }
            return _result;
        }

        /// <summary>
        /// Each row is paired with a fresh GroupGoodsModel. The two overloads differ only in the
        /// entity type they take.
        /// </summary>
        public static List<GroupGoodsModel> ConvertIEnumerate(List<mysql_t_ihd_group_goods> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new GroupGoodsModel())).ToList();
        }

        public static List<GroupGoodsModel> ConvertIEnumerate(List<mssql_t_ihd_group_goods> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new GroupGoodsModel())).ToList();
        }
    }
}
