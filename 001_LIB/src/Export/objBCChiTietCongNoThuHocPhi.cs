/*
 * Builds a tuition debt report for a comma-separated list of class codes, giving one row per
 * student and a header row per class. Live invoices are left-joined to each class's students, and
 * each row gets a fee level from the invoice period and exemption code plus a note built from the
 * invoice's goods lines. Rows are then merged per student, with payments summed and debt floored
 * at zero. Students are numbered within their class, each header row gets the class subtotals, and
 * a grand total row is appended last.
 */
using LIB.Find;
using LIB.Library;
using LIB.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Export
{
    public class objBCChiTietCongNoThuHocPhi
    {
        public string InvoiceId { get; set; }
        /// <summary>
        /// Holds the running number for a student row, the class code for a class header row, or
        /// the "Tổng cộng: " label for the final total row.
        /// </summary>
        public string STT { get; set; }
        public string NgayHoaDon { get; set; }
        public string SoHoaDon { get; set; }
        public string MaLop { get; set; }
        public string MaMienGiam { get; set; }
        public string TenMienGiam { get; set; }
        public string MaHssv { get; set; }
        public string TenHssv { get; set; }
        public decimal? MucHocPhi { get; set; }
        public decimal? SoTienDaNop { get; set; }
        /// <summary>
        /// Fee minus total paid, never below zero; it is only filled once rows are merged per
        /// student.
        /// </summary>
        public decimal? CongNo { get; set; }
        public string GhiChu { get; set; }
        public string NoiDungThu { get; set; }


        public static List<objBCChiTietCongNoThuHocPhi> _loadData(objSettings _objSettings, List<InvoiceModel> _lstInvoice, string _lop, FindInvoice _find, string _trangthaithu)
        {
            // Invoices with status HD_XOA or HD_BI_THAY_THE are dropped before anything else, so
            // they neither affect the CHUA_THU/DA_THU filters nor add to amounts paid.
            _lstInvoice = _lstInvoice.Where(p => vString._getValueToString(p.C_PROCESS_INVOICE_STATUS) != "HD_XOA" && vString._getValueToString(p.C_PROCESS_INVOICE_STATUS) != "HD_BI_THAY_THE").ToList();
            var _lst = new List<objBCChiTietCongNoThuHocPhi>();
            var _lstDoiTuong = new List<CustomerModel>();
            var _lstDoiTuongTemp = new List<CustomerModel>();
            // The DecimalSymbolComma setting picks which culture formats the money amounts written
            // into the notes.
            var _specificCulture = _objSettings._oSystemPara.DecimalSymbolComma ? "en-US" : "vi-VN";
            _lstDoiTuong = CustomerModel._loadData(_objSettings);
            var _arrLop = _lop.Split(',');
            for (var i = 0; i < _arrLop.Length; i++)
            {
                // Header row for the class: its code equals the class code, and the "_END" suffix
                // on its name is how the subtotal sums below tell it apart from student rows.
                var itemLop = new CustomerModel();
                itemLop.C_CODE = vString._getValueToString(_arrLop[i]);
                itemLop.C_NAME = vString._getValueToString(_arrLop[i]) + "_END";
                itemLop.C_GROUP_CODE = vString._getValueToString(_arrLop[i]);
                var _lstByLop = _lstDoiTuong.Where(p => vString._getValueToString(p.C_GROUP_CODE) == vString._getValueToString(_arrLop[i])).OrderBy(p => p.FirstName).ToList();
                // CHUA_THU keeps students with no live invoice. DA_THU keeps each student with at
                // least one, once, since the join below already gives a row per invoice. Any other
                // value keeps the whole class.
                if (_trangthaithu == "CHUA_THU")
                    _lstByLop = _lstByLop.Where(a => !_lstInvoice.Select(b => b.C_CUSTOMER_CODE).Contains(a.C_CODE)).ToList();
                else if (_trangthaithu == "DA_THU")
                    _lstByLop = _lstByLop.Join(_lstInvoice, p => p.C_CODE, w => w.C_CUSTOMER_CODE, (p, w) => p).Distinct().ToList();
                // A class left with no students after filtering gets no header row either, so it
                // vanishes from the report.
                if (_lstByLop != null && _lstByLop.Count > 0)
                {
                    _lstDoiTuongTemp.Add(itemLop);
                    _lstDoiTuongTemp.AddRange(_lstByLop);
                }
            }
            var _lstDanhMuc = new List<CategorysTypeModel>();
            // Lookup list of exemption rates, matched on an invoice's C_FREE_REDUCED to fill
            // TenMienGiam.
            var _lstTyLeMienGiam = vSelectBox._loadDanhMuc(_objSettings, "DM_TY_LE_MIEN_GIAM_HOC_PHI", ref _lstDanhMuc);
            // Left outer join: a student with three invoices yields three rows, and one with none
            // yields a single row with empty invoice fields and SoTienDaNop zero. Header rows are
            // joined by their class code as well.
            _lst = _lstDoiTuongTemp.GroupJoin(_lstInvoice, hs => hs.C_CODE, invoice => invoice.C_CUSTOMER_CODE, (hs, gj) => new { hs, gj }).SelectMany(a => a.gj.DefaultIfEmpty(), (hs, subpet) => new objBCChiTietCongNoThuHocPhi()
            {
                InvoiceId = subpet != null ? subpet.PK_INVOICE : "",
                SoHoaDon = subpet != null ? InvoiceModel._replaceSoHoaDon(subpet.C_INVOICE_NUMBER) : "",
                NgayHoaDon = subpet == null ? "" : subpet.C_INVOICE_DATE.HasValue ? subpet.C_INVOICE_DATE.Value.ToString("dd/MM/yyyy") : "",
                MaLop = hs.hs != null ? hs.hs.C_GROUP_CODE : "",
                MaHssv = hs.hs != null ? hs.hs.C_CODE : "",
                TenHssv = hs.hs != null ? hs.hs.C_NAME : "",
                SoTienDaNop = subpet != null ? NumberUtils._attemptConvertDecimal(subpet.C_TOTAL_PAYMENT) : decimal.Zero,
                MaMienGiam = subpet != null ? subpet.C_FREE_REDUCED : "",
                TenMienGiam = _lstTyLeMienGiam.Where(p => p.C_CODE == (subpet != null ? subpet.C_FREE_REDUCED : "")).FirstOrDefault() != null
                                    ? _lstTyLeMienGiam.Where(p => p.C_CODE == (subpet != null ? subpet.C_FREE_REDUCED : "")).FirstOrDefault().C_NAME
                                    : "",
                NoiDungThu = subpet != null ? subpet.C_REASON : ""
            }).ToList();
            //------------Mức học phí==============
            #region get muc hoc phi
            _lst.Select(item => item).ToList().ForEach(p =>
            {
                // Divisor for the 50% exemption.
                var loaiTinhHP = 2;
                // Fee is MoneyOfMonth times the months in the period, e.g. 100,000 per month for
                // KY_II gives 500,000; any unlisted period uses a single month.
                if (_find.KyHoaDon == "KY_I")
                    p.MucHocPhi = _objSettings._oSystemPara.MoneyOfMonth * 4;
                else if (_find.KyHoaDon == "KY_II")
                    p.MucHocPhi = _objSettings._oSystemPara.MoneyOfMonth * 5;
                else if (_find.KyHoaDon == "CA_NAM" || _find.KyHoaDon == "NAM_TRUOC" || _find.KyHoaDon == "NAM_SAU" || _find.KyHoaDon == "NAM_NAY")
                    p.MucHocPhi = _objSettings._oSystemPara.MoneyOfMonth * 9;
                else
                    p.MucHocPhi = _objSettings._oSystemPara.MoneyOfMonth;
                // Exemption is applied to the fee here: with the example above, MIEN_GIAM_50 gives
                // 500,000 / 2 = 250,000.
                if (p.MaMienGiam == "MIEN_GIAM_50")
                    p.MucHocPhi = p.MucHocPhi / loaiTinhHP;
                else if (p.MaMienGiam == "MIEN_GIAM_100") p.MucHocPhi = 0;
                // An empty exemption code is normalised so the merge step can test against
                // KHONG_MIEN_GIAM.
                if(vString._getValueToString(p.MaMienGiam) == "")
                    p.MaMienGiam = "KHONG_MIEN_GIAM";
                // Goods are looked up for every row, including rows whose InvoiceId is empty
                // because the student had no invoice.
                var _lstGoods = GoodsRelateInvoiceModel._loadDataByInvoice(_objSettings, p.InvoiceId);
                if (_lstGoods.Count > 0)
                {
                    // For 02GTTT the note has the form "- Ngày hóa đơn <date>, số hóa đơn
                    // <number>: <goods names>, Tổng tiền: <amount paid> đồng.", and the date and
                    // number parts are omitted when the row has no invoice date.
                    if (_find.LoaiHoaDon == "02GTTT")
                        p.GhiChu = (vString._getValueToString(p.NgayHoaDon) != "" ? "- Ngày hóa đơn " + p.NgayHoaDon : "") + (vString._getValueToString(p.NgayHoaDon) != "" ? ", số hóa đơn " + p.SoHoaDon + ": " : "") + string.Join("\r\n", _lstGoods.Select(c => c.C_GOODS_NAME).ToArray()) + ", Tổng tiền: " +
                   ConvertObject._convertDecimalToStringN(_specificCulture, NumberUtils._attemptConvertDecimal(p.SoTienDaNop), 0) + " đồng.";
                    else
                    {
                        string GhiChu = "";
                        _lstGoods.Select(item => item).ToList().ForEach(w =>
                        {
                            // A goods line with no payment amount is written as name and quantity
                            // (C_NUMBER), while one with a payment is written as name and amount.
                            // Lines whose payment is zero or negative are left out.
                            if (!w.C_TOTAL_PAYMENT.HasValue)
                                GhiChu += vString._getValueToString(w.C_GOODS_NAME) + "= " + ConvertObject._convertDecimalToStringN(_specificCulture, NumberUtils._attemptConvertDecimal(w.C_NUMBER), 0) + "\r\n";
                            else
                            {
                                if (NumberUtils._attemptConvertDecimal(w.C_TOTAL_PAYMENT) > decimal.Zero)
                                    GhiChu += vString._getValueToString(w.C_GOODS_NAME) + "= " + ConvertObject._convertDecimalToStringN(_specificCulture, NumberUtils._attemptConvertDecimal(w.C_TOTAL_PAYMENT), 0) + " đồng \r\n";
                            }
                            
                        });
                        p.GhiChu = GhiChu;
                        // The fee has already been reduced above, so resetting the code here only
                        // changes what later steps read from MaMienGiam, not the fee.
                        p.MaMienGiam = "KHONG_MIEN_GIAM";
                    }
                }
            });
            #endregion
            #region gopphieuthu
            // Rows are merged per student code, in order of first appearance, so each class header
            // row stays ahead of its students. The first row of a group supplies fee, names, and
            // invoice number and date, while payments are summed; e.g. fee 500,000 with payments
            // 200,000 and 350,000 gives CongNo 0, not -50,000.
            if (_find.LoaiHoaDon == "02GTTT")
            {
               // The exemption line and the "Khoản thu đã nộp:" heading depend only on the group's
               // first row, and the note is built only when that first row's note is non-empty.
               _lst = _lst.GroupBy(l => l.MaHssv).Select(cl => new objBCChiTietCongNoThuHocPhi
               {
                   MaLop = cl.First().MaLop,
                   MaHssv = cl.First().MaHssv,
                   TenHssv = cl.First().TenHssv,
                   MucHocPhi = cl.First().MucHocPhi,
                   SoHoaDon = cl.First().SoHoaDon,
                   NgayHoaDon = cl.First().NgayHoaDon,
                   SoTienDaNop = cl.Sum(c => c.SoTienDaNop),
                   CongNo = cl.First().MucHocPhi - cl.Sum(c => c.SoTienDaNop) < 0 ? 0 : cl.First().MucHocPhi - cl.Sum(c => c.SoTienDaNop),
                   GhiChu = vString._getValueToString(cl.First().GhiChu)  != "" ? (vString._getValueToString(cl.First().MaMienGiam) != "KHONG_MIEN_GIAM" ? "Hưởng miễn, giảm: " + cl.First().TenMienGiam + "\r\n" : "") + "Khoản thu đã nộp:\r\n" + string.Join("\r\n", cl.Select(c => c.GhiChu).ToArray()) : "",
                   NoiDungThu = cl.First().NoiDungThu
               }).ToList();
            }
            else
            {
                // Same merge as above, except the note is just every row's note joined by line
                // breaks.
                _lst = _lst.GroupBy(l => l.MaHssv).Select(cl => new objBCChiTietCongNoThuHocPhi
                {
                    MaLop = cl.First().MaLop,
                    MaHssv = cl.First().MaHssv,
                    TenHssv = cl.First().TenHssv,
                    MucHocPhi = cl.First().MucHocPhi,
                    SoHoaDon = cl.First().SoHoaDon,
                    NgayHoaDon = cl.First().NgayHoaDon,
                    SoTienDaNop = cl.Sum(c => c.SoTienDaNop),
                    CongNo = cl.First().MucHocPhi - cl.Sum(c => c.SoTienDaNop) < 0 ? 0 : cl.First().MucHocPhi - cl.Sum(c => c.SoTienDaNop),
                    GhiChu = vString._getValueToString(cl.First().GhiChu) != "" ? string.Join("\r\n", cl.Select(c => c.GhiChu).ToArray()) : "",
                    NoiDungThu = cl.First().NoiDungThu
                })
             .ToList();
            }
            #endregion
            // Numbering is restarted for each class: student rows get 1, 2, 3 in list order, which
            // is the FirstName order from the class query.
            for (var i = 0; i < _arrLop.Length; i++)
            {
                var _index = 0;
                _lst.Where(itemUpdate => itemUpdate.MaLop == vString._getValueToString(_arrLop[i])).ToList().ForEach(p =>
                {
                    if (p.MaHssv != vString._getValueToString(_arrLop[i]))
                        p.STT = (++_index).ToString();
                    else
                    {
                        // A header row is recognised by its student code equalling the class code,
                        // and it shows the class code in STT instead of a number.
                        p.STT = vString._getValueToString(_arrLop[i]);
                        var _lstUpdate = _lst.Where(w => vString._getValueToString(w.MaLop) == vString._getValueToString(_arrLop[i])).ToList();
                        // More than one row means the class has students besides the header.
                        // Subtotals skip the header by its "_END" name, and only STT is changed on
                        // student rows, so the sums come out the same whatever order the rows are
                        // visited in.
                        if (_lstUpdate != null && _lstUpdate.Count > 1)
                        {
                            p.MucHocPhi = _lst.Where(w => vString._getValueToString(w.MaLop) == vString._getValueToString(_arrLop[i]) && vString._getValueToString(w.TenHssv) != vString._getValueToString(_arrLop[i]) + "_END").Sum(w => NumberUtils._attemptConvertDecimal(w.MucHocPhi));
                            p.SoTienDaNop = _lst.Where(w => vString._getValueToString(w.MaLop) == vString._getValueToString(_arrLop[i]) && vString._getValueToString(w.TenHssv) != vString._getValueToString(_arrLop[i]) + "_END").Sum(w => NumberUtils._attemptConvertDecimal(w.SoTienDaNop));
                            p.CongNo = _lst.Where(w => vString._getValueToString(w.MaLop) == vString._getValueToString(_arrLop[i]) && vString._getValueToString(w.TenHssv) != vString._getValueToString(_arrLop[i]) + "_END").Sum(w => NumberUtils._attemptConvertDecimal(w.CongNo));
                        }
                        else
                        {
                            // A header with no students under it shows blank amounts rather than
                            // zero.
                            p.MucHocPhi = null;
                            p.SoTienDaNop = null;
                            p.CongNo = null;
                        }
                    }
                });
            }
            if (_lst != null && _lst.Count > 0)
            {
                var _temp = new objBCChiTietCongNoThuHocPhi();
                _temp.STT = "Tổng cộng: ";
                // Only rows whose STT converts to a number above zero are summed, which the
                // numbering loop gives to student rows, so class subtotals are not counted twice.
                _temp.MucHocPhi = _lst.Where(p => NumberUtils._attemptConvertInt(p.STT) > 0).Sum(p => NumberUtils._attemptConvertDecimal(p.MucHocPhi));
                _temp.SoTienDaNop = _lst.Where(p => NumberUtils._attemptConvertInt(p.STT) > 0).Sum(p => NumberUtils._attemptConvertDecimal(p.SoTienDaNop));
                _temp.CongNo = _lst.Where(p => NumberUtils._attemptConvertInt(p.STT) > 0).Sum(p => NumberUtils._attemptConvertDecimal(p.CongNo));
                _lst.Add(_temp);
            }
            // Order of the result is each class header followed by its students, with the grand
            // total row last whenever there is any data.
            return _lst;
        }
    }
}
