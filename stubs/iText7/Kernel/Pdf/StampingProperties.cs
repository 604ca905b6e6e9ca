// Replacement for iText 7's iText.Kernel.Pdf.StampingProperties (not served here): the append
// mode flag.
namespace iText.Kernel.Pdf
{
    public class StampingProperties
    {
        internal bool appendMode;

        public StampingProperties UseAppendMode()
        {
            appendMode = true;
            return this;
        }
    }
}
