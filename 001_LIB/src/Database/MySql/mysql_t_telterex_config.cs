/*
 * Plain row holder of six strings that pairs C_NAME with C_VALUE and C_DEFAULT; no fallback from
 * value to default happens here.
 */
namespace LIB.Database.MySql
{
    public class mysql_t_telterex_config
    {
        public string PK_CONFIG { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string C_NAME { get; set; }
        public string C_VALUE { get; set; }
        public string C_DEFAULT { get; set; }
        public string C_EXPAND { get; set; }
    }
}
