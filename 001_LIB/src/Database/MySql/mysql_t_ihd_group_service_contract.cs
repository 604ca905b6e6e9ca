/*
 * Row shape of t_ihd_group_service_contract, holding only its string key.
 */
using System;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_group_service_contract
    {
        public string PK_GROUP_SERVICE_CONTRACT { get; set; }
    }
}
