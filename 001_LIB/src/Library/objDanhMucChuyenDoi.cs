/*
 * Carries a set of independent yes/no switches, one per kind of data, together with the TuNgay and
 * DenNgay bounds. It has no logic, so the code that fills or reads it decides what each switch
 * selects.
 */
using Newtonsoft.Json;
using DevExpress.Data.Filtering;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using LIB.Library;
using LIB.Model;

namespace LIB.Library
{    
    public class objDanhMucChuyenDoi
    {
        public bool IsMauHoaDon { get; set; }
        public bool IsThongBaoPhatHanh { get; set; }
        public bool IsKhachHang { get; set; }
        public bool IsNguoiSuDung { get; set; }
        public bool IsDanhMucDacThu { get; set; }
        public bool IsDanhMucKhac { get; set; }
        public bool IsHinhThucThanhToan { get; set; }
        public bool IsThamSoHeThong { get; set; }
        public bool IsHoaDon { get; set; }
        public bool IsHangHoa { get; set; }
        public bool IsGoiDichVu { get; set; }
        public bool IsThongTinHuyHD { get; set; }
        public bool IsNhatKyHoaDon { get; set; }
        public bool IsKhoHangHoa { get; set; }
        public bool IsBangKeHoaDon { get; set; }
        public bool IsSoLonNhatTBPH { get; set; }
        /// <summary>
        /// Held as plain strings with no parsing or range check here, so readers must handle null,
        /// empty or badly formed values.
        /// </summary>
        public string TuNgay { get; set; }
        public string DenNgay { get; set; }

        public objDanhMucChuyenDoi()
        {
        }
    }
}
