/*
 * Reply shape for package listings: the data block holds a list of packages and a list of
 * subscriber entries. Nearly every field is a string; a package's order limit, nullable total and
 * two flags are typed, and those flags decide how its display name is built.
 */
using LIB.Library;
using System.Collections.Generic;

namespace LIB.API.Output
{
    public class ApiPackage
    {
        public string status { get; set; }
        public string message { get; set; }
        public string code { get; set; }
        public DataOut data { get; set; }

        public class DataOut
        {
            public List<packages> package { get; set; }
            public List<subscriber> subscriber { get; set; }
        }
        public class packages
        {
            public string name { get; set; }
            /// <summary>
            /// Returns the plain name when isThueBao or isPhiKhoiTao is set; otherwise the order
            /// limit is appended, so a package named Basic with maximum_order_amount 300 shows as
            /// "Basic (300 hóa đơn)", and an unset limit shows as 0.
            /// </summary>
            public string name_display
            {
                get
                {
                    if (isThueBao || isPhiKhoiTao)
                    {
                        return name;
                    }
                    return name + " (" + maximum_order_amount + " hóa đơn)";
                }
            }
            public string code { get; set; }
            public string money_type { get; set; }
            public string money { get; set; }
            public string formula { get; set; }
            public string number_month_regulation { get; set; }
            public string number_month_promotion { get; set; }
            public int maximum_order_amount { get; set; }
            public string number_year { get; set; }
            public string number_year_display { get; set; }
            public string amount { get; set; }
            public string total_amount { get; set; }
            /// <summary>
            /// total is the only numeric amount on a package; money, amount and total_amount stay
            /// as the strings received.
            /// </summary>
            public decimal? total { get; set; }
            public string note { get; set; }
            public bool isThueBao { get; set; }
            public bool isPhiKhoiTao { get; set; }
        }
        public class subscriber
        {
            public string code { get; set; }
            public string name { get; set; }
            public string amount { get; set; }
            public string unit_name { get; set; }
            public string unit_money { get; set; }
            public string promotion_year { get; set; }
            public string percent_promotion_money { get; set; }
            public string money { get; set; }
            public string total_amount { get; set; }
            public string note { get; set; }
        }
    }
}
