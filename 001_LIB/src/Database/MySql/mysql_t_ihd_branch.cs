/*
 * Plain row holder with eighteen string properties and no logic; nothing here checks format or
 * length, so values such as C_TAX_CODE or C_EMAIL come back exactly as stored.
 */
namespace LIB.Database.MySql
{
    public class mysql_t_ihd_branch
    {
        public string PK_BRANCH { get; set; }
        public string C_CODE { get; set; }
        public string C_NAME { get; set; }
        public string C_NAME_ENGLISH { get; set; }
        public string C_TAX_CODE { get; set; }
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
        /// <summary>
        /// C_STATUS is text rather than a bool or enum, so callers compare it as a string.
        /// </summary>
        public string C_STATUS { get; set; }
    }
}
