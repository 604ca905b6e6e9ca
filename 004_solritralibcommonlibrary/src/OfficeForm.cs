/*
 * XAdES forms whose Form flags go from none (DSIG, EPES) to the first only (T) to all three (X_L).
 */
namespace solritra.lib.common.library
{
    public enum OfficeForm
    {
        [Form("XAdES", "DSIG", false, false, false)]
        DSIG,
        [Form("XAdES", "EPES", false, false, false)]
        EPES,
        [Form("XAdES", "T", true, false, false)]
        T,
        [Form("XAdES", "X-L", true, true, true)]
        X_L
    }
}
