/*
 * Row shape of t_ihd_invoice_file: file content as a string, linked through FK_INVOICE.
 */
using System;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_invoice_file
    {
        public string PK_INVOICE_FILE { get; set; }
        public string FK_INVOICE { get; set; }
        public string C_FILE_CONTENT { get; set; }
    }
}
