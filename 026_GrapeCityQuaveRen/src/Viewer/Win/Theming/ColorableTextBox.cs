/*
 * A TextBox that, once UseCustomRenderer is on, swallows mouse-move, hover and leave messages and
 * draws a 2-pixel BorderColor frame over the Fixed3D non-client border. With the flag off, every
 * message goes straight to the base. Both BorderColor accessors throw unless the flag is set, so
 * it must be turned on before the color is assigned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Theming
{
    internal class ColorableTextBox : TextBox
    {
        public bool UseCustomRenderer { get; set; }

        private Color _borderColor = SystemColors.ActiveBorder;
        public Color BorderColor
        {
            private get
            {
                // The getter is also called from WndProc, which only runs it after the flag check,
                // so it never throws there.
                if(!UseCustomRenderer)
                    throw new InvalidOperationException("Turn on the UseCustomRenderer before using it");

                return _borderColor;
            }
            set
            {
                if (!UseCustomRenderer)
                    throw new InvalidOperationException("Turn on the UseCustomRenderer before using it");

                _borderColor = value;
                Invalidate();
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (!UseCustomRenderer)
            {
                base.WndProc(ref m);
                return;
            }

            if (m.Msg == (int) Win32.WM_MOUSEFIRST || m.Msg == (int) Win32.WM_MOUSELEAVE ||
                m.Msg == (int) Win32.WM_MOUSEHOVER)
            {
                // A mouse message whose WParam equals the WM_CREATE value is passed on to the base
                // instead of being swallowed.
                if (m.WParam != (IntPtr) (UInt32) Win32.WM_CREATE)
                {
                    m.Result = new IntPtr(1);
                    return;
                }
            }

            base.WndProc(ref m);
            if (m.Msg == (int) Win32.WM_NCPAINT)
            {
                // A transparent color or any border style other than Fixed3D leaves the native
                // frame as drawn.
                if(BorderColor == Color.Transparent)
                    return;

                if (BorderStyle != BorderStyle.Fixed3D)
                    return;

                // The window DC covers the non-client area; it is released after the Graphics is
                // disposed.
                var hdc = Win32.GetWindowDC(Handle);
                using (var g = Graphics.FromHdcInternal(hdc))
                {
                    using (var pen = new Pen(BorderColor, 2))
                    {
                        // For a 100x20 box the frame is (1, 1, 98, 18), drawn with a 2-pixel pen.
                        g.DrawRectangle(pen, new Rectangle(1, 1, Width - 2, Height - 2));
                    }
                }
                Win32.ReleaseDC(Handle, hdc);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Invalidate();
        }
    }
}
