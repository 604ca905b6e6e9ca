/*
 * Row shape of t_ihd_goods_relate_invoice, tied to an invoice through FK_INVOICE and matching
 * mysql_t_ihd_goods_relate_invoice property for property.
 */
using System;

namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_goods_relate_invoice
    {
        public string PK_GOODS_RELATE_INVOICE { get; set; }
        public string FK_INVOICE { get; set; }
        public string C_GOODS_CODE { get; set; }
        public string C_GOODS_NAME { get; set; }
        public string C_GROUP_GOODS { get; set; }
        public string C_CAL_UNIT_CODE { get; set; }
        public string C_CAL_UNIT { get; set; }
        public string C_PO_NO { get; set; }
        public string C_ITEMS_NUMBER { get; set; }
        public int? C_ORDER { get; set; }
        public int? C_STT { get; set; }
        /// <summary>
        /// All amounts are nullable decimals, so arithmetic on an unset column yields null rather
        /// than 0; callers that convert to a plain decimal must pick a default.
        /// </summary>
        public decimal? C_NUMBER { get; set; }
        public decimal? C_PRICE { get; set; }
        public decimal? C_PRICE_NTE { get; set; }
        public decimal? C_MONEY { get; set; }
        public decimal? C_DISCOUNT { get; set; }
        public decimal? C_TOTAL_DISCOUNT { get; set; }
        public decimal? C_VAT { get; set; }
        public decimal? C_TOTAL_VAT { get; set; }
        public decimal? C_TOTAL_PAYMENT { get; set; }
        /// <summary>
        /// C_IS_DISCOUNT is text, not bool, so it is compared as a string.
        /// </summary>
        public string C_IS_DISCOUNT { get; set; }
        public string C_STATUS { get; set; }
        public string C_PROVISIONS_ON_ACCOUNTS { get; set; }
    }
}
