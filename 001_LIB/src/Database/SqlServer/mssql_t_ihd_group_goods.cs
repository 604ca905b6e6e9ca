/*
 * Row shape of t_ihd_group_goods: key, code and name, all strings.
 */
using System;

namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_group_goods
    {
        public string PK_GROUP_GOODS { get; set; }
        public string C_CODE { get; set; }
        public string C_NAME { get; set; }
    }
}
