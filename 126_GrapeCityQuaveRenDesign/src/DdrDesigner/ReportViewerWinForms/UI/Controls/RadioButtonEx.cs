/*
 * Owner-draws a radio button when FlatStyle is Flat. The constructor reads the font, circle radius
 * and text padding from a ControlRendering lookup for this type, and precomputes DPI-scaled 2- and
 * 4-pixel offsets. Mouse and focus overrides record state and repaint. OnPaint passes that state
 * to DrawRadioButton, which fills the background and lays out the circle and text for
 * left-to-right or right-to-left. It then calls DrawRadioEllipse, DrawFocus and DrawString.
 * GetPreferredSize widens the base size to fit the measured text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    [ToolboxItem(false)]
    public sealed class RadioButtonEx : RadioButton, ILayoutControl, ILayoutIndentable
    {
        /// <summary>
        /// Set by OnMouseEnter and cleared by OnMouseLeave; it is read only while painting, to pick
        /// the highlighted circle border.
        /// </summary>
        private bool _isMouseOver;
        private readonly ControlRendering _controlRendering;
        private readonly RadioButtonInfo _controlInfo;
        private int _indentions;
        /// <summary>
        /// Pixel offsets scaled to the current DPI, computed once in the constructor; they inset
        /// the circle fill and checked dot and pad the focus box.
        /// </summary>
        private readonly int _w2;
        private readonly int _w4;
        private readonly int _h2;
        private readonly int _h4;

        public RadioButtonEx(IServiceProvider serviceProvider)
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, false);
            SetStyle(ControlStyles.Opaque, false);
            // Flat style routes OnPaint and GetPreferredSize to the custom drawing; any other
            // FlatStyle falls back to the base RadioButton.
            FlatStyle = FlatStyle.Flat;
            _controlRendering = new ControlRendering(serviceProvider, null);
            _controlInfo = _controlRendering.ControlInfo(typeof(RadioButtonEx)) as RadioButtonInfo;
            Font = _controlInfo.Font;
            _w2 = _controlRendering.ScaleToCurrentDpiX(2);
            _w4 = _controlRendering.ScaleToCurrentDpiX(4);
            _h2 = _controlRendering.ScaleToCurrentDpiY(2);
            _h4 = _controlRendering.ScaleToCurrentDpiY(4);
            // Scales the inherited default height to the current vertical DPI, once, at
            // construction.
            Height = _controlRendering.ScaleToCurrentDpiY(Height);
        }

        public ControlInfo ControlInfo
        {
            get { return _controlInfo; }
        }

        /// <summary>
        /// Indent level exposed through ILayoutIndentable; this class only stores it and never
        /// reads it.
        /// </summary>
        public int Indentions
        {
            get { return _indentions; }
            set { _indentions = value; }
        }

        private RadioButtonInfo RadioButtonInfo
        {
            get { return _controlInfo; }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _isMouseOver = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _isMouseOver = false;
            Invalidate();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Focus changes both the circle border and whether a focus box is drawn, so each focus
            // change repaints.
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (FlatStyle == FlatStyle.Flat)
            {
                Graphics g = e.Graphics;
                var iconRect = new Rectangle(0, 0, Width, Height);
                DrawRadioButton(g, iconRect, Text, Font, ForeColor, BackColor, RightToLeft, Enabled, _isMouseOver, Focused, Checked, Appearance);
                return;
            }
            base.OnPaint(e);
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size retValue = base.GetPreferredSize(proposedSize);

            if (FlatStyle == FlatStyle.Flat)
            {
                using (Graphics graphics = this.CreateGraphics())
                {
                    SizeF size = graphics.MeasureString(Text, Font);
                    // Only the width changes: text measuring 40.3 px, TextPadingLeft 6 and
                    // CircleRadius 7 give 40.3 + 6 + 14 = 60.3, which Convert.ToInt32 rounds to
                    // 60; the larger of that and the base width is kept.
                    var width = Convert.ToInt32(size.Width + ControlInfo.TextPadingLeft + RadioButtonInfo.CircleRadius * 2);
                    retValue.Width = Math.Max(retValue.Width, width);
                }
            }
            return retValue;
        }

        private static void DrawString(Graphics g, string text, Font font, Color foreColor, Color backColor, RightToLeft rightToLeft, bool isEnabled, Rectangle textRect)
        {
            using (var stringFormat = new StringFormat())
            {
                // Text is vertically centered in textRect and trimmed with an ellipsis when too
                // wide; '&' prefixes are shown as underlined mnemonics.
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.Trimming = StringTrimming.EllipsisCharacter;
                stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                if (rightToLeft == RightToLeft.Yes)
                {
                    stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                }

                using (Brush brush = new SolidBrush(foreColor))
                {
                    if (isEnabled)
                    {
                        g.DrawString(text, font, brush, textRect, stringFormat);
                    }
                    else
                    {
                        // Disabled text uses the platform's disabled style derived from backColor
                        // instead of foreColor.
                        ControlPaint.DrawStringDisabled(g, text, font, backColor, textRect, stringFormat);
                    }
                }
            }
        }

        private void DrawFocus(Graphics g, string text, Font font, RightToLeft rightToLeft, Rectangle textRect)
        {
            var focus = textRect;
            SizeF sf = g.MeasureString(text, font, textRect.Width);
            int widthW = (int)sf.Width;
            focus.Width = widthW;
            // Centers a box two scaled pixels taller than the wrapped text: for a textRect height
            // of 24, a text height of 15 and _h2 of 2, Y = (24 - 17) / 2 = 3 and the height is 17.
            focus.Y = (focus.Height - ((int)sf.Height + _h2)) / 2;
            focus.Height = (int)sf.Height + _h2;
            if (rightToLeft == RightToLeft.Yes)
            {
                // In right-to-left layout the box is right-aligned in the text area, matching the
                // right-to-left text direction.
                focus.X = textRect.Right - focus.Width;
            }

            ControlPaint.DrawFocusRectangle(g, focus);
        }

        private void DrawRadioEllipse(Graphics g, bool isEnabled, bool isMouseOver, bool isFocused, bool isChecked, Rectangle checkRect)
        {
            // The smoothing mode is saved and restored at the end, so the caller's Graphics keeps
            // its setting.
            var oldSmoothingMode = g.SmoothingMode;

            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Border precedence: when enabled and hovered or focused, the selected-text pen; when
            // disabled, a pen 30 darker than the control background, created and disposed here;
            // otherwise the dark control pen.
            if (isEnabled && (isMouseOver || isFocused))
            {
                g.DrawEllipse(_controlRendering.Pens.SelectedText, checkRect.X, checkRect.Y, checkRect.Width, checkRect.Height);
            }
            else if (!isEnabled)
            {
                using (var disabledBorder = new Pen(ControlColors.Dark(_controlRendering.Colors.ControlBackground, 30)))
                {
                    g.DrawEllipse(disabledBorder, checkRect.X, checkRect.Y, checkRect.Width, checkRect.Height);
                }
            }
            else
            {
                g.DrawEllipse(_controlRendering.Pens.ControlDark, checkRect.X, checkRect.Y, checkRect.Width, checkRect.Height);
            }
            if (isEnabled)
            {
                // An enabled circle gets a 45-degree gradient from the dark content color to the
                // light control color, inset one pixel inside the border; a disabled one gets a
                // flat background fill.
                using (Brush backBrush = new LinearGradientBrush(checkRect, _controlRendering.Colors.ContentDark, _controlRendering.Colors.ControlLightLight, 45f))
                {
                    g.FillEllipse(backBrush, checkRect.X + 1, checkRect.Y + 1, checkRect.Width - _w2, checkRect.Width - _w2);
                }
            }
            else
            {
                g.FillEllipse(_controlRendering.Brushes.ControlBackground, checkRect.X + 1, checkRect.Y + 1, checkRect.Width - _w2, checkRect.Width - _w2);
            }
            // The checked dot is two fills at the same origin, offset by the scaled 4 pixels. The
            // first is a DarkGray ellipse CircleRadius across. The second is smaller by the scaled
            // 2 pixels, black when enabled and DimGray when disabled.
            if (isChecked)
            {
                if (isEnabled)
                {
                    g.FillEllipse(Brushes.DarkGray, checkRect.X + _w4, checkRect.Y + _h4, RadioButtonInfo.CircleRadius, RadioButtonInfo.CircleRadius);
                    g.FillEllipse(Brushes.Black, checkRect.X + _w4, checkRect.Y + _h4, RadioButtonInfo.CircleRadius - _w2, RadioButtonInfo.CircleRadius - _h2);
                }
                else
                {
                    g.FillEllipse(Brushes.DarkGray, checkRect.X + _w4, checkRect.Y + _h4, RadioButtonInfo.CircleRadius, RadioButtonInfo.CircleRadius);
                    g.FillEllipse(Brushes.DimGray, checkRect.X + _w4, checkRect.Y + _h4, RadioButtonInfo.CircleRadius - _w2, RadioButtonInfo.CircleRadius - _h2);
                }
            }
            g.SmoothingMode = oldSmoothingMode;
        }

        private void DrawRadioButton(Graphics g, Rectangle rect, string text, Font font, Color foreColor, Color backColor,
            RightToLeft rightToLeft, bool isEnabled, bool isMouseOver, bool isFocused, bool isChecked, Appearance appearance)
        {
            Rectangle checkRect;
            using (var brush = new SolidBrush(backColor))
            {
                // The background is filled for every appearance, so Appearance.Button paints only
                // this fill.
                g.FillRectangle(brush, rect);
            }
            // Example with TextPadingLeft 6, CircleRadius 7 and height 24: xAdd = 4, textRect
            // starts at X 4, checkD = 14, and the circle's Y is (24 - 14) / 2 - 1 = 4.
            var xAdd = ControlInfo.TextPadingLeft - 2;
            var textRect = new Rectangle(rect.X + xAdd, rect.Y, rect.Width - xAdd, rect.Height);
            int checkD = RadioButtonInfo.CircleRadius * 2;
            if (rightToLeft == RightToLeft.No)
            {
                checkRect = new Rectangle(rect.X, rect.Y + (rect.Height - checkD) / 2 - 1, checkD, checkD);
            }
            else
            {
                checkRect = new Rectangle(rect.Right - 15, rect.Y + (rect.Height - checkD) / 2 - 1, checkD, checkD);
            }

            if (appearance == Appearance.Normal)
            {
                if (rightToLeft == RightToLeft.No)
                {
                    // Left-to-right text starts after the circle; in the example textRect.X
                    // becomes 18 and its width shrinks by 14.
                    textRect.X += checkD;
                    textRect.Width -= checkD;
                }
                else
                {
                    // Right-to-left keeps the text's left edge and trims its right side by a
                    // diameter plus a radius, 21 in the example, to leave room for the circle.
                    textRect.Width -= checkD + RadioButtonInfo.CircleRadius;
                }
                DrawRadioEllipse(g, isEnabled, isMouseOver, isFocused, isChecked, checkRect);
                if (isFocused)
                {
                    DrawFocus(g, text, font, rightToLeft, textRect);
                }
            }
            if (appearance == Appearance.Normal)
            {
                DrawString(g, text, font, foreColor, backColor, rightToLeft, isEnabled, textRect);
            }
        }
    }
}
