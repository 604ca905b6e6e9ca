/*
 * Plain row holder for a large record with no logic: address parts, contacts, tax authority,
 * service package and payment data, bank data, certificate details and report settings. Most
 * values are strings, and the dates and counts are nullable, so unset values read as null.
 */
using System;

namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_unit
    {
        public string PK_UNIT { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string C_USER_NAME { get; set; }
        public string C_TAX_CODE { get; set; }
        public string C_NAME { get; set; }
        public string C_GROUP_UNIT_CODE { get; set; }
        public string C_METHOD_CODE { get; set; }
        public string C_PROVINCE_CODE { get; set; }
        public string C_PROVINCE_CQHC_CODE { get; set; }
        public string C_DISTRICTS_CODE { get; set; }
        public string C_WARDS_CODE { get; set; }
        public string C_ADRESS_CQHC { get; set; }
        public string C_ADRESS { get; set; }
        public string C_TRANSITION_ADRESS { get; set; }
        public string C_PHONE { get; set; }
        public string C_EMAIL { get; set; }
        public string C_FAX { get; set; }
        public string C_WEBSITE { get; set; }
        public string C_REPLICENTATIVE { get; set; }
        public string C_POSITION { get; set; }
        public string C_SUBMITTED_PERSON_NAME { get; set; }
        public string C_CONTACT_NAME { get; set; }
        public string C_MOBILE { get; set; }
        public string C_TAX_AUTHORITIES_CODE { get; set; }
        public string C_COMPANY_TYPE { get; set; }
        public Nullable<System.DateTime> C_REGISTER_SERVICE_DATE { get; set; }
        public string C_YEAR_PACKAGE_CODE { get; set; }
        public string C_SERVICE_PACKAGE_CODE { get; set; }
        public string C_TYPE_PAY { get; set; }
        /// <summary>
        /// A nullable int, whereas C_MONEY in mssql_t_ihd_service_contract is a decimal, so amounts
        /// with fractions cannot be held here.
        /// </summary>
        public Nullable<int> C_MONEY { get; set; }
        public Nullable<int> C_NUMBER_MONTH_REGULATION { get; set; }
        public Nullable<int> C_NUMBER_MONTH_PROMOTION { get; set; }
        public string C_ACCOUNT_BANK { get; set; }
        public string C_BANK_NAME { get; set; }
        public string C_SERIAL_NUMBER { get; set; }
        public string C_ISSUER_NAME { get; set; }
        /// <summary>
        /// Either validity bound may be null, and nothing here checks that C_CERT_VALID_FROM comes
        /// before C_CERT_VALID_TO.
        /// </summary>
        public Nullable<System.DateTime> C_CERT_VALID_FROM { get; set; }
        public Nullable<System.DateTime> C_CERT_VALID_TO { get; set; }
        public string C_FRIENDLY_NAME { get; set; }
        /// <summary>
        /// The certificate is held as a string; this class fixes no encoding for it.
        /// </summary>
        public string C_CERT_CONTENT { get; set; }
        public string C_STATUS { get; set; }
        public string C_REPORT_PERIOD { get; set; }
        public string C_MAIL_CC { get; set; }
        /// <summary>
        /// A string, not a bool, so callers compare its text.
        /// </summary>
        public string C_USE_MAIL_CC { get; set; }
        public string C_REGISTER_TYPE { get; set; }
        public string C_REGISTER_BY { get; set; }
        public string C_CONTRACT_NUMBER { get; set; }
        public Nullable<System.DateTime> C_CONTRACT_DATE { get; set; }
        public string C_SWITCH_STATUS { get; set; }
        public string C_REPORT_FILE_ID { get; set; }
    }
}
