/*
 * Row shape of t_ihd_goods with four string columns, matching mssql_t_ihd_goods.
 */
using System;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_goods
    {
        public string PK_GOODS { get; set; }
        public string C_GOODS_CODE { get; set; }
        public string C_STORE_CODE { get; set; }
        public string C_GROUP_GOODS { get; set; }
    }
}
