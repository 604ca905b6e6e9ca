// Replacement for iTextSharp 5's iTextSharp.text.BaseColor.
namespace iTextSharp.text
{
    public class BaseColor
    {
        /// <summary>
        /// Values outside 0 to 255 are stored as given, unlike iTextSharp, which throws
        /// ArgumentException.
        /// </summary>
        public BaseColor(int red, int green, int blue)
        {
            R = red;
            G = green;
            B = blue;
        }

        public int R { get; }
        public int G { get; }
        public int B { get; }
    }
}
