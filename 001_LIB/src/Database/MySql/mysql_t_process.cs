/*
 * Process row tying an account, an invoice and a user to a description; C_DATE is a non-nullable
 * DateTime, so it reads DateTime.MinValue until assigned.
 */
using System;
using System.Data.SqlClient;
using LIB.Database;
using LIB.Database.MySql;
using LIB;

namespace LIB.Database.MySql
{
    public class mysql_t_process
    {        
        public string PK_PROCESS { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_INVOICE { get; set; }
        public string FK_USER { get; set; }
        public DateTime C_DATE { get; set; }
        public string C_DESCRIPTION { get; set; }
        public string C_USER_NAME { get; set; }
        public string C_SWITCH_STATUS { get; set; }
    }
}
