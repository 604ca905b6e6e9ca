// Replaces DevExpress.XtraEditors (not served): the repository items used as grid cell editors
// (display text, check box), the error icon and the editor view info that paints a cell with it.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraEditors
{
    public enum PopupFilterMode { Default, StartsWith }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum TextEditStyles { Standard }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType { Critical = 4 }

    public class DXErrorProvider
    {
        private static Image _critical;

        /// <summary>The 16x16 icon drawn beside a bad value: a red disc with a white cross.</summary>
        public static Image GetErrorIconInternal(ErrorType type)
        {
            // The type argument is ignored, so every call gets the same cached red icon.
            // DevExpress gives each ErrorType its own icon.
            if (_critical != null) return _critical;
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            using (var pen = new Pen(Color.White, 2))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillEllipse(Brushes.Red, 0, 0, 15, 15);
                g.DrawLine(pen, 5, 5, 10, 10);
                g.DrawLine(pen, 10, 5, 5, 10);
            }
            return _critical = bmp;
        }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>How one cell's editor is laid out and painted; CalcViewInfo places the error icon.</summary>
    public class BaseEditViewInfo
    {
        private Rectangle _content;
        internal BaseEditViewInfo(RepositoryItem item) { Item = item; }
        internal RepositoryItem Item;
        internal Rectangle Bounds;
        internal AppearanceObject Appearance;
        internal object EditValue;
        internal string DisplayText;
        internal Rectangle ErrorIconBounds;

        public string ErrorIconText { get; set; }
        public bool ShowErrorIcon { get; set; }
        public bool FillBackground { get; set; }
        public Image ErrorIcon { get; set; }

        public void CalcViewInfo(Graphics g)
        {
            _content = Bounds;
            ErrorIconBounds = Rectangle.Empty;
            if (ShowErrorIcon && ErrorIcon != null)
            {
                int s = Math.Min(ErrorIcon.Height, Bounds.Height);
                ErrorIconBounds = new Rectangle(Bounds.Right - s - 2, Bounds.Top + (Bounds.Height - s) / 2, s, s);
                _content.Width -= s + 4;
            }
        }

        internal void Draw(GraphicsCache cache)
        {
            Graphics g = cache.Graphics;
            if (FillBackground && !Appearance.BackColor.IsEmpty)
                using (var b = new SolidBrush(Appearance.BackColor)) g.FillRectangle(b, Bounds);
            if (Item is RepositoryItemCheckEdit)
            {
                int s = Math.Min(13, _content.Height - 4);
                var box = new Rectangle(_content.X + (_content.Width - s) / 2, _content.Y + (_content.Height - s) / 2, s, s);
                g.FillRectangle(Brushes.White, box);
                g.DrawRectangle(Pens.DimGray, box);
                if (EditValue is bool && (bool)EditValue)
                    using (var pen = new Pen(Color.Black, 2))
                        g.DrawLines(pen, new[] { new Point(box.X + 3, box.Y + s / 2), new Point(box.X + s / 2, box.Bottom - 3), new Point(box.Right - 3, box.Y + 3) });
            }
            else
            {
                Rectangle r = _content;
                r.Inflate(-3, 0);
                Appearance.DrawString(cache, DisplayText, r);
            }
            if (!ErrorIconBounds.IsEmpty) g.DrawImage(ErrorIcon, ErrorIconBounds);
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>A cell editor: turns the cell value into its display text.</summary>
    public class RepositoryItem
    {
        public FormatInfo DisplayFormat { get; } = new FormatInfo();

        public virtual string GetDisplayText(FormatInfo format, object editValue)
        {
            return (format ?? DisplayFormat).GetDisplayText(editValue);
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem { }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit { }

    /// <summary>Paints a check box, ticked for true.</summary>
    public class RepositoryItemCheckEdit : RepositoryItem { }

    /// <summary>Shows, for the cell value, the DisplayMember of the DataSource row whose ValueMember equals it.</summary>
    public class RepositoryItemGridLookUpEdit : RepositoryItem
    {
        public GridView View { get; } = new GridView();
        public object DataSource { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        /// <summary>
        /// PopupFilterMode, TextEditStyle, ImmediatePopup and AllowNullInput are only stored. This
        /// stub only paints the looked-up text and opens no dropdown or in-place editor, while in
        /// DevExpress these settings govern the dropdown and the editing.
        /// </summary>
        public PopupFilterMode PopupFilterMode { get; set; }
        public Controls.TextEditStyles TextEditStyle { get; set; }
        public bool ImmediatePopup { get; set; }
        public DefaultBoolean AllowNullInput { get; set; } = DefaultBoolean.Default;

        public override string GetDisplayText(FormatInfo format, object editValue)
        {
            IList list = DataSource == null ? null : ListBindingHelper.GetList(DataSource) as IList;
            if (list != null && editValue != null)
            {
                var props = ListBindingHelper.GetListItemProperties(DataSource);
                var value = props.Find(ValueMember ?? "", true);
                var display = props.Find(DisplayMember ?? "", true);
                if (value != null && display != null)
                    foreach (object row in list)
                        if (Equals(value.GetValue(row), editValue) || Convert.ToString(value.GetValue(row)) == Convert.ToString(editValue))
                            return Convert.ToString(display.GetValue(row));
            }
            return base.GetDisplayText(format, editValue);
        }
    }
}
