/*
 * Registration row holding certificate details (transaction code, tax code, serial number, issuer
 * and friendly name); its validity bounds and creation date are plain DateTime values, so each
 * reads DateTime.MinValue until assigned rather than null.
 */
using System;
using System.Data.SqlClient;
using LIB.Database;
using LIB.Database.MySql;
using LIB;

namespace LIB.Database.MySql
{
    public class mysql_t_register_useca
    {       
        public string PK_REGISTER_USECA { get; set; }
        public string FK_ACCOUNT { get; set; }
        public string C_TRANSACTION_CODE { get; set; }
        public string C_TAX_CODE { get; set; }
        public string C_SERIAL_NUMBER { get; set; }
        public string C_ISSUER_NAME { get; set; }
        public DateTime C_CERT_VALIDFROM { get; set; }
        public DateTime C_CERT_VALIDTO { get; set; }
        public string C_FRIENDLY_NAME { get; set; }
        public DateTime C_CREATE_DATE { get; set; }
        public string C_STATUS { get; set; }
    }
}
