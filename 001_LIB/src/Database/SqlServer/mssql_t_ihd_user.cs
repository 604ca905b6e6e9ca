/*
 * Plain row holder for a user with login, contact and role strings, plus a collection of related
 * mssql_t_ihd_permission objects that starts empty.
 */
using System.Collections.Generic;

namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_user
    {
        /// <summary>
        /// Starts the permissions as an empty HashSet so callers can add to them at once without a
        /// null check; adding the same object twice keeps only one copy.
        /// </summary>
        public mssql_t_ihd_user()
        {
            this.mssql_t_ihd_permission = new HashSet<mssql_t_ihd_permission>();
        }

        public string PK_USER { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string C_USER_NAME { get; set; }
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
        
        /// <summary>
        /// Being virtual, it can be overridden by a subclass, and its setter can replace the
        /// HashSet from the constructor, so the collection may be of any ICollection type.
        /// </summary>
        public virtual ICollection<mssql_t_ihd_permission> mssql_t_ihd_permission { get; set; }
    }
}
