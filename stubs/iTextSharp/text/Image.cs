// Replacement for iTextSharp 5's iTextSharp.text.Image (decoding by iTextSharp.LGPLv2.Core).
extern alias lgpl;

namespace iTextSharp.text
{
    /// <summary>
    /// Unlike iTextSharp, where Image derives from Rectangle, this stub offers only GetInstance,
    /// Width and Height.
    /// </summary>
    public class Image
    {
        internal readonly lgpl::iTextSharp.text.Image i;

        private Image(lgpl::iTextSharp.text.Image i)
        {
            this.i = i;
        }

        public static Image GetInstance(byte[] imgb)
        {
            return new Image(lgpl::iTextSharp.text.Image.GetInstance(imgb));
        }

        public float Width
        {
            get { return i.Width; }
        }

        public float Height
        {
            get { return i.Height; }
        }
    }
}
