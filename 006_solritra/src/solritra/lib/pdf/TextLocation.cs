namespace solritra.lib.pdf
{
    /// <summary>
    /// A piece of text found on a page, with the bottom-left corner of its box.
    /// </summary>
    public class TextLocation
    {
        public float X;
        public float Y;
        public string Text;
        public int Page;

        public TextLocation(float x, float y, string text, int page)
        {
            X = x;
            Y = y;
            Text = text;
            Page = page;
        }
    }
}
