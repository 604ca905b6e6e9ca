/*
 * Entity for one notification row with title, content, an optional date, and C_USER_LIST_READ as a
 * single string column rather than a related table.
 */
using System;
namespace LIB.Database.SqlServer
{
    public class mssql_t_telterex_notify
    {
        public string PK_NOTIFY { get; set; }
        public string C_TITLE { get; set; }
        public string C_CONTENT { get; set; }
        public Nullable<System.DateTime> C_NOTIFY_DATE { get; set; }
        public string C_USER_LIST_READ { get; set; }
    }
}
