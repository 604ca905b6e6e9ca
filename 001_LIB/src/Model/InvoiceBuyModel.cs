using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// A purchase invoice with its totals.
    /// </summary>
    public class InvoiceBuyModel : mysql_t_ihd_invoice_buy, ICloneable
    {
        public object Clone()
        {
            // Shallow copy, like the other models.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// A null list gives an empty list.
        /// </summary>
        public static List<InvoiceBuyModel> _cloneList(List<InvoiceBuyModel> lst)
        {
            List<InvoiceBuyModel> _result = new List<InvoiceBuyModel>();
            if (lst != null)
                foreach (var item in lst) _result.Add((InvoiceBuyModel)item.Clone());
            return _result;
        }
    }
}
