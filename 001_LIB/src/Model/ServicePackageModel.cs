using LIB.Database.MySql;

namespace LIB.Model
{
    /// <summary>
    /// The account's service package (registration, expiry, invoice counts).
    /// </summary>
    public class ServicePackageModel : mysql_t_selvitia_service
    {
    }
}
