/*
 * Draws a text box with a flat one-pixel border by letting the native handler paint and then
 * drawing over the window frame in WndProc. The border color changes with focus, and focus events
 * invalidate the control to trigger that repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
    [ToolboxBitmap(typeof(TextBox))]
    internal class FlatTextBox : TextBox
    {
        public FlatTextBox()
        {
            // fix the flickering
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        }

        /// <summary>
        /// This property is hidden from the property grid; the getter returns the base value and
        /// the setter discards whatever is assigned.
        /// </summary>
        [Browsable(false)]
        new public System.Windows.Forms.BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set { }
        }

        protected override void WndProc(ref Message m)
        {
            // Every message fetches a window DC, which covers the frame as well as the client
            // area, and releases it after the Graphics is disposed.
            IntPtr hDC = NativeMethods.GetWindowDC(this.Handle);
            using (Graphics g = Graphics.FromHdc(hDC))
            {
                switch (m.Msg)
                {
                    case NativeMethods.WM_ERASEBKGND:
                        base.WndProc(ref m);
                        PaintFlatControlBorder(this, g);
                        // A result of 1 tells Windows the background is already erased.
                        m.Result = (IntPtr)1;
                        break;
                    case NativeMethods.WM_PAINT:
                        base.WndProc(ref m);
                        // The back-colored 1-pixel rectangle covers the native inner edge before
                        // the outer border is drawn.
                        using (Pen p = new Pen(Enabled ? this.BackColor : SystemColors.Control, 1))
                            g.DrawRectangle(p, new Rectangle(1, 1, Width - 3, Height - 3));
                        PaintFlatControlBorder(this, g);
                        break;
                    default:
                        base.WndProc(ref m);
                        break;
                }
            }
            NativeMethods.ReleaseDC(m.HWnd, hDC);
        }

        private void PaintFlatControlBorder(Control ctrl, Graphics g)
        {
            Rectangle r = new Rectangle(Point.Empty, ctrl.Size);
            ControlPaint.DrawBorder(g, r, ctrl.Focused && ctrl.Enabled ? ColorScheme.BorderColor : ColorScheme.NormalStartColor, ButtonBorderStyle.Solid);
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
    }
}
