/*
 * Entity for one attached-file row tied by string keys to an account and an invoice, holding a
 * path, content text, an optional order and a switch status.
 */
using System;
namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_attach_file
    {
        public string PK_ATTACH_FILE { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_INVOICE { get; set; }
        public string C_PATH { get; set; }
        public string C_FILE_CONTENT { get; set; }
        public Nullable<int> C_ORDER { get; set; }
        public string C_VALUE { get; set; }
        public string C_SWITCH_STATUS { get; set; }

    }
}
