/*
 * Plain row holder for a customer record; apart from C_ORDER and the nullable C_DOB, every
 * property is a string, including count-like values such as C_PEOPLE_NUM and C_POINT_NUM, which
 * callers must parse.
 */
using System;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_customer
    {
        public string PK_CUSTOMER { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string C_CODE { get; set; }
        public string C_TAX_CODE { get; set; }
        public string C_NAME { get; set; }
        public string C_ADRESS { get; set; }
        public string C_TRANSITION_ADRESS { get; set; }
        public string C_GROUP_CODE { get; set; }
        public string C_REPLICENTATIVE { get; set; }
        public string C_POSITION { get; set; }
        public string C_ACCOUNT_BANK { get; set; }
        public string C_BANK_NAME { get; set; }
        public string C_CONTACT_NAME { get; set; }
        public string C_MOBILE { get; set; }
        public string C_EMAIL { get; set; }
        public string C_FREE_REDUCED { get; set; }
        /// <summary>
        /// Unlike C_ORDER in mysql_t_ihd_attach_file, this is a plain int, so a new instance holds
        /// 0 and a database null cannot be loaded into it.
        /// </summary>
        public int C_ORDER { get; set; }
        public string C_NOTE { get; set; }
        public string C_STATUS { get; set; }
        public string C_CUSTOMER_OBJECT { get; set; }
        public string C_CLOCK_CODE { get; set; }
        public string C_PEOPLE_NUM { get; set; }
        public string C_POINT_NUM { get; set; }
        public Nullable<System.DateTime> C_DOB { get; set; }
        public string C_SWITCH_STATUS { get; set; }
    }
}
