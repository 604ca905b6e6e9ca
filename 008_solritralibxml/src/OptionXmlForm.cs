namespace solritra.lib.xml
{
    /// <summary>
    /// Các mẫu chữ ký XML (InforSignature.option_xml_form); the same text as the XmlForm names.
    /// </summary>
    public static class OptionXmlForm
    {
        public const string HoaDon = "H_D";
        public const string BaoHiem = "B_H";
        public const string BaoHiemGiamDinh = "B_H_G_D";
        public const string NganHang = "N_H";
    }
}
