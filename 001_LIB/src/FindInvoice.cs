/*
 * Holds a set of invoice search criteria as settable properties: text filters, a date range,
 * nullable numeric bounds stored next to text comparison operators, and page size and number.
 * Every property is a string, number, bool, DateTime or nullable decimal, so Clone gives an
 * independent copy of the criteria.
 */
using System;

namespace LIB
{
    namespace Find
    {
        public class FindInvoice : ICloneable
        {
            public string MaKhoiDonVi { get; set; }
            public string TrangThai { get; set; }
            public string TrangThaiXuLyHoaDon { get; set; }
            public string LoaiTimKiem { get; set; }
            public string KyHoaDon { get; set; }
            public string Quy { get; set; }
            public string Nam { get; set; }
            public string Thang { get; set; }
            public string TuNgay { get; set; }
            public string DenNgay { get; set; }
            public string TheoNgay { get; set; }
            public string HinhThucHoaDon { get; set; }
            public string TrangThaiGuiHD { get; set; }
            public string LoaiHoaDon { get; set; }
            public string MaThanhToanBHYT { get; set; }
            public string MauHoaDon { get; set; }
            public string KyHieu { get; set; }
            public string SoBienBan { get; set; }
            /// <summary>
            /// Unlike TuSo and DenSo, this is a plain int, so an unset value reads as 0 and can't
            /// be told apart from an explicit 0.
            /// </summary>
            public int SoHoaDon { get; set; }
            public string SoHoaDonXacThuc { get; set; }
            public string MaSoThue { get; set; }
            public string MaKhachHang { get; set; }
            public string TenKhachHang { get; set; }
            public bool isLoadFirst { get; set; }
            public string TuKhoa { get; set; }
            public string PkUsername { get; set; }
            /// <summary>
            /// PageSize and PageNumber start at 0, because the constructor assigns nothing.
            /// </summary>
            public int PageSize { get; set; }
            public int PageNumber { get; set; }
            public string InvoiceSource { get; set; }
            public string MaDoiTuong { get; set; }
            public string InChuyenDoi { get; set; }
            public string NguoiMuaKy { get; set; }
            public string MaPhongBan { get; set; }
            public string KhoiDonVi { get; set; }
            /// <summary>
            /// Starts as DateTime.MinValue until it is assigned.
            /// </summary>
            public DateTime _dteCurent { get; set; }
            public string MenuCurent { get; set; }
            /// <summary>
            /// Nullable, so null marks an unset bound, which differs from a bound of 0.
            /// </summary>
            public decimal? TuSo { get; set; }
            public decimal? DenSo { get; set; }
            public string FromNumberInvoice { get; set; }
            public string ToNumberInvoice { get; set; }
            public string ToanTuSoSanhTuSo { get; set; }
            public string ToanTuSoSanhDenSo { get; set; }
            public string TyLeMienGiam { get; set; }
            public string HinhThucThem { get; set; }
            /// <summary>
            /// Leaves every string null, every number 0 and isLoadFirst false.
            /// </summary>
            public FindInvoice()
            {
            }
            public object Clone()
            {
                // MemberwiseClone makes a shallow copy. Because strings are immutable and the
                // other members are value types, setting a property on the copy never changes the
                // original. A mutable reference-type property added later would be shared between
                // the two.
                return this.MemberwiseClone();
            }
        }
    }
}
