// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfIndirectReference.
extern alias lgpl;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfIndirectReference : PdfObject
    {
        internal PdfIndirectReference(L.PdfIndirectReference o) : base(o)
        {
        }
    }
}
