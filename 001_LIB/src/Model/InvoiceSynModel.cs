using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// The sync state of one invoice; its log rows are InvoiceSynchronousLogsModel.
    /// </summary>
    public class InvoiceSynModel : mysql_t_ihd_syn_invoice, ICloneable
    {
        public object Clone()
        {
            // Shallow copy, like the other models.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// A null list gives an empty list.
        /// </summary>
        public static List<InvoiceSynModel> _cloneList(List<InvoiceSynModel> lst)
        {
            List<InvoiceSynModel> _result = new List<InvoiceSynModel>();
            if (lst != null)
                foreach (var item in lst) _result.Add((InvoiceSynModel)item.Clone());
            return _result;
        }
    }
}
