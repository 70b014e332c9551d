/*
 * A double-buffered list box that overlays a notice when Message is non-empty. On WM_PAINT it lets
 * normal painting run, then draws over it through the window DC: it fills the client area inset by
 * 5 pixels with the back color and draws the SearchPane_NothingFound resource text centered in it.
 * An empty or null Message leaves painting unchanged.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Globalization;
using StringFormat = System.Drawing.StringFormat;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    internal sealed class CustomListBox : ListBox
    {
        private const int WmPaint = 0x000F;

        [DllImport("user32")]
        private static extern System.IntPtr GetWindowDC(System.IntPtr hWnd);

        [DllImport("user32")]
        private static extern int ReleaseDC(System.IntPtr hWnd, System.IntPtr hDC);

        public CustomListBox()
        {
            SetStyle(ControlStyles.DoubleBuffer, true);
        }

        private string _message = string.Empty;

        /// <summary>
        /// Write-only; every set, even to the same text, invalidates the control so the overlay
        /// appears or disappears at once.
        /// </summary>
        public string Message
        {
            set
            {
                _message = value;
                Invalidate();
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WmPaint)
            {
                // Base painting runs first so the overlay lands on top of the drawn items.
                base.WndProc(ref m);
                if (!string.IsNullOrEmpty(_message))
                {
                    var hdc = GetWindowDC(Handle);
                    using (var g = Graphics.FromHdc(hdc))
                    {
                        var rc = ClientRectangle;
                        // A 200x100 client area becomes a 190x90 rectangle at (5,5), so a 5-pixel
                        // band of the list stays visible around the overlay.
                        rc.Inflate(-5, -5);
                        using (var brush = new SolidBrush(BackColor))
                        {
                            g.FillRectangle(brush, rc);
                        }

                        using (var brush = new SolidBrush(ForeColor))
                        {
                            var format = new StringFormat { Alignment = StringAlignment.Center };
                            g.DrawString(strings.SearchPane_NothingFound, Font, brush, rc, format);
                        }
                    }

                    ReleaseDC(m.HWnd, hdc);
                    return;
                }
            }
            else
                base.WndProc(ref m);
        }
    }
}
