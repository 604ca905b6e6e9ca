/*
 * Entity for one table row whose key, account reference and both dates are all held as strings.
 */
namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_active
    {
        public string PK_ACTIVE { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string C_TRANSACTION_CODE { get; set; }
        public string C_ACTIVE_DATE { get; set; }
        public string C_TO_DATE { get; set; }
    }
}
