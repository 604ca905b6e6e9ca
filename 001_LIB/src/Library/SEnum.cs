/*
 * Groups fixed codes into nested classes under SEnum, so callers write a code such as
 * SEnum.TrangThai.HoatDong instead of repeating the literal. The classes hold no state and no
 * methods; each nested class only buckets related status codes, permission and menu keys, category
 * codes, report types, table names and parameter keys. Every member except three static fields in
 * CauHinhHeThong is a const, which the C# compiler copies into each assembly that reads it, so a
 * changed value reaches a caller only after that caller is rebuilt. Several classes share
 * identical string values, so a stored code alone does not always tell which group it came from.
 */
using System;
namespace LIB.Library
{
    /// <summary>
    /// SEnum and its nested classes are ordinary non-static classes with no instance members, so
    /// members are reached through the type name. Some nested class names match constant names in
    /// other classes; DanhMuc.HinhThucThanhToan is a string while SEnum.HinhThucThanhToan is a
    /// class. The simple name a piece of code resolves therefore depends on which class it is
    /// written in.
    /// </summary>
    public class SEnum
    {
        /// <summary>
        /// General status words. TatCa has the same text as TrangThaiThu.TatCa, so either constant
        /// matches the same stored value.
        /// </summary>
        public class TrangThai
        {
            public const String TatCa = "TAT_CA";
            public const String HoatDong = "HOAT_DONG";
            public const String KhongHoatDong = "KHONG_HOAT_DONG";
            public const String MacDinh = "MAC_DINH";
            public const String ChiXem = "VIEW_ONLY";

            public class DangKyCQThue
            {
                public const string ChuaDangKy = "CHUA_TB_THUE";
                public const string DaDangKy = "DA_TB_THUE";
            }
            /// <summary>
            /// The class name ends in the non-ASCII letter Đ, which is a valid C# identifier
            /// character. Code that refers to it must type that exact letter, because a plain D
            /// names a different, nonexistent class.
            /// </summary>
            public class TrangThaiKyHĐ
            {
                public const string ChuaKy = "CHUA_KY";
                public const string DaKy = "DA_KY";
            }
            /// <summary>
            /// TuChoi here has the same text, "TU_CHOI", as TrangThaiHD.TuChoi, so equality against
            /// either constant matches a value stored through the other.
            /// </summary>
            public class TrangThaiChuyenDoi
            {
                public const string DangKyChuyenDoi = "DANG_KY_CHUYEN_DOI";
                public const string ChoChuyenDoi = "CHO_CHUYEN_DOI";
                public const string DangChuyenDoi = "DANG_CHUYEN_DOI";
                public const string ChuyenDoiLoi = "CHUYEN_DOI_LOI";
                public const string DaChuyenDoi = "DA_CHUYEN_DOI";
                public const string TuChoi = "TU_CHOI";
            }

            /// <summary>
            /// The values are comparison operator symbols, and two of them are two characters long.
            /// A check on the first character alone would read LonHonHoacBang ("&gt;=") as LonHon
            /// ("&gt;"), so the whole string has to be compared.
            /// </summary>
            public class SoSanh
            {
                public const String KhongSoSanh = "";
                public const String LonHon = ">";
                public const String NhoHon = "<";
                public const String Bang = "=";
                public const String NhoHonHoacBang = "<=";
                public const String LonHonHoacBang = ">=";
            }

            /// <summary>
            /// Lifecycle codes for an issued invoice. Three of them, GhiTam, ChoKy and XuatLoi,
            /// reappear with the same text in TrangThaiXuLyHD.
            /// </summary>
            public class TrangThaiHD
            {
                public const String GhiTam = "GHI_TAM";
                public const String DaKyDuyet = "DA_KY_DUYET";
                public const String ChoXuat = "CHO_XUAT";
                public const String ChoKy = "CHO_KY";
                public const String ChoDuyet = "CHO_DUYET";
                public const String TuChoi = "TU_CHOI";
                public const String DaXuat = "DA_XUAT";
                public const String GiuSo = "GIU_SO";
                public const String XuatLoi = "XUAT_LOI";
            }

            /// <summary>
            /// Codes for how an invoice relates to others: original, replaced, replacing, adjusted,
            /// adjusting or deleted. Most carry an HD_ prefix, but the entries below do not.
            /// </summary>
            public class TrangThaiXuLyHD
            {
                public const String HoaDonGoc = "HD_GOC";
                public const String HoaDonBiThayThe = "HD_BI_THAY_THE";
                public const String HoaDonThayThe = "HD_THAY_THE";
                public const String HoaDonBiDieuChinh = "HD_BI_DIEU_CHINH";
                public const String HoaDonDieuChinh = "HD_DIEU_CHINH";
                public const String HoaDonXoa = "HD_XOA";
                public const String HoaDonDieuChinhCK = "HD_DIEU_CHINH_CK";
                /// <summary>
                /// HoaDonGhiTam, HoaDonChoKy and HoaDonXuatLoi hold exactly the texts of
                /// TrangThaiHD.GhiTam, ChoKy and XuatLoi. A field holding "CHO_KY" therefore equals
                /// both TrangThaiHD.ChoKy and TrangThaiXuLyHD.HoaDonChoKy.
                /// </summary>
                public const String HoaDonGhiTam = "GHI_TAM";
                public const String HoaDonChuyenDoi = "HD_CHUYEN_DOI";
                public const String HoaDonChuaChuyenDoi = "HD_CHUA_CHUYEN_DOI";
                public const String HoaDonChoKy = "CHO_KY";
                public const String HoaDonXuatLoi = "XUAT_LOI";
            }

            /// <summary>
            /// These codes are digit strings, not numbers, so the string "3" never equals the int 3
            /// without a conversion. GhiTam here is "3", unlike TrangThaiHD.GhiTam ("GHI_TAM"), so
            /// the two GhiTam constants cannot stand in for each other.
            /// </summary>
            public class TrangThaiGuiHoaDon
            {
                public const String ChoKhNhan = "1";
                public const String KhDaNhan = "2";
                public const String GhiTam = "3";
                public const String ChoKy = "4";
            }

            public class HinhThucThemHoaDonMuaVao
            {
                public const String TuDong = "TU_DONG";
                public const String ThuCong = "THU_CONG";
            }

