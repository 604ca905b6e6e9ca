/*
 * Validates grid cell values and a few standalone inputs in a DevExpress WinForms app. The *Draw
 * methods run inside a grid's custom-draw cell event. When the event's column matches the named
 * column and the value breaks a rule (empty, containing characters flagged by
 * Publib._checkExistsCharBad, duplicated, or not parsing as a date), they paint the cell with the
 * shared error color and attach a critical error icon with a tooltip through _setDisplayError and
 * _setMessageError. RequiredAndSpecialCheck applies the same empty and special-character rules
 * outside drawing, hands the message to vString._checkRowCellValue and returns false on failure.
 * The remaining methods check e-mail lists, tax codes and a digital certificate against a unit's
 * registered serial number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.ViewInfo;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.BandedGrid;
using System.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using LIB.Model;
namespace LIB.Library
{
    public static class vValidate
    {
        /// <summary>
        /// Read from Publib when the class is first used; every failing cell in this class gets
        /// this background.
        /// </summary>
        private static Color _oColorValid = Publib.BackgroundColorError;
        /// <summary>
        /// Called once per painted cell, and cells of other columns are left untouched. Emptiness
        /// is checked before special characters, so an empty value only ever shows the empty
        /// message. _valueCode is not read here.
        /// </summary>
        public static void _requiredAndSpecialDraw(DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e, string _columnName, string _thongBao, string _valueName, string _valueCode)
        {
            // Starts as the empty-value text and is replaced only when the special-character rule
            // fails.
            string textThongbao = "<" + vString._getValueToString(_thongBao).ToUpper() + "> không được để trống.";
            if (e.Column.FieldName == _columnName)
            {
                if (vString._getValueToString(_valueName).Length == 0)
                {
                    e.Appearance.BackColor = _oColorValid;
                    _setDisplayError(e, textThongbao);
                }
                else
                {
                    if (Publib._checkExistsCharBad(vString._getValueToString(_valueName)))
                    {
                        textThongbao = "<" + vString._getValueToString(_thongBao).ToUpper() + "> không được chứa ký tự đặc biệt.";
                        e.Appearance.BackColor = _oColorValid;
                        _setDisplayError(e, textThongbao);
                    }
                }
            }
        }
        /// <summary>
        /// Flags the cell when _lst holds more than one entry, so the caller is expected to pass
        /// the rows that share this cell's value; a list of one (the row itself) or zero passes.
        /// </summary>
        public static void _duplicateDraw<T>(DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e, string _columnName, string _thongBao, List<T> _lst)
        {
            if (e.Column.FieldName == _columnName)
            {
                // The message also tells the user to paste the value into the search box to find
                // the other matching rows.
                string textThongbao = "<" + vString._getValueToString(_thongBao).ToUpper() + "> bị trùng đề nghị kiểm tra lại.\n\rCopy " + vString._getValueToString(_thongBao).ToUpper() + " và Paste vào ô <Tìm Kiếm ...> sau đó kiếm tra lại.";
                if (_lst.Count > 1)
                {
                    e.Appearance.BackColor = _oColorValid;
                    _setDisplayError(e, textThongbao);
                }
            }
        }
        /// <summary>
        /// Non-drawing counterpart of _requiredAndSpecialDraw, for checks before saving. It returns
        /// true only when the value is non-empty and passes Publib._checkExistsCharBad. On failure
        /// it passes the column type, row handle, message and current date to
        /// vString._checkRowCellValue and returns false.
        /// </summary>
        public static bool RequiredAndSpecialCheck(BandedGridView bandedGridView, string _columnType, int _rowHandle, string _columnName, string _thongBao, string _value, DateTime _dteCurrent)
        {
            string textThongbao = "<" + vString._getValueToString(_thongBao).ToUpper() + "> không được để trống.";
            if (vString._getValueToString(_value).Length == 0)
            {
                vString._checkRowCellValue(bandedGridView, _columnType, _rowHandle, _columnName, textThongbao, _dteCurrent);
                return false;
            }
            else
            {
                if (Publib._checkExistsCharBad(vString._getValueToString(_value)))
                {
                    textThongbao = "<" + vString._getValueToString(_thongBao).ToUpper() + "> không được chứa ký tự đặc biệt.";
                    vString._checkRowCellValue(bandedGridView, _columnType, _rowHandle, _columnName, textThongbao, _dteCurrent);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Date checks for grid cells, nested here so they can use the outer class's error color
        /// and display helpers.
        /// </summary>
        public class vDateTime
        {
            /// <summary>
            /// When _isChiCoNamSinh is false, the value must parse exactly with
            /// DateFormat.DateSeparator_ddMMyyyy and must not be later than _dteCurrent. When it is
            /// true, the value must parse with DateFormat.DateSeparator_yyyy and its number must
            /// not exceed the year of _dteCurrent. Unlike _dateFormatDraw, the value is not passed
            /// through DateFormat._convertDateSeparator first.
            /// </summary>
            public static void _ngayThangNamDraw(RowCellCustomDrawEventArgs e, string _columnName, string _thongBao, string _value, bool _isChiCoNamSinh, DateTime _dteCurrent)
            {
                if (e.Column.FieldName == _columnName)
                {
                    if (vString._getValueToString(_value) == "")
                    {
                        e.Appearance.BackColor = _oColorValid;
                        _setDisplayError(e, "<" + vString._getValueToString(_thongBao).ToUpper() + "> không được để trống.");
                    }
                    else
                    {
                        DateTime dd;
                        if (!_isChiCoNamSinh)
                        {
                            // A null format provider means the current culture supplies the
                            // separators used by the exact parse.
                            if (!DateTime.TryParseExact(vString._getValueToString(_value), DateFormat.DateSeparator_ddMMyyyy, null, System.Globalization.DateTimeStyles.None, out dd))
                            {
                                e.Appearance.BackColor = _oColorValid;
                                // Sets the error directly on the cell's view info, the same steps
                                // _setDisplayError takes when e is not null.
                                BaseEditViewInfo cellInfo = ((GridCellInfo)e.Cell).ViewInfo;
                                _setMessageError(cellInfo, "<" + vString._getValueToString(_thongBao).ToUpper() + "> không đúng định dạng Ngày/Tháng/Năm");
                                cellInfo.CalcViewInfo(e.Graphics);
                                return;
                            }
                            else
                            {
                                // Compares full DateTime values. The parsed date has a midnight
                                // time, so today's date passes when _dteCurrent is later on the
                                // same day.
                                if (dd > _dteCurrent)
                                {
                                    e.Appearance.BackColor = _oColorValid;
                                    BaseEditViewInfo cellInfo = ((GridCellInfo)e.Cell).ViewInfo;
                                    _setMessageError(cellInfo, "<" + vString._getValueToString(_thongBao).ToUpper() + "> không được lớn hơn năm hiện tại");
                                    cellInfo.CalcViewInfo(e.Graphics);
                                }
                            }
                        }
                        else
                        {
                            if (!DateTime.TryParseExact(vString._getValueToString(_value), DateFormat.DateSeparator_yyyy, null, System.Globalization.DateTimeStyles.None, out dd))
                            {
                                e.Appearance.BackColor = _oColorValid;
                                BaseEditViewInfo cellInfo = ((GridCellInfo)e.Cell).ViewInfo;
                                _setMessageError(cellInfo, "<" + vString._getValueToString(_thongBao).ToUpper() + "> không đúng định dạng Năm");
                                cellInfo.CalcViewInfo(e.Graphics);
                                return;
                            }
                            else
                            {
                                // Strips '/' and '-' from the raw value and compares the result
                                // numerically with the four-digit year of _dteCurrent. For
                                // example, 2030 checked against a current year of 2024 flags the
                                // cell.
                                if (NumberUtils._attemptConvertInt(_value.Replace("/", "").Replace("-", "")) > NumberUtils._attemptConvertInt(_dteCurrent.ToString("yyyy")))
                                {
                                    e.Appearance.BackColor = _oColorValid;
                                    BaseEditViewInfo cellInfo = ((GridCellInfo)e.Cell).ViewInfo;
                                    _setMessageError(cellInfo, "<" + vString._getValueToString(_thongBao).ToUpper() + "> không được lớn hơn năm hiện tại");
                                    cellInfo.CalcViewInfo(e.Graphics);
                                }
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Unlike the other draw methods, this one skips an empty value entirely, so a separate
            /// required check is needed for that case. formatInfo builds an example from today's
            /// date in the expected format; for any format other than the three known ones it stays
            /// empty and the message ends with only the prefix.
            /// </summary>
            public static void _dateFormatDraw(RowCellCustomDrawEventArgs e, string _columnName, string _thongBao, string _value, string _dateFormat)
            {
                string formatInfo = "";
                if (vString._getValueToString(_value) != "")
                {
                    if (e.Column.FieldName == _columnName)
                    {
                        if (_dateFormat == DateFormat.DateSeparator_yyyy)
                        {
                            formatInfo = "Năm. Ví dụ: " + DateFormat._replaceDateSeparator(DateTime.Now.ToString(_dateFormat));
                        }
                        else if (_dateFormat == DateFormat.DateSeparator_MMyyyy)
                        {
                            formatInfo = "Tháng/Năm. Ví dụ: " + DateFormat._replaceDateSeparator(DateTime.Now.ToString(_dateFormat));
                        }
                        else if (_dateFormat == DateFormat.DateSeparator_ddMMyyyy)
                        {
                            formatInfo = "Ngày/Tháng/Năm. Ví dụ: " + DateFormat._replaceDateSeparator(DateTime.Now.ToString(_dateFormat));
                        }
                        // Separators are normalised before TryParseExact so that input typed with
                        // another separator can still match _dateFormat; the conversion itself
                        // happens in DateFormat.
                        _value = DateFormat._convertDateSeparator(_value);
                        DateTime dd;
                        if (!DateTime.TryParseExact(_value, _dateFormat, null, System.Globalization.DateTimeStyles.None, out dd))
                        {
                            e.Appearance.BackColor = _oColorValid;
                            _setDisplayError(e, "<" + vString._getValueToString(_thongBao).ToUpper() + "> không đúng định dạng " + formatInfo);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// With a draw event, it attaches the error to the cell being painted and recalculates that
        /// cell's view info against the event's Graphics, so the icon shows in this paint pass.
        /// With null, it falls back to a modal message box.
        /// </summary>
        public static void _setDisplayError(DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e, string error)
        {
            if (e != null)
            {
                var cellInfo = ((GridCellInfo)e.Cell).ViewInfo;
                _setMessageError(cellInfo, error);
                cellInfo.CalcViewInfo(e.Graphics);
            }
            else
                MessageBox.Show(error, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        /// <summary>
        /// An empty message leaves the cell unchanged. Otherwise the method sets the tooltip text,
        /// turns on the icon and background fill, and uses DXErrorProvider's critical icon.
        /// </summary>
        public static void _setMessageError(BaseEditViewInfo cellInfo, string errorIconText)
        {
            if (errorIconText == string.Empty) return;
            cellInfo.ErrorIconText = errorIconText;
            cellInfo.ShowErrorIcon = true;
            cellInfo.FillBackground = true;
            cellInfo.ErrorIcon = DXErrorProvider.GetErrorIconInternal(ErrorType.Critical);
        }
        /// <summary>
        /// Accepts one or more addresses separated by ';'. Each piece must parse as a MailAddress
        /// and its Address must equal the piece exactly, so a space after ';', a display name, or
        /// an empty piece from a trailing ';' makes the whole string fail. A null input throws
        /// inside the try and returns false.
        /// </summary>
        public static bool IsValidEmail(string email)
        {
            try
            {
                string[] arrMail = email.Split(';');
                if (arrMail != null && arrMail.Length > 0)
                {
                    for (int i = 0; i < arrMail.Length; i++)
                    {
                        MailAddress addr = new MailAddress(arrMail[i]);
                        if (addr.Address != arrMail[i])
                            return false;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// A value that vString._getValueToString turns into an empty string counts as valid.
        /// Otherwise the code fails if it contains any listed character. Letters, digits and '-'
        /// are not in the list, so for example 0101234567-001 passes.
        /// </summary>
        public static bool IsValidTaxCode(string taxcode)
        {
            try
            {
                if (vString._getValueToString(taxcode) != "")
                {
                    string[] arrVietNamChar = {
                                                  "~", "`", "!", "@", "#", "'", ":", ";", "^", "_", "<", ">",
                                                  "$", "%", "^", "&", "*", "(", ")", "+", ".", "?", "/", "=","\""
                                              };
                    // Any with taxcode.Contains tests each listed string as a substring of the tax
                    // code.
                    if (arrVietNamChar.Any(taxcode.Contains))
                        return false;
                    return true;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns true without further checks for a test account, which UnitModel._isAcountTest
        /// identifies from the unit's tax code. Otherwise the certificate's serial number must
        /// equal the unit's registered C_SERIAL_NUMBER, and its NotAfter date must not be before
        /// today. Each failure shows an error dialog and returns false, and a null certificate is
        /// reported as an unsigned file.
        /// </summary>
        public static bool _validCKS(System.Security.Cryptography.X509Certificates.X509Certificate2 cert, UnitModel _oUnitModel)
        {
            bool result = true;
            if (cert != null)
            {
                // A missing unit is replaced by a new UnitModel so the property reads below have
                // an object; its default values then decide the result.
                if (_oUnitModel == null)
                    _oUnitModel = new UnitModel();
                if (UnitModel._isAcountTest(_oUnitModel.C_TAX_CODE))
                {
                    result = true;
                }
                else
                {
                    if (vString._getValueToString(cert.SerialNumber) == vString._getValueToString(_oUnitModel.C_SERIAL_NUMBER))
                    {
                        // Compares dates only, so a certificate that expires today still passes.
                        if (cert.NotAfter.Date < DateTime.Now.Date)
                        {
                            Publib._showError("Thông tin chứng thư đã hết hạn.\r\nĐề nghị kiểm tra lại.", "Thông báo");
                            result = false;
                        }
                    }
                    else
                    {
                        Publib._showError("Chữ ký số hiện tại không đúng với thông tin chữ ký số đã đăng ký.\r\nĐề nghị kiểm tra lại.", "Thông báo");
                        result = false;
                    }
                }
            }
            else
            {
                Publib._showError("Chưa ký file", "Thông báo");
                result = false;
            }
            return result;
        }
    }
}
