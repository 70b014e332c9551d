/*
 * Paints a flat look over a standard combo box by intercepting window messages rather than using
 * OnPaint: after the native control draws itself, it covers the 3D edge, draws a gradient
 * drop-down button with a filled arrow on the right, and draws a one-pixel border that is darker
 * while focused and enabled. Drawing goes through a device context for the whole window, so the
 * frame is painted over too. Focus, selection and hover changes only call Invalidate, which leads
 * back to WndProc.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Win.Support;
using GradientPair = GrapeCity.QuaveRen.Chart.Win.Support.HsbColor.GradientPair;
namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	using Graphics = System.Drawing.Graphics;
    [ToolboxBitmap(typeof(ComboBox))]
    internal class FlatComboBox : ComboBox
    {
        #region Ctor & Members
        private const int WM_ERASEBKGND = 0x0014;
        private const int WM_PAINT = 0x000F;
        private const int WM_NCPAINT = 0x0085;

        /// <summary>
        /// Width in pixels of the painted drop-down button; -1 until PaintFlatDropDown computes it
        /// from the DPI of the first Graphics it gets, after which every instance shares the value.
        /// </summary>
        private static int dropDownWidth = -1;

        public FlatComboBox()
        {
            SetStyle(ControlStyles.DoubleBuffer, true);
        }
        #endregion

        protected override void OnSelectedValueChanged(EventArgs e)
        {
            base.OnSelectedValueChanged(e);
            Invalidate();
        }

        #region Painting
        protected override void WndProc(ref Message m)
        {
            // Only the DropDown and DropDownList styles are restyled; any other style is left
            // entirely to the native control.
            switch (DropDownStyle)
            {
                case ComboBoxStyle.DropDown:
                case ComboBoxStyle.DropDownList:
                    {
                        // The window DC covers the non-client area too, so the border can be drawn
                        // on the frame edge; it is taken for every message in these styles and
                        // released after the inner switch.
                        IntPtr hdc = NativeMethods2.GetWindowDC(Handle);
                        Graphics g = Graphics.FromHdc(hdc);
                        switch (m.Msg)
                        {
                            case WM_PAINT:
                                // The native control paints first and the drawing below goes over
                                // its output; in the reverse order the native 3D look would cover
                                // it.
                                base.WndProc(ref m);

                                using (Pen p = new Pen(Enabled ? BackColor : SystemColors.Control, 2))
                                {
                                    // A 2-pixel pen in the back color, or the control color when
                                    // disabled, paints over the inner part of the native sunken
                                    // edge.
                                    g.DrawRectangle(p, new Rectangle(2, 2, Width - 3, Height - 3));
                                }
                                PaintFlatDropDown(this, g, isHovering);
                                PaintFlatControlBorder(this, g);
                                break;

                            case WM_NCPAINT:
                                // The frame message is not passed to the base handler: the
                                // background erase is sent with this DC, the flat border is drawn,
                                // and a result of 1 marks the message as handled.
                                NativeMethods2.SendMessage(Handle, WM_ERASEBKGND, hdc, IntPtr.Zero);
                                PaintFlatControlBorder(this, g);
                                m.Result = (IntPtr)1;
                                break;
                            default:
                                base.WndProc(ref m);
                                break;
                        }
                        g.Dispose();
                        NativeMethods2.ReleaseDC(m.HWnd, hdc);
                        break;
                    }
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        private void PaintFlatControlBorder(Control ctrl, Graphics g)
        {
            int x = 0;
            int y = 0;
            int width = ctrl.Width;
            int height = ctrl.Height;
            Rectangle rect = new Rectangle(x, y, width, height);
            if (ctrl.Focused && ctrl.Enabled)
            {
                ControlPaint.DrawBorder(g, rect, ChartPalette2.BorderColor, ButtonBorderStyle.Solid);
            }
            else
            {
                ControlPaint.DrawBorder(g, rect, ChartPalette2.LightBlue, ButtonBorderStyle.Solid);
            }
        }

        public static void PaintFlatDropDown(Control ctrl, Graphics g, bool isHot)
        {
            if (dropDownWidth < 0)
            {
                // DpiX is a float, so at 96 DPI this gives 1 + 1 * 18 = 19 pixels and at 144 DPI 1
                // + 1.5 * 18 = 28.
                int i = (int)(1 + g.DpiX / 96 * 18);
                dropDownWidth = i;
            }

            // Paint drop down button
            Rectangle rect = new Rectangle(ctrl.Width - dropDownWidth, 0, dropDownWidth, ctrl.Height);
            // Same three-way color choice as the button backdrop, except that the disabled pair
            // uses the system light control color.
            DrawBackground(g, ctrl.Enabled ? isHot ?
                new GradientPair(ChartPalette2.HighlightColor, ChartPalette2.WarmHighlightColor) :
                new GradientPair(ChartPalette2.LightBlue, ChartPalette2.MidBlue) :
                new GradientPair(SystemColors.ControlLight), rect);

            // Paint the arrow symbol on the drop down
            Rectangle arrow = Rectangle.Inflate(rect, -2, 0);
            // The arrow is laid out in the button rectangle narrowed by 2 pixels on each side, so
            // a 19-pixel button gives a 15-pixel-wide area.
            DrawArrow(g, arrow, ctrl.Enabled);
        }

        private static void DrawBackground(Graphics g, GradientPair colors, Rectangle rect)
        {
            if (rect.Width <= 0 || rect.Height <= 0)
                return;

            Brush brush = (colors.Start == colors.End)
                ? new SolidBrush(colors.Start)
                : (Brush)new System.Drawing.Drawing2D.LinearGradientBrush(
                          rect, colors.Start, colors.End,
                          System.Drawing.Drawing2D.LinearGradientMode.Vertical);

            using (brush)
            {
                g.FillRectangle(brush, rect);
            }
        }

        private static void DrawArrow(Graphics g, Rectangle rect, bool enabled)
        {
            // For a 15-pixel area, size stays 9 and the triangle runs from (x, y) to (x + 9, y)
            // with its tip at (x + 4, y + 5), where x is the area's left plus 3 and y is 2 pixels
            // above its vertical middle.
            int size = rect.Width - 6;
            if (size % 2 == 0)
                size++; // make the size odd so the arrow is symmetric

            Point arrowPos = new Point(rect.X + 3, rect.Y + rect.Height / 2 - 2);

            using (Brush brush = new SolidBrush(enabled
                ? SystemColors.ControlText
                : SystemColors.ControlDark))
            {
                g.FillPolygon(brush, new Point[] { 
                    arrowPos,
                    new Point(arrowPos.X + size, arrowPos.Y),
                    new Point(arrowPos.X + (size - 1) / 2, arrowPos.Y + (size + 1) / 2),
                });
            }
        }
        #endregion

        #region Mouse & Focus Events
        private bool isHovering;

        /// <summary>
        /// Returns false until the first paint has set dropDownWidth; after that it tests the point
        /// against a rectangle of the control's full Size at the origin.
        /// </summary>
        private bool isOverButton(int x, int y)
        {
            if (dropDownWidth < 0)
            {
                return false;
            }
            Rectangle rect = new Rectangle(Point.Empty, Size);
            return rect.Contains(x, y);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            bool newHovering = isOverButton(e.X, e.Y);
            // Invalidates only when the test result changes, so ordinary moves do not repaint.
            if (isHovering != newHovering)
            {
                isHovering = newHovering;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (isHovering)
            {
                isHovering = false;
                Invalidate();
            }
        }
        #endregion
    }
}
