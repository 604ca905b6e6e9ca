using LIB.Database.MySql;

namespace LIB.Model
{
    /// <summary>
    /// A catalogue type (DM_...) of the list tables.
    /// </summary>
    public class CategorysTypeModel : mysql_t_telterex_listtype
    {
    }
}
