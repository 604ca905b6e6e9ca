// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfString.
extern alias lgpl;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfString : PdfObject
    {
        public PdfString(string value) : base(new L.PdfString(value))
        {
        }

        public PdfString(byte[] bytes) : base(new L.PdfString(bytes))
        {
        }

        internal PdfString(L.PdfString o) : base(o)
        {
        }

        public PdfString SetHexWriting(bool hexWriting)
        {
            ((L.PdfString)o).SetHexWriting(hexWriting);
            return this;
        }
    }
}
