// Replacement for iTextSharp 5's iTextSharp.text.pdf.parser.PdfTextExtractor: the words of a
// page and their boxes come from PdfPig.
using UglyToad.PdfPig;

namespace iTextSharp.text.pdf.parser
{
    public static class PdfTextExtractor
    {
        public static string GetTextFromPage(PdfReader reader, int pageNumber, LocationTextExtractionStrategy strategy)
        {
            using (PdfDocument doc = PdfDocument.Open(reader.bytes))
            {
                foreach (var word in doc.GetPage(pageNumber).GetWords())
                {
                    var box = word.BoundingBox;
                    strategy.RenderText(new TextRenderInfo(word.Text, (float)box.Left, (float)box.Bottom, (float)box.Right, (float)box.Top));
                }
            }
            return strategy.GetResultantText();
        }
    }
}
