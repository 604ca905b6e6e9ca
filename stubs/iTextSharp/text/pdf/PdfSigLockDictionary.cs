// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfSigLockDictionary: a field-lock
// dictionary that locks every field.
namespace iTextSharp.text.pdf
{
    public class PdfSigLockDictionary : PdfDictionary
    {
        public PdfSigLockDictionary()
        {
            Put(PdfName.TYPE, new PdfName("SigFieldLock"));
            Put(new PdfName("Action"), new PdfName("All"));
        }
    }
}
