/*
 * Log row keyed to an account and a synchronisation record. C_CREATE_DATE is a plain DateTime and
 * reads DateTime.MinValue until set, while C_TIME_SYNCHRONOUS and C_NUMBER are nullable ints.
 */
using System;
using System.Data.SqlClient;
using LIB.Database;
using LIB.Database.MySql;
using LIB;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_synchronous_invoice_logs
    {        
        public string PK_SYNCHRONOUS_LOGS { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_SYNCHRONOUS_INVOICE { get; set; }
        public DateTime C_CREATE_DATE { get; set; }
        public int? C_TIME_SYNCHRONOUS { get; set; }
        public string C_CONTENT { get; set; }
        public string C_STATUS { get; set; }
        public int? C_NUMBER { get; set; }
        public string C_MESSAGE { get; set; }
        public string C_USER_NAME { get; set; }
    }
}
