/*
 * Checks the SQL Server EF model with no server running. The context gets an entity connection
 * string whose server address is unreachable, and only metadata loading and LINQ-to-SQL
 * translation are exercised, which happen without opening it. A second test checks by reflection
 * that each static field of SEnum.Table.Sql and SEnum.Table.MySql holds its own name.
 */
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Reflection;
using LIB.Database.SqlServer;
using LIB.Library;
using Xunit;

namespace Tests.LibDb
{
    public class SqlServerModelTests
    {
        static objConnectionType SqlServer()
        {
            return new objConnectionType
            {
                ConnectionType = "SqlServer",
                ConnectionStringADO = "metadata=res://LIB/mssql_ihoadon.csdl|res://LIB/mssql_ihoadon.ssdl|res://LIB/mssql_ihoadon.msl;provider=System.Data.SqlClient;provider connection string=\"data source=127.0.0.1,1;initial catalog=ihoadon;user id=sa;password=x\""
            };
        }

        [Fact]
        public void SqlServerModelLoadsAndQueriesTranslateWithoutServer()
        {
            using (var ctx = new mssql_ihoadonEntities(SqlServer()))
            {
                // The conceptual model loaded from the embedded metadata resources holds 39 entity
                // types.
                Assert.Equal(39, ((IObjectContextAdapter)ctx).ObjectContext.MetadataWorkspace.GetItems<EntityType>(DataSpace.CSpace).Count);
                string user = "u1";
                // ToString on the query gives its SQL without running it. The captured local
                // becomes the parameter @p__linq__0.
                string sql = ctx.mssql_t_ihd_unit.Where(p => p.C_USER_NAME == user && p.C_TAX_CODE != null).OrderBy(p => p.C_NAME).ToString();
                Assert.Contains("FROM [dbo].[mssql_t_ihd_unit] AS [Extent1]", sql);
                Assert.Contains("[Extent1].[C_USER_NAME] = @p__linq__0", sql);
                Assert.Contains("ORDER BY [Project1].[C_NAME] ASC", sql);
                // The navigation property's Any() must turn into a subquery on the permission
                // table.
                sql = ctx.mssql_t_ihd_user.Where(u => u.mssql_t_ihd_permission.Any()).Select(u => u.C_USER_NAME).ToString();
                Assert.Contains("[dbo].[mssql_t_ihd_permission]", sql);
            }
        }

        [Fact]
        public void SEnumTableNamesEachHoldTheirOwnTable()
        {
            // The fields are static, so GetValue takes null as the instance.
            foreach (FieldInfo f in typeof(SEnum.Table.Sql).GetFields().Concat(typeof(SEnum.Table.MySql).GetFields()))
                Assert.Equal(f.Name, f.GetValue(null));
        }
    }
}
