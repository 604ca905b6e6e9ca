/*
 * Entity for one list type row per account, with code, name, optional order and status strings.
 */
namespace LIB.Database.SqlServer
{
    public class mssql_t_telterex_listtype
    {
        public string PK_LISTTYPE { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string C_CODE { get; set; }
        public string C_NAME { get; set; }
        public int? C_ORDER { get; set; }
        public string C_STATUS { get; set; }
        public string C_SWITCH_STATUS { get; set; }
    }
}
