/*
 * Holds a unit name, user credentials, a user agent and a status as plain settable strings.
 */
using System;

namespace solritra.lib.common.library
{
    public class SslUnit
    {
        public String unit_name { get; set; }
        public String user_name { get; set; }
        public String pass_word { get; set; }
        public String user_agent { get; set; }
        public String status { get; set; }
    }
}
