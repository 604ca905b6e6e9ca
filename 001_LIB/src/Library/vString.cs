using System.Globalization;
using System.Linq;
using System.Text;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace LIB.Library
{
    /// <summary>
    /// String helpers; the common ones hand on to solritra.lib.common's Publib. Extension forms
    /// are used too (x._getValueToString()).
    /// </summary>
    public static class vString
    {
        public static string _getValueToString(this object input)
        {
            return solritra.lib.common.library.Publib._getValueToString(input);
        }

        public static string _decryptSpecialChar(string s)
        {
            return solritra.lib.common.library.Publib._decryptSpecialChar(s);
        }

        /// <summary>
        /// Drops the Vietnamese marks: "Cái" gives "Cai", "Đôi" gives "Doi".
        /// </summary>
        public static string _convertVNtoEN(string s)
        {
            string d = _getValueToString(s).Replace('đ', 'd').Replace('Đ', 'D').Normalize(NormalizationForm.FormD);
            return new string(d.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray()).Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// Reports a bad cell of the grid: the message with its row and column.
        /// </summary>
        public static void _checkRowCellValue(BandedGridView bandedGridView, string _columnType, int _rowHandle, string _columnName, string _thongBao, System.DateTime _dteCurrent)
        {
            Publib._showError(_thongBao + " (dòng " + (_rowHandle + 1) + ", cột " + _columnName + ")", "Thông báo");
        }
    }
}
