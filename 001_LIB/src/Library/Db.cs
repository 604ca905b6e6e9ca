using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;

namespace LIB.Library
{
    /// <summary>
    /// Raw SQL on the database the settings' connection type names (MySqlServer or SqlServer),
    /// through ConnectionString.
    /// </summary>
    public class Db
    {
        public static MySqlConnection _setConnectionMySQL(objSettings _objSettings, bool _isOpen)
        {
            MySqlConnection conn = new MySqlConnection(_objSettings._oConnectionType.ConnectionString);
            if (_isOpen) conn.Open();
            return conn;
        }

        private static IDbConnection _connection(objSettings _objSettings)
        {
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case SystemData.ServerType._MySQL:
                    return new MySqlConnection(_objSettings._oConnectionType.ConnectionString);
                case SystemData.ServerType._SQL:
                    return new SqlConnection(_objSettings._oConnectionType.ConnectionString);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Runs a statement, values bound to @p0, @p1, ...; false for an unknown connection type.
        /// </summary>
        public static bool _execSqlString(objSettings _objSettings, string sql, params object[] values)
        {
            using (IDbConnection conn = _connection(_objSettings))
            {
                if (conn == null) return false;
                conn.Open();
                using (IDbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    for (int i = 0; i < values.Length; i++)
                    {
                        IDbDataParameter p = cmd.CreateParameter();
                        p.ParameterName = "@p" + i;
                        p.Value = values[i];
                        cmd.Parameters.Add(p);
                    }
                    cmd.ExecuteNonQuery();
                }
                return true;
            }
        }

        /// <summary>
        /// The rows of a query; an empty table for an unknown connection type.
        /// </summary>
        public static DataTable _querySqlString(objSettings _objSettings, string sql)
        {
            DataTable dt = new DataTable();
            using (IDbConnection conn = _connection(_objSettings))
            {
                if (conn == null) return dt;
                conn.Open();
                using (IDbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    using (IDataReader r = cmd.ExecuteReader())
                        dt.Load(r);
                }
            }
            return dt;
        }

        /// <summary>
        /// The first value of a query as a number; 0 when there is none.
        /// </summary>
        public static int _execDataTimeSync(objSettings _objSettings, string sql)
        {
            using (IDbConnection conn = _connection(_objSettings))
            {
                if (conn == null) return 0;
                conn.Open();
                using (IDbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    return NumberUtils._attemptConvertInt(cmd.ExecuteScalar());
                }
            }
        }
    }
}
