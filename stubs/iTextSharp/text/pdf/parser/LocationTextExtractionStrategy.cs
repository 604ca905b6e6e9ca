// Replacement for iTextSharp 5's iTextSharp.text.pdf.parser.LocationTextExtractionStrategy: is
// told each piece of text of a page and keeps the page's text.
using System.Text;

namespace iTextSharp.text.pdf.parser
{
    public class LocationTextExtractionStrategy
    {
        private readonly StringBuilder result = new StringBuilder();

        public virtual void RenderText(TextRenderInfo renderInfo)
        {
            if (result.Length > 0) result.Append(' ');
            result.Append(renderInfo.GetText());
        }

        public virtual string GetResultantText()
        {
            return result.ToString();
        }
    }
}
