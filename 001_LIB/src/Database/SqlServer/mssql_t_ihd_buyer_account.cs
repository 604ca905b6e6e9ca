/*
 * Entity for one buyer account row linking an account and a user by string keys, with login,
 * contact and status text plus an optional order and create/update timestamps.
 */
using System;
namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_buyer_account
    {
        public string PK_BUYER { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_USER { get; set; }
        public string C_USERNAME { get; set; }
        /// <summary>
        /// C_DEFAULT_PASSWORD and C_PASSWORD are two independent string columns; nothing in this
        /// class keeps them in step.
        /// </summary>
        public string C_DEFAULT_PASSWORD { get; set; }
        public string C_PASSWORD { get; set; }
        public string C_CODE { get; set; }
        public string C_TAX_CODE { get; set; }
        public string C_NAME { get; set; }
        public string C_ADRESS { get; set; }
        public string C_MOBILE { get; set; }
        public string C_EMAIL { get; set; }
        public Nullable<int> C_ORDER { get; set; }
        public string C_NOTE { get; set; }
        public string C_STATUS { get; set; }
        public string C_CUSTOMER_OBJECT { get; set; }
        public Nullable<System.DateTime> C_CREATE_DATE { get; set; }
        public Nullable<System.DateTime> C_UPDATE_DATE { get; set; }
    }
}
