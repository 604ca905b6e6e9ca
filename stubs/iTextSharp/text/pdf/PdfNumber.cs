// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfNumber.
extern alias lgpl;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfNumber : PdfObject
    {
        public PdfNumber(int value) : base(new L.PdfNumber(value))
        {
        }

        internal PdfNumber(L.PdfNumber o) : base(o)
        {
        }

        public int IntValue
        {
            get { return ((L.PdfNumber)o).IntValue; }
        }
    }
}
