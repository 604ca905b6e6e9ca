// Replacement for iTextSharp 5's iTextSharp.text.Rectangle.
extern alias lgpl;

namespace iTextSharp.text
{
    public class Rectangle
    {
        public Rectangle(float urx, float ury) : this(0, 0, urx, ury)
        {
        }

        public Rectangle(float llx, float lly, float urx, float ury)
        {
            Left = llx;
            Bottom = lly;
            Right = urx;
            Top = ury;
        }

        /// <summary>
        /// The edges are read-only here, unlike iTextSharp, where they can be set.
        /// </summary>
        public float Left { get; }
        public float Bottom { get; }
        public float Right { get; }
        public float Top { get; }

        public float Width
        {
            get { return Right - Left; }
        }

        public float Height
        {
            get { return Top - Bottom; }
        }

        internal lgpl::iTextSharp.text.Rectangle _lgpl()
        {
            return new lgpl::iTextSharp.text.Rectangle(Left, Bottom, Right, Top);
        }
    }
}
