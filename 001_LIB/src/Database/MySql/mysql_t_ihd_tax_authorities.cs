/*
 * Tax authority row: account key, province, code, name and managing code strings, a nullable int
 * C_ORDER, a note and a status.
 */
using System.Data.SqlClient;
using LIB.Database;
using LIB.Database.MySql;
using LIB;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_tax_authorities
    {        
        public string PK_TAX_AUTHORITIES { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string C_PROVINCE_CODE { get; set; }
        public string C_CODE { get; set; }
        public string C_NAME { get; set; }
        public string C_MANAGING_CODE { get; set; }
        public int? C_ORDER { get; set; }
        public string C_NOTE { get; set; }
        public string C_STATUS { get; set; }
    }
}
