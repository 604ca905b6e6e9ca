/*
 * Plain row holder for a service record with mixed types: only C_REGISTER_DATE is a real DateTime,
 * while the active, expiry and subscriber expiration dates and both invoice counts are strings.
 */
using System;

namespace LIB.Database.MySql
{
    public class mysql_t_selvitia_service
    {
        public string PK_IVAN_SERVICE { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string FK_IVAN_SERVICE { get; set; }
        public string C_TRANSACTION_CODE { get; set; }
        /// <summary>
        /// Non-nullable, so a new instance holds DateTime.MinValue until set and a database null
        /// cannot be loaded into it.
        /// </summary>
        public System.DateTime C_REGISTER_DATE { get; set; }
        public string C_ACTIVE_DATE { get; set; }
        public string C_EXPIRED_DATE { get; set; }
        public string C_SUBSCRIBER_EXPIRATION_DATE { get; set; }
        public string C_SERVICE_PACKAGE { get; set; }
        public Nullable<decimal> C_MONEY { get; set; }
        public string C_NUMBER_INVOICE { get; set; }
        public string C_NUMBER_INVOICE_USE { get; set; }
        public Nullable<int> C_NUMBER_MONTH_REGULATION { get; set; }
        public Nullable<int> C_NUMBER_MONTH_PROMOTION { get; set; }
        public Nullable<int> C_ORDER { get; set; }
        public string C_STATUS { get; set; }
        public string C_STATUS_CONTRACT { get; set; }
        public string C_CONTENT_CONTRACT { get; set; }
        public string C_LINK_INVOICE { get; set; }
        public string C_SWITCH_STATUS { get; set; }
        /// <summary>
        /// A nullable bool, so null, false and true are three distinct states for readers.
        /// </summary>
        public Nullable<bool> C_UNLIMITED_TIME { get; set; }
    }
}
