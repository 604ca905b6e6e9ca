/*
 * Warehouse row for an account: code, name, place, note, status and switch status strings, with
 * C_ORDER as a non-nullable int defaulting to 0.
 */
using System.Data.SqlClient;
using LIB.Database;
using LIB.Database.MySql;
using LIB;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_warehouse
    {        
        public string PK_WAREHOUSE { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string C_WAREHOUSE_CODE { get; set; }
        public string C_WAREHOUSE_NAME { get; set; }
        public string C_PLACE { get; set; }
        public string C_NOTE { get; set; }
        public int C_ORDER { get; set; }
        public string C_STATUS { get; set; }
        public string C_SWITCH_STATUS { get; set; }
    }
}
