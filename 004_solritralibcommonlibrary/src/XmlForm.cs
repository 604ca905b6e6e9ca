/*
 * XAdES forms for the Form attribute; only T and X_L set flags, T the first alone and X_L all
 * three, while DSIG, BES and the four underscore variants set none.
 */
namespace solritra.lib.common.library
{
    public enum XmlForm
    {
        [Form("XAdES", "DSIG", false, false, false)]
        DSIG,
        [Form("XAdES", "BES", false, false, false)]
        BES,
        [Form("XAdES", "T", true, false, false)]
        T,
        [Form("XAdES", "X-L", true, true, true)]
        X_L,
        [Form("XAdES", "H_D", false, false, false)]
        H_D,
        [Form("XAdES", "B_H", false, false, false)]
        B_H,
        [Form("XAdES", "B_H_G_D", false, false, false)]
        B_H_G_D,
        [Form("XAdES", "N_H", false, false, false)]
        N_H
    }
}
