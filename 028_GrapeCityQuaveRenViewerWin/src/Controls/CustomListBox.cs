/*
 * A list box that, after its normal painting, overlays a centered notice whenever Message is
 * non-empty. Setting Message invalidates the control, so the next paint shows or removes the
 * notice. The overlay is drawn in WndProc once the base has painted, onto the window device
 * context.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Globalization;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    internal sealed class CustomListBox : ListBox
    {
        private const int WmPaint = 0x000F;

        [DllImport("user32", CharSet = CharSet.Auto)]
        private static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32", CharSet = CharSet.Auto)]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        private string _message = string.Empty;

        public CustomListBox()
        {
            SetStyle(ControlStyles.DoubleBuffer, true);
        }
        /// <summary>
        /// Write-only. An empty or null value hides the overlay on the next paint.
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
            switch (m.Msg)
            {
                case WmPaint:
                    // Letting the base paint the items first makes the overlay draw on top of
                    // them.
                    base.WndProc(ref m);
                    if (!string.IsNullOrEmpty(_message))
                    {
                        IntPtr hDC = GetWindowDC(Handle);
                        using (var g = Graphics.FromHdc(hDC))
                        {
                            var clientRect = ClientRectangle;
                            // Shrinks the area by 5 pixels on every side, so a 200x100 client area
                            // becomes 190x90 at (5,5). The fill then covers the items inside it.
                            clientRect.Inflate(-5, -5);
                            using (var brush = new SolidBrush(BackColor))
                            {
                                g.FillRectangle(brush, clientRect);
                            }

                            using (var brush = new SolidBrush(ForeColor))
                            {
                                StringFormat format = new StringFormat { Alignment = StringAlignment.Center };
                                // The drawn text is the localized SearchPane_NothingFound string.
                                // _message only decides whether the overlay appears.
                                g.DrawString(strings.SearchPane_NothingFound, Font, brush, clientRect, format);
                            }
                        }
                        // Releases the device context obtained above.
                        ReleaseDC(m.HWnd, hDC);
                    }

                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }
    }
}
