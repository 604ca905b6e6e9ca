/*
 * Plain row holder that names its form release in FK_FORM_RELEASE; the strip and suppress numbers
 * are strings, so they must be parsed before any numeric comparison.
 */
using System;

namespace LIB.Database.SqlServer
{
    public class mssql_t_process_suppress
    {
        public string PK_SUPPRESS { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_FORM_RELEASE { get; set; }
        public string FK_USER { get; set; }
        public System.DateTime C_CREATE_DATE { get; set; }
        public string C_DESCRIPTION { get; set; }
        public string C_TYPE { get; set; }
        public string C_STRIP_NUMBER { get; set; }
        public string C_SUPPRESS_NUMBER { get; set; }
        public string C_SWITCH_STATUS { get; set; }
    }
}
