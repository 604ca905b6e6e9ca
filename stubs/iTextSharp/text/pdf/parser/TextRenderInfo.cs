// Replacement for iTextSharp 5's iTextSharp.text.pdf.parser.TextRenderInfo: one piece of text
// on a page (a word, as PdfPig finds it) with its box in user space.
namespace iTextSharp.text.pdf.parser
{
    public class TextRenderInfo
    {
        private readonly string text;
        private readonly float llx, lly, urx, ury;

        internal TextRenderInfo(string text, float llx, float lly, float urx, float ury)
        {
            this.text = text;
            this.llx = llx;
            this.lly = lly;
            this.urx = urx;
            this.ury = ury;
        }

        public string GetText()
        {
            return text;
        }

        /// <summary>The bottom edge of the text's box, left to right.</summary>
        public LineSegment GetDescentLine()
        {
            return new LineSegment(new Vector(llx, lly, 1), new Vector(urx, lly, 1));
        }

        /// <summary>The top edge of the text's box, left to right.</summary>
        public LineSegment GetAscentLine()
        {
            return new LineSegment(new Vector(llx, ury, 1), new Vector(urx, ury, 1));
        }
    }
}
