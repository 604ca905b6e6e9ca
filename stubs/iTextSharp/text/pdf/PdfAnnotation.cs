// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfAnnotation.
extern alias lgpl;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfAnnotation : PdfDictionary
    {
        public const int FLAGS_PRINT = 4;
        public const int FLAGS_LOCKED = 128;
        public static readonly PdfName APPEARANCE_NORMAL = new PdfName("N");

        internal L.PdfAnnotation a
        {
            get { return (L.PdfAnnotation)o; }
        }

        internal PdfAnnotation(L.PdfAnnotation o) : base(o)
        {
        }

        public int Flags
        {
            set { a.Flags = value; }
        }

        public int Page
        {
            set { a.Page = value; }
        }

        public void SetAppearance(PdfName ap, PdfTemplate template)
        {
            a.SetAppearance((L.PdfName)ap.o, template.t);
        }
    }
}
