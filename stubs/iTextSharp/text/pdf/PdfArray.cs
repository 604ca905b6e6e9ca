// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfArray.
extern alias lgpl;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfArray : PdfObject
    {
        public PdfArray() : base(new L.PdfArray())
        {
        }

        internal PdfArray(L.PdfArray o) : base(o)
        {
        }

        public bool Add(PdfObject obj)
        {
            return ((L.PdfArray)o).Add(obj.o);
        }
    }
}
