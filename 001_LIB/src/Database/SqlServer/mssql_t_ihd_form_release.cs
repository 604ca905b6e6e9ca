/*
 * Entity for one form release row tied to an account and a form type. It holds a number range with
 * a usage count, several optional dates, managing unit and tax authority text, suppression
 * details, confirmation text, contract data and an optional ERP flag.
 */
using System;
namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_form_release
    {
        public string PK_FORM_RELEASE { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_FORM_TYPE { get; set; }
        /// <summary>
        /// C_RELEASE_NUMBER and C_FROM_NUMBER are required ints, while C_TO_NUMBER and
        /// C_NUMBER_INVOICE_USED are nullable, so a row can hold a start without an end or usage
        /// count and readers must handle null.
        /// </summary>
        public int C_RELEASE_NUMBER { get; set; }
        public Nullable<int> C_NUMBER_INVOICE_USED { get; set; }
        public int C_FROM_NUMBER { get; set; }
        public Nullable<int> C_TO_NUMBER { get; set; }
        public Nullable<System.DateTime> C_RELEASE_DATE { get; set; }
        public Nullable<System.DateTime> C_CREATE_DATE { get; set; }
        public Nullable<System.DateTime> C_SIGN_DATE { get; set; }
        public Nullable<System.DateTime> C_START_DATE { get; set; }
        public string C_MANAGING_UNIT_NAME { get; set; }
        public string C_MANAGING_UNIT_TAX { get; set; }
        public string C_MANAGING_UNIT_REPLICENTATIVE { get; set; }
        public string C_PROVINCE_CODE { get; set; }
        public string C_TAX_AUTHORITIES_CODE { get; set; }
        public string C_TAX_AUTHORITIES { get; set; }
        public string C_NOTES { get; set; }
        public string C_TAX_AUTHORITIES_STATUS { get; set; }
        public int C_ORDER { get; set; }
        public string C_STATUS { get; set; }
        /// <summary>
        /// The suppress fields are all nullable, so a row with no suppression simply leaves them
        /// null.
        /// </summary>
        public Nullable<int> C_SUPPRESS_NUMBER { get; set; }
        public Nullable<int> C_SUPPRESS_FROM_NUMBER { get; set; }
        public Nullable<int> C_SUPPRESS_TO_NUMBER { get; set; }
        public Nullable<System.DateTime> C_SUPPRESS_DATE { get; set; }
        public string C_SUPPRESS_METHOD { get; set; }
        public string C_SUPPRESS_REASON { get; set; }
        public string C_IS_SYNCHRONOUS { get; set; }
        public string C_STATUS_RECORDS_CONFIRM { get; set; }
        public string C_CONTENT_RECORDS_CONFIRM { get; set; }
        public string C_CONTRACT_NUMBER { get; set; }
        public Nullable<System.DateTime> C_CONTRACT_DATE { get; set; }
        public string C_SWITCH_STATUS { get; set; }
        public Nullable<bool> C_IS_ERP { get; set; }
        public string C_BRANCH { get; set; }
    }
}
