/*
 * Plain row holder for a service contract with customer, branch and user references, and amounts
 * kept as nullable numbers.
 */
using System;

namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_service_contract
    {
        public string PK_SERVICE_CONTRACT { get; set; }
        public string C_NO_CONTRACT { get; set; }
        public string C_NAME { get; set; }
        public string FK_GROUP_SERVICE_CONTRACT { get; set; }
        public string FK_CUSTOMER { get; set; }
        public string FK_BRANCH { get; set; }
        public string FK_USER { get; set; }
        public Nullable<System.DateTime> C_CREATE_CONTRACT { get; set; }
        public string C_TAX_CODE { get; set; }
        public string C_CUSTOMER_CODE { get; set; }
        public string C_CUSTOMER_NAME { get; set; }
        public string C_CONTACT_ADRESS { get; set; }
        /// <summary>
        /// This class computes neither total from C_MONEY and C_VAT: setting C_MONEY to 1000 and
        /// C_VAT to 10 leaves C_TOTAL_VAT and C_TOTAL_PAYMENT null until the caller sets them too.
        /// </summary>
        public Nullable<decimal> C_MONEY { get; set; }
        public Nullable<int> C_VAT { get; set; }
        public Nullable<decimal> C_TOTAL_VAT { get; set; }
        public Nullable<decimal> C_TOTAL_PAYMENT { get; set; }
        public string C_NOTE { get; set; }
    }
}
