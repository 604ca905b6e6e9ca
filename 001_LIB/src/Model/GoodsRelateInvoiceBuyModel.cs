using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// One goods line of a purchase invoice.
    /// </summary>
    public class GoodsRelateInvoiceBuyModel : mysql_t_ihd_goods_relate_invoice_buy, ICloneable
    {
        /// <summary>
        /// A comment line carries text only and takes no part in totals.
        /// </summary>
        public bool IsComment { get; set; }

        public object Clone()
        {
            // Shallow copy, like the other models.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// A null list gives an empty list.
        /// </summary>
        public static List<GoodsRelateInvoiceBuyModel> _cloneList(List<GoodsRelateInvoiceBuyModel> lst)
        {
            List<GoodsRelateInvoiceBuyModel> _result = new List<GoodsRelateInvoiceBuyModel>();
            if (lst != null)
                foreach (var item in lst) _result.Add((GoodsRelateInvoiceBuyModel)item.Clone());
            return _result;
        }
    }
}
