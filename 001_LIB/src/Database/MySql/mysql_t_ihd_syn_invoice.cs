/*
 * Invoice synchronisation row: account and invoice keys, the invoice content as text, user, status
 * and message strings, with nullable C_DATE_LAST, C_TIME_SYNCHRONOUS and C_CREATE_DATE that stay
 * null until set.
 */
using System;
using System.Data.SqlClient;
using LIB.Database;
using LIB.Database.MySql;
using LIB;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_syn_invoice
    {        
        public string PK_SYNCHRONOUS { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_INVOICE { get; set; }
        public string C_CONTENT_INVOICE { get; set; }
        public string C_USER_NAME { get; set; }
        public string C_STATUS { get; set; }
        public string C_MESSAGE { get; set; }
        public DateTime? C_DATE_LAST { get; set; }
        public int? C_TIME_SYNCHRONOUS { get; set; }
        public string C_PROCESS_INVOICE_STATUS { get; set; }
        public DateTime? C_CREATE_DATE { get; set; }
    }
}
