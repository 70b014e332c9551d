/*
 * A toolstrip-style combo box that turns off the base button drawing and instead subclasses its
 * own window with a nested NativeWindow that paints a smaller arrow button. WM_CREATE creates that
 * helper and attaches it to the handle, and WM_DESTROY detaches and drops it, so the helper exists
 * only while the handle does. Before each Paint, RefreshColors copies the dropped-down, enabled or
 * disabled palette into the helper. The helper paints hover colors on mouse-move and normal colors
 * on mouse-leave or paint. The BorderColor getter chooses a color from focus, drop-down and
 * enabled state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Viewer.Win.Theming
{
    internal class ColorableToolStripComboBox : ColorableComboBox
    {
        private class CustomDropDownButton : NativeWindow
        {
            private Rectangle _buttonArea;

            public Color BackColor { get; set; } = SystemColors.ButtonFace;
            public Color HoverBackColor { get; set; } = SystemColors.ButtonHighlight;
            public Color GlyphColor { get; set; } = SystemColors.ControlDark;
            public Color HoverGlyphColor { get; set; } = SystemColors.ControlDarkDark;

            public CustomDropDownButton(ComboBox comboBox)
            {
                UpdateButtonArea(comboBox.Handle);
            }

            /// <summary>
            /// Asks the native control for its button rectangle, then drops the left quarter and
            /// the top pixel. For example, rcButton (80, 2)-(100, 20) has width 20 and quarter 5,
            /// which gives (85, 3, 15, 18).
            /// </summary>
            private void UpdateButtonArea(IntPtr handle)
            {
                var uiinfo = new Win32.COMBOBOXINFO();
                // Win32 requires cbSize to be filled in before CB_GETCOMBOBOXINFO is sent.
                uiinfo.cbSize = Marshal.SizeOf(uiinfo);
                Win32.SendMessageW(handle, Win32.CB_GETCOMBOBOXINFO, IntPtr.Zero, out uiinfo);
                var width = uiinfo.rcButton.Right - uiinfo.rcButton.Left;
                _buttonArea = new Rectangle(uiinfo.rcButton.Left + width / 4, uiinfo.rcButton.Top + 1,
                    uiinfo.rcButton.Right - uiinfo.rcButton.Left - width / 4, uiinfo.rcButton.Bottom - uiinfo.rcButton.Top);
            }
            protected override void WndProc(ref Message m)
            {
                // The base handles the message first, and the arrow is then painted over the
                // native result.
                base.WndProc(ref m);

                if (m.Msg == (int)Win32.WM_MOUSEFIRST)
                {
                    DrawDropDownArrow(HoverBackColor, HoverGlyphColor);
                }

                if (m.Msg == (int) Win32.WM_MOUSELEAVE || m.Msg == (int) Win32.WM_PAINT)
                {
                    DrawDropDownArrow(BackColor, GlyphColor);
                }
            }

            private void DrawDropDownArrow(Color backColor, Color glyphColor)
            {
                // The area is recomputed before every draw so it follows the current button
                // rectangle.
                UpdateButtonArea(Handle);
                using (var graphics = Graphics.FromHwnd(Handle))
                {
                    using (var brush = new SolidBrush(backColor))
                    {
                        graphics.FillRectangle(brush, _buttonArea);
                    }

                    using (var brush = new SolidBrush(glyphColor))
                    {
                        var center = new Point(
                            _buttonArea.Left + _buttonArea.Width / 2,
                            _buttonArea.Top + _buttonArea.Height / 2);
                        // A downward triangle 5 pixels wide and 3 pixels tall. For the area (85,
                        // 3, 15, 18) the center is (92, 12), giving (89.5, 11), (94.5, 11) and
                        // (92, 14).
                        var points = new[]
                        {
                                new PointF(center.X - 2.5f, center.Y-1),
                                new PointF(center.X + 2.5f, center.Y-1),
                                new PointF(center.X + 0, center.Y+2)
                            };
                        graphics.FillPolygon(brush, points);
                    }
                }
            }
        }

        public Color ArrowBackColor { get; set; }
        public Color HoverArrowBackColor { get; set; }
        public Color CheckedArrowBackColor { get; set; }
        public Color ArrowBackDisabledColor { get; set; }
        public Color HoverArrowBackDisabledColor { get; set; }

        private CustomDropDownButton _dropDownButton;
        private Color _borderColor = SystemColors.ActiveBorder;
        /// <summary>
        /// Focus wins over the open drop-down, which wins over the disabled state; only an
        /// unfocused, closed, enabled box uses the assigned color.
        /// </summary>
        public override Color BorderColor
        {
            get
            {
                if (!Focused)
                {
                    if (!DroppedDown)
                    {
                        if (!Enabled)
                            return DisabledBorderColor;
                        return _borderColor;
                    }
                    return CheckedBorderColor;
                }

                return HoverBorderColor;
            }
            set { _borderColor = value; }
        }
        public Color DisabledBorderColor { get; set; } = SystemColors.InactiveBorder;
        public Color HoverBorderColor { get; set; } = SystemColors.ActiveBorder;
        public Color CheckedBorderColor { get; set; } = SystemColors.ActiveBorder;

        public Color GlyphColor { get; set; } = SystemColors.ControlText;
        public Color HoverGlyphColor { get; set; } = SystemColors.ControlDarkDark;
        public Color CheckedGlyphColor { get; set; } = SystemColors.ControlDarkDark;
        public Color GlyphDisabledColor { get; set; } = SystemColors.GrayText;
        public Color HoverGlyphDisabledColor { get; set; } = SystemColors.GrayText;


        public ColorableToolStripComboBox()
        {
            // The base now draws only the border; the arrow comes from the NativeWindow helper.
            DrawDropDownButton = false;
            InitColors();
            // Colors are pushed to the helper on every Paint so they follow the current drop-down
            // and enabled state.
            Paint += (sender, args) =>
            {
                RefreshColors();
            };
        }

        private void InitColors()
        {
            ArrowBackColor = SystemColors.Control;
            // These are read from the shared ColorableToolStrip instance's color table once, at
            // construction; later changes to that table are not picked up.
            HoverArrowBackColor = ColorableToolStrip.Instance.ColorTable.MenuItemSelectedGradientBegin;
            CheckedArrowBackColor = ColorableToolStrip.Instance.ColorTable.ButtonPressedGradientMiddle;
            ArrowBackDisabledColor = ArrowBackColor;
            HoverArrowBackDisabledColor = ArrowBackColor;
        }

        /// <summary>
        /// Priority is dropped-down, then enabled, then disabled. Nothing happens while the helper
        /// is null, which is the case before the handle is created and after it is destroyed.
        /// </summary>
        private void RefreshColors()
        {
            if (DroppedDown)
            {
                if (_dropDownButton != null)
                {
                    _dropDownButton.BackColor = CheckedArrowBackColor;
                    _dropDownButton.HoverBackColor = CheckedArrowBackColor;
                    _dropDownButton.GlyphColor = CheckedGlyphColor;
                    _dropDownButton.HoverGlyphColor = CheckedGlyphColor;
                }
            }
            else if (Enabled)
            {
                if (_dropDownButton != null)
                {
                    _dropDownButton.BackColor = ArrowBackColor;
                    _dropDownButton.HoverBackColor = HoverArrowBackColor;
                    _dropDownButton.GlyphColor = GlyphColor;
                    _dropDownButton.HoverGlyphColor = HoverGlyphColor;
                }
            }
            else if (_dropDownButton != null)
            {
                _dropDownButton.BackColor = ArrowBackDisabledColor;
                _dropDownButton.HoverBackColor = HoverArrowBackDisabledColor;
                _dropDownButton.GlyphColor = GlyphDisabledColor;
                _dropDownButton.HoverGlyphColor = HoverGlyphDisabledColor;
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (m.Msg == (int) Win32.WM_DESTROY)
            {
                // The helper is detached from the dying handle before the reference is cleared.
                _dropDownButton.ReleaseHandle();
                _dropDownButton = null;
            }

            if (m.Msg == (int) Win32.WM_CREATE)
            {
                // The helper is attached to this control's own handle, so it sees the same
                // messages after the base has processed them.
                _dropDownButton = new CustomDropDownButton(this);
                _dropDownButton.AssignHandle(Handle);
                return;
            }

        }
    }
}