            public class FileDinhKem
            {
                public const String DaTaiFile = "DA_TAI_FILE";
                public const String ChuaTaiFile = "CHUA_TAI_FILE";
            }
            public class NhomHHDVMuaVao
            {
                public const String Nhom1 = "NHOM1";
                public const String Nhom2 = "NHOM2";
                public const String Nhom3 = "NHOM3";
                public const String Nhom4 = "NHOM4";
            }
            /// <summary>
            /// Agreement and refusal are the strings "1" and "0". TuChoi here is "0" while
            /// TrangThaiHD.TuChoi is "TU_CHOI", so the same member name carries different values
            /// depending on its class.
            /// </summary>
            public class LayNoiDungFileXacNhan
            {
                public const String DongY = "1";
                public const String TuChoi = "0";
            }
            /// <summary>
            /// The report state is the string "1" or "0". A numeric or boolean value has to be
            /// turned into this text before it is compared.
            /// </summary>
            public class TrangThaiBaoCaoThue
            {
                public const string DaBaoCao = "1";
                public const string ChuaBaoCao = "0";
            }
            /// <summary>
            /// DaDuyet and DungTruoc have the same text as TrangThaiTaiKhoan.DaDuyet and
            /// TrangThaiTaiKhoan.DungTruoc, so a value alone cannot tell a package status from an
            /// account status.
            /// </summary>
            public class GoiDichVu
            {
                public const string DaKichHoat = "DA_KICH_HOAT";
                public const string ChuaDuyet = "CHUA_DUYET";
                public const string ThueBao = "THUE_BAO";
                public const string HDMuaVao = "HD_MUA_VAO";
                public const string DaDuyet = "DA_DUYET";
                public const string HetHan = "HET_HAN";
                public const string DungTruoc = "DUNG_TRUOC";
                public const string ChuaKichHoat = "CHUA_KICH_HOAT";
                public const string KhongTonTai = "KHONG_TON_TAI";
            }

            /// <summary>
            /// Three members share the simple name DongBoHoaDon: this nested class, the const
            /// DanhMucQuyen.DongBoHoaDon and the const Menu.DongBoHoaDon. Qualify the name fully to
            /// reach the intended one.
            /// </summary>
            public class DongBoHoaDon
            {
                public const string ChuaDongBo = "CHUA_DONG_BO";
                public const string DangDongBo = "DANG_DONG_BO";
                public const string DaDongBo = "DA_DONG_BO";
                public const string DongBoLoi = "DONG_BO_LOI";
                public const string DongBoHD = "DONG_BO_HOA_DON";
            }
            public class CapNhatPhanMem
            {
                public const string DaCapNhat = "DA_CAP_NHAT";
                public const string CapNhatLai = "CAP_NHAT_LAI";
                public const string NgungCapNhat = "NGUNG_CAP_NHAT";
            }
        }

        /// <summary>
        /// The values are lower case. C# string equality is case-sensitive by default, so "Success"
        /// does not equal success unless an ignore-case comparison is used.
        /// </summary>
        public class statusAPI
        {
            public const string success = "success";
            public const string error = "error";
        }

        /// <summary>
        /// Role codes without a prefix. PheDuyet here is "PHE_DUYET", while DanhMucQuyen.PheDuyet
        /// is "GROUP.QLHD_PHE_DUYET", so role codes and permission group codes are distinct texts.
        /// </summary>
        public class GroupPermissionUser
        {
            public const String KeToanVien = "KE_TOAN_VIEN";
            public const String KeToanTruong = "KE_TOAN_TRUONG";
            public const String PheDuyet = "PHE_DUYET";
            public const String QuanTriHeThong = "QUAN_TRI_HE_THONG";
        }
        /// <summary>
        /// Many values are "GROUP." followed by a Menu key. For example, DangKy is "GROUP." plus
        /// Menu.DangKy, and TheoDoiDongBo is "GROUP." plus Menu.DongBoHoaDon ("QLHD_DBHD"). The
        /// pairing exists only in the text; nothing here computes one value from the other.
        /// </summary>
        public class DanhMucQuyen
        {
            // Menu giao diện
            public const string PhatHanh = "GROUP.QLHD_PHATHANH";
            public const string DangKy = "GROUP.QLHD_PHATHANH_DANG_KY";
            public const string TaoMau = "GROUP.QLHD_PHAHANH_MAU_HOA_DON";
            public const string DangKyPhatHanh = "GROUP.QLHD_PHAHANH_DANG_KY_PHAT_HANH";
            public const string LapHoaDon = "GROUP.QLHD_LHD";
            public const string LapHoaDonTuIn = "GROUP.QLHD_LHD_TU_IN";
            public const string LapHoaDonDatIn = "GROUP.QLHD_LHD_DAT_IN";
            public const string LapHoaDonDienTu = "GROUP.QLHD_LHD_DIEN_TU";
            public const string LapHoaDonXacThuc = "GROUP.QLHD_LHD_XAC_THUC";
            public const string XuLyHoaDon = "GROUP.QLHD_XLHD";
            public const string DieuChinh = "GROUP.QLHD_XLHD_DIEU_CHINH";
            public const string ThayThe = "GROUP.QLHD_XLHD_THAY_THE";
            public const string Xoa = "GROUP.QLHD_XLHD_XOA";
            public const string PheDuyet = "GROUP.QLHD_PHE_DUYET";
            public const string TraCuu = "GROUP.TRACUU";
            public const string BaoCao = "GROUP.BAOCAO";
            public const string TheoDoiDongBo = "GROUP.QLHD_DBHD";
            /// <summary>
            /// This value is not "GROUP." plus any Menu key: Menu.DongBoHoaDon is "QLHD_DBHD", and
            /// TheoDoiDongBo above is the entry that pairs with it.
            /// </summary>
            public const string DongBoHoaDon = "GROUP.QLHD_DONG_BO_HOA_DON";
            public const string HoaDonMuaHang = "GROUP.QLHD_HDMH";
            public const string HuongDan = "GROUP.HUONGDAN";
            public const string QuanTri = "GROUP.QUANTRI";
            public const string NguoiSuDung = "GROUP.QUANTRI_NGUOI_SU_DUNG";
            public const string DanhMuc = "GROUP.QUANTRI_DANH_MUC";
            public const string ThamSoHeThong = "GROUP.QUANTRI_THAM_SO_HE_THONG";
            public const string CapTaiKhoanTraCuu = "GROUP.QLHD_CTKHD";

        }

        /// <summary>
        /// Menu keys come in two spellings: upper-case underscore keys such as "QLHD_PHE_DUYET" and
        /// item-prefixed keys such as "itemQuanLyHD_GTGT". A lookup must use the exact text,
        /// including case.
        /// </summary>
        public class Menu
        {
            // Lập Hóa Đơn
            public const string DangKy = "QLHD_PHATHANH_DANG_KY";
            public const string TaoMau = "QLHD_PHAHANH_MAU_HOA_DON";
            public const string DangKyPhatHanh = "QLHD_PHAHANH_DANG_KY_PHAT_HANH";

            public const string HoaDonChoXuat = "itemQuanLyHD_HDChoXuat";

            public const string HoaDonGTGT = "itemQuanLyHD_GTGT";

            public const string HoaDonBaoHiem = "itemQuanLyHD_BAOHIEM";

            public const string HoaDonBanHang = "itemQuanLyHD_BanHang";

