/*
 * Draws a fixed-size tooltip window with one line of centered text in the system info colors. On
 * WM_PAINT it draws into an off-screen bitmap of Size, then copies the result to the window in one
 * step. Setting Text stores the value and then requests a repaint of the whole area.
 * WM_ACTIVATEAPP destroys the window.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
    internal class CalendarToolTip : NativeWindow
    {
        private const int WM_PAINT = 0x000F;
        private const int WM_ACTIVATEAPP = 0x001C;

        public Size Size => _size;

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                // Runs after the store so the repaint draws the new text.
                Refresh();
            }
        }

        private string _text = "";
        private Size _size = new Size(0, 0);

        public CalendarToolTip(string text, Size size)
        {
            _text = text;
            _size = size;
        }

        public void Destory()
        {
            q.DestroyWindow(Handle);
            DestroyHandle();
        }

        protected override void WndProc(ref Message m)
        {
            // Default processing runs first, and the tip is then drawn over it.
            base.WndProc(ref m);
            switch (m.Msg)
            {
                case WM_PAINT:
                    Drawing.Graphics32 g32 = Drawing.Graphics32.FromHwnd(Handle);
                    Drawing.Graphics32 mg32 = g32.ToCompatible();
                    Drawing.Bitmap32 mbmp32 = new Drawing.Bitmap32(g32, Size.Width, Size.Height);
                    // The previous object is kept so it can be selected back before the bitmap is
                    // disposed.
                    var hOldBMP = mg32.SelectObject(mbmp32.Handle);
                    Paint(mg32);
                    g32.Copy(mg32, 0, 0, Size.Width, Size.Height);
                    mg32.SelectObject(hOldBMP);
                    mbmp32.Dispose();
                    mg32.Dispose();
                    g32.Dispose();
                    break;
                case WM_ACTIVATEAPP:
                    // The tip is removed whenever the app's activation changes.
                    Destory();
                    break;
            }
        }

        private void Paint(Drawing.Graphics32 g32)
        {
            var r = new Rectangle(0, 0, Size.Width, Size.Height);
            g32.FillRectangle(SystemColors.Info, r);
            g32.DrawEdges(r, BorderStyle.FixedSingle, SystemColors.InfoText);
            // Keeps content inside the one-pixel border. With a size of 100x20, the text area
            // after the further -3 shrink is 92x12 at (4,4).
            r.Inflate(-1, -1);

            var format = new Drawing.TextFormat();
            format.AlignHorizontal = Calendar.AlignHorizontal.Center;
            format.AlignVertical = Calendar.AlignVertical.Middle;
            format.TextEffect = Common.TextEffect.None;

            Drawing.Font32 tipFont = new Drawing.Font32(ad.SystemTipFont);
            g32.DrawStringSingleLine(Text, tipFont, Rectangle.Inflate(r, -3, -3), format, SystemColors.InfoText);
            tipFont.Dispose();
        }

        protected void Refresh()
        {
            p.i m = new p.i(0, 0, _size.Width, _size.Height);
            q.InvalidateRect(Handle, ref m, true);
        }
    }
}
