using System.Data.Entity.SqlServer;

namespace LIB.Database
{
    /// <summary>
    /// EF6's settings for both contexts, found by EF in their assembly: the providers of
    /// MySql.Data.MySqlClient (from MySqlEFConfiguration) and System.Data.SqlClient. The contexts
    /// are database-first, so they create no database.
    /// </summary>
    public class ihoadonConfiguration : global::MySql.Data.EntityFramework.MySqlEFConfiguration
    {
        public ihoadonConfiguration()
        {
            SetProviderServices(SqlProviderServices.ProviderInvariantName, SqlProviderServices.Instance);
            SetDatabaseInitializer<MySql.mysql_ihoadonEntities>(null);
            SetDatabaseInitializer<SqlServer.mssql_ihoadonEntities>(null);
        }
    }
}