            public const string HoaDonBanVeMayBay = "itemQuanLyHD_BVMB";

            public const string PhieuThu = "itemQuanLyHD_PhieuThu";

            public const string PhieuXuatKhoKiemVCNB = "itemQuanLyHD_NoiBo";

            public const string PhieuXuatKhoGuiDL = "itemQuanLyHD_DaiLy";

            //Xử lý hóa đơn
            public const string PheDuyetHoaDon = "QLHD_PHE_DUYET";
            public const string XuLyHoaDon = "QLHD_XLHD";
            public const string CapTaiKhoanHoaDon = "QLHD_CTKHD";
            public const string DongBoHoaDon = "QLHD_DBHD";
            public const string HoaDonMuaHang = "QLHD_HDMH";

            // Danh mục  
            public const string LoaiDanhMuc = "itemDanhMuc_LoaiDanhMuc";
            public const string DoiTuongDanhMuc = "itemDanhMuc_DoiTuong";
            public const string DmKhachHang = "itemDanhMuc_KhachHang";
            public const string DmHangHoa = "itemDanhMuc_HangHoa";
            public const string DmKhoHang = "itemDanhMuc_KhoHang";
            public const string DmNhomHang = "itemDanhMuc_NhomHang";
            public const string DmMauEmail = "itemDanhMuc_MauEmail";
            public const string DmDonViTinh = "itemDanhMuc_DonViTinh";
            public const string DmHinhThucThanhToan = "itemDanhMuc_HTTT";
            public const string DmLoaiTien = "itemDanhMuc_LoaiTien";
            public const string DmCoQuanThue = "itemDanhMuc_CoQuanThue";
            public const string DmSoHDTrenTrang = "itemDanhMuc_SoHDTrenTrang";
            public const string DmDoiTuongKhachHang = "itemDanhMuc_DoiTuongKhachHang";
            public const string DmTyLeMienGiamHP = "itemDanhMuc_TyLeMienGiamHP";
            public const string DmDinhKhoan = "itemDanhMuc_DinhKhoan";
            public const string DmChiNhanh = "itemDanhMuc_ChiNhanh";
            public const string DmCauHinhNapExcel = "itemDanhMuc_CauHinhNapExcel";
            // Hướng dẫn
            public const string HuongDan = "HUONGDAN";
            // Tra cứu
            public const string ThongBao = "itemTraCuuBaoCao_ThongBao";

            // Cấu hình kết nối
            public const string CauHinhKetNoi = "HETHONG_CAU_HINH_KET_NOI";

            // Quản trị
            public const string NguoiSuDung = "QUANTRI_NGUOI_SU_DUNG";
            public const string ThongTinDoanhNghiep = "QUANTRI_TT_DOANH_NGHIEP";
            public const string ThamSoHeThong = "QUANTRI_THAM_SO_HE_THONG";

            public const string TraCuu = "TRACUU";
            public const string BaoCao = "BAOCAO";

            // Hệ thống
            public const string SaoLuuDL = "HETHONG_SAO_LUU";
            public const string KhoiPhucDL = "HETHONG_PHUC_HOI";
            public const string NhatKy = "HETHONG_NHAT_KY";
            public const string GiaHanDichVu = "GIAHAN_DICHVU";
            public const string MayChuMayTram = "HETHONG_MAY_TRAM";
            public const string DANGNHAP = "DANGNHAP";
        }

        /// <summary>
        /// Category codes, all DM_-prefixed except DoiTuongDanhMuc. Inside this class the constants
        /// HinhThucThanhToan, LoaiHoaDon, HinhThucHoaDon and DoiTuongKhachHang hide the SEnum-level
        /// classes of the same names. Code written here needs the SEnum. prefix to reach those
        /// classes.
        /// </summary>
        public class DanhMuc
        {
            public const String DoiTuongDanhMuc = "DOI_TUONG_DANH_MUC";
            public const String DonViTinh = "DM_DON_VI_TINH";
            public const String NoiSanXuat = "DM_NOI_XUAT_HOA_DON";
            public const String QuocGia = "DM_QUOC_GIA";
            public const String PhongBan = "DM_PHONG_BAN";
            public const String SoHDTrenTrang = "DM_SO_HS_TREN_TRANG";
            public const String TinhThanh = "DM_TINH_THANH";
            public const String HinhThucThanhToan = "DM_HINH_THUC_THANH_TOAN";
            public const String LoaiTien = "DM_LOAI_TIEN";
            public const String LoaiHoaDon = "DM_LOAI_HOA_DON";
            public const String LoaiHoaDonBv = "DM_LOAI_HOA_DON_BV";
            public const String HinhThucHoaDon = "DM_HINH_THUC_HOA_DON";
            public const String PhuongPhapKhauTru = "DM_PHUONG_PHAP_KHAU_TRU";
            public const String CoQuanThue = "DM_CO_QUAN_THUE";
            public const String DoiTuongKhachHang = "DM_DOI_TUONG_KHACH_HANG";
            public const String TyLeMienGiamHP = "DM_TY_LE_MIEN_GIAM_HOC_PHI";
            public const String DinhKhoan = "DM_DINH_KHOAN";
            public const String CauHinhNapExcel = "DM_CAU_HINH_NAP_EXCEL";
            public const String HinhThucThuTien = "DM_HINH_THUC_THU_TIEN";
            public const String NhomHangHoa = "DM_NHOM_HANG_HOA";
            public const String TyLeVAT = "DM_TY_LE_VAT";

