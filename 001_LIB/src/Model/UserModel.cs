/*
 * Reads all users from whichever store the settings name, ordered by C_ORDER in the query, and
 * copies each row into a UserModel.
 */
using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// A user of the account.
    /// </summary>
    public class UserModel : mysql_t_ihd_user
    {
        /// <summary>
        /// Every user, by C_ORDER. _oUserModel is the asking user; the list is the same for all.
        /// </summary>
        public static List<UserModel> _loadData(objSettings _objSettings, UserModel _oUserModel)
        {
            // An unknown connection type returns this empty list.
            List<UserModel> _result = new List<UserModel>();
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    // The whole user table is read, ordered by C_ORDER, then converted in memory.
                    // Users with equal C_ORDER have no set order between them.
                    _result = ConvertIEnumerate(new mysql_ihoadonEntities(_objSettings._oConnectionType).mysql_t_ihd_user.OrderBy(p => p.C_ORDER).ToList());
                    break;
                case "SqlServer":
                    _result = ConvertIEnumerate(new mssql_ihoadonEntities(_objSettings._oConnectionType).mssql_t_ihd_user.OrderBy(p => p.C_ORDER).ToList());
                    break;
            }
            return _result;
        }

        /// <summary>
        /// Each row is paired with a fresh UserModel. The overloads differ only in the entity type.
        /// </summary>
        public static List<UserModel> ConvertIEnumerate(List<mysql_t_ihd_user> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new UserModel())).ToList();
        }

        public static List<UserModel> ConvertIEnumerate(List<mssql_t_ihd_user> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new UserModel())).ToList();
        }
    }
}
