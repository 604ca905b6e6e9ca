/*
 * Suppress-process row linking an account, a form release and a user with type, strip number and
 * suppress number strings; C_CREATE_DATE is non-nullable and reads DateTime.MinValue until set.
 */
using System;
using System.Data.SqlClient;
using LIB.Database;
using LIB.Database.MySql;
using LIB;

namespace LIB.Database.MySql
{
    public class mysql_t_process_suppress
    {
        public string PK_SUPPRESS { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_FORM_RELEASE { get; set; }
        public string FK_USER { get; set; }
        public DateTime C_CREATE_DATE { get; set; }
        public string C_DESCRIPTION { get; set; }
        public string C_TYPE { get; set; }
        public string C_STRIP_NUMBER { get; set; }
        public string C_SUPPRESS_NUMBER { get; set; }
        public string C_SWITCH_STATUS { get; set; }
    }
}
