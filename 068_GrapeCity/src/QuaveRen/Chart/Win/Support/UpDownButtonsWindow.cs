/*
 * Subclasses the native window of a spin-button control so it can draw flat gradient up and down
 * buttons with triangle arrows over what the native control paints. The constructor attaches to
 * the handle and caches the two button rectangles; WndProc then runs the default handling first,
 * draws over it on paint, and on mouse move or leave updates a hover state that picks each
 * button's colors. Hover changes repaint by invalidating the wrapped control, and the pressed look
 * comes from whether that control holds mouse capture at paint time.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using GradientPair = GrapeCity.QuaveRen.Chart.Win.Support.HsbColor.GradientPair;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	using Graphics = System.Drawing.Graphics;
    internal class UpDownButtonsWindow : NativeWindow
    {
        #region Private Member variables
        private const int WM_PAINT = 0x000F;
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_MOUSELEAVE = 0x02A3;

        /// <summary>
        /// Index 0 is the up button and index 1 the down button; both come from the client size
        /// when the constructor runs and are not recomputed afterwards.
        /// </summary>
        private Rectangle[] buttonBounds = new Rectangle[2];
        private bool buttonPressed;
        private IntPtr handle = IntPtr.Zero;
        private UpDownHoverState hoverState;
        private Control txtEdit;
        private UpDownBase upDownParent;
        #endregion

        #region Constructor
        public UpDownButtonsWindow(Control editBox, UpDownBase parent)
        {
            upDownParent = parent;
            txtEdit = editBox;
            //cache handle of the editbox
            handle = editBox.Handle;

            // From here on the window's messages arrive in WndProc below.
            AssignHandle(handle);

            //Calculate Button rectangles and cache them
            Rectangle buttonsRect = new Rectangle(Point.Empty, editBox.ClientSize);
            // Each button gets half of the client height less 4 pixels: a 20-pixel client gives
            // height 8, with the up button at y 0 to 8 and the down button at y 8 to 16.
            buttonsRect.Height = (buttonsRect.Height - 4) / 2;
            buttonBounds[0] = buttonsRect; // Up Button
            buttonsRect.Offset(0, buttonsRect.Height);
            buttonBounds[1] = buttonsRect; // Down button
        }
        #endregion

        #region Mouse Events
        protected virtual void UpdateHover(int x, int y)
        {
            UpDownHoverState newState;
            if (buttonBounds[0].Contains(x, y))
                newState = UpDownHoverState.Up;
            else if (buttonBounds[1].Contains(x, y))
                newState = UpDownHoverState.Down;
            else
                newState = UpDownHoverState.None;

            // Repaints only when the hovered button actually changes.
            if (hoverState != newState)
            {
                hoverState = newState;
                txtEdit.Invalidate();
            }

        }
        private void ResetMouseState()
        {
            hoverState = UpDownHoverState.None;
            txtEdit.Invalidate();
        }
        #endregion

        private enum UpDownHoverState
        {
            None = 0,
            Up = 1,
            Down = 2
        }

        #region Painting
        protected override void WndProc(ref Message m)
        {
            // The default handler runs first for every message, so the native buttons are painted
            // before PaintButtons draws over them and mouse input keeps its normal behavior.
            base.WndProc(ref m);
            switch (m.Msg)
            {
                case WM_PAINT:
                    using (Graphics g = Graphics.FromHwnd(m.HWnd))
                    {
                        PaintButtons(g);
                    }
                    break;
                case WM_MOUSEMOVE:
                    // The low 16 bits of LParam hold the client x of the pointer and the upper
                    // bits its y.
                    UpdateHover(m.LParam.ToInt32() & 0xFFFF, m.LParam.ToInt32() >> 16);
                    break;
                case WM_MOUSELEAVE:
                    ResetMouseState();
                    break;
            }
        }
        protected virtual void PaintButtons(Graphics g)
        {
            // Mouse capture is held while a spin button is pressed; the pressed colors show only
            // on a button that is also hovered.
            buttonPressed = txtEdit.Capture;
            DrawFlatUpDownButtons(g,
                DrawButton(upDownParent.Enabled, hoverState == UpDownHoverState.Up, buttonPressed),
                buttonBounds[0]);
            DrawFlatUpDownButtons(g,
                DrawButton(upDownParent.Enabled, hoverState == UpDownHoverState.Down, buttonPressed),
                buttonBounds[1]);
            DrawArrowSymbol(g, buttonBounds[0], upDownParent.Enabled, false);
            DrawArrowSymbol(g, buttonBounds[1], upDownParent.Enabled, true);
        }

        /// <summary>
        /// Returns the colors for one button rather than drawing it: disabled gives one light
        /// system color, pressed and hovered the selection gradient, hovered alone the highlight
        /// gradient, and otherwise the blue gradient.
        /// </summary>
        private GradientPair DrawButton(bool enabled, bool hovering, bool pressed)
        {
            if (!enabled)
            {
                return new GradientPair(SystemColors.ControlLight);
            }
            else if (pressed && hovering)
            {
                return new GradientPair(ChartPalette2.SelectionColor, ChartPalette2.SelectionEndColor);
            }
            else if (hovering)
            {
                return new GradientPair(ChartPalette2.HighlightColor, ChartPalette2.WarmHighlightColor);
            }
            return new GradientPair(ChartPalette2.LightBlue, ChartPalette2.MidBlue);
        }

        private static void DrawFlatUpDownButtons(Graphics g, GradientPair colors, Rectangle rect)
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

        private static void DrawArrowSymbol(Graphics g, Rectangle rect, bool enabled, bool down)
        {
            // For a 16-pixel-wide button, size becomes 9 and halfsize 5; the up arrow moves its
            // base down by 4 and peaks at (x + 4, y - 5), while the down arrow shrinks to size 7
            // and halfsize 4, shifts right by 1 and, from that shifted start, has its tip at (x +
            // 3, y + 4).
            int size = rect.Width - 8;
            if (size % 2 == 0)
                size++; // make the size odd so the arrow is symmetric

            Point arrowPos = new Point(rect.X + 4, rect.Y + rect.Height / 2 - 2);
            int halfsize = (size + 1) / 2;

            using (Brush brush = new SolidBrush(enabled ? SystemColors.ControlText : SystemColors.ControlDark))
            {
                if (down)
                {
                    size -= 2;
                    halfsize--;
                    arrowPos.X++;
                    g.FillPolygon(brush, new Point[] { 
                        arrowPos,
                        new Point(arrowPos.X + size, arrowPos.Y),
                        new Point(arrowPos.X + (size - 1) / 2, arrowPos.Y + halfsize),
                    });
                }
                else
                {
                    arrowPos.Y += halfsize - 1;
                    g.FillPolygon(brush, new Point[] { 
                        arrowPos,
                        new Point(arrowPos.X + (size - 1) / 2, arrowPos.Y - halfsize),
                        new Point(arrowPos.X + size, arrowPos.Y),
                    });
                }
            }
        }

        #endregion
    }
}
