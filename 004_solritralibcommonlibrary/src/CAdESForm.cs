/*
 * CAdES levels whose Form flags accumulate: B sets none, T the first, LT the first two.
 */
namespace solritra.lib.common.library
{
    public enum CAdESForm
    {
        [Form("CAdES", "B", false, false, false)]
        B,
        [Form("CAdES", "T", true, false, false)]
        T,
        [Form("CAdES", "LT", true, true, false)]
        LT,
    }
}
