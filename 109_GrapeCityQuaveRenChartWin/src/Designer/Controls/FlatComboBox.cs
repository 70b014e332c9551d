/*
 * Gives a combo box a flat look by drawing over its native painting: a gradient drop-down button
 * with a downward arrow at the right edge, and a one-pixel border whose color marks focus. Drawing
 * happens in WndProc after the base handler runs, into a device context for the whole window, and
 * only when the style is not DropDownList. Mouse moves set a hover flag that picks the button's
 * hot colors. Focus and selection changes invalidate the control so the border and text are
 * redrawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
    [ToolboxBitmap(typeof(ComboBox))]
    internal class FlatComboBox : ComboBox
    {
        private bool isHovering = false;
        /// <summary>
        /// This value is shared by all instances and measured once, at the first PaintFlatDropDown
        /// call; -1 means it has not been measured yet.
        /// </summary>
        private static int dropDownWidth = -1;

        public FlatComboBox()
        {
            //fix the flickering
            this.SetStyle(ControlStyles.DoubleBuffer, true);
        }

        protected override void OnSelectedValueChanged(EventArgs e)
        {
            base.OnSelectedValueChanged(e);
            Invalidate();
        }

        protected override void WndProc(ref Message m)
        {
            // DropDownList combos keep their native look and get no overpainting.
            if (this.DropDownStyle == ComboBoxStyle.DropDownList)
                base.WndProc(ref m);
            else
            {
                // GetWindowDC covers the whole window including its frame, so the rectangles below
                // are measured from the window's top-left corner. The DC is released after the
                // Graphics is disposed.
                IntPtr hDC = NativeMethods.GetWindowDC(this.Handle);
                using (Graphics g = Graphics.FromHdc(hDC))
                {
                    switch (m.Msg)
                    {
                        case NativeMethods.WM_ERASEBKGND:
                            base.WndProc(ref m);
                            PaintFlatControlBorder(this, g);
                            // A nonzero result tells Windows the background has been erased.
                            m.Result = (IntPtr)1;
                            break;
                        case NativeMethods.WM_PAINT:
                            base.WndProc(ref m);
                            // A 2-pixel pen in the back color paints over the native inner edge
                            // before the flat button and border are drawn on top.
                            using (Pen p = new Pen(Enabled ? this.BackColor : SystemColors.Control, 2))
                                g.DrawRectangle(p, new Rectangle(2, 2, Width - 3, Height - 3));

                            PaintFlatDropDown(this, g, isHovering);
                            PaintFlatControlBorder(this, g);
                            break;
                        default:
                            base.WndProc(ref m);
                            break;
                    }
                }
                NativeMethods.ReleaseDC(m.HWnd, hDC);
            }
        }

        private void PaintFlatControlBorder(Control ctrl, Graphics g)
        {
            Rectangle r = new Rectangle(0, 0, ctrl.Width, ctrl.Height);
            ControlPaint.DrawBorder(g, r, ctrl.Focused && ctrl.Enabled ? ColorScheme.BorderColor : ColorScheme.NormalStartColor, ButtonBorderStyle.Solid);
        }

        public static void PaintFlatDropDown(Control ctrl, Graphics g, bool isHot)
        {
            if (dropDownWidth < 0)
            {
                // An 18-pixel button is scaled by DPI and one pixel is added: 19 pixels at 96 DPI,
                // 28 at 144 DPI.
                int width = (int)(1f + g.DpiX / 96f * 18f);
                dropDownWidth = width;
            }

            Rectangle rect = new Rectangle(ctrl.Width - dropDownWidth, 0, dropDownWidth, ctrl.Height);
            DrawBackground(g, ctrl.Enabled ? (isHot ? new GradientStop.GradientColors(ColorScheme.HotStartColor, ColorScheme.HotEndColor) : new GradientStop.GradientColors(ColorScheme.NormalStartColor, ColorScheme.NormalEndColor)) : new GradientStop.GradientColors(SystemColors.ControlLight), rect);
            // Narrowing by 2 pixels on each side insets the arrow: a 19-pixel button gives a
            // 15-pixel area, so DrawArrow makes a 9-pixel-wide arrow.
            Rectangle shiftedRect = Rectangle.Inflate(rect, -2, 0);
            DrawArrow(g, shiftedRect, ctrl.Enabled);
        }

        private static void DrawBackground(Graphics g, GradientStop.GradientColors colors, Rectangle rect)
        {
            if (rect.Width <= 0) return;
            if (rect.Height <= 0) return;

            Brush brush;
            if (colors.StartColor != colors.EndColor)
                brush = new LinearGradientBrush(rect, colors.StartColor, colors.EndColor, LinearGradientMode.Vertical);
            else
                brush = new SolidBrush(colors.StartColor);

            using (brush)
                g.FillRectangle(brush, rect);
        }

        private static void DrawArrow(Graphics g, Rectangle rect, bool enabled)
        {
            int arrowSize = rect.Width - 6;
            // An odd width puts the apex on a whole pixel. The triangle's height is
            // (arrowSize+1)/2, which is 5 for a 9-pixel arrow.
            if (arrowSize % 2 == 0)
                arrowSize++;
            Point pt = new Point(rect.X + 3, rect.Y + rect.Height / 2 - 2);
            Brush arrowBrush = new SolidBrush(enabled ? SystemColors.ControlText : SystemColors.ControlDark);
            using (arrowBrush)
                g.FillPolygon(arrowBrush, new Point[]{pt, new Point(pt.X + arrowSize, pt.Y),
                                                         new Point(pt.X + (arrowSize-1)/2, pt.Y + (arrowSize+1)/2)});
        }

        private bool isOverButton(int x, int y)
        {
            // Before the first paint has measured dropDownWidth, nothing counts as hovering; after
            // it, any point within the control's bounds does.
            if (dropDownWidth < 0)
                return false;

            Rectangle control = new Rectangle(Point.Empty, Size);
            return control.Contains(x, y);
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
            bool hover = isOverButton(e.X, e.Y);
            if (isHovering != hover)
            {
                isHovering = hover;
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
    }
}
