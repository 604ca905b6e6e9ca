/*
 * Plain holder of eight string properties with no logic, so any formatting or validation is done
 * by the code that fills or reads it.
 */
namespace LIB.Excell
{
    public class ExcellGeneral
    {
        public string MaSoThue { get; set; }
        public string TenDonVi { get; set; }
        public string DiaChi { get; set; }
        public string SoDienThoai { get; set; }
        public string NgayThangNam { get; set; }
        public string NguoiKy { get; set; }
        public string CoQuanTiepNhanTB { get; set; }
        public string QuyNam { get; set; }
    }
}
