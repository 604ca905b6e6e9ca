/*
 * Row shape of t_ihd_permission: a string key and FK_USER.
 */
using System;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_permission
    {
        public string PK_PERMISSION { get; set; }
        public string FK_USER { get; set; }
    }
}
