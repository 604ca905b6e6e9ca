/*
 * PAdES levels whose Form flags accumulate from none (B) through one and two to all three (LTA).
 */
namespace solritra.lib.common.library
{
    public enum PdfForm
    {
        [Form("PAdES", "B", false, false, false)]
        B,
        [Form("PAdES", "T", true, false, false)]
        T,
        [Form("PAdES", "LT", true, true, false)]
        LT,
        [Form("PAdES", "LTA", true, true, true)]
        LTA
    }
}
