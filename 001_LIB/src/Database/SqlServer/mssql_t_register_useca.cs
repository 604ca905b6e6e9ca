/*
 * Plain row holder with serial, issuer and friendly name as strings; both validity bounds and the
 * creation time are non-nullable DateTimes, so all three read DateTime.MinValue until set.
 */
using System;

namespace LIB.Database.SqlServer
{
    public class mssql_t_register_useca
    {
        public string PK_REGISTER_USECA { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string C_TRANSACTION_CODE { get; set; }
        public string C_TAX_CODE { get; set; }
        public string C_SERIAL_NUMBER { get; set; }
        public string C_ISSUER_NAME { get; set; }
        public System.DateTime C_CERT_VALIDFROM { get; set; }
        public System.DateTime C_CERT_VALIDTO { get; set; }
        public string C_FRIENDLY_NAME { get; set; }
        public System.DateTime C_CREATE_DATE { get; set; }
        public string C_STATUS { get; set; }
    }
}
