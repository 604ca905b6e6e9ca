// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfLiteral: a placeholder of a fixed size
// whose place in the written file is known after writing.
extern alias lgpl;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfLiteral : PdfObject
    {
        public PdfLiteral(int size) : base(new L.PdfLiteral(size))
        {
        }

        internal PdfLiteral(L.PdfLiteral o) : base(o)
        {
        }

        public long Position
        {
            get { return ((L.PdfLiteral)o).Position; }
        }

        public int PosLength
        {
            get { return ((L.PdfLiteral)o).PosLength; }
        }
    }
}
