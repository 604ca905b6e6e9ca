/*
 * Plain row holder carrying FK_INVOICE and FK_USER strings; C_DATE is a non-nullable DateTime, so
 * it reads DateTime.MinValue until set.
 */
using System;

namespace LIB.Database.SqlServer
{
    public class mssql_t_process
    {
        public string PK_PROCESS { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_INVOICE { get; set; }
        public string FK_USER { get; set; }
        public System.DateTime C_DATE { get; set; }
        public string C_DESCRIPTION { get; set; }
        public string C_USER_NAME { get; set; }
        public string C_SWITCH_STATUS { get; set; }
    }
}
