using System.Globalization;

namespace LIB.Library
{
    public class ConvertObject
    {
        private static CultureInfo _culture(string name)
        {
            try { return CultureInfo.GetCultureInfo(vString._getValueToString(name)); }
            catch { return CultureInfo.InvariantCulture; }
        }

        /// <summary>
        /// The number with group separators and exactly the given decimal places, in the named
        /// culture ("" is the invariant one: 1234.5 with 2 gives "1,234.50").
        /// </summary>
        public static string _convertDecimalToStringN(string _specificCulture, object value, object decimals)
        {
            int d = System.Math.Max(0, NumberUtils._attemptConvertInt(decimals));
            return NumberUtils.Round(value, d).ToString("N" + d, _culture(_specificCulture));
        }

        /// <summary>
        /// As _convertDecimalToStringN, but the decimal places are a maximum: trailing zeros are
        /// left out as on a printed invoice (2.500 with 3 gives "2.5").
        /// </summary>
        public static string _convertDecimalDisplayInvoice(string _specificCulture, object value, object decimals)
        {
            int d = System.Math.Max(0, NumberUtils._attemptConvertInt(decimals));
            return NumberUtils.Round(value, d).ToString("#,##0." + new string('#', d), _culture(_specificCulture)).TrimEnd('.');
        }
    }
}
