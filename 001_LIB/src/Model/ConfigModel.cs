using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// One settings row (C_NAME / C_VALUE) of the config table, read from either store.
    /// </summary>
    public class ConfigModel : mysql_t_telterex_config
    {
        /// <summary>
        /// The rows whose C_NAME equals _name. An unknown connection type gives an empty list.
        /// </summary>
        public static List<ConfigModel> _loadDataByName(objSettings _objSettings, string _name)
        {
            List<ConfigModel> _result = new List<ConfigModel>();
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    _result = ConvertIEnumerate(new mysql_ihoadonEntities(_objSettings._oConnectionType).mysql_t_telterex_config.Where(p => p.C_NAME == _name).ToList());
                    break;
                case "SqlServer":
                    _result = ConvertIEnumerate(new mssql_ihoadonEntities(_objSettings._oConnectionType).mssql_t_telterex_config.Where(p => p.C_NAME == _name).ToList());
                    break;
            }
            return _result;
        }

        /// <summary>
        /// IsUpdate false inserts a copy of _obj; true copies _obj onto the row with the same
        /// PK_CONFIG, and writes nothing when there is none. Any save that does not throw gives true;
        /// an unknown connection type gives false.
        /// </summary>
        public static bool _update(objSettings _objSettings, ConfigModel _obj, bool IsUpdate)
        {
            bool _result = false;
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    mysql_ihoadonEntities _context_mysql = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                    if (!IsUpdate)
                        _context_mysql.mysql_t_telterex_config.Add(CloneObject._copyPropertiesTo(_obj, new mysql_t_telterex_config()));
                    else
                    {
                        mysql_t_telterex_config _row_mysql = _context_mysql.mysql_t_telterex_config.Where(p => p.PK_CONFIG == _obj.PK_CONFIG).FirstOrDefault();
                        if (_row_mysql != null) CloneObject._copyPropertiesTo(_obj, _row_mysql);
                    }
                    _result = _context_mysql.SaveChanges() >= 0;
                    break;
                case "SqlServer":
                    mssql_ihoadonEntities _context_mssql = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                    if (!IsUpdate)
                        _context_mssql.mssql_t_telterex_config.Add(CloneObject._copyPropertiesTo(_obj, new mssql_t_telterex_config()));
                    else
                    {
                        mssql_t_telterex_config _row_mssql = _context_mssql.mssql_t_telterex_config.Where(p => p.PK_CONFIG == _obj.PK_CONFIG).FirstOrDefault();
                        if (_row_mssql != null) CloneObject._copyPropertiesTo(_obj, _row_mssql);
                    }
                    _result = _context_mssql.SaveChanges() >= 0;
                    break;
            }
            return _result;
        }

        /// <summary>
        /// Writes _obj.C_VALUE onto the first row named _obj.C_NAME. When there is none, _obj is
        /// inserted, with a new key and the invoice account when it has none.
        /// </summary>
        public static void _updateByName(objSettings _objSettings, ConfigModel _obj)
        {
            ConfigModel _row = _loadDataByName(_objSettings, _obj.C_NAME).FirstOrDefault();
            if (_row != null)
            {
                _row.C_VALUE = _obj.C_VALUE;
                _update(_objSettings, _row, true);
                return;
            }
            if (vString._getValueToString(_obj.PK_CONFIG) == "") _obj.PK_CONFIG = Guid.NewGuid().ToString();
            if (vString._getValueToString(_obj.FK_ACCOUNT) == "") _obj.FK_ACCOUNT = vString._getValueToString(_objSettings._oServerConfigHoaDon != null ? _objSettings._oServerConfigHoaDon.UserName : "");
            _update(_objSettings, _obj, false);
        }

        public static List<ConfigModel> ConvertIEnumerate(List<mysql_t_telterex_config> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new ConfigModel())).ToList();
        }

        public static List<ConfigModel> ConvertIEnumerate(List<mssql_t_telterex_config> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new ConfigModel())).ToList();
        }
    }
}
