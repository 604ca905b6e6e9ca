/*
 * Stores five integer layout settings (type, vertical, horizontal, text alignment and border) as
 * an attribute on ImageProfile enum members. Load reads them back for a given member by finding
 * its field through reflection.
 */
using System.Reflection;

namespace solritra.lib.pdf
{
    public class ImageProfileAttr : System.Attribute
    {
        public int type { get; set; }
        public int vertical { get; set; }
        public int horizontal { get; set; }
        public int textAlign { get; set; }
        public int border { get; set; }

        public ImageProfileAttr(
            int type, 
            int vertical, 
            int horizontal, 
            int textAlign, 
            int borders)
        {
            this.type = type;
            this.vertical = vertical;
            this.horizontal = horizontal;
            this.textAlign = textAlign;
            // The constructor parameter borders fills the property named border.
            this.border = borders;
        }

        public static ImageProfileAttr Load(ImageProfile imageProfile)
        {
            var name = System.Enum.GetName(typeof(ImageProfile), imageProfile);
            var field = typeof(ImageProfile).GetField(name);
            // The result is null when the member carries no ImageProfileAttr.
            return (ImageProfileAttr)field.GetCustomAttribute(typeof(ImageProfileAttr));
        }
    }
}
