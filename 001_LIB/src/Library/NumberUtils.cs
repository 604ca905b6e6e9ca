using System;
using System.Globalization;

namespace LIB.Library
{
    /// <summary>
    /// Number conversions; the _attemptConvert* hand on to solritra.lib.common's Publib.
    /// </summary>
    public class NumberUtils
    {
        public static bool _attemptConvertBool(object value) { return solritra.lib.common.library.Publib._attemptConvertBool(value); }
        public static decimal _attemptConvertDecimal(object value) { return solritra.lib.common.library.Publib._attemptConvertDecimal(value); }
        public static float _attemptConvertFloat(object value) { return solritra.lib.common.library.Publib._attemptConvertFloat(value); }
        public static int _attemptConvertInt(object value) { return solritra.lib.common.library.Publib._attemptConvertInt(value); }

        /// <summary>
        /// Rounds half away from zero to the given places; negative places round to tens,
        /// hundreds...: Round(1250, -2) is 1300.
        /// </summary>
        public static decimal Round(object value, object digits)
        {
            decimal v = _attemptConvertDecimal(value);
            int d = _attemptConvertInt(digits);
            if (d >= 0)
                return Math.Round(v, Math.Min(d, 28), MidpointRounding.AwayFromZero);
            decimal f = (decimal)Math.Pow(10, -d);
            return Math.Round(v / f, 0, MidpointRounding.AwayFromZero) * f;
        }

        /// <summary>
        /// A cell's text as a number: "1,234.5" and "1234.5" are read invariantly, then "1.234,5"
        /// as vi-VN; anything else gives 0.
        /// </summary>
        public static decimal _attemptConvertDecimalFromExcel(object value)
        {
            string s = vString._getValueToString(value).Replace(" ", "");
            decimal d;
            if (decimal.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return d;
            if (decimal.TryParse(s, NumberStyles.Any, CultureInfo.GetCultureInfo("vi-VN"), out d)) return d;
            return 0;
        }
    }
}
