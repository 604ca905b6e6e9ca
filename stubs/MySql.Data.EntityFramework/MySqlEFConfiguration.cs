// Replacement for MySql.Data.EntityFramework.MySqlEFConfiguration (package MySql.Data.EntityFramework,
// not served here): registers MySql.Data's factory and MySqlProviderServices under the invariant name
// MySql.Data.MySqlClient. A program (or library) uses it through a DbConfiguration beside its contexts:
//     public class MyConfiguration : MySql.Data.EntityFramework.MySqlEFConfiguration { }
// or [DbConfigurationType(typeof(MySqlEFConfiguration))] on a context.
using System.Data.Entity;
using MySql.Data.MySqlClient;

namespace MySql.Data.EntityFramework
{
    public class MySqlEFConfiguration : DbConfiguration
    {
        public MySqlEFConfiguration()
        {
            SetProviderFactory(MySqlProviderServices.ProviderInvariantName, MySqlClientFactory.Instance);
            SetProviderServices(MySqlProviderServices.ProviderInvariantName, MySqlProviderServices.Instance);
        }
    }
}
