// Replaces DevExpress.XtraGrid.GridControl (not served): a Windows Forms control that paints its
// MainView over DataSource and passes the mouse on to it.
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridControl : Control
    {
        public const int AutoFilterRowHandle = -2147483646;
        public const int InvalidRowHandle = -2147483648;
        private GridView _mainView;
        private object _dataSource;
        private readonly ToolTip _toolTip = new ToolTip();
        private string _tip;

        public GridControl()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public GridView MainView
        {
            get { return _mainView; }
            set { _mainView = value; value.GridControl = this; Invalidate(); }
        }

        public object DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; _mainView?.ResetRows(); Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            _mainView?.Draw(e.Graphics, ClientRectangle);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _mainView?.OnMouseDown(e);
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_mainView == null) return;
            _mainView.OnMouseMove(e);
            // The error text of the cell icon under the mouse is its hint.
            string tip = _mainView.GetViewInfo().ErrorTextAt(e.Location);
            if (tip != _tip) _toolTip.SetToolTip(this, _tip = tip);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _mainView?.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (_mainView == null) return;
            // Scrolling here comes only from the wheel, three rows a notch, and no scroll bar is
            // drawn. The DevExpress grid also shows scroll bars.
            _mainView.TopRowIndex = System.Math.Max(0, _mainView.TopRowIndex - System.Math.Sign(e.Delta) * 3);
            Invalidate();
        }
    }
}
