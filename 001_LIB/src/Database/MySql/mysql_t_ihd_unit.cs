/*
 * Unit row covering registration, contact, service package, bank, certificate and reporting data
 * for one account. Almost all fields are strings; dates and numbers that may be absent are
 * nullable, so null marks a missing value rather than zero or DateTime.MinValue.
 */
using System;
using System.Data.SqlClient;
using LIB.Database;
using LIB.Database.MySql;
using LIB;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_unit
    {        
        public string PK_UNIT { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string C_USER_NAME { get; set; }
        public string C_TAX_CODE { get; set; }
        public string C_NAME { get; set; }
        public string C_GROUP_UNIT_CODE { get; set; }
        public string C_METHOD_CODE { get; set; }
        /// <summary>
        /// Location is split into a province code, a separate C_PROVINCE_CQHC_CODE, district and
        /// ward codes, and three address strings.
        /// </summary>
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
        /// <summary>
        /// Registration and package fields: C_MONEY and the two month counts are int?, so amounts
        /// here hold whole numbers only.
        /// </summary>
        public DateTime? C_REGISTER_SERVICE_DATE { get; set; }
        public string C_YEAR_PACKAGE_CODE { get; set; }
        public string C_SERVICE_PACKAGE_CODE { get; set; }
        public string C_TYPE_PAY { get; set; }
        public int? C_MONEY { get; set; }
        public int? C_NUMBER_MONTH_REGULATION { get; set; }
        public int? C_NUMBER_MONTH_PROMOTION { get; set; }
        public string C_ACCOUNT_BANK { get; set; }
        public string C_BANK_NAME { get; set; }
        /// <summary>
        /// Certificate fields: serial number, issuer, friendly name and content as strings, with
        /// validity bounds as DateTime? that stay null until set.
        /// </summary>
        public string C_SERIAL_NUMBER { get; set; }
        public string C_ISSUER_NAME { get; set; }
        public DateTime? C_CERT_VALID_FROM { get; set; }
        public DateTime? C_CERT_VALID_TO { get; set; }
        public string C_FRIENDLY_NAME { get; set; }
        public string C_CERT_CONTENT { get; set; }
        public string C_STATUS { get; set; }
        public string C_REPORT_PERIOD { get; set; }
        public string C_MAIL_CC { get; set; }
        public string C_USE_MAIL_CC { get; set; }
        public string C_REGISTER_TYPE { get; set; }
        public string C_REGISTER_BY { get; set; }
        public string C_CONTRACT_NUMBER { get; set; }
        public DateTime? C_CONTRACT_DATE { get; set; }
        public string C_SWITCH_STATUS { get; set; }
        public string C_REPORT_FILE_ID { get; set; }
    }
}
