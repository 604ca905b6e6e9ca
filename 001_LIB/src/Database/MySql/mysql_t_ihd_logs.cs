/*
 * Row shape of t_ihd_logs, matching mssql_t_ihd_logs property for property; every column except
 * C_DATE is a string.
 */
using System;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_logs
    {
        public string PK_LOG { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_USER { get; set; }
        public string C_SESSION_LOGIN { get; set; }
        /// <summary>
        /// Non-nullable, so an unset date is DateTime.MinValue, not null.
        /// </summary>
        public DateTime C_DATE { get; set; }
        public string C_MENU_CODE { get; set; }
        public string C_MENU_NAME { get; set; }
        public string C_ACTION { get; set; }
        public string C_COMPUTER_NAME { get; set; }
        public string C_IP { get; set; }
        public string C_DESCRIPTION { get; set; }
        public string C_SWITCH_STATUS { get; set; }
    }
}