            /// <summary>
            /// Each value equals its member name, so nameof(HDON) and HDON give the same text
            /// "HDON".
            /// </summary>
            public class ChuyenDoiDuLieu
            {
                public const String HDON = "HDON"; //Danh sách hóa đơn (hdong)
                public const String HHOA = "HHOA"; //Danh sách hàng hóa (hhoa)
                public const String KHANG = "KHANG"; //Danh sách khách hàng (khach)
                public const String NSDUNG = "NSDUNG";//Danh sách người dùng (nsdung)
                public const String MHDON = "MHDON";// Danh sách mẫu hóa đơn (mphanhhdong)
                public const String TBPHANH = "TBPHANH";//Danh sách thông báo phát hành (tbphanh)
                public const String TSHTHONG = "TSHTHONG";//Tham số hệ thống (tshthong)
                public const String TTKNOI = "TTKNOI";// Thông tin kết nối (ttkhac)
                public const String DMKHAC = "DMKHAC";//Danh mục khác (dmkhac)
                public const String NKHTHONG = "NKHTHONG";//Nhật ký hệ thống (nkyhthong)
                public const String DMDTHUV2 = "DMDTHUV2"; //Danh mục đối tượng thuế V2 (dmdvtv2)
                public const string SHDON = "SHDON"; //Số hóa đơn
                public const string GDVU = "GDVU"; //Gói dịch vụ
                public const string DMHTTTOAN = "DMHTTTOAN"; //Danh mục hình thức thanh toán
                public const string BKHDON = "BKHDON"; //Bảng kê hóa đơn
                public const string KHHOA = "KHHOA"; //Kho hàng hóa
                public const string NKHDON = "NKHDON"; //Nhóm hàng hóa
                public const string TTHSHDON = "TTHSHDON";//Thông tin hồ sơ hóa đơn
            }
            /// <summary>
            /// Two export modes. They differ only in the middle word: XUAT_VA_KY versus
            /// XUAT_CHO_KY.
            /// </summary>
            public class HinhThucXuat
            {
                public const String XuatVaKy = "XUAT_VA_KY";
                public const String XuatChoKy = "XUAT_CHO_KY";
            }
            /// <summary>
            /// The codes have the three-letter form of ISO 4217 currency codes and are kept in
            /// upper case.
            /// </summary>
            public class LoaiTienValue
            {
                public const String VND = "VND";
                public const String USD = "USD";
                public const String EUR = "EUR";
            }
            /// <summary>
            /// TM and CK match SEnum.HinhThucThanhToan.TM and SEnum.HinhThucThanhToan.CK. TMCK is a
            /// separate value: an equality check for "CK" does not match "TMCK", but a
            /// Contains("CK") check does.
            /// </summary>
            public class HinhThucThanhToanValue
            {
                public const String TM = "TM";
                public const String TMCK = "TMCK";
                public const String ChuyenKhoan = "CK";
            }

        }

        /// <summary>
        /// Each value is the same text as its member name. MySqlServer and SqlServer line up with
        /// the MySql and Sql table name lists in Table.
        /// </summary>
        public class ConnectionType
        {
            public const String MySqlServer = "MySqlServer";
            public const String SqlServer = "SqlServer";
            public const String DBOnline = "DBOnline";
        }

        /// <summary>
        /// Invoice form codes are single letters, unlike the word codes used elsewhere.
        /// DanhMuc.HinhThucHoaDon is a different value, a category code, despite the shared name.
        /// </summary>
        public class HinhThucHoaDon
        {
            public const String TuIn = "T";
            public const String DatIn = "P";
            public const String DienTu = "E";
            public const String XacThuc = "A";
        }
        /// <summary>
        /// Ways to cancel invoice numbers: all of them, by number range or by single number.
        /// </summary>
        public class HinhThucHuySo
        {
            public const String HuyToanBo = "HUY_TOAN_BO";
            public const String HuyTheoDaiSo = "HUY_THEO_DAI_SO";
            public const String HuyTheoSo = "HUY_THEO_SO";
        }
        public class HinhThucThanhToan
        {
            public const String CK = "CK";
            public const String TM = "TM";
        }
        /// <summary>
        /// Named period codes. QUY1 to QUY4 use digits in their member names but Roman numerals in
        /// their values; QUY4 is "QUYIV" and QUY3 is "QUYIII".
        /// </summary>
        public class KyHoaDon
        {
            // Khoảng thởi gian
            public const string HomNay = "HOM_NAY";
            public const string TuanNay = "TUAN_NAY";
            public const string DauTuanDenHienTai = "DAU_TUAN_DEN_HIEN_TAI";
            public const string ThangNay = "THANG_NAY";
            public const string DauThangDenHienTai = "DAU_THANG_DEN_HIEN_TAI";
            public const string QuyNay = "QUY_NAY";
            public const string DauQuyDenHienTai = "DAU_QUY_DEN_HIEN_TAI";
            public const string NamNay = "NAM_NAY";
            public const string DauNamDenHienTai = "DAU_NAM_DEN_HIEN_TAI";
            public const string SauThangDauNam = "SAU_THANG_DAU_NAM";
            public const string SauThangCuoiNam = "SAU_THANG_CUOI_NAM";
            public const string QUY1 = "QUYI";
            public const string QUY2 = "QUYII";
            public const string QUY3 = "QUYIII";
            public const string QUY4 = "QUYIV";

            public const string HomQua = "HOM_QUA";
            public const string TuanTruoc = "TUAN_TRUOC";
            public const string ThangTruoc = "THANG_TRUOC";
            public const string QuyTruoc = "QUY_TRUOC";
            public const string NamTruoc = "NAM_TRUOC";
            public const string TuanSau = "TUAN_SAU";
            public const string ThangSau = "THANG_SAU";
            public const string QuySau = "QUY_SAU";
            public const string NamSau = "NAM_SAU";

            /// <summary>
            /// KyI, KyII and CaNam differ from ThoiGianThuTien.HocKyI ("HKI"), HocKyII ("HKII") and
            /// CaNam ("CANAM"). For example, "CA_NAM" and "CANAM" differ by the underscore, so the
            /// two sets do not match each other.
            /// </summary>
            public const string KyI = "KY_I";
            public const string KyII = "KY_II";
            public const string CaNam = "CA_NAM";
        }

        public class HinhThucLayDuLieu
        {
            public const String FileExcel = "FileExcel";
            public const String FileXml = "FileXml";
        }

        /// <summary>
        /// Inside this class the simple name LayFileMau means the constant "LAY_FILE_MAU", not the
        /// sibling class SEnum.LayFileMau.
        /// </summary>
        public class ImportOrExportFile
        {
            public const String LayDuLieu = "LAY_DU_LIEU";
            public const String NapDuLieu = "NAP_DU_LIEU";
            public const String LayFileMau = "LAY_FILE_MAU";
        }
        /// <summary>
        /// Template file choices: a file filled with data or a blank file.
        /// </summary>
        public class LayFileMau
        {
            public const string FileDuLieu = "FILE_DU_LIEU";
            public const string FileTrang = "FILE_TRANG";
        }
        /// <summary>
        /// HTTP method names are case-sensitive, so these stay upper case to match the method text
        /// as sent.
        /// </summary>
        public class Method
        {
            public const String POST = "POST";
            public const String GET = "GET";
            public const String PUT = "PUT";
            public const String DELETE = "DELETE";
        }

        /// <summary>
        /// Khac ("KHAC") and DieuChinhKhac ("DC_KHAC") are different values. Khac has the same text
        /// as LoaiDieuChinh.Khac.
        /// </summary>
        public class HinhThucDieuChinh
        {
            public const String DieuChinhTang = "DC_TANG";
            public const String DieuChinhGiam = "DC_GIAM";
            public const String DieuChinhKhongThayDoiTien = "DC_KHONG_THAY_DOI_TIEN";
            public const String Khac = "KHAC";
            public const String DieuChinhKhac = "DC_KHAC";
        }
        /// <summary>
        /// Kinds of adjustment: goods and services, tax code, amount in words, customer name and
        /// address, or other.
        /// </summary>
        public class LoaiDieuChinh
        {
            public const String HangHoaDichVu = "HANGHOA_DICHVU";
            public const String MST = "MST";
            public const String TienChu = "TIENCHU";
            public const String TenKhachHang_DiaChi = "TENKHACHHANG_DIACHI";
            public const String Khac = "KHAC";
        }

