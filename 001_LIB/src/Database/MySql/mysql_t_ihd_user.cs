/*
 * User row for an account: login name, password, profile, department, contact, group permission,
 * roles, status and switch status as strings, with C_ORDER as a plain int that reads 0 when not
 * set.
 */
using System.Data.SqlClient;
using LIB.Database;
using LIB.Database.MySql;
using LIB;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_user
    {        
        public string PK_USER { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string C_USER_NAME { get; set; }
        /// <summary>
        /// C_PASSWORD is a plain string; this class applies no transformation to it.
        /// </summary>
        public string C_PASSWORD { get; set; }
        public string C_NAME { get; set; }
        public string C_POSITION { get; set; }
        public string C_DEPARMENT_CODE { get; set; }
        public string C_DEPARMENT_NAME { get; set; }
        public string C_MOBILE { get; set; }
        public string C_EMAIL { get; set; }
        public int C_ORDER { get; set; }
        public string C_GROUP_PERMISSION { get; set; }
        public string C_ROLES { get; set; }
        public string C_STATUS { get; set; }
        public string C_NOTE { get; set; }
        public string C_SWITCH_STATUS { get; set; }
    }
}
