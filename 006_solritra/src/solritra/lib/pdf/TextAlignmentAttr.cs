/*
 * Attribute on the TextAlignment fields that gives each one its iText alignment number; Load reads
 * it back by reflection.
 */
using System.Reflection;

namespace solritra.lib.pdf
{
    public class TextAlignmentAttr : System.Attribute
    {
        /// <summary>
        /// The iText alignment: 0 left, 1 center, 2 right (Element.ALIGN_*).
        /// </summary>
        public int alignment { get; set; }

        public TextAlignmentAttr(int alignment)
        {
            this.alignment = alignment;
        }

        /// <summary>
        /// A value that names no member makes GetName return null, and GetField then throws.
        /// </summary>
        public static TextAlignmentAttr Load(TextAlignment textAlignment)
        {
            var name = System.Enum.GetName(typeof(TextAlignment), textAlignment);
            var field = typeof(TextAlignment).GetField(name);
            return (TextAlignmentAttr)field.GetCustomAttribute(typeof(TextAlignmentAttr));
        }
    }
}
