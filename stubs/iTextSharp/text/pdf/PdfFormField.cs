// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfFormField (signature fields).
extern alias lgpl;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfFormField : PdfAnnotation
    {
        internal PdfFormField(L.PdfFormField o) : base(o)
        {
        }

        public static PdfFormField CreateSignature(PdfStamperImp writer)
        {
            return new PdfFormField(L.PdfFormField.CreateSignature(writer.w));
        }

        public string FieldName
        {
            set { ((L.PdfFormField)o).FieldName = value; }
        }

        public void SetWidget(Rectangle rect, PdfName highlight)
        {
            ((L.PdfFormField)o).SetWidget(rect._lgpl(), (L.PdfName)highlight?.o);
        }
    }
}
