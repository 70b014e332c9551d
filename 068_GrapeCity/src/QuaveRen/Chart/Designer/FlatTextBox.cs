/*
 * A text box drawn with a custom flat border. WndProc lets the base control paint on WM_PAINT and
 * WM_NCPAINT, then draws over the whole window's device context: first an inset rectangle, then an
 * outer border whose color depends on focus. Focus changes invalidate the control so that border
 * color is redrawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace GrapeCity.QuaveRen.Chart.Designer
{
    [ToolboxBitmap(typeof(System.Windows.Forms.TextBox))]
    class FlatTextBox : System.Windows.Forms.TextBox
    {

        public FlatTextBox()
        {
            SetStyle(ControlStyles.DoubleBuffer, true);
            this.BorderStyle = BorderStyle.FixedSingle;
            
        }

        [System.ComponentModel.Browsable(false)]
        public new BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            // Assignments are discarded, so callers cannot change the border style through this
            // property.
            set { }
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr GetWindowDC(IntPtr hWnd);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // A window DC covers the non-client area too, so drawing reaches the outermost pixels.
            // It is acquired for every message and released at the end.
            IntPtr hDC = GetWindowDC(this.Handle);
            Graphics g = Graphics.FromHdc(hDC);
            switch (m.Msg)
            {
                case 0xf:   // WM_PAINT
                    base.WndProc(ref m);
                    if (this.Enabled)
                    {
                        using (Pen p = new Pen(this.BackColor, 1f))
                        {
                            // For a 100x20 box this rectangle runs from pixel 1 to 98 across and 1
                            // to 18 down, one pixel inside the outer edge.
                            g.DrawRectangle(p, new Rectangle(1, 1, this.Width - 3, this.Height - 3));
                        }
                    }
                    else
                    {
                        using (Pen p = new Pen(System.Drawing.SystemColors.Control, 1f))
                        {
                            g.DrawRectangle(p, new Rectangle(1, 1, this.Width - 3, this.Height - 3));
                        }
                    }
                    this.PaintFlatControlBorder(this, g);
                    break;
                case 0x85:	// WM_NCPAINT
                    base.WndProc(ref m);
                    this.PaintFlatControlBorder(this, g);
                    m.Result = new System.IntPtr(1);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
            // The Graphics wraps hDC, so it is disposed before the DC is released.
            g.Dispose();
            ReleaseDC(m.HWnd, hDC);
        }

        private void PaintFlatControlBorder(System.Windows.Forms.Control ctrl, Graphics g)
        {
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(System.Drawing.Point.Empty, ctrl.Size);

			// The rectangle starts at the window origin and spans the full control size, so the
			// solid border lands on the outermost pixel ring.
			System.Windows.Forms.ControlPaint.DrawBorder(g, rect, 
                ctrl.Focused && ctrl.Enabled? FlatColor.BorderColor : FlatColor.NormalStartColor, 
				System.Windows.Forms.ButtonBorderStyle.Solid);

		}

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Repainting picks up the unfocused border color.
            this.Invalidate();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.Invalidate();
        }
    }
}
