using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace LIB.Library
{
    /// <summary>
    /// Shared paths, money formatting rules and the error display. The paths hand on to
    /// solritra.lib.common's Publib, so both libraries read one configuration folder.
    /// </summary>
    public static class Publib
    {
        public static Color BackgroundColorError = Color.FromArgb(255, 199, 206);

        public static string PathFileAdmin
        {
            get { return solritra.lib.common.library.Publib.PathFileAdmin; }
        }

        /// <summary>
        /// Folder of the XML data lists (DM_COPY_CELL.xml, the CRM column mappings) beside the
        /// application.
        /// </summary>
        public static string PathXMLDataList
        {
            get { return Path.Combine(solritra.lib.common.library.Publib.PathRootApplication, "XMLDataList") + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// True when the value is a number with a fractional part: 5.5 is, 10 and "KCT" are not.
        /// </summary>
        public static bool _IsDecimal(object value)
        {
            decimal d;
            if (value == null || !decimal.TryParse(value.ToString(), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out d))
                return false;
            return d != decimal.Truncate(d);
        }

        public static bool _checkExistsCharBad(string value)
        {
            char[] bad = { '<', '>', '"', '\'', '&', '\\', '|', '^', '~', '`', '{', '}' };
            return vString._getValueToString(value).IndexOfAny(bad) >= 0;
        }

        /// <summary>
        /// Decimal places for one kind of amount (SO_LUONG, DON_GIA, THANH_TIEN, TIEN_THUE...).
        /// C_STRUCTURE_DECIMAL holds them as JSON, e.g. {"SO_LUONG":2,"DON_GIA":3}; a kind it
        /// doesn't name takes 0 for VND (or no currency) and 2 for a foreign currency.
        /// </summary>
        public static int _formatTypeMoney(object structureDecimal, string type, objSettings _objSettings, object moneyType)
        {
            try
            {
                string s = vString._getValueToString(structureDecimal);
                if (s != "")
                {
                    JToken t = JObject.Parse(s)[type];
                    if (t != null)
                        return NumberUtils._attemptConvertInt(t.ToString());
                }
            }
            catch { }
            string money = vString._getValueToString(moneyType);
            return money == "" || money == SEnum.DanhMuc.LoaiTienValue.VND ? 0 : 2;
        }

        /// <summary>
        /// The name of the property's type on the model ("String", "Decimal", "Nullable`1"...), or
        /// "" when the model has no such property.
        /// </summary>
        public static string _getProperties(object _model, string _name)
        {
            var p = _model == null ? null : _model.GetType().GetProperty(vString._getValueToString(_name));
            return p == null ? "" : p.PropertyType.Name;
        }

        /// <summary>
        /// Shows the message (or the exception's message) in a message box when the application
        /// runs a message loop; without one (services, tests) it is written to standard error.
        /// </summary>
        public static void _showError(object message, string caption = null)
        {
            string text = message is Exception ? ((Exception)message).Message : vString._getValueToString(message);
            if (Application.MessageLoop)
                MessageBox.Show(text, caption ?? "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
                Console.Error.WriteLine((caption ?? "Thông báo") + ": " + text);
        }

        private static readonly string[] _chuSo = { "không", "một", "hai", "ba", "bốn", "năm", "sáu", "bảy", "tám", "chín" };
        private static readonly string[] _hang = { "", " nghìn", " triệu", " tỷ", " nghìn tỷ", " triệu tỷ" };

        /// <summary>
        /// Reads an amount in Vietnamese words, e.g. 1250000 gives "Một triệu hai trăm năm mươi
        /// nghìn"; the callers add the currency ("đồng chẵn."). The fraction is dropped.
        /// </summary>
        public static string _docTienBangChu(object value, objSettings _objSettings)
        {
            long so = (long)decimal.Truncate(Math.Abs(NumberUtils._attemptConvertDecimal(value)));
            if (so == 0) return "Không";
            string kq = "";
            for (int i = 0; so > 0; i++, so /= 1000)
            {
                int nhom = (int)(so % 1000);
                if (nhom > 0)
                    kq = _docBaSo(nhom, so >= 1000) + _hang[i] + (kq == "" ? "" : " " + kq);
            }
            kq = kq.Trim();
            return char.ToUpper(kq[0]) + kq.Substring(1);
        }

        private static string _docBaSo(int so, bool day)
        {
            int tram = so / 100, chuc = so % 100 / 10, donVi = so % 10;
            string kq = "";
            if (day || tram > 0) kq = _chuSo[tram] + " trăm";
            if (chuc == 0 && donVi > 0 && kq != "") kq += " lẻ";
            if (chuc == 1) kq += " mười";
            else if (chuc > 1) kq += " " + _chuSo[chuc] + " mươi";
            if (donVi == 1 && chuc > 1) kq += " mốt";
            else if (donVi == 5 && chuc > 0) kq += " lăm";
            else if (donVi > 0) kq += " " + _chuSo[donVi];
            return kq.Trim();
        }
    }
}
