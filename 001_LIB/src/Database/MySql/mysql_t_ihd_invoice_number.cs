/*
 * Row shape of t_ihd_invoice_number, holding only its string key.
 */
using System;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_invoice_number
    {
        public string PK_INVOICE_NUMBER { get; set; }
    }
}
