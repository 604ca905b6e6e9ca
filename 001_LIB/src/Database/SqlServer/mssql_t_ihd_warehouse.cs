/*
 * Plain row holder for a warehouse with code, name, place and note strings; C_ORDER is a
 * non-nullable int, so a new instance holds 0.
 */
namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_warehouse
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
