/*
 * Holds an account profile response as plain settable properties: a status and a message beside a
 * data object whose customer carries the profile fields. Nothing here is computed; each property
 * keeps whatever value the code reading the response sets. Data and data.customer start as null
 * and stay null unless set, so callers must check both before reading a field. Every customer
 * field is a string except contract_date, which is a nullable DateTime.
 */
using System;

namespace LIB.API.Output
{
    /// <summary>
    /// Account profile answered by layThongTinTaiKhoan: data.customer.
    /// </summary>
    public class ApiRegisterIvan
    {
        public string status { get; set; }
        public string message { get; set; }
        /// <summary>
        /// Null until set; the profile itself sits one level deeper, in data.customer.
        /// </summary>
        public DataOut data { get; set; }

        public class DataOut
        {
            public Customer customer { get; set; }
        }

        public class Customer
        {
            public string id { get; set; }
            public string username { get; set; }
            public string tax_code { get; set; }
            public string name { get; set; }
            public string city_code { get; set; }
            public string address_business { get; set; }
            public string address_transaction { get; set; }
            public string declaration_form { get; set; }
            public string group_unit { get; set; }
            public string email { get; set; }
            public string phone_number { get; set; }
            public string fax_number { get; set; }
            public string website { get; set; }
            public string surrogate_name { get; set; }
            public string surrogate_position { get; set; }
            public string contact_person_name { get; set; }
            public string submitted_person_name { get; set; }
            public string contact_mobile { get; set; }
            public string tax_department { get; set; }
            public string bank_account { get; set; }
            public string bank_name { get; set; }
            public string cert_serial { get; set; }
            public string cert_provider { get; set; }
            /// <summary>
            /// The certificate validity bounds are kept as text, not dates, so comparing them means
            /// parsing first.
            /// </summary>
            public string cert_valid_from { get; set; }
            public string cert_valid_to { get; set; }
            public string cert_content { get; set; }
            public string service_status { get; set; }
            public string report_period { get; set; }
            public string register_type { get; set; }
            public string agency_name { get; set; }
            public string contract_number { get; set; }
            /// <summary>
            /// Nullable, so a profile without a contract date can hold null here instead of a
            /// placeholder date.
            /// </summary>
            public DateTime? contract_date { get; set; }
            public string switch_status { get; set; }
            public string report_file_id { get; set; }
        }
    }
}
