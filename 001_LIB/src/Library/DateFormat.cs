using System.Globalization;
using CommonPublib = solritra.lib.common.library.Publib;

namespace LIB.Library
{
    /// <summary>
    /// Date formats in the machine's own separator; hands on to solritra.lib.common's Publib.
    /// </summary>
    public class DateFormat
    {
        public static string DateSeparator_ddMMyyyy { get { return CommonPublib.DateSeparator_ddMMyyyy; } }
        public static string DateSeparator_MMyyyy { get { return CommonPublib.DateSeparator_MMyyyy; } }
        public static string DateSeparator_yyyy { get { return CommonPublib.DateSeparator_yyyy; } }

        public static string _convertDateSeparator(string s)
        {
            return CommonPublib._convertDateSeparator(s);
        }

        /// <summary>
        /// The machine's date separator back to "/" for display: "05-03-2020" gives "05/03/2020"
        /// where the separator is "-".
        /// </summary>
        public static string _replaceDateSeparator(string s)
        {
            return vString._getValueToString(s).Replace(CommonPublib.DateSeparator, "/");
        }
    }
}
