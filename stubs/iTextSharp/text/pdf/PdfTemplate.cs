// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfTemplate: a form XObject drawn by
// iTextSharp.LGPLv2.Core (text with embedded fonts, images).
extern alias lgpl;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfTemplate
    {
        internal readonly L.PdfTemplate t;

        internal PdfTemplate(L.PdfTemplate t)
        {
            this.t = t;
        }

        public PdfIndirectReference IndirectReference
        {
            get { return new PdfIndirectReference(t.IndirectReference); }
        }

        public float Width
        {
            get { return t.Width; }
        }

        public float Height
        {
            get { return t.Height; }
        }

        public void AddImage(Image image, float a, float b, float c, float d, float e, float f)
        {
            t.AddImage(image.i, a, b, c, d, e, f);
        }

        public void BeginText()
        {
            t.BeginText();
        }

        public void EndText()
        {
            t.EndText();
        }

        public void SetFontAndSize(BaseFont bf, float size)
        {
            t.SetFontAndSize(bf.f, size);
        }

        /// <summary>
        /// Always fills with an RGB color made from R, G and B, while iTextSharp 5 keeps gray, CMYK
        /// and other extended colors in their own color spaces.
        /// </summary>
        public void SetColorFill(BaseColor color)
        {
            t.SetColorFill(new lgpl::iTextSharp.text.BaseColor(color.R, color.G, color.B));
        }

        public void ShowTextAligned(int alignment, string text, float x, float y, float rotation)
        {
            t.ShowTextAligned(alignment, text, x, y, rotation);
        }
    }
}
