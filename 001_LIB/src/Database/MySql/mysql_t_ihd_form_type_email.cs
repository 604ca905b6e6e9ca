/*
 * Row shape of t_ihd_form_type_email, matching mssql_t_ihd_form_type_email property for property;
 * the order and both dates are nullable, so unset values stay null.
 */
using System;

namespace LIB.Database.MySql
{
    public class mysql_t_ihd_form_type_email
    {
        public string PK_ID { get; set; }
        public string C_CODE { get; set; }
        public string C_NAME { get; set; }
        public string C_CONTENT { get; set; }
        public int? C_ORDER { get; set; }
        public string C_STATUS { get; set; }
        public DateTime? C_CREATE_DATE { get; set; }
        public DateTime? C_UPDATE_DATE { get; set; }
    }
}