        /// <summary>
        /// Values begin with either "BC/" or "BL_BC/". A StartsWith("BC/") test skips every BL_BC/
        /// entry, because those begin with "BL_". Many BL_BC entries come in _CK and _KCK pairs
        /// that differ only in that suffix.
        /// </summary>
        public class LoaiBaoCao
        {
            public const String BC26_AC = "BC26/AC";
            public const String BC_DLMISA = "BC/DLMISA";
            public const String BC_DLKETOAN = "BC/DLKETOAN";
            public const String BC_BANG_KE_BAN_RA = "BC/BANG_KE_BAN_RA";
            public const String BC_BANG_KE_MUA_VAO = "BC/BANG_KE_MUA_VAO";
            public const String BC_THDTNHOMKH = "BC/THDTNHOMKH";
            public const String BC_CTDTNHOMKH = "BC/CTDTNHOMKH";
            public const String BC_CTHHDVHOADON = "BC/CTHHDVHOADON";
            public const String BC_HOADONMUAVAOBANRA = "BC/HOADONMUAVAOBANRA";
            public const String BC_THTHUHOCPHI = "BC/THTHUHOCPHI";
            public const String BC_CTTHUHOCPHI = "BC/CTTHUHOCPHI";
            public const String BC_CTCONGNOTHUHOCPHI = "BC/CTCONGNOTHUHOCPHI";
            public const String BC_CTKHOANTHUKHAC = "BC/CTKHOANTHUKHAC";
            public const String BC_TMTHUEXUAT = "BC/TMTHUEXUAT";
            public const String BC_THDTNHOMKHBD = "BC/THDTNHOMKHBD";
            public const String BC_THDTNHOMKHBDT = "BC/THDTNHOMKHBDT";
            public const String BC_CTDTVIENPHI = "BC/CTDTVIENPHI";
            public const String BC_CTTHEONGUOIXUAT = "BC/CTTHEONGUOIXUAT";
            public const String BC_THTHEONGUOIXUAT = "BC/THTHEONGUOIXUAT";
            public const string BL_BC_BANG_THU_VA_TT_TIEN = "BL_BC/BANG_THU_VA_TT_TIEN";
            public const string BL_BC_TONG_HOP_CAC_LOAI_TIEN_THU = "BL_BC/TONG_HOP_CAC_LOAI_TIEN_THU";
            public const string BL_BC_TONG_HOP_CAC_LOAI_TIEN_THU_CK = "BL_BC/TONG_HOP_CAC_LOAI_TIEN_THU_CK";
            public const string BL_BC_TONG_HOP_DS_HSSV_CHUA_THU = "BL_BC/TONG_HOP_DS_HSSV_CHUA_THU";
            public const string BL_BC_TONG_HOP_TIEN_AN_THU_CK = "BL_BC/TONG_HOP_TIEN_AN_THU_CK";
            public const string BL_BC_TONG_HOP_HOC_PHI_CK = "BL_BC/TONG_HOP_HOC_PHI_CK";
            public const string BL_BC_TONG_HOP_CSBT_CK = "BL_BC/TONG_HOP_CSBT_CK";
            public const string BL_BC_TONG_HOP_XE_TUYEN_CK = "BL_BC/TONG_HOP_XE_TUYEN_CK";
            public const string BL_BC_NHAT_KY_THU_VA_BAN_GIAO = "BL_BC/NHAT_KY_THU_VA_BAN_GIAO";
            public const string BL_BC_TONG_HOP_CAC_LOAI_TIEN_THU_KCK = "BL_BC/TONG_HOP_CAC_LOAI_TIEN_THU_KCK";
            public const string BL_BC_TONG_HOP_TIEN_AN_THU_KCK = "BL_BC/TONG_HOP_TIEN_AN_THU_KCK";
            public const string BL_BC_TONG_HOP_HOC_PHI_KCK = "BL_BC/TONG_HOP_HOC_PHI_KCK";
            public const string BL_BC_TONG_HOP_CSBT_KCK = "BL_BC/TONG_HOP_CSBT_KCK";
            public const string BL_BC_TONG_HOP_XE_TUYEN_KCK = "BL_BC/TONG_HOP_XE_TUYEN_KCK";
            public const string BC_BANG_KE_HOA_DON_BAN_HANG = "BC/BANG_KE_HOA_DON_BAN_HANG";
        }

        /// <summary>
        /// Invoice type codes are two digits followed by letters. DuLieuTest.MauHoaDon starts with
        /// the same "01GTKT" text as GTKT.
        /// </summary>
        public class LoaiHoaDon
        {
            public const string GTKT = "01GTKT";
            public const string GTTT = "02GTTT";
            public const string XKNB = "03XKNB";
            public const string HGDL = "04HGDL";
            public const string KPTQ = "07KPTQ";
            public const string HSPT = "08HSPT";
        }

        /// <summary>
        /// Search context names whose values equal their member names.
        /// </summary>
        public class LoaiTimKiem
        {
            public const String LapHoaDon = "LapHoaDon";
            public const String XuLyHoaDon = "XuLyHoaDon";
            public const String PheDuyetHoaDon = "PheDuyetHoaDon";
            public const String TraCuu = "TraCuu";
        }
        /// <summary>
        /// SoTrangHienThi and SoHDTrenTrangMacDinh are int while MaxLengthConvert and DiVideNumber
        /// are long. Arithmetic mixing the two kinds yields long; for example, SoHDTrenTrangMacDinh
        /// * DiVideNumber is the long 30000.
        /// </summary>
        public class CauHinhHeThong
        {
            public const int SoTrangHienThi = 5;
            public const int SoHDTrenTrangMacDinh = 30;
            /// <summary>
            /// These three are static fields, not const, so they are read at run time. A
            /// reassignment anywhere in the process changes what later readers see, and a new
            /// initializer takes effect without rebuilding callers.
            /// </summary>
            public static string LinkAPI = "https://thongtindoanhnghiep.co/api/company/";
            public static string LinkHtmlMasoDoanhNghiep = "http://masocongty.vn/search?name=";
            public static string LinkHtmlThongTinDoanhNghiep = "http://www.thongtincongty.com/search/";
            public const long MaxLengthConvert = 5000;
            public const long DiVideNumber = 1000;
        }
        /// <summary>
        /// Crm is "CRM", which differs from ChucNangChuaCoTrenWeb.CRM ("12_CRM"), so the two cannot
        /// be compared as equal.
        /// </summary>
        public class NguonHoaDon
        {
            public const String IHD = "IHD";
            public const String Crm = "CRM";
        }
        public class ALIGNMENT
        {
            public const string ALIGN_LEFT = "ALIGN_LEFT";
            public const string ALIGN_RIGHT = "ALIGN_RIGHT";
            public const string ALIGN_CENTER = "ALIGN_CENTER";
        }
        /// <summary>
        /// The member names carry a PAGESIGN_ prefix but the values carry only PAGE_.
        /// PAGESIGN_FIRST is "PAGE_FIRST".
        /// </summary>
        public class PAGESIGN
        {
            public const string PAGESIGN_FIRST = "PAGE_FIRST";
            public const string PAGESIGN_LAST = "PAGE_LAST";
        }
        /// <summary>
        /// Holds a single signature position code.
        /// </summary>
        public class SIGNPOSITION
        {
            public const string DuoiNguoiBanHang = "DUOI_NGUOI_BAN_HANG";
        }

