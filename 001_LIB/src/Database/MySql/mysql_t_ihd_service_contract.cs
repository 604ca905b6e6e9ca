/*
 * Service contract row: string keys and customer details, a nullable creation date, and nullable
 * money, VAT and totals, so an absent value reads as null rather than zero.
 */
using System;
using System.Data.SqlClient;
using LIB.Database;
using LIB.Database.MySql;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_service_contract
    {        
        public string PK_SERVICE_CONTRACT { get; set; }
        public string C_NO_CONTRACT { get; set; }
        public string C_NAME { get; set; }
        public string FK_GROUP_SERVICE_CONTRACT { get; set; }
        public string FK_CUSTOMER { get; set; }
        public string FK_BRANCH { get; set; }
        public string FK_USER { get; set; }
        public DateTime? C_CREATE_CONTRACT { get; set; }
        public string C_TAX_CODE { get; set; }
        public string C_CUSTOMER_CODE { get; set; }
        public string C_CUSTOMER_NAME { get; set; }
        public string C_CONTACT_ADRESS { get; set; }
        /// <summary>
        /// C_MONEY, C_TOTAL_VAT and C_TOTAL_PAYMENT are decimal? while C_VAT is int?, so VAT can
        /// hold whole numbers only.
        /// </summary>
        public decimal? C_MONEY { get; set; }
        public int? C_VAT { get; set; }
        public decimal? C_TOTAL_VAT { get; set; }
        public decimal? C_TOTAL_PAYMENT { get; set; }
        public string C_NOTE { get; set; }
    }
}
