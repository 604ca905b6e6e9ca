using System.Collections.Generic;

namespace solritra.lib.pdf.library
{
    /// <summary>
    /// A file entry of an HSM sign request: the signature look as key/value pairs (keys
    /// VISIBLESIGNATURE, PAGENO, COORDINATE, ... read by PdfSignatureProperties).
    /// </summary>
    public class Files
    {
        public Dictionary<string, object> config_display_signature { get; set; }
    }
}