        public class DuLieuTest
        {
            public const String MaSoThue = "0000000000";
            /// <summary>
            /// Begins with the same "01GTKT" text as LoaiHoaDon.GTKT.
            /// </summary>
            public const String MauHoaDon = "01GTKT0/000";
        }

        /// <summary>
        /// Separators are mixed: "HS-SV", "DIEN-NUOC" and "BAO-HIEM" use hyphens while the others
        /// use underscores. PhiThueQuan has the same text as PhuongPhapKeKhaiThue.PhiThueQuan.
        /// </summary>
        public class KhoiDonVi
        {
            public const string DN = "DN";
            public const string HSSV = "HS-SV";
            public const string Yte = "YTE";
            public const string HangKhong = "HANG_KHONG";
            public const string TenTau = "TEN_TAU";
            public const string PhiThueQuan = "CHEXUAT_PHITHUEQUAN";
            public const string DienNuoc = "DIEN-NUOC";
            public const string BaoHiem = "BAO-HIEM";
        }
        /// <summary>
        /// This class shares a theme but no values with DanhMuc.TyLeMienGiamHP, which is a category
        /// code, "DM_TY_LE_MIEN_GIAM_HOC_PHI".
        /// </summary>
        public class TyLeMienGiamHocPhi
        {
            public const string KhongMienGiam = "KHONG_MIEN_GIAM";
            public const string MienGiam50 = "MIEN_GIAM_50";
            public const string MienGiam100 = "MIEN_GIAM_100";
        }

        /// <summary>
        /// Selects which date a search filters on: the creation date or the invoice date.
        /// </summary>
        public class TimKiemTheoNgay
        {
            public const string NgayTao = "NGAY_TAO";
            public const string NgayHoaDon = "NGAY_HOA_DON";
        }

        /// <summary>
        /// TrucTiep has the same "TRUC_TIEP" text as HinhThucDangKy.TrucTiep, and PhiThueQuan
        /// matches KhoiDonVi.PhiThueQuan.
        /// </summary>
        public class PhuongPhapKeKhaiThue
        {
            public const String KhauTru = "KHAU_TRU";
            public const String TrucTiep = "TRUC_TIEP";
            public const string PhiThueQuan = "CHEXUAT_PHITHUEQUAN";
        }

        /// <summary>
        /// Contract states are the digit strings "0", "1" and "2". ChoKy here is "1", while
        /// TrangThaiGuiHoaDon.ChoKy is "4" and TrangThaiHD.ChoKy is "CHO_KY": three ChoKy members
        /// with three different values.
        /// </summary>
        public class HopDong
        {
            public const string ChuaCoHopDong = "0";
            public const string ChoKy = "1";
            public const string DaKy = "2";
        }

        /// <summary>
        /// DungTruoc and DaDuyet repeat the texts of GoiDichVu.DungTruoc and GoiDichVu.DaDuyet.
        /// </summary>
        public class TrangThaiTaiKhoan
        {
            public const string DungTruoc = "DUNG_TRUOC";
            public const string DaDuyet = "DA_DUYET";
            public const string DaNgung = "DA_NGUNG";
            public const string ChoDuyet = "CHO_DUYET";
        }

        /// <summary>
        /// Parameter keys. KhoaTaiKhoan here is "LOCK_ACCOUNT" while MaLoi.KhoaTaiKhoan is "VE017".
        /// Inside this class the name CauHinhThapPhan means the constant "STRUCTURE_DECIMAL", not
        /// the class SEnum.CauHinhThapPhan.
        /// </summary>
        public class parameters
        {
           
            //Token 
            public const string JWT_TOKEN = "JWT_TOKEN";
            //Thông tin đăng nhập
            public const String ThongTinDangNhap = "CONFIG_ACCOUNT_INFO";
            // Khóa tài khoản
            public const String KhoaTaiKhoan = "LOCK_ACCOUNT";
            // Định dạng các số thập phân
            public const String CauHinhThapPhan = "STRUCTURE_DECIMAL";
            // Cấu hình thập phân theo ngoại tệ
            public const String CauHinhThapPhanNte = "STRUCTURE_DECIMAL_NTE";
            //Cấu hình sao lưu 
            public const String CauHinhSaoLuu = "CONFIG_BACKUP";
            // Đường dẫn service đối tác
            public const String LinkApiHoaDon = "LINK_API";
            // Mã số thuế, load thông tin kết nối, thông tin dịch vụ
            public const String SystemPara = "SYSTEM_PARA";
            public const String SystemParaNew = "SYSTEM_PARA_NEW";
            //email
            public const String ConfigEmail = "CONFIG_EMAIL";
            //Theo quy định hiện hành
            public const String NghiDinh92 = "NghiDinh92";
            public const String NghiQuyet43 = "NghiQuyet43";
            //tỷ lệ doanh thu
            public const string TyLeDoanhThu = "TY_LE_DOANH_THU";
            //Cấu hình chuyển đổi TT78
            public const String ConvertCircular78 = "ConvertCircular78";
            //Chuyển đổi 78
            public const String Da_Chuyen_Doi_TT78 = "Da_Chuyen_Doi_TT78";

            //Trạng thái đang lấy số
            public const String DangLaySo = "TAKING_NUMBER";
            //Trạng thái đồng bồ hóa đơn
            public const String DangDongBoHD = "SYNCHRONOUS_INVOICE";
            public const String RequestingApi = "REQUESTING_API";

            public const String ThongBaoCuoi = "NOTIFY_LAST";
            public const String KichHoatDungTruoc = "KICH_HOAT_DUNG_TRUOC";

            public const string ThongBaoPhatHanhMacDinh = "TBPH_MAC_DINH";

