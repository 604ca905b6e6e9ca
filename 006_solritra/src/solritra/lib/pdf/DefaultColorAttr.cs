/*
 * Maps members of the DefaultColor enum to RGB values declared as attributes on each member, and
 * turns them into an iTextSharp BaseColor or a System.Drawing color. Both loaders find the
 * member's field by name through reflection and read its attribute.
 */
using System.Drawing;
using System.Reflection;
using iTextSharp.text;

namespace solritra.lib.pdf
{
    public class DefaultColorAttr : System.Attribute
    {
        public int r { get; set; }
        public int g { get; set; }
        public int b { get; set; }

        public DefaultColorAttr(int r, int g, int b)
        {
            this.r = r;
            this.b = b;
            this.g = g;
        }

        public static BaseColor Load(DefaultColor color)
        {
            // The value must be a named member that carries this attribute; otherwise there is no
            // name, field or attribute to read.
            var name = System.Enum.GetName(typeof(DefaultColor), color);
            var field = typeof(DefaultColor).GetField(name);
            DefaultColorAttr attr = (DefaultColorAttr)field.GetCustomAttribute(typeof(DefaultColorAttr));
            return new BaseColor(attr.r, attr.g, attr.b);
        }

        public static System.Drawing.Color LoadDrawingColor(DefaultColor color)
        {
            var name = System.Enum.GetName(typeof(DefaultColor), color);
            var field = typeof(DefaultColor).GetField(name);
            DefaultColorAttr attr = (DefaultColorAttr)field.GetCustomAttribute(typeof(DefaultColorAttr));

            // Alpha is fixed at 255, so the returned color is fully opaque.
            return Color.FromArgb(255, attr.r, attr.g, attr.b);
        }
    }
}
