/*
 * Plain row holder for one computer record; C_IS_SERVER, C_IS_UPDATE_FROM_SERVER_LOCAL and
 * C_IS_SYNCHRONOUS are strings rather than bools, so callers compare them as text, and both dates
 * are nullable.
 */
using System;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_computer
    {
        public string PK_ID { get; set; }
        public string C_COMPUTER_NAME { get; set; }
        public string C_IS_SERVER { get; set; }
        public string C_VERSION { get; set; }
        public string C_COMPUTER_IP { get; set; }
        public Nullable<System.DateTime> C_CREATE_DATE { get; set; }
        public Nullable<System.DateTime> C_UPDATE_DATE { get; set; }
        public string C_VERSION_WINDOW { get; set; }
        public string C_VERSION_DOTNET { get; set; }
        public string C_STATUS { get; set; }
        public string C_PATH_FILE_UPDATE { get; set; }
        public string C_IS_UPDATE_FROM_SERVER_LOCAL { get; set; }
        public string C_IS_SYNCHRONOUS { get; set; }
    }
}
