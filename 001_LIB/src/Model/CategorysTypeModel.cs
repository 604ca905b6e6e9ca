using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// A catalogue type (DM_...) of the list tables.
    /// </summary>
    public class CategorysTypeModel : mysql_t_telterex_listtype, ICloneable
    {
        public object Clone()
        {
            // Shallow copy, like the other models.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// A null list gives an empty list.
        /// </summary>
        public static List<CategorysTypeModel> _cloneList(List<CategorysTypeModel> lst)
        {
            List<CategorysTypeModel> _result = new List<CategorysTypeModel>();
            if (lst != null)
                foreach (var item in lst) _result.Add((CategorysTypeModel)item.Clone());
            return _result;
        }

        public static List<CategorysTypeModel> ConvertIEnumerate(List<mysql_t_telterex_listtype> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new CategorysTypeModel())).ToList();
        }

        public static List<CategorysTypeModel> ConvertIEnumerate(List<mssql_t_telterex_listtype> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new CategorysTypeModel())).ToList();
        }
    }
}
