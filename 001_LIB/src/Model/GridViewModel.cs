using LIB.Database.MySql;

namespace LIB.Model
{
    /// <summary>
    /// A saved grid layout; its columns are GridViewColumnModel rows.
    /// </summary>
    public class GridViewModel : mysql_t_ihd_gridview
    {
    }
}
