// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfIndirectObject.
extern alias lgpl;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfIndirectObject
    {
        internal readonly L.PdfIndirectObject o;

        internal PdfIndirectObject(L.PdfIndirectObject o)
        {
            this.o = o;
        }

        public PdfIndirectReference IndirectReference
        {
            get { return new PdfIndirectReference(o.IndirectReference); }
        }
    }
}
