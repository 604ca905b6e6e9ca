/*
 * Reply shape for buyer accounts: the data block holds a list of accounts and one file given as
 * name and content. Each account exposes read-only display texts derived from its status and
 * customer object code, plus helpers that copy one account or a whole list.
 */
using LIB.Library;
using System;
using System.Collections.Generic;

namespace LIB.API.Output
{
    public class BuyerAccountOutput
    {
        public string status { get; set; }
        public string message { get; set; }
        public string code { get; set; }
        public DataOut data { get; set; }
        public class DataOut
        {
            public List<buyeraccount> buyer_accounts { get; set; }
            public File file { get; set; }
        }
        public class buyeraccount : ICloneable
        {
            public string id { get; set; }
            public string username { get; set; }
            public string tax_code { get; set; }
            public string customer_code { get; set; }
            public string customer_object_code { get; set; }
            public string name { get; set; }
            public string default_password { get; set; }
            public string password { get; set; }
            public string email { get; set; }
            public string mobile { get; set; }
            public string address { get; set; }
            public string note { get; set; }
            public string status { get; set; }
            public string create_time { get; set; }
            public string user_id_create { get; set; }            
            public string search_string { get; set; }            
            public string user_name_create { get; set; }
            /// <summary>
            /// total_rows and order are ints, so they read 0 when no value is supplied.
            /// </summary>
            public int total_rows { get; set; }
            public bool Select { get; set; }
            public int order { get; set; }
            /// <summary>
            /// Shows "Hoạt động" only when status, after vString._getValueToString, equals
            /// "HOAT_DONG" exactly; any other value shows "Không hoạt động".
            /// </summary>
            public string StatusDisPlay
            {
                get
                {
                    return vString._getValueToString(status) == "HOAT_DONG" ? "Hoạt động" : "Không hoạt động";
                }
            }
            /// <summary>
            /// Only "DOANH_NGHIEP" maps to "Doanh nghiệp"; every other code falls through to "Cá
            /// nhân".
            /// </summary>
            public string CustomObjectDisPlay
            {
                get
                {
                    return vString._getValueToString(customer_object_code) == "DOANH_NGHIEP" ? "Doanh nghiệp" : "Cá nhân";
                }
            }
            public string namedisplay
            {
                get
                {
                    return name;
                }
            }
            public string key_code { get; set; }
            /// <summary>
            /// Memberwise copy; every field here is a string, int or bool, so the copy shares no
            /// mutable state with the source.
            /// </summary>
            public object Clone()
            {
                return this.MemberwiseClone();
            }
            /// <summary>
            /// Null input gives an empty list rather than null; each element is cloned, so editing
            /// the copies leaves the source accounts unchanged.
            /// </summary>
            public static List<buyeraccount> _cloneList(List<buyeraccount> lst)
            {
                List<buyeraccount> lstObj = new List<buyeraccount>();

                if (lst != null)
                {
                    foreach (buyeraccount item in lst)
                    {
                        lstObj.Add((buyeraccount)item.Clone());
                    }
                }

                return lstObj;
            }
        }
        public class File
        {
            public string name { get; set; }
            public string content { get; set; }
        }
    }
}
