/*
 * An owner-drawn flat combo box that paints its own face, drop-down button, border and list items
 * in configurable colors. WndProc answers the mouse-move, hover and leave messages itself. It
 * hands out a cached solid brush for static-control color requests, and after each native WM_PAINT
 * it calls OnPaint again to draw over the result. While the optional callback returns true,
 * OnPaint skips clearing the face and drawing the text. The cached brush is a native GDI object
 * owned by the control; it is recreated when BackColor changes and freed in Dispose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Theming
{
    internal class ColorableComboBox : ComboBox
    {
        private Func<bool> _flatEUDRunning;
        /// <summary>
        /// Lets derived classes skip the text and button drawing in OnPaint. The border is still
        /// drawn either way.
        /// </summary>
        protected bool DrawDropDownButton = true;
        /// <summary>
        /// Makes the first paint that draws the button request exactly one extra repaint.
        /// </summary>
        private bool _firstTimePainted = true;
        /// <summary>
        /// Native brush handle and the color it was created with. The brush is rebuilt only when
        /// BackColor no longer matches that color.
        /// </summary>
        private IntPtr _staticBrush = IntPtr.Zero;
        private Color _staticBrushColor;

        public virtual Color BorderColor { get; set; } = SystemColors.ActiveBorder;
        public Color ItemBorderColor { get; set; } = SystemColors.Control;
        public Color ItemBackColor { get; set; } = SystemColors.Control;
        public Color ItemForeColor { get; set; } = SystemColors.ControlText;
        public Color HoverItemBorderColor { get; set; } = SystemColors.Highlight;
        public Color HoverItemBackColor { get; set; } = SystemColors.Highlight;
        public Color HoverItemForeColor { get; set; } = SystemColors.HighlightText;
        public ButtonBorderStyle BorderStyle { get; set; } = ButtonBorderStyle.Solid;

        public ColorableComboBox()
        {
            FlatStyle = FlatStyle.Flat;
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        internal ColorableComboBox(Func<bool> flatEUDRunning) : this()
        {
            _flatEUDRunning = flatEUDRunning;
        }

        protected override void WndProc(ref Message m)
        {
            // WM_MOUSEFIRST has the same value as WM_MOUSEMOVE. These messages get a result of 1
            // and never reach the default processing.
            if (m.Msg == (int) Win32.WM_MOUSEFIRST || m.Msg == (int) Win32.WM_MOUSELEAVE ||
                m.Msg == (int) Win32.WM_MOUSEHOVER)
            {
                m.Result = new IntPtr(1);
                return;
            }

            // Exceptions from the default processing are discarded so that the color and paint
            // steps below still run for this message.
            try
            {
                base.WndProc(ref m);
            }
            catch
            {
            }

            // For the static part, the background color is set on the device context in WParam and
            // the cached brush is returned as the message result.
            if (m.Msg == (int) Win32.WM_CTLCOLORSTATIC)
            {
                Win32.SetBkColor(m.WParam, ColorTranslator.ToWin32(BackColor));
                if (_staticBrush == IntPtr.Zero || _staticBrushColor != BackColor)
                {
                    if (_staticBrush != IntPtr.Zero)
                        Win32.DeleteObject(_staticBrush);
                    _staticBrush = Win32.CreateSolidBrush(ColorTranslator.ToWin32(BackColor));
                    _staticBrushColor = BackColor;
                }
                m.Result = _staticBrush;
            }

            if (m.Msg == (int) Win32.WM_PAINT)
            {
                // A Graphics is created from the window handle so OnPaint draws on top of whatever
                // the native paint produced.
                using (var g = Graphics.FromHwnd(Handle))
                using (var pe = new PaintEventArgs(g, ClientRectangle))
                {
                    OnPaint(pe);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (_staticBrush != IntPtr.Zero)
            {
                Win32.DeleteObject(_staticBrush);
                _staticBrush = IntPtr.Zero;
            }
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            var flatEUDRunning = _flatEUDRunning?.Invoke() ?? false;
            if (!flatEUDRunning)
                e.Graphics.Clear(BackColor);

            if (DrawDropDownButton)
            {
                if (!flatEUDRunning)
                {
                    // Text starts at x = -1 and is vertically centered on Height / 2; for a height
                    // of 22 that is y = 11.
                    TextRenderer.DrawText(e.Graphics, Text, Font, new Point(-1, Height / 2),
                        ForeColor, TextFormatFlags.VerticalCenter);
                }

                // The button occupies the rightmost 19 pixels, inset by 1 pixel at the top and
                // bottom. For a 100x22 client area this gives (81, 1, 19, 20).
                var comboBoxBounds = new Rectangle(
                    ClientRectangle.Left + ClientRectangle.Width - 19, ClientRectangle.Top + 1,
                    19,
                    ClientRectangle.Height - 2);

                // Visual-style rendering is used when the renderer is supported; otherwise the
                // classic ControlPaint button is drawn flat or inactive.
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

                // After the first paint the control invalidates itself once, so the button is
                // drawn a second time; later paints do not repeat this.
                if (_firstTimePainted)
                {
                    _firstTimePainted = false;
                    Invalidate();
                }
            }

            // The border is drawn on every paint, including when the text and button are skipped.
            ControlPaint.DrawBorder(e.Graphics, DisplayRectangle, BorderColor, BorderStyle);
        }

        /// <summary>
        /// An index below zero draws only the default background. A selected item uses the Hover
        /// colors, and both brushes are created for each item and disposed after drawing.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0)
                return;

            Brush backBrush, foreBrush;
            Color itemBorderColor;
            if (e.State.HasFlag(DrawItemState.Selected))
            {
                backBrush = new SolidBrush(HoverItemBackColor);
                foreBrush = new SolidBrush(HoverItemForeColor);
                itemBorderColor = HoverItemBorderColor;
            }
            else
            {
                backBrush = new SolidBrush(ItemBackColor);
                foreBrush = new SolidBrush(ItemForeColor);
                itemBorderColor = ItemBorderColor;
            }

            e.Graphics.FillRectangle(backBrush, e.Bounds);
            e.Graphics.DrawString(Items[e.Index].ToString(), Font, foreBrush, e.Bounds, StringFormat.GenericDefault);
            ControlPaint.DrawBorder(e.Graphics, e.Bounds, itemBorderColor, ButtonBorderStyle.Solid);
            backBrush.Dispose();
            foreBrush.Dispose();
            e.DrawFocusRectangle();
        }
    }
}
