/*
 * Reads, deletes and inserts the goods lines of invoices in whichever store the settings name.
 * Reads filter by invoice key, order by C_ORDER and copy the rows into models. The delete removes
 * all lines of one invoice, and the insert adds one line per call. Each method opens its own new
 * context and saves on its own, so calls share no state and no two calls are saved together.
 */
using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// One goods line of an invoice (FK_INVOICE).
    /// </summary>
    public class GoodsRelateInvoiceModel : mysql_t_ihd_goods_relate_invoice
    {
        /// <summary>
        /// The lines of one invoice, by C_ORDER.
        /// </summary>
        public static List<GoodsRelateInvoiceModel> _loadDataByInvoice(objSettings _objSettings, string _invoiceId)
        {
            // An unknown connection type leaves this empty list as the result.
            List<GoodsRelateInvoiceModel> _result = new List<GoodsRelateInvoiceModel>();
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    // Filtering and ordering run in the database. ToList then brings the rows into
                    // memory for conversion.
                    _result = ConvertIEnumerate(new mysql_ihoadonEntities(_objSettings._oConnectionType).mysql_t_ihd_goods_relate_invoice.Where(p => p.FK_INVOICE == _invoiceId).OrderBy(p => p.C_ORDER).ToList());
                    break;
                case "SqlServer":
                    _result = ConvertIEnumerate(new mssql_ihoadonEntities(_objSettings._oConnectionType).mssql_t_ihd_goods_relate_invoice.Where(p => p.FK_INVOICE == _invoiceId).OrderBy(p => p.C_ORDER).ToList());
                    break;
            }
            return _result;
        }

        /// <summary>
        /// The lines of all the given invoices, by C_ORDER.
        /// </summary>
        public static List<GoodsRelateInvoiceModel> _loadDataByInvoice(objSettings _objSettings, List<InvoiceModel> _lstInvoice)
        {
            // The keys are gathered first so the query can send them as a list. An empty invoice
            // list gives an empty key list and so no lines.
            List<string> _ids = _lstInvoice.Select(p => p.PK_INVOICE).ToList();
            List<GoodsRelateInvoiceModel> _result = new List<GoodsRelateInvoiceModel>();
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    // Contains over the key list becomes a membership test in the query. Lines of
                    // different invoices are mixed and ordered only by C_ORDER, so the first lines
                    // of two invoices come out next to each other.
                    _result = ConvertIEnumerate(new mysql_ihoadonEntities(_objSettings._oConnectionType).mysql_t_ihd_goods_relate_invoice.Where(p => _ids.Contains(p.FK_INVOICE)).OrderBy(p => p.C_ORDER).ToList());
                    break;
                case "SqlServer":
                    _result = ConvertIEnumerate(new mssql_ihoadonEntities(_objSettings._oConnectionType).mssql_t_ihd_goods_relate_invoice.Where(p => _ids.Contains(p.FK_INVOICE)).OrderBy(p => p.C_ORDER).ToList());
                    break;
            }
            return _result;
        }

        /// <summary>
        /// Deletes every line of the invoice. An unknown connection type deletes nothing.
        /// </summary>
        public static bool _deleteByInvoice(objSettings _objSettings, InvoiceModel _invoice)
        {
            string _id = _invoice.PK_INVOICE;
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    mysql_ihoadonEntities _context_mysql = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                    // RemoveRange enumerates the filtered query, loading the matching lines into
                    // the context and marking them deleted. Nothing leaves the database until
                    // SaveChanges.
                    _context_mysql.mysql_t_ihd_goods_relate_invoice.RemoveRange(_context_mysql.mysql_t_ihd_goods_relate_invoice.Where(p => p.FK_INVOICE == _id));
                    // An invoice with no lines still gives true, since SaveChanges then writes
                    // zero rows and 0 >= 0.
                    return _context_mysql.SaveChanges() >= 0;
                case "SqlServer":
                    mssql_ihoadonEntities _context_mssql = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                    _context_mssql.mssql_t_ihd_goods_relate_invoice.RemoveRange(_context_mssql.mssql_t_ihd_goods_relate_invoice.Where(p => p.FK_INVOICE == _id));
                    return _context_mssql.SaveChanges() >= 0;
            }
            return false;
        }

        /// <summary>
        /// Inserts a copy of _obj (its callers pass _isUpdate false only). Any save that does not throw
        /// gives true; an unknown connection type gives false.
        /// </summary>
        public static bool _update(objSettings _objSettings, GoodsRelateInvoiceModel _obj, bool _isUpdate)
        {
            bool _result = false;
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    mysql_ihoadonEntities _context_mysql = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                    // _isUpdate is never read. Every call adds a new row copied from _obj, keeping
                    // whatever key _obj carries.
                    _context_mysql.mysql_t_ihd_goods_relate_invoice.Add(CloneObject._copyPropertiesTo(_obj, new mysql_t_ihd_goods_relate_invoice()));
                    _result = _context_mysql.SaveChanges() >= 0;
                    break;
                case "SqlServer":
                    mssql_ihoadonEntities _context_mssql = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                    _context_mssql.mssql_t_ihd_goods_relate_invoice.Add(CloneObject._copyPropertiesTo(_obj, new mssql_t_ihd_goods_relate_invoice()));
                    _result = _context_mssql.SaveChanges() >= 0;
                    break;
            }
            return _result;
        }

        /// <summary>
        /// Each row is copied into a fresh GoodsRelateInvoiceModel. The two overloads differ only
        /// in the entity type they take.
        /// </summary>
        public static List<GoodsRelateInvoiceModel> ConvertIEnumerate(List<mysql_t_ihd_goods_relate_invoice> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new GoodsRelateInvoiceModel())).ToList();
        }

        public static List<GoodsRelateInvoiceModel> ConvertIEnumerate(List<mssql_t_ihd_goods_relate_invoice> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new GoodsRelateInvoiceModel())).ToList();
        }
    }
}
