/*
 * Holds a certificate's display data as nine settable string properties with no logic of its own,
 * so dates and other values arrive already formatted as text.
 */
namespace solritra.lib.common.library
{
    /// <summary>
    /// Display record of a signing certificate, filled by Publib.layThongTinChungThu.
    /// </summary>
    public class objChungThu
    {
        public string SerialNumber { get; set; }
        public string Issuer { get; set; }
        public string FriendlyName { get; set; }
        /// <summary>
        /// Nothing here parses or checks these dates, so their format is whatever the code filling
        /// them writes.
        /// </summary>
        public string DateFrom { get; set; }
        public string DateTo { get; set; }
        public string MST { get; set; }
        public string Subject { get; set; }
        public string CertContent { get; set; }
        public string name_display { get; set; }
    }
}
