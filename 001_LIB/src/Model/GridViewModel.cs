using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// A saved grid layout; its columns are GridViewColumnModel rows.
    /// </summary>
    public class GridViewModel : mysql_t_ihd_gridview, ICloneable
    {
        public object Clone()
        {
            // Shallow copy, like the other models.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// A null list gives an empty list.
        /// </summary>
        public static List<GridViewModel> _cloneList(List<GridViewModel> lst)
        {
            List<GridViewModel> _result = new List<GridViewModel>();
            if (lst != null)
                foreach (var item in lst) _result.Add((GridViewModel)item.Clone());
            return _result;
        }
    }
}
