/*
 * Row shape of t_ihd_gridview: a string key and a status column.
 */
using System;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_gridview
    {
        public string PK_GRIDVIEW { get; set; }
        public string C_STATUS { get; set; }
    }
}
