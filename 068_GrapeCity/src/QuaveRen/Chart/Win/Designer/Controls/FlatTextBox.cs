/*
 * Draws a flat one-pixel border around a text box by painting over the native output on each
 * WM_PAINT and WM_NCPAINT, in the palette border color while focused and enabled and in light blue
 * otherwise. Every message is handled through a window DC, whatever the border style.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Win.Support;


namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	using Graphics = System.Drawing.Graphics;
    [ToolboxBitmap(typeof(TextBox))]
    internal class FlatTextBox : TextBox
    {
        #region Ctor & Members
        private const int WM_PAINT = 0x000F;
        private const int WM_NCPAINT = 0x0085;

        public FlatTextBox()
        {
            SetStyle(ControlStyles.DoubleBuffer, true);
            BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Hidden from the property grid; the setter discards every value, so assigning through
        /// this property leaves the base border style as it is.
        /// </summary>
        [Browsable(false)]
        new public BorderStyle BorderStyle
        {
            get
            {
                return base.BorderStyle;
            }
            set
            {
                // do not change border style at runtime
            }
        }
        #endregion

        #region Painting
        protected override void WndProc(ref Message m)
        {
            // Taken before the switch and released after it for each message the control receives,
            // including messages that draw nothing.
            IntPtr hdc = NativeMethods2.GetWindowDC(Handle);
            Graphics g = Graphics.FromHdc(hdc);

            switch (m.Msg)
            {
                case WM_PAINT:
                    base.WndProc(ref m);

                    using (Pen p = new Pen(Enabled ? BackColor : SystemColors.Control, 1))
                    {
                        // Covers the native line just inside the outer edge with the back color,
                        // or the control color when disabled, so only the flat border drawn next
                        // stays visible.
                        g.DrawRectangle(p, new Rectangle(1, 1, Width - 3, Height - 3));
                    }

                    PaintFlatControlBorder(this, g);
                    break;
                case WM_NCPAINT:
                    base.WndProc(ref m);
                    PaintFlatControlBorder(this, g);
                    // 1 marks the frame message as handled after the base handler and the border
                    // drawing have run.
                    m.Result = (IntPtr)1;
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
            g.Dispose();
            NativeMethods2.ReleaseDC(m.HWnd, hdc);
        }

        private void PaintFlatControlBorder(Control ctrl, Graphics g)
        {
            Rectangle rect = new Rectangle(Point.Empty, ctrl.Size);
            if (ctrl.Focused && ctrl.Enabled)
            {
                ControlPaint.DrawBorder(g, rect, ChartPalette2.BorderColor, ButtonBorderStyle.Solid);
            }
            else
            {
                ControlPaint.DrawBorder(g, rect, ChartPalette2.LightBlue, ButtonBorderStyle.Solid);
            }
        }
        #endregion

        #region Mouse & Focus Events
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
        #endregion
    }
}
