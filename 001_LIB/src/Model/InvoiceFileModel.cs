/*
 * Reads the files kept with one invoice from whichever store the settings name. It matches
 * FK_INVOICE to the invoice's PK_INVOICE and copies each row into an InvoiceFileModel.
 */
using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// A file (content as text) kept with an invoice.
    /// </summary>
    public class InvoiceFileModel : mysql_t_ihd_invoice_file
    {
        public static IEnumerable<InvoiceFileModel> _loadData(objSettings _objSettings, InvoiceModel _invoice)
        {
            // Only the invoice key is used. An invoice with no files, or an unknown connection
            // type, gives an empty sequence rather than null.
            string _id = _invoice.PK_INVOICE;
            List<InvoiceFileModel> _result = new List<InvoiceFileModel>();
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    // No OrderBy is applied, so files come back in the database's order.
                    _result = ConvertIEnumerate(new mysql_ihoadonEntities(_objSettings._oConnectionType).mysql_t_ihd_invoice_file.Where(p => p.FK_INVOICE == _id).ToList());
                    break;
                case "SqlServer":
                    _result = ConvertIEnumerate(new mssql_ihoadonEntities(_objSettings._oConnectionType).mssql_t_ihd_invoice_file.Where(p => p.FK_INVOICE == _id).ToList());
                    break;
            }
            return _result;
        }

        /// <summary>
        /// Each row is paired with a fresh InvoiceFileModel. The overloads differ only in the
        /// entity type.
        /// </summary>
        public static List<InvoiceFileModel> ConvertIEnumerate(List<mysql_t_ihd_invoice_file> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new InvoiceFileModel())).ToList();
        }

        public static List<InvoiceFileModel> ConvertIEnumerate(List<mssql_t_ihd_invoice_file> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new InvoiceFileModel())).ToList();
        }
    }
}