            /// <summary>
            /// These identifiers are held as strings, not Guid values. Some use upper-case hex and
            /// some lower-case. String equality is case-sensitive and Guid parsing is not, so
            /// comparing them as Guid, or with an ordinal ignore-case comparison, avoids a miss
            /// that comes only from letter case.
            /// </summary>
            public const string IdLuotHoaDonDongBo = "88888888-2fa7-4715-80f9-888888888888";
            public const string IdDongBoTrangThaiEmail = "C48A7A0A-903E-46E6-AA92-0274BC4A4662";
            public const string IdDongBoGoi = "8010E29D-BD76-407A-B019-76CEE5C9C378";
            public const string IdKiemtraMauhoadon = "9121E29D-BD76-407A-B019-76CEE5C9C489";
            public const string IdLayHoaDonMuahang = "8888E29D-BD69-407A-B019-76CEE5C9C309";
            public const string IdDayLaiHoaDonLenServer = "77777777-2fa7-4715-80f9-777777777777";
            public const string IdLuotXuatTuDongHoaDon = "99999999-2fa7-4715-80f9-888888888888";
            public const string IdChuyenDoiBanWeb = "0090f42d-0a04-4448-b977-dc7cb3a38314";

            // Thông tin chuyển đổi web
            public const string ThongTinDangKyChuyenDoiWeb = "INFO_DK_CHUYEN_DOI_WEB";
            public const string DanhMucChuyenDoi = "DANH_MUC_CHUYEN_DOI";

            public const string IdDongBoHoaDonChuaCoFileTrenCloud = "78537608-1C08-4036-98DF-21C66B5C44E7";

        }

        /// <summary>
        /// Registration channels. TrucTiep has the same text as PhuongPhapKeKhaiThue.TrucTiep.
        /// </summary>
        public class HinhThucDangKy
        {
            public const String TrucTiep = "TRUC_TIEP";
            public const String DaiLy = "DAI_LY";
            public const String CTV = "CTV";
        }

        /// <summary>
        /// Collection periods. The texts differ from the KyHoaDon period codes, for example "CANAM"
        /// here versus "CA_NAM" there.
        /// </summary>
        public class ThoiGianThuTien
        {
            public const string Thang = "THANG";
            public const string HocKyI = "HKI";
            public const string HocKyII = "HKII";
            public const string CaNam = "CANAM";
        }

        public class ChucNangChuaCoTrenWeb
        {
            public const string VE_MAY_BAY = "01_VE_MAY_BAY";
            public const string LOGISTIC = "02_LOGISTIC";
            public const string BAT_DONG_SAN = "03_BAT_DONG_SAN";
            public const string PHITHUEQUAN = "04_PHITHUEQUAN";
            public const string HD_TIEN_DIEN = " 05_HD_TIEN_DIEN";
            public const string THUENHATHAU = "06_THUENHATHAU";
            public const string THEO_LO_NUOC_SX = "THEO_LO_NUOC_SX";
            public const string PHIEU_XK_VAN_CHUYEN_NOI_BO = "08_PHIEU_XK_VAN_CHUYEN_NOI_BO";
            public const string PHIEU_XUAT_KH0_DAI_LY = "09_PHIEU_XUAT_KH0_DAI_LY";
            public const string KHOI_TRUONG_HOC = "10_KHOI_TRUONG_HOC";
            public const string HAI_COT_DON_GIA = "11_HAI_COT_DON_GIA";
            public const string CRM = "12_CRM";
        }
        public class Account
        {
            public const String efyadmin = "efyadmin";
        }

        /// <summary>
        /// Kinds of fee: tuition, other charges and extra classes.
        /// </summary>
        public class KhoanThu
        {
            public const String HocPhi = "HOCPHI";
            public const String CacKhoanKhac = "CACKHOANKHAC";
            public const String HocThem = "HOCTHEM";
        }

        /// <summary>
        /// Error codes come in two shapes: descriptive texts such as "LOI_PM" and short
        /// letter-and-digit codes such as "VE017". Both are matched as exact strings.
        /// </summary>
        public class MaLoi
        {
            public const String LoiPhanMem = "LOI_PM";
            public const String ValidXml = "PM_VALID_XML";
            public const string HoaDonTonTai = "HE017";
            public const string SaiThoiGian = "LECH_TIME";
            public const String KhoaTaiKhoan = "VE017";
            public const string MauHetSo = "MAU_HET_SO";
            public const String GoiDvHetHieuLuc = "GOI_HET_HIEU_LUC";
            public const String LoiKyFile = "LOI_KY_FILE";
            public const String LoiHeThong = "ERROR-SYS";
            //Lỗi validXSD
            public const String LoiValidXSD = "VE064";
        }

        /// <summary>
        /// The Sql and MySql lists hold 24 names each, in the same order. Each name in one list has
        /// a twin in the other that differs only in the mssql_ or mysql_ prefix, for example
        /// mssql_t_ihd_invoice and mysql_t_ihd_invoice. Adding a name to one list without the other
        /// breaks that one-to-one pairing.
        /// </summary>
        public class Table
        {
            public class Sql
            {
                public const String mssql_t_ihd_syn_invoice = "mssql_t_ihd_syn_invoice";
                public const String mssql_t_ihd_invoice = "mssql_t_ihd_invoice";
                public const String mssql_t_ihd_invoice_buy = "mssql_t_ihd_invoice_buy";
                public const String mssql_t_ihd_synchronous_invoice_logs = "mssql_t_ihd_synchronous_invoice_logs";
                public const String mssql_t_ihd_form_type = "mssql_t_ihd_form_type";
                public const String mssql_t_ihd_get_no_invoice = "mssql_t_ihd_get_no_invoice";
                public const String mssql_t_ihd_form_release = "mssql_t_ihd_form_release";
                public const String mssql_t_selvitia_service = "mssql_t_selvitia_service";
                public const String mssql_t_ihd_goods_relate_invoice = "mssql_t_ihd_goods_relate_invoice";
                public const String mssql_t_process = "mssql_t_process";
                public const String mssql_t_ihd_invoice_file = "mssql_t_ihd_invoice_file";
                public const String mssql_t_telterex_config = "mssql_t_telterex_config";
                public const String mssql_t_ihd_goods = "mssql_t_ihd_goods";
                public const String mssql_t_ihd_customer = "mssql_t_ihd_customer";
                public const String mssql_t_ihd_user = "mssql_t_ihd_user";
                public const String mssql_t_ihd_logs = "mssql_t_ihd_logs";
                public const String mssql_t_process_suppress = "mssql_t_process_suppress";
                public const String mssql_t_ihd_warehouse = "mssql_t_ihd_warehouse";
                public const String mssql_t_ihd_attach_file = "mssql_t_ihd_attach_file";
                public const String mssql_t_telterex_list = "mssql_t_telterex_list";
                public const String mssql_t_telterex_listtype = "mssql_t_telterex_listtype";
                public const String mssql_t_ihd_group_goods = "mssql_t_ihd_group_goods";
                public const String mssql_t_ihd_goods_relate_invoice_buy = "mssql_t_ihd_goods_relate_invoice_buy";
                public const String mssql_t_ihd_attach_file_buy = "mssql_t_ihd_attach_file_buy";
            }

