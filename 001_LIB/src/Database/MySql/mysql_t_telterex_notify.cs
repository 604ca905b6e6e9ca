/*
 * Plain row holder for a notification with a nullable date; C_USER_LIST_READ keeps its users as
 * one string, not a collection.
 */
using System;

namespace LIB.Database.MySql
{
    public class mysql_t_telterex_notify
    {
        public string PK_NOTIFY { get; set; }
        public string C_TITLE { get; set; }
        public string C_CONTENT { get; set; }
        public Nullable<System.DateTime> C_NOTIFY_DATE { get; set; }
        public string C_USER_LIST_READ { get; set; }
    }
}
