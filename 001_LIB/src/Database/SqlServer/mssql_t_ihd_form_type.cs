/*
 * Row shape of t_ihd_form_type, matching mysql_t_ihd_form_type property for property.
 */
using System;

namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_form_type
    {
        public string PK_FORM_TYPE { get; set; }
        public string C_INVOICE_TYPE { get; set; }
        public string C_NUMBER_FORM { get; set; }
        public string C_SYMBOL { get; set; }
    }
}
