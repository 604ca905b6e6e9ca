/*
 * Plain row holder for a log line that names its sync entry in FK_SYNCHRONOUS_INVOICE;
 * C_CREATE_DATE is a non-nullable DateTime, so a new instance holds DateTime.MinValue until set.
 */
using System;

namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_synchronous_invoice_logs
    {
        public string PK_SYNCHRONOUS_LOGS { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_SYNCHRONOUS_INVOICE { get; set; }
        public System.DateTime C_CREATE_DATE { get; set; }
        public Nullable<int> C_TIME_SYNCHRONOUS { get; set; }
        public string C_CONTENT { get; set; }
        public string C_STATUS { get; set; }
        public Nullable<int> C_NUMBER { get; set; }
        public string C_MESSAGE { get; set; }
        public string C_USER_NAME { get; set; }
    }
}
