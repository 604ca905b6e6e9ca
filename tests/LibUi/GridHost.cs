using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;

namespace Tests.LibUi
{
    /// <summary>The screens share one UI thread's forms and the one wait form: never run them in parallel.</summary>
    [CollectionDefinition("LibUi", DisableParallelization = true)]
    public class LibUiCollection { }

    /// <summary>A form holding one grid, as a screen of the app would; Render paints it as shown.</summary>
    internal sealed class GridHost : IDisposable
    {
        public readonly Form Form = new Form { Width = 760, Height = 300 };
        public readonly HostGrid Grid = new HostGrid { Dock = DockStyle.Fill };

        public GridHost(GridView view, object dataSource)
        {
            Grid.MainView = view;
            Grid.DataSource = dataSource;
            Form.Controls.Add(Grid);
            Form.Show();
            Application.DoEvents();
        }

        public Bitmap Render(string pngName = null)
        {
            var bmp = new Bitmap(Grid.Width, Grid.Height);
            Grid.DrawToBitmap(bmp, new Rectangle(0, 0, Grid.Width, Grid.Height));
            if (pngName != null) bmp.Save(System.IO.Path.Combine(System.IO.Path.GetTempPath(), pngName));
            return bmp;
        }

        public void Dispose() { Form.Dispose(); }
    }

    /// <summary>Lets a test press the mouse on the grid.</summary>
    internal sealed class HostGrid : GridControl
    {
        public void Press(Point p)
        {
            var e = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
            OnMouseDown(e);
            OnMouseUp(e);
        }

        /// <summary>Presses at one point, moves to another and lets go there.</summary>
        public void Drag(Point from, Point to)
        {
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
        }
    }
}
