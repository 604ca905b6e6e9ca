// Replacement for iTextSharp 5's iTextSharp.text.pdf.intern.PdfVersionImp: the PDF version
// character ('4' for PDF 1.4).
namespace iTextSharp.text.pdf.intern
{
    public class PdfVersionImp
    {
        internal PdfVersionImp(char version)
        {
            Version = version;
        }

        public char Version { get; }
    }
}
