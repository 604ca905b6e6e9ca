namespace solritra.lib.xml.library
{
    /// <summary>
    /// Mã trạng thái của phản hồi dịch vụ ký.
    /// </summary>
    public enum MaTrangThai
    {
        ThanhCong = 0,
        KhongXacDinh = 1
    }
}
