/*
 * A DateTimePicker drawn flat: after each native WM_PAINT, OnPaint clears the face and draws the
 * text, a combo-style drop-down button and a border, unless the callback returns true. A native
 * font handle made from Font is kept and sent to the control on every font change. When visual
 * styles are on, opening the drop-down strips the theme from the month calendar and resizes the
 * calendar and its parent to the calendar's minimum required size plus a margin.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Theming
{
    internal class ColorableDatePicker:DateTimePicker
    {
        public Color BorderColor { get; set; } = SystemColors.ActiveBorder;

        private Func<bool> _flatEUDRunning;

        internal ColorableDatePicker(Func<bool> flatEUDRunning)
        {
            _flatEUDRunning = flatEUDRunning;
        }

        

        /// <summary>
        /// Native font handle owned by this control. The previous handle is deleted before a new
        /// one is made.
        /// </summary>
        private IntPtr _hFont;
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg != (int) Win32.WM_PAINT)
                return;

            using (var g = Graphics.FromHwnd(Handle))
            using (var pe = new PaintEventArgs(g, ClientRectangle))
            {
                this.OnPaint(pe);
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            Win32.DeleteObject(_hFont);
            _hFont = Font.ToHfont();
            // A nonzero lParam in WM_SETFONT asks the control to redraw with the new font.
            Win32.SendMessage(Handle, Win32.WM_SETFONT, _hFont, (IntPtr) (-1));
            Win32.SendMessage(Handle, Win32.WM_FONTCHANGE, _hFont, (IntPtr) (-1));
        }

        protected override void OnEnter(EventArgs e)
        {
            // Turns off user painting when the control gains focus, then reassigns Font before the
            // base enter handling.
            SetStyle(ControlStyles.UserPaint, false);
            Font = Font;
            base.OnEnter(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // While the callback returns true, only the base painting happens and the custom face
            // is not drawn.
            if (_flatEUDRunning?.Invoke()??false)
                return;

            e.Graphics.Clear(BackColor);

            TextRenderer.DrawText(e.Graphics, Text, Font, new Point(-1, Height / 2),
                ForeColor, TextFormatFlags.VerticalCenter);

            // The button is the same rightmost 19-pixel strip, inset by 1 pixel at the top and
            // bottom, that the combo box draws.
            var comboBoxBounds = new Rectangle(
                ClientRectangle.Left + ClientRectangle.Width - 19, ClientRectangle.Top + 1,
                19,
                ClientRectangle.Height-2);

            if (ComboBoxRenderer.IsSupported)
            {
                var state = Enabled
                    ? System.Windows.Forms.VisualStyles.ComboBoxState.Normal
                    : System.Windows.Forms.VisualStyles.ComboBoxState.Disabled;
                ComboBoxRenderer.DrawDropDownButton(e.Graphics, comboBoxBounds, state);
            }
            else
            {
                var state = Enabled ? ButtonState.Flat : ButtonState.Inactive;
                ControlPaint.DrawComboButton(e.Graphics, comboBoxBounds, state);
            }

            ControlPaint.DrawBorder(e.Graphics, DisplayRectangle, BorderColor, ButtonBorderStyle.Solid);
        }

        protected override void OnDropDown(EventArgs eventargs)
        {
            if (Application.RenderWithVisualStyles)
            {
                // The handle is zero when no calendar is open, and in that case nothing is
                // adjusted.
                var calendarHwnd = Win32.SendMessage(Handle, Win32.DTM_GETMONTHCAL, IntPtr.Zero, IntPtr.Zero);
                if (calendarHwnd != IntPtr.Zero)
                {
                    // Empty theme names turn off visual styles for the calendar window only.
                    Win32.SetWindowTheme(calendarHwnd, "", "");
                    // The window style is read before the minimum-size query and written back
                    // after it.
                    var oldWndStyle = Win32.GetWindowLong(calendarHwnd, Win32.GWL_STYLE);
                    var rect = new Rectangle();
                    Win32.SendMessage(calendarHwnd, Win32.MCM_GETMINREQRECT, 0, ref rect);
                    Win32.SetWindowLong(calendarHwnd, Win32.GWL_STYLE, oldWndStyle);
                    // Each side grows by 3 pixels. A minimum rect of (0, 0, 180, 160) becomes (-3,
                    // -3, 186, 166); the calendar is sized to Right and Bottom (183 x 163), and
                    // the parent to Width and Height (186 x 166).
                    rect.Inflate(3, 3);
                    Win32.MoveWindow(calendarHwnd, 0, 0, rect.Right, rect.Bottom, true);
                    var hwndParent = Win32.GetParent(calendarHwnd);
                    if (hwndParent != IntPtr.Zero)
                    {
                        Win32.MoveWindow(hwndParent, 0, 0, rect.Width, rect.Height, true);
                    }
                }
            }

            base.OnDropDown(eventargs);
        }
    }
}
