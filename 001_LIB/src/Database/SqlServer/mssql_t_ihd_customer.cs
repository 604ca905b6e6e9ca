/*
 * Entity for one customer row owned by an account through FK_ACCOUNT, holding identity, contact,
 * bank and grouping text, an order number, an optional date of birth and status strings.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_customer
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
        /// C_ORDER is a non-nullable int, unlike the nullable order columns elsewhere: a new object
        /// saves 0 unless set, and a NULL in the column makes EF fail when materializing the row.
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
