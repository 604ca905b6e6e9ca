/*
 * Row shape of t_ihd_invoice_buy, matching mysql_t_ihd_invoice_buy property for property.
 */
using System;

namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_invoice_buy
    {
        public string PK_INVOICE_BUY { get; set; }
        /// <summary>
        /// The text that Publib._formatTypeMoney parses as JSON for the decimal places of each
        /// amount kind.
        /// </summary>
        public string C_STRUCTURE_DECIMAL { get; set; }
        public string C_CURRENCY_CODE { get; set; }
        public string C_MONEY_TYPE { get; set; }
        public string C_STATUS { get; set; }
        public string C_STATUS_SYNCHRONOUS { get; set; }
        public string C_PROCESS_INVOICE_STATUS { get; set; }
        /// <summary>
        /// Totals are nullable decimals; an unset total stays null, not 0.
        /// </summary>
        public decimal? C_TOTAL { get; set; }
        public decimal? C_TOTAL_VAT5 { get; set; }
        public decimal? C_TOTAL_VAT10 { get; set; }
        public decimal? C_TOTAL_VAT_OTHER { get; set; }
        public decimal? C_TOTAL_DISCOUNT { get; set; }
        public decimal? C_TOTAL_PAYMENT { get; set; }
    }
}