            public class MySql
            {
                public const String mysql_t_ihd_syn_invoice = "mysql_t_ihd_syn_invoice";
                public const String mysql_t_ihd_invoice = "mysql_t_ihd_invoice";
                public const String mysql_t_ihd_invoice_buy = "mysql_t_ihd_invoice_buy";
                public const String mysql_t_ihd_synchronous_invoice_logs = "mysql_t_ihd_synchronous_invoice_logs";
                public const String mysql_t_ihd_form_type = "mysql_t_ihd_form_type";
                public const String mysql_t_ihd_get_no_invoice = "mysql_t_ihd_get_no_invoice";
                public const String mysql_t_ihd_form_release = "mysql_t_ihd_form_release";
                public const String mysql_t_selvitia_service = "mysql_t_selvitia_service";
                public const String mysql_t_ihd_goods_relate_invoice = "mysql_t_ihd_goods_relate_invoice";
                public const String mysql_t_process = "mysql_t_process";
                public const String mysql_t_ihd_invoice_file = "mysql_t_ihd_invoice_file";
                public const String mysql_t_telterex_config = "mysql_t_telterex_config";
                public const String mysql_t_ihd_goods = "mysql_t_ihd_goods";
                public const String mysql_t_ihd_customer = "mysql_t_ihd_customer";
                public const String mysql_t_ihd_user = "mysql_t_ihd_user";
                public const String mysql_t_ihd_logs = "mysql_t_ihd_logs";
                public const String mysql_t_process_suppress = "mysql_t_process_suppress";
                public const String mysql_t_ihd_warehouse = "mysql_t_ihd_warehouse";
                public const String mysql_t_ihd_attach_file = "mysql_t_ihd_attach_file";
                public const String mysql_t_telterex_list = "mysql_t_telterex_list";
                public const String mysql_t_telterex_listtype = "mysql_t_telterex_listtype";
                public const String mysql_t_ihd_group_goods = "mysql_t_ihd_group_goods";
                public const String mysql_t_ihd_goods_relate_invoice_buy = "mysql_t_ihd_goods_relate_invoice_buy";
                public const String mysql_t_ihd_attach_file_buy = "mysql_t_ihd_attach_file_buy";
            }
        }

        public class Logs
        {
            /// <summary>
            /// The value is Vietnamese text with diacritics. An ordinal comparison against the same
            /// words written in decomposed Unicode form would not match.
            /// </summary>
            public const String GuiLaiMail = "Gửi lại hóa đơn cho khách hàng";
        }

        /// <summary>
        /// Customer types. DanhMuc.DoiTuongKhachHang, which shares the name, is the category code
        /// "DM_DOI_TUONG_KHACH_HANG".
        /// </summary>
        public class DoiTuongKhachHang
        {
            public const String CaNhan = "CA_NHAN";
            public const String DoanhNghiep = "DOANH_NGHIEP";
            public const String KhachLe = "KHACH_LE";
            public const String DacThu = "DAC_THU";
        }

        /// <summary>
        /// The account numbers are kept as strings so that leading zeros survive. As a number,
        /// 0200891120 would become 200891120 and no longer match the ten-digit text.
        /// </summary>
        public class TaiKhoanDonVi
        {
            public const string RaldaTixHaiPhong = "0200891120";
            public const string DraveVexHaiPhong = "0200887156";
            public const string Demo1 = "0102519043";
            public const string Demo2 = "0102519044";
            public const string Demo3 = "0102519045";
            public const string Demo4 = "0102519046";
        }

        // Registry Window
        public class RegistryWindow
        {
            /// <summary>
            /// Names of values stored under the iHoaDon key below.
            /// </summary>
            public class ValueName
            {
                public const string UsernameList = "UsernameList";
                public const string TenDangNhap = "TenDangNhap";
            }
            /// <summary>
            /// The verbatim @ string keeps each backslash literal. The path starts with a root key
            /// name, the full-path form that Microsoft.Win32.Registry.GetValue and SetValue take.
            /// </summary>
            public const string iHoaDon = @"HKEY_CURRENT_USER\iHOA_DON";
        }

        /// <summary>
        /// String and string are aliases of the same System.String type, so the mixed spellings
        /// here and throughout change nothing.
        /// </summary>
        public class KieuTichHopCrm
        {
            public const String Api = "API";
            public const string DbTrungGian = "DBTRUNGGIAN";
        }
        /// <summary>
        /// Keys for the number of decimal places per field. DonGiaNTE is "DONGIA_NT", with no
        /// underscore inside DONGIA, unlike DonGia ("DON_GIA"), so the texts must be copied
        /// exactly.
        /// </summary>
        public class CauHinhThapPhan
        {
            public const string DonGia = "DON_GIA";
            public const string SoLuong = "SO_LUONG";
            public const string ChiSoCu = "CHI_SO_CU";
            public const string ChiSoMoi = "CHI_SO_MOI";
            public const string HeSo = "HE_SO";
            public const string PhiBVMT = "PHI_BVMT";
            public const string DonGiaNTE = "DONGIA_NT";
            public const string ThanhTien = "THANH_TIEN";
            public const string Vat = "VAT";
            public const string TyLeCK = "TY_LE_CK";
            public const string TienCK = "TIEN_CHIETKHAU";
            public const string TienThue = "TIEN_THUE";
            public const string TongTien = "TONG_TIEN";
            public const string TongTienThanhToan = "TONGTIEN_THANHTOAN";
            public const string DonGiaSauChietKhau = "DONGIA_SAU_CHIET_KHAU";
            public const string TyGia = "TY_GIA";
        }

        /// <summary>
        /// Payment collection states. TatCa has the same text as TrangThai.TatCa.
        /// </summary>
        public class TrangThaiThu
        {
            public const string TatCa = "TAT_CA";
            public const string DaThu = "DA_THU";
            public const string ChuaThu = "CHUA_THU";
        }
        /// <summary>
        /// Names of two kinds of hardware security module for signing.
        /// </summary>
        public class HSMType
        {
            public const String HSMUtimaco = "HSMUtimaco";
            public const String HSMMini = "HSMMini";
        }
        /// <summary>
        /// Grid identifiers are zero-padded two-digit strings. Ordinal string order matches numeric
        /// order only while every value keeps that width; "10" would sort before "2".
        /// </summary>
        public class GridView
        {
            public const string DanhSachHoaDonChoXuat = "01";
            public const string DanhSachLapHoaDon = "02";
            public const string DanhSachXuLyLapHoaDon = "03";
            public const string NapDanhSachHoaDonTuExcel = "04";
            public const string NapDanhSachTraCuu = "05";
        }
    }
}
