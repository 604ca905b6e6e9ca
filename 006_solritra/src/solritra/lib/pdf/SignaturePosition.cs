using iTextSharp.text;

namespace solritra.lib.pdf
{
    /// <summary>
    /// An extra widget of the signature: the page and the box on it.
    /// </summary>
    public class SignaturePosition
    {
        public int page;
        public Rectangle rectangle;

        public SignaturePosition(int page, Rectangle rectangle)
        {
            this.page = page;
            this.rectangle = rectangle;
        }
    }
}
