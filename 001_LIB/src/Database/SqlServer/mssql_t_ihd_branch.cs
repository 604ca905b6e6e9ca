/*
 * Entity for one branch row made only of string columns, including its status, so no value is
 * checked or converted when EF loads or saves it.
 */
namespace LIB.Database.SqlServer
{
    public class mssql_t_ihd_branch
    {
        public string PK_BRANCH { get; set; }
        public string C_CODE { get; set; }
        public string C_NAME { get; set; }
        public string C_NAME_ENGLISH { get; set; }
        public string C_TAX_CODE { get; set; }
        /// <summary>
        /// C_ADRESS and C_TRANSITION_ADRESS are separate columns; property names must stay as
        /// spelled because they have to match the model metadata.
        /// </summary>
        public string C_ADRESS { get; set; }
        public string C_TRANSITION_ADRESS { get; set; }
        public string C_PROVINCE_CODE { get; set; }
        public string C_DISTRICTS_CODE { get; set; }
        public string C_TAX_AUTHORITIES_CODE { get; set; }
        public string C_MANAGING_UNIT_TAX_CODE { get; set; }
        public string C_REPLICENTATIVE { get; set; }
        public string C_PHONE { get; set; }
        public string C_FAX { get; set; }
        public string C_EMAIL { get; set; }
        public string C_ACCOUNT_BANK { get; set; }
        public string C_FORM_BUSINESS { get; set; }
        public string C_STATUS { get; set; }
    }
}
