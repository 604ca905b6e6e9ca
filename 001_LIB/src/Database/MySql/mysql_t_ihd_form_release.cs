/*
 * Plain row holder for a form release record: a release count, a numbering range and a used count,
 * a second range with date, method and reason under the C_SUPPRESS_ prefix, and tax-authority,
 * contract and status fields, mostly as text.
 */
using System;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_form_release
    {
        public string PK_FORM_RELEASE { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_FORM_TYPE { get; set; }
        /// <summary>
        /// C_RELEASE_NUMBER and C_FROM_NUMBER are plain ints that start at 0, while C_TO_NUMBER is
        /// nullable; this class does not tie the three together, so for example C_FROM_NUMBER 1,
        /// C_TO_NUMBER 50 and C_RELEASE_NUMBER 40 are accepted as they are.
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
        /// All three C_SUPPRESS_ numbers are nullable and default to null, unlike C_FROM_NUMBER
        /// above.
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
        /// <summary>
        /// A nullable bool, so readers must treat null apart from false, while C_IS_SYNCHRONOUS
        /// above is text.
        /// </summary>
        public Nullable<bool> C_IS_ERP { get; set; }
        public string C_BRANCH { get; set; }
    }
}
