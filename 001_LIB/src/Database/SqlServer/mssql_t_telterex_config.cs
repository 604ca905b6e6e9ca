/*
 * Entity for one name/value setting row per account, with a C_DEFAULT value and an extra C_EXPAND
 * text column.
 */
namespace LIB.Database.SqlServer
{
    public class mssql_t_telterex_config
    {
        public string PK_CONFIG { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string C_NAME { get; set; }
        public string C_VALUE { get; set; }
        public string C_DEFAULT { get; set; }
        public string C_EXPAND { get; set; }
    }
}
