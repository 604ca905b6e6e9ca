/*
 * Plain row holder for a tax authority entry with province code, code, name and managing code as
 * strings and a nullable C_ORDER.
 */
using System;

namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_tax_authorities
    {
        public string PK_TAX_AUTHORITIES { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string C_PROVINCE_CODE { get; set; }
        public string C_CODE { get; set; }
        public string C_NAME { get; set; }
        public string C_MANAGING_CODE { get; set; }
        public Nullable<int> C_ORDER { get; set; }
        public string C_NOTE { get; set; }
        public string C_STATUS { get; set; }
    }
}
