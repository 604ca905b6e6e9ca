using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// The account's service package (registration, expiry, invoice counts).
    /// </summary>
    public class ServicePackageModel : mysql_t_selvitia_service, ICloneable
    {
        public object Clone()
        {
            // Shallow copy, like the other models.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// A null list gives an empty list.
        /// </summary>
        public static List<ServicePackageModel> _cloneList(List<ServicePackageModel> lst)
        {
            List<ServicePackageModel> _result = new List<ServicePackageModel>();
            if (lst != null)
                foreach (var item in lst) _result.Add((ServicePackageModel)item.Clone());
            return _result;
        }
    }
}
