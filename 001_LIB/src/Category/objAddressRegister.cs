/*
 * Address register entry made only of string properties: c_-prefixed code, status, name, owner and
 * parent fields, then tinh_thanh, quan_huyen, dia_chi and paired ma_/ten_ fields for tinh, huyen
 * and xa.
 */
namespace LIB.Category
{
    public class objAddressRegister
    {
        public string c_code { get; set; }
        public string c_status { get; set; }
        public string c_name { get; set; }
        public string c_owner_code { get; set; }
        public string tinh_thanh { get; set; }
        public string quan_huyen { get; set; }
        public string c_ma_dbhc { get; set; }
        public string c_ma_cha { get; set; }
        public string dia_chi { get; set; }

        public string ma_tinh { get; set; }
        public string ten_tinh { get; set; }
        public string ma_huyen { get; set; }
        public string ten_huyen { get; set; }
        public string ma_xa { get; set; }
        public string ten_xa { get; set; }
    }
}
