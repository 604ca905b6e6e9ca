/*
 * Entity with the same columns as mssql_t_ihd_attach_file except C_SWITCH_STATUS, kept in its own
 * table and DbSet.
 */
using System;
namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_attach_file_buy
    {
        public string PK_ATTACH_FILE { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_INVOICE { get; set; }
        public string C_PATH { get; set; }
        public string C_FILE_CONTENT { get; set; }
        public Nullable<int> C_ORDER { get; set; }
        public string C_VALUE { get; set; }
    }
}
