/*
 * Entity for one list entry row whose own key property is named PK_LISTTYPE; FK_LISTTYPE is a
 * plain string with no navigation property, so any link is by matching values.
 */
namespace LIB.Database.SqlServer
{
    public class mssql_t_telterex_list
    {
        public string PK_LISTTYPE { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_LISTTYPE { get; set; }
        public string C_CODE { get; set; }
        public string C_NAME { get; set; }
        public string C_MANAGING_CODE { get; set; }
        public int? C_ORDER { get; set; }
        public string C_NOTE { get; set; }
        public string C_STATUS { get; set; }
        public string C_SWITCH_STATUS { get; set; }
    }
}
