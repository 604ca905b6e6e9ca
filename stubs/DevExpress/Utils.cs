// Replaces DevExpress.Utils (not served): appearance objects, text options and display formats
// that the grid replacement paints with GDI+.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum DefaultBoolean { True, False, Default }
    public enum FormatType { None, Numeric, DateTime, Custom }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
    }

    public class OptionsAppearance
    {
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";

        public string GetDisplayText(object val)
        {
            if (val == null || val is DBNull) return "";
            if (FormatType == FormatType.None || string.IsNullOrEmpty(FormatString)) return Convert.ToString(val);
            return string.Format(FormatString.Contains("{") ? FormatString : "{0:" + FormatString + "}", val);
        }
    }

    /// <summary>Colours, font and alignment; unset values (empty colour, null font, Default alignment) fall back to the object below it.</summary>
    public class AppearanceObject
    {
        private Font _font;
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get { return _font; } set { _font = value; Options.UseFont = value != null; } }
        public TextOptions TextOptions { get; } = new TextOptions();
        public OptionsAppearance Options { get; } = new OptionsAppearance();

        public void DrawString(GraphicsCache cache, string text, Rectangle bounds)
        {
            // Here text never wraps and is always cut off with an ellipsis. DevExpress takes word
            // wrapping and trimming from the appearance's TextOptions instead.
            using (var sf = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter })
            using (var brush = new SolidBrush(ForeColor.IsEmpty ? Color.Black : ForeColor))
            {
                HorzAlignment h = TextOptions.HAlignment;
                VertAlignment v = TextOptions.VAlignment;
                sf.Alignment = h == HorzAlignment.Center ? StringAlignment.Center : h == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
                sf.LineAlignment = v == VertAlignment.Top ? StringAlignment.Near : v == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
                cache.Graphics.DrawString(text ?? "", Font ?? Control.DefaultFont, brush, bounds, sf);
            }
        }

        /// <summary>A copy of this appearance with the values set in <paramref name="over"/> on top.</summary>
        internal AppearanceObject Combine(AppearanceObject over)
        {
            var a = new AppearanceObject
            {
                BackColor = over.BackColor.IsEmpty ? BackColor : over.BackColor,
                ForeColor = over.ForeColor.IsEmpty ? ForeColor : over.ForeColor,
                Font = over.Font ?? Font,
            };
            a.TextOptions.HAlignment = over.TextOptions.HAlignment == HorzAlignment.Default ? TextOptions.HAlignment : over.TextOptions.HAlignment;
            a.TextOptions.VAlignment = over.TextOptions.VAlignment == VertAlignment.Default ? TextOptions.VAlignment : over.TextOptions.VAlignment;
            return a;
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    public class GraphicsCache
    {
        public GraphicsCache(Graphics graphics) { Graphics = graphics; }
        public Graphics Graphics { get; }
    }
}
