using LIB.Database.MySql;

namespace LIB.Model
{
    /// <summary>
    /// One goods line of a purchase invoice.
    /// </summary>
    public class GoodsRelateInvoiceBuyModel : mysql_t_ihd_goods_relate_invoice_buy
    {
        /// <summary>
        /// A comment line carries text only and takes no part in totals.
        /// </summary>
        public bool IsComment { get; set; }
    }
}
