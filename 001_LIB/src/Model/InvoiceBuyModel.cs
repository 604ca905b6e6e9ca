using LIB.Database.MySql;

namespace LIB.Model
{
    /// <summary>
    /// A purchase invoice with its totals.
    /// </summary>
    public class InvoiceBuyModel : mysql_t_ihd_invoice_buy
    {
    }
}
