/*
 * Detail record made mostly of string fields as received, with start_date as its only DateTime and
 * stt as an int.
 */
using System;
using LIB.Library;

namespace LIB.API.Output
{
    public class objChiTietThongBaoPhatHanh
    {
        /// <summary>
        /// start_date is a non-nullable DateTime, so it reads DateTime.MinValue until assigned,
        /// unlike the string dates below, which stay null.
        /// </summary>
        public DateTime start_date { get; set; }
        public string SoLuong { get; set; }
        public int stt { get; set; }
        public string ach_id { get; set; }
        public string ach_lan_thaydoi { get; set; }
        public string ach_ma { get; set; }
        public string ach_ten { get; set; }
        public string da_sdung { get; set; }
        public string den_so { get; set; }
        public string id { get; set; }
        public string kyhieu { get; set; }
        public string lan_thaydoi { get; set; }
        public string link { get; set; }
        public string ngay_hopdong { get; set; }
        public string ngay_sdung { get; set; }
        public string nin_ten { get; set; }
        public string nin_tin { get; set; }
        public string search { get; set; }
        public string so_hopdong { get; set; }
        /// <summary>
        /// soluong and SoLuong are two distinct properties because C# names are case-sensitive;
        /// setting one leaves the other unchanged.
        /// </summary>
        public string soluong { get; set; }
        public string tbh_id { get; set; }
        public string tu_so { get; set; }
        public string ngay_phathanh { get; set; }
        public string so_thong_bao { get; set; }
        public string cqt_ten { get; set; }
        public string ngay_nhan_tbao { get; set; }
    }
}
