/*
 * Row shape of t_ihd_invoice_number, holding only its string key.
 */
using System;

namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_invoice_number
    {
        public string PK_INVOICE_NUMBER { get; set; }
    }
}
