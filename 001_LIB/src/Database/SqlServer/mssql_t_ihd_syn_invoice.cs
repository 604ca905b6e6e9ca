/*
 * Plain row holder for one invoice sync entry: the invoice content as one string, status and
 * message text, a nullable last date, and a nullable int C_TIME_SYNCHRONOUS.
 */
using System;

namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_syn_invoice
    {
        public string PK_SYNCHRONOUS { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_INVOICE { get; set; }
        public string C_CONTENT_INVOICE { get; set; }
        public string C_USER_NAME { get; set; }
        public string C_STATUS { get; set; }
        public string C_MESSAGE { get; set; }
        public Nullable<System.DateTime> C_DATE_LAST { get; set; }
        public Nullable<int> C_TIME_SYNCHRONOUS { get; set; }
        public string C_PROCESS_INVOICE_STATUS { get; set; }
        public Nullable<System.DateTime> C_CREATE_DATE { get; set; }
    }
}
