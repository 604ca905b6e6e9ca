/*
 * Row shape of t_ihd_goods_relate_invoice_buy, matching its mysql_ counterpart; quantity and price
 * are nullable decimals, while money format and type stay text.
 */
using System;

namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_goods_relate_invoice_buy
    {
        public string PK_GOODS_RELATE_INVOICE_BUY { get; set; }
        public string C_GOODS_CODE { get; set; }
        public string C_GOODS_NAME { get; set; }
        public decimal? C_NUMBER { get; set; }
        public decimal? C_PRICE { get; set; }
        public string C_MONEY_FORMAT { get; set; }
        public string C_MONEY_TYPE { get; set; }
    }
}
