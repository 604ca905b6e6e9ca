using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// One entry of a catalogue (FK_LISTTYPE names its CategorysTypeModel).
    /// </summary>
    public class CategorysListModel : mysql_t_telterex_list
    {
        /// <summary>
        /// The next order within the catalogue _type: its highest C_ORDER plus one, or 1 when it
        /// has no entry with an order. An unknown connection type gives 0.
        /// </summary>
        public static int _getOrder(objSettings _objSettings, CategorysTypeModel _type)
        {
            string _fk = _type.PK_LISTTYPE;
            int? _max = null;
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    _max = new mysql_ihoadonEntities(_objSettings._oConnectionType).mysql_t_telterex_list.Where(p => p.FK_LISTTYPE == _fk).OrderByDescending(p => p.C_ORDER).Select(p => p.C_ORDER).FirstOrDefault();
                    break;
                case "SqlServer":
                    _max = new mssql_ihoadonEntities(_objSettings._oConnectionType).mssql_t_telterex_list.Where(p => p.FK_LISTTYPE == _fk).OrderByDescending(p => p.C_ORDER).Select(p => p.C_ORDER).FirstOrDefault();
                    break;
                default:
                    return 0;
            }
            return (_max ?? 0) + 1;
        }

        /// <summary>
        /// Inserts a copy of _obj (its callers pass _isUpdate false only). Any save that does not throw
        /// gives true; an unknown connection type gives false.
        /// </summary>
        public static bool _update(objSettings _objSettings, CategorysListModel _obj, bool _isUpdate)
        {
            bool _result = false;
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    mysql_ihoadonEntities _context_mysql = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                    _context_mysql.mysql_t_telterex_list.Add(CloneObject._copyPropertiesTo(_obj, new mysql_t_telterex_list()));
                    _result = _context_mysql.SaveChanges() >= 0;
                    break;
                case "SqlServer":
                    mssql_ihoadonEntities _context_mssql = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                    _context_mssql.mssql_t_telterex_list.Add(CloneObject._copyPropertiesTo(_obj, new mssql_t_telterex_list()));
                    _result = _context_mssql.SaveChanges() >= 0;
                    break;
            }
            return _result;
        }
    }
}
