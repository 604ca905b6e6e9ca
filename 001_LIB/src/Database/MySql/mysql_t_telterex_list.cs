/*
 * Plain row holder whose first property is named PK_LISTTYPE, the same name
 * mysql_t_telterex_listtype uses, and which also has FK_LISTTYPE, so the two names must not be
 * mixed up when matching rows.
 */
using System;

namespace LIB.Database.MySql
{
    public class mysql_t_telterex_list
    {
        public string PK_LISTTYPE { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_LISTTYPE { get; set; }
        public string C_CODE { get; set; }
        public string C_NAME { get; set; }
        public string C_MANAGING_CODE { get; set; }
        public Nullable<int> C_ORDER { get; set; }
        public string C_NOTE { get; set; }
        public string C_STATUS { get; set; }
        public string C_SWITCH_STATUS { get; set; }
    }
}
