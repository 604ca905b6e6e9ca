/*
 * Reply shape for invoice form templates: the data block holds a list of form records. Each record
 * carries the form, type, number form and symbol, the form file name and content as text, page
 * size, unit info, dates and layout switches.
 */
using System.Collections.Generic;
using LIB.Library;
using LIB.Database;
using LIB.Database.MySql;

namespace LIB.API.Output
{
    public class FormTypeOutput
    {
        public string status { get; set; }
        public string message { get; set; }
        public string code { get; set; }
        public DataOut data { get; set; }
        public class DataOut
        {
            public List<formtype> list_invoice_form { get; set; }
        }
        public class formtype
        {
            public string id { get; set; }
            public string invoice_form { get; set; }
            public string invoice_type { get; set; }
            public string number_form { get; set; }
            public string symbol { get; set; }
            public string form_file_name { get; set; }
            public string user_name { get; set; }
            public string form_file { get; set; }
            public string page_size { get; set; }
            public string unit_info { get; set; }
            public string create_date { get; set; }
            public string update_date { get; set; }
            public string username { get; set; }
            public string content { get; set; }
            /// <summary>
            /// is_discount and display_no_vat are strings, while the later switches such as
            /// is_multi_vat are bools that read false when not set.
            /// </summary>
            public string is_discount { get; set; }
            public string display_no_vat { get; set; }
            public string sign_position { get; set; }
            public bool is_multi_vat { get; set; }
            public bool is_use_form_convert { get; set; }
            public bool is_multi_pages { get; set; }
            public bool is_view_pages_xy { get; set; }
            public string buyer_sign_position { get; set; }
            public bool is_invoice_with_code { get; set; }
            public bool is_decree_new { get; set; }
            public string type_circulars { get; set; }
            /// <summary>
            /// is_with_code is a separate bool from is_invoice_with_code; the two are set and read
            /// independently.
            /// </summary>
            public bool is_with_code { get; set; }
        }
    }
}
