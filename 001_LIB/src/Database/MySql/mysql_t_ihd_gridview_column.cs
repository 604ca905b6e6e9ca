/*
 * Row shape of t_ihd_gridview_column, linked to its grid through FK_GRIDVIEW and matching
 * mssql_t_ihd_gridview_column.
 */
using System;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_gridview_column
    {
        public string PK_GRIDVIEW_COLUMN { get; set; }
        public string FK_GRIDVIEW { get; set; }
        public string C_CODE { get; set; }
        public string C_NAME { get; set; }
        /// <summary>
        /// Non-nullable, so an unset order is 0.
        /// </summary>
        public int C_ORDER { get; set; }
        public string C_STATUS { get; set; }
        public string C_PROPERTIES { get; set; }
    }
}
