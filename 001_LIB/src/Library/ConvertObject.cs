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
        /// The amount as written on the invoice: the same fixed decimal places and separators as
        /// _convertDecimalToStringN, so the invoice XML reads alike in every culture.
        /// </summary>
        public static string _convertDecimalDisplayInvoice(string _specificCulture, object value, object decimals)
        {
            return _convertDecimalToStringN(_specificCulture, value, decimals);
        }
    }
}
