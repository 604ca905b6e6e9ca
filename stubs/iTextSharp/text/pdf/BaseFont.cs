// Replacement for iTextSharp 5's iTextSharp.text.pdf.BaseFont (TrueType fonts, embedded by
// iTextSharp.LGPLv2.Core).
extern alias lgpl;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class BaseFont
    {
        public const string IDENTITY_H = "Identity-H";
        public const bool EMBEDDED = true;
        public const int ASCENT = 1;

        internal readonly L.BaseFont f;

        private BaseFont(L.BaseFont f)
        {
            this.f = f;
        }

        public static BaseFont CreateFont(string name, string encoding, bool embedded)
        {
            return new BaseFont(L.BaseFont.CreateFont(name, encoding, embedded));
        }

        public float GetWidthPoint(string text, float fontSize)
        {
            return f.GetWidthPoint(text, fontSize);
        }

        public float GetFontDescriptor(int key, float fontSize)
        {
            return f.GetFontDescriptor(key, fontSize);
        }
    }
}
