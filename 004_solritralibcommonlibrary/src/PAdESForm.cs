/*
 * PAdES levels, each with a code, a description and two flags: B sets neither, T the first, LTA
 * both.
 */
namespace solritra.lib.common.library
{
    public enum PAdESForm
    {
        [PAdESFormAttr("B", "Basic electronic signature", false, false)]
        B,
        [PAdESFormAttr("T", "Electronic signature with time", true, false)]
        T,
        [PAdESFormAttr("LTA", "Electronic signature with complete validation data references", true, true)]
        LTA
    }
}
