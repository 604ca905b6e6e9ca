/*
 * Plain row holder with code, name and status strings; C_ORDER is nullable, so a row can have no
 * order value at all.
 */
using System;

namespace LIB.Database.MySql
{
    public class mysql_t_telterex_listtype
    {
        public string PK_LISTTYPE { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string C_CODE { get; set; }
        public string C_NAME { get; set; }
        public Nullable<int> C_ORDER { get; set; }
        public string C_STATUS { get; set; }
        public string C_SWITCH_STATUS { get; set; }
    }
}
