using LIB.Database.MySql;

namespace LIB.Model
{
    /// <summary>
    /// The sync state of one invoice; its log rows are InvoiceSynchronousLogsModel.
    /// </summary>
    public class InvoiceSynModel : mysql_t_ihd_syn_invoice
    {
    }
}
