using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// A toggle button of the grid and border editors (GridEditor, CharBoxBorderUI): it shows a
    /// small box with the line its LineStyle names drawn solid (the other lines of the box
    /// dotted), and is checked while that line is on.
    /// </summary>
    internal class LineButton : CheckBox
    {
        private LineStyles _lineStyle = LineStyles.None;

        public LineButton()
        {
            Appearance = Appearance.Button;
        }

        /// <summary>The line of the box this button stands for.</summary>
        public LineStyles LineStyle
        {
            get { return _lineStyle; }
            set
            {
                if (_lineStyle != value)
                {
                    _lineStyle = value;
                    Invalidate();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle box = ClientRectangle;
            box.Inflate(-6, -6);
            if (box.Width <= 0 || box.Height <= 0)
            {
                return;
            }
            int midX = box.Left + box.Width / 2;
            int midY = box.Top + box.Height / 2;
            Color color = Enabled ? SystemColors.ControlText : SystemColors.GrayText;
            using (Pen dotted = new Pen(SystemColors.GrayText) { DashStyle = DashStyle.Dot })
            {
                e.Graphics.DrawRectangle(dotted, box);
                e.Graphics.DrawLine(dotted, midX, box.Top, midX, box.Bottom);
                e.Graphics.DrawLine(dotted, box.Left, midY, box.Right, midY);
            }
            using (Pen solid = new Pen(color, 2))
            {
                switch (_lineStyle)
                {
                    case LineStyles.Outline:
                        e.Graphics.DrawRectangle(solid, box);
                        break;
                    case LineStyles.Inside:
                        e.Graphics.DrawLine(solid, midX, box.Top, midX, box.Bottom);
                        e.Graphics.DrawLine(solid, box.Left, midY, box.Right, midY);
                        break;
                    case LineStyles.All:
                        e.Graphics.DrawRectangle(solid, box);
                        e.Graphics.DrawLine(solid, midX, box.Top, midX, box.Bottom);
                        e.Graphics.DrawLine(solid, box.Left, midY, box.Right, midY);
                        break;
                    case LineStyles.Left:
                        e.Graphics.DrawLine(solid, box.Left, box.Top, box.Left, box.Bottom);
                        break;
                    case LineStyles.Middle:
                        e.Graphics.DrawLine(solid, midX, box.Top, midX, box.Bottom);
                        break;
                    case LineStyles.Right:
                        e.Graphics.DrawLine(solid, box.Right, box.Top, box.Right, box.Bottom);
                        break;
                    case LineStyles.Top:
                        e.Graphics.DrawLine(solid, box.Left, box.Top, box.Right, box.Top);
                        break;
                    case LineStyles.Center:
                        e.Graphics.DrawLine(solid, box.Left, midY, box.Right, midY);
                        break;
                    case LineStyles.Bottom:
                        e.Graphics.DrawLine(solid, box.Left, box.Bottom, box.Right, box.Bottom);
                        break;
                    case LineStyles.LeftDiagonal:
                        e.Graphics.DrawLine(solid, box.Left, box.Top, box.Right, box.Bottom);
                        break;
                    case LineStyles.RightDiagonal:
                        e.Graphics.DrawLine(solid, box.Right, box.Top, box.Left, box.Bottom);
                        break;
                }
            }
        }
    }
}
