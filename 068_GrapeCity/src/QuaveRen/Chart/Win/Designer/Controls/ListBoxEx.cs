using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	using Graphics = System.Drawing.Graphics;
    /// <summary>
    /// Extends standard ListBox control to draw a message when Items collection is empty.
    /// Double buffering results in fewer drawing operations and no flickering.
    /// Message processing changed for better flickering avoidance
    /// </summary>
    internal class ListBoxEx : ListBox
    {
        private const int WM_PAINT = 0x000F;

        public ListBoxEx()
        {
            this.SetStyle(ControlStyles.DoubleBuffer, true);
        }

        protected override void WndProc(ref Message m)
        {
            IntPtr hdc = NativeMethods2.GetWindowDC(Handle);
            Graphics g = Graphics.FromHdc(hdc);

            switch (m.Msg)
            {
                case WM_PAINT:
                    // The base paint runs first so the empty-list message is drawn on top of it.
                    base.WndProc(ref m); // to handle focus changes
                    // With items present, the standard painting is left as is.
                    if (Items.Count == 0)
                    {
                        Rectangle clipRect = this.ClientRectangle; // get standard clip rect
                        clipRect.Inflate(-5, -5); // make it smaller for the beauty of it

                        // draw background
                        using (Brush backBrush = new SolidBrush(this.BackColor))
                        {
                            g.FillRectangle(backBrush, clipRect);
                        }

                        // prepare format
                        StringFormat sf = new StringFormat();
                        // Only horizontal alignment is set, so the text is centered across the
                        // inset rectangle but starts at its top.
                        sf.Alignment = StringAlignment.Center;

                        // draw emptiness
                        using (Brush foreBrush = new SolidBrush(this.ForeColor))
                        {
                            g.DrawString(String.Format(strings.ListItemEmpty), this.Font, foreBrush, clipRect, sf);
                        }
                    }
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }

            g.Dispose();
            NativeMethods2.ReleaseDC(m.HWnd, hdc);
        }
    }
}
