/*
 * Plain row holder whose five properties are all strings, the date columns included, so callers
 * parse dates themselves.
 */
namespace LIB.Database.MySql
{
    public class mysql_t_ihd_active
    {
        public string PK_ACTIVE { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string C_TRANSACTION_CODE { get; set; }
        public string C_ACTIVE_DATE { get; set; }
        public string C_TO_DATE { get; set; }
    }
}
