/*
 * Subclasses the native window of a spin control's button child so the up and down buttons can be
 * repainted as flat gradient squares with arrows. The constructor attaches to the child's handle
 * and splits its client area into two halves, which are recomputed whenever the child is resized.
 * WndProc lets the native paint run first and then draws over it. Mouse-move and mouse-leave
 * messages track which half is hovered, and together with mouse capture and the parent's Enabled
 * flag this picks each button's colors.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
    internal class UpDownButtons : NativeWindow
    {
        #region UpDown button states
        private enum UpDownHoverState
        {
            None,
            Up,
            Down
        }
        #endregion

        private UpDownHoverState hoverState;
        private bool mouseDown = false;
        private UpDownBase parent;
        private Control parentControl;
        /// <summary>
        /// Index 0 is the upper button and index 1 the lower, both in the child's client
        /// coordinates.
        /// </summary>
        private Rectangle[] buttonRect = new Rectangle[2];
        private IntPtr controlHandle = System.IntPtr.Zero;

        public UpDownButtons(Control c, UpDownBase p)
        {
            parent = p;
            parentControl = c;
            controlHandle = c.Handle;
            base.AssignHandle(controlHandle);
            parentControl.SizeChanged += HandleParentSizeChanged;

            SetButtonRects();
        }

        private void SetButtonRects()
        {
            Rectangle clientRect = new Rectangle(System.Drawing.Point.Empty, parentControl.ClientSize);
            int height = clientRect.Height;
            // The height is halved in integers and the lower button is aligned to the bottom edge.
            // For a client height of 21, both rectangles are 10 high, the upper at y 0 and the
            // lower at y 11, so row 10 is in neither.
            clientRect.Height /= 2;
            buttonRect[0] = clientRect;
            clientRect.Offset(0, height - clientRect.Height);
            buttonRect[1] = clientRect;
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case NativeMethods.WM_PAINT:
                    // The native paint runs first, then the buttons are drawn over it.
                    base.WndProc(ref m);
                    using (Graphics g = Graphics.FromHwnd(m.HWnd))
                        OnPaintButtons(g);
                    // Returning here skips the base call at the end of the method, which would
                    // pass the already handled paint message on a second time.
                    return;
                case NativeMethods.WM_MOUSEMOVE:
                    // The low word of lParam is the cursor's x and the high word its y, in client
                    // coordinates.
                    UpdateHover(m.LParam.ToInt32() & 0x0000FFFF, m.LParam.ToInt32() >> 16);
                    break;
                case NativeMethods.WM_MOUSELEAVE:
                    _OnMouseLeave();
                    break;
            }
            base.WndProc(ref m);
        }

        protected virtual void UpdateHover(int x, int y)
        {
            UpDownHoverState newHoverState = UpDownHoverState.None;

            bool hoverUp = buttonRect[0].Contains(x, y);
            if (hoverUp)
                newHoverState = UpDownHoverState.Up;
            else
            {
                bool hoverDown = buttonRect[1].Contains(x, y);
                if (hoverDown)
                    newHoverState = UpDownHoverState.Down;
            }

            // Invalidating only on a change keeps every mouse move from forcing a repaint.
            if (hoverState != newHoverState)
            {
                hoverState = newHoverState;
                parentControl.Invalidate();
            }
        }

        private void _OnMouseLeave()
        {
            hoverState = UpDownHoverState.None;
            parentControl.Invalidate();
        }

        protected virtual void OnPaintButtons(Graphics g)
        {
            // While a button is held the child has mouse capture, so capture stands for the
            // pressed state; only the hovered half draws with the pressed colors.
            mouseDown = parentControl.Capture;

            GradientStop.GradientColors backgroundColors = GetBackgroundColors(parent.Enabled, hoverState == UpDownHoverState.Up, mouseDown);
            PaintBackground(g, backgroundColors, buttonRect[0]);

            GradientStop.GradientColors colorGroup = GetBackgroundColors(parent.Enabled, hoverState == UpDownHoverState.Down, mouseDown);
            PaintBackground(g, colorGroup, buttonRect[1]);

            PaintArrows(g, buttonRect[0], parent.Enabled, false);
            PaintArrows(g, buttonRect[1], parent.Enabled, true);
        }

        private GradientStop.GradientColors GetBackgroundColors(bool enabled, bool hover, bool mouseDown)
        {
            // A disabled control ignores hover and press, and the pressed colors need the pointer
            // over that same button.
            if (!enabled)
                return new GradientStop.GradientColors(SystemColors.ControlLight);
            else if (hover && mouseDown)
                return new GradientStop.GradientColors(ColorScheme.HotSelectedStartColor, ColorScheme.HotSelectedEndColor);
            else if (hover)
                return new GradientStop.GradientColors(ColorScheme.HotStartColor, ColorScheme.HotEndColor);
            else
                return new GradientStop.GradientColors(ColorScheme.NormalStartColor, ColorScheme.NormalEndColor);
        }

        private static void PaintBackground(Graphics g, GradientStop.GradientColors colors, Rectangle rect)
        {
            // Returning early on an empty rectangle avoids building a LinearGradientBrush, which
            // does not accept one.
            if (rect.Width <= 0)
                return;
            if (rect.Height <= 0)
                return;

            Brush brush;
            if (colors.StartColor != colors.EndColor)
                brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, colors.StartColor, colors.EndColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            else
                brush = new SolidBrush(colors.StartColor);

            using (brush)
                g.FillRectangle(brush, rect);
        }

        private static void PaintArrows(Graphics g, Rectangle rect, bool enabled, bool flipVert)
        {
            // For a 16-pixel-wide button, arrowWidth is 8, bumped to an odd 9 so the apex lands on
            // a whole pixel, and arrowHeight is 5.
            int arrowWidth = rect.Width - 8;
            if (arrowWidth % 2 == 0)
                arrowWidth++;

            Point pt = new Point(rect.X + 4, rect.Y + rect.Height / 2 - 2);
            int arrowHeight = (arrowWidth + 1) / 2;
            Brush arrowBrush = new SolidBrush(enabled ? SystemColors.ControlText : SystemColors.ControlDark);
            using (arrowBrush)
            {
                // The down arrow is two pixels narrower, one shorter and shifted right by one. In
                // the 16-pixel example it spans x+5 to x+12 with its apex at x+8, the same column
                // as the up arrow's apex.
                if (flipVert)
                {
                    arrowWidth -= 2;
                    arrowHeight--;
                    pt.X++;
                    g.FillPolygon(arrowBrush, new Point[]{pt, new Point(pt.X+arrowWidth, pt.Y),
                                                          new Point(pt.X+(arrowWidth-1)/2, pt.Y+arrowHeight)});

                    return;
                }

                pt.Y += arrowHeight - 1;
                g.FillPolygon(arrowBrush, new Point[]{pt, new Point(pt.X + (arrowWidth - 1) / 2, pt.Y - arrowHeight),
                                                          new Point(pt.X+arrowWidth, pt.Y)});
            }
        }

        private void HandleParentSizeChanged(object sender, EventArgs e)
        {
            SetButtonRects();
        }
    }
}
