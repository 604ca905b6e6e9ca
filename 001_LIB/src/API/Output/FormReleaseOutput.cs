/*
 * Reply shape for invoice releases: the data block holds a list of release records and a single
 * invoice_number string. Every release field is a string, so dates, counts and number ranges
 * arrive as text and any reader has to parse them itself.
 */
using LIB.Library;
using System.Collections.Generic;
using LIB.Database;
using LIB.Database.MySql;

namespace LIB.API.Output
{
    public class FormReleaseOutput
    {
        public string status { get; set; }
        public string message { get; set; }
        public string code { get; set; }
        public DataOut data { get; set; }

        public class DataOut
        {
            public List<formrelease> list_invoice_release { get; set; }
            public string invoice_number { get; set; }
        }
        /// <summary>
        /// One release record: a number range from_number to to_number with the count used,
        /// release, create and start dates, the managing unit's name, tax code and representative,
        /// the tax authority code and status, contract details and an is_reported value.
        /// </summary>
        public class formrelease
        {
            public string id { get; set; }
            public string invoice_form_id { get; set; }
            public string release_number { get; set; }
            public string number_invoice_used { get; set; }
            public string from_number { get; set; }
            public string invoice_number { get; set; }
            public string to_number { get; set; }
            public string release_date { get; set; }
            public string create_date { get; set; }
            public string start_date { get; set; }
            public string managing_unit_name { get; set; }
            public string managing_unit_tax { get; set; }
            public string managing_unit_replicentative { get; set; }
            public string province_code { get; set; }
            public string tax_authorities_code { get; set; }
            public string tax_authorities_status { get; set; }
            /// <summary>
            /// The suppress_ fields hold their own count, number range, date, method and reason,
            /// kept apart from the release range above.
            /// </summary>
            public string suppress_number { get; set; }
            public string suppress_from_number { get; set; }
            public string suppress_to_number { get; set; }
            public string suppress_date { get; set; }
            public string suppress_method { get; set; }
            public string suppress_reason { get; set; }
            public string confirm_date { get; set; }
            public string contract_number { get; set; }
            public string contract_date { get; set; }
            public string confirm_file { get; set; }
            public string is_reported { get; set; }
        }
    }
}
