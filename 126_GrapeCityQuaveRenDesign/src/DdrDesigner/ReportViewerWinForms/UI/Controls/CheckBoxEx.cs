/*
 * A WinForms check box that, in Flat style, paints its own box, tick, text and focus rectangle
 * using the colors, brushes and pens of a ControlRendering built from the service provider; any
 * other FlatStyle falls back to the base painting and mouse handling. The box rectangle is worked
 * out on first use and cached in _checkBoxArea, and resize or a right-to-left change clears it.
 * Mouse enter and leave set a hover flag and repaint only the area around the box, while focus
 * changes repaint the whole control. When the width changes, the height is recomputed by measuring
 * the wrapped text with the same offsets that painting uses, so the measured and painted layouts
 * match.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ReportsViewer.Win.Design.Controls.Utils;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    [ToolboxItem(false)]
    public class CheckBoxEx : CheckBox, ILayoutControl, ILayoutIndentable
    {
        /// <summary>
        /// Only set in Flat style; OnPaint passes it on so DrawCheckBox can choose the highlight
        /// border.
        /// </summary>
        private bool _isMouseOver;
        private readonly ControlRendering _controlRendering;
        /// <summary>
        /// Rectangle.Empty means the box position must be computed again on the next read of
        /// CheckBoxArea.
        /// </summary>
        private Rectangle _checkBoxArea = Rectangle.Empty;
        /// <summary>
        /// DPI-scaled room for the box beside the text: left-to-right shifts the text right by the
        /// first offset and narrows it, right-to-left only narrows it by the second.
        /// </summary>
        private readonly int _leftToRightTextRectOffset, _rightToLeftTextRectOffset;

        public CheckBoxEx(IServiceProvider serviceProvider)
        {
            SetStyle(ControlStyles.ResizeRedraw, true);

            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            SetStyle(ControlStyles.AllPaintingInWmPaint, false);
            SetStyle(ControlStyles.Opaque, false);

            _controlRendering = new ControlRendering(serviceProvider, null);
            // The CheckBoxInfo supplies the font, box size, text padding and minimum height used
            // by painting and sizing below.
            CheckBoxInfo = _controlRendering.ControlInfo(typeof(CheckBoxEx)) as CheckBoxInfo;
            Font = CheckBoxInfo.Font;

            // Flat is the only style that takes the custom OnPaint path.
            FlatStyle = FlatStyle.Flat;

            _leftToRightTextRectOffset = _controlRendering.ScaleToCurrentDpiX(10);
            _rightToLeftTextRectOffset = _controlRendering.ScaleToCurrentDpiX(16);
        }

        public ControlInfo ControlInfo
        {
            get { return CheckBoxInfo; }
        }

        public int Indentions { get; set; }

        private CheckBoxInfo CheckBoxInfo { get; }

        private Rectangle CheckBoxArea
        {
            get
            {
                // Example: Height 20 and a 13x13 box give Y = (20 - 13) / 2 - 1 = 2; left-to-right
                // puts it at X 0, right-to-left at Width - 15.
                if (_checkBoxArea.IsEmpty)
                {
                    var contentArea = new Rectangle(0, 0, Width, Height);

                    if (RightToLeft == RightToLeft.No)
                        _checkBoxArea = new Rectangle(contentArea.X, contentArea.Y + (contentArea.Height - CheckBoxInfo.BoxSize.Height) / 2 - 1, CheckBoxInfo.BoxSize.Width, CheckBoxInfo.BoxSize.Height);
                    else
                        _checkBoxArea = new Rectangle(contentArea.Right - 15, contentArea.Y + (contentArea.Height - CheckBoxInfo.BoxSize.Height) / 2 - 1, CheckBoxInfo.BoxSize.Width, CheckBoxInfo.BoxSize.Height);
                }

                return _checkBoxArea;
            }
        }

        private void DrawCheckBox(Graphics g, Rectangle rect, string text, Font font, Color foreColor, Color backColor, RightToLeft rightToLeft, bool isEnabled, bool isMouseOver, bool isFocused, bool isChecked, CheckState checkState, Appearance appearance)
        {
            // With no visible clip, the whole rect is filled; otherwise only the clip bounds, so
            // partial invalidations repaint just their own region.
            using (Brush background = new SolidBrush(backColor)) g.FillRectangle(background, g.IsVisibleClipEmpty ? rect : g.VisibleClipBounds);
            var checkBoxArea = CheckBoxArea;
            // The box is skipped when it lies outside the region being repainted, such as a
            // focus-only repaint of the text.
            if (g.IsVisibleClipEmpty || g.IsVisible(checkBoxArea))
            {
                // Button appearance gets only the background fill here, with no box and no text.
                if (appearance == Appearance.Normal)
                {
                    if (isEnabled)
                    {
                        using (Brush controlBackground = new LinearGradientBrush(checkBoxArea, _controlRendering.Colors.ContentDark, _controlRendering.Colors.ControlLightLight, 45F))
                            g.FillRectangle(controlBackground, checkBoxArea);
                    }
                    else
                        g.FillRectangle(_controlRendering.Brushes.ControlBackground, checkBoxArea);

                    // The highlighted border appears only when the control is enabled and either
                    // hovered or focused.
                    if (isEnabled && (isMouseOver || isFocused))
                        g.DrawRectangle(_controlRendering.Pens.SelectedText, checkBoxArea);
                    else
                        g.DrawRectangle(_controlRendering.Pens.ControlDark, checkBoxArea);

                    // Half the box height is used as both the X and Y offset, so a 13-high box
                    // puts the tick center at (X + 6, Y + 6).
                    int checkBoxCenter = CheckBoxInfo.BoxSize.Height / 2;
                    if (isChecked || checkState == CheckState.Indeterminate)
                        DrawCheck(g, checkBoxArea.X + checkBoxCenter, checkBoxArea.Y + checkBoxCenter, isEnabled);

                    // Indeterminate state draws the tick and then veils it with a fill at alpha
                    // 200, inset one pixel so the border stays visible.
                    if (checkState == CheckState.Indeterminate)
                        using (Brush controlBackground = new SolidBrush(Color.FromArgb(200, _controlRendering.Colors.ControlBackground)))
                            g.FillRectangle(controlBackground, checkBoxArea.X + 1, checkBoxArea.Y + 1, checkBoxArea.Width - 2, checkBoxArea.Height - 2);
                }
            }

            if (appearance == Appearance.Normal)
            {
                // The text starts after the padding plus one pixel; the offsets below make room
                // for the box on the correct side.
                var textRect = new Rectangle(rect.X + ControlInfo.TextPadingLeft + 1, rect.Y, rect.Width - ControlInfo.TextPadingLeft - 1, rect.Height);
                if (rightToLeft != RightToLeft.Yes)
                {
                    textRect.X += _leftToRightTextRectOffset;
                    textRect.Width -= _leftToRightTextRectOffset;
                }
                else
                    textRect.Width -= _rightToLeftTextRectOffset;
                if (g.IsVisibleClipEmpty || g.IsVisible(textRect))
                {
                    using (var stringFormat = new StringFormat())
                    {
                        using (Brush controlForeText = new SolidBrush(foreColor))
                        {
                            stringFormat.LineAlignment = StringAlignment.Center;
                            stringFormat.Trimming = StringTrimming.EllipsisCharacter;
                            // Show underlines the character after an ampersand instead of printing
                            // the ampersand.
                            stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                            if (rightToLeft == RightToLeft.Yes)
                                stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

                            if (isEnabled)
                                g.DrawString(text, font, controlForeText, textRect, stringFormat);
                            else
                                ControlPaint.DrawStringDisabled(g, text, font, backColor, textRect, stringFormat);
                        }
                        if (isFocused)
                        {
                            Rectangle dotRectangle = textRect;
                            // Measuring against the text width gives the wrapped size, so the
                            // focus rectangle hugs the drawn text.
                            SizeF s = g.MeasureString(text, font, dotRectangle.Width, stringFormat);
                            dotRectangle.Width = (int)s.Width;
                            // The focus rectangle is centered vertically: a 20-high text rect and
                            // a 15-high measurement give Y = (20 - 17) / 2 = 1.
                            dotRectangle.Y = (dotRectangle.Height - ((int)s.Height + 2)) / 2;
                            dotRectangle.Height = (int)(s.Height) + 2;
                            // In right-to-left layout the text is drawn against the right edge, so
                            // the focus rectangle is moved to end at textRect.Right.
                            if (rightToLeft == RightToLeft.Yes)
                                dotRectangle.X = textRect.Right - dotRectangle.Width;
                            ControlPaint.DrawFocusRectangle(g, dotRectangle);
                        }
                    }
                }
            }
        }

        private void DrawCheck(Graphics graphics, int x, int y, bool enabled)
        {
            // Moving the center point up and left by 3 makes the tick span about six pixels around
            // it: from center (6, 6), points are a (3, 5), b (5, 7), c (9, 3).
            x -= 3;
            y -= 3;

            Point a = new Point(x, y + 2);
            Point b = new Point(x + 2, y + 4);
            Point c = new Point(x + 6, y);

            Color color = Color.Black;
            if (!enabled)
                color = _controlRendering.Colors.ControlDark;
            using (Pen checkPen = new Pen(color))
            {
                graphics.DrawLine(checkPen, a, b);
                graphics.DrawLine(checkPen, b, c);

                // The two strokes are drawn three times, each one pixel lower, to give the tick a
                // three-pixel thickness.
                a.Y++;
                b.Y++;
                c.Y++;
                graphics.DrawLine(checkPen, a, b);
                graphics.DrawLine(checkPen, b, c);

                a.Y++;
                b.Y++;
                c.Y++;
                graphics.DrawLine(checkPen, a, b);
                graphics.DrawLine(checkPen, b, c);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            switch (FlatStyle)
            {
                case FlatStyle.Flat:
                    // In Flat style the base handler is not called; the flag and a partial repaint
                    // replace it.
                    _isMouseOver = true;
                    break;
                default:
                    base.OnMouseEnter(e);
                    return;
            }
            // Inflating by one pixel covers the border, since DrawRectangle draws one pixel past
            // the rectangle's width and height.
            Invalidate(Rectangle.Inflate(CheckBoxArea, 1, 1));
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            switch (FlatStyle)
            {
                case FlatStyle.Flat:
                    _isMouseOver = false;
                    break;
                default:
                    base.OnMouseLeave(e);
                    return;
            }
            Invalidate(Rectangle.Inflate(CheckBoxArea, 1, 1));
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // The whole control is repainted because the focus rectangle surrounds the text, not
            // the box.
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            switch (FlatStyle)
            {
                case FlatStyle.Flat:
                    {
                        Graphics g = e.Graphics;
                        // The paint rectangle always starts at the origin, which the focus
                        // rectangle's Y calculation relies on.
                        var rect = new Rectangle(0, 0, Width, Height);

                        DrawCheckBox(g, rect, Text, Font, ForeColor, BackColor, RightToLeft, Enabled, _isMouseOver, Focused, Checked, CheckState, Appearance);
                        break;
                    }
                default:
                    base.OnPaint(e);
                    break;
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size size = base.GetPreferredSize(proposedSize);

            // The base width is kept, and the height is recomputed from the text wrapped at that
            // width.
            size.Height = SizeControlBasedOffOfText(size.Height, size.Width);
            return size;
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (Width != width)
            {
                // Adding Height to the specified flags makes the base apply the recomputed height
                // even when only the width was set.
                specified |= BoundsSpecified.Height;
                height = SizeControlBasedOffOfText(height, width);
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Clearing the cache makes CheckBoxArea recompute the box against the new size.
            _checkBoxArea = Rectangle.Empty;
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            // The box moves to the other side, so its cached position is no longer valid.
            _checkBoxArea = Rectangle.Empty;
        }

        private int SizeControlBasedOffOfText(int height, int newWidth)
        {
            // Empty text leaves the requested height unchanged.
            if (Text.Length == 0)
                return height;

            using (var format = new StringFormat())
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                if (RightToLeft == RightToLeft.Yes)
                    format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

                // This mirrors the textRect width in DrawCheckBox so that sizing and painting wrap
                // the text at the same point.
                int textWidth = newWidth - ControlInfo.TextPadingLeft - 1;
                if (RightToLeft != RightToLeft.Yes)
                    textWidth -= _leftToRightTextRectOffset;
                else
                    textWidth -= _rightToLeftTextRectOffset;

                // Example: a measured height of 31.6 rounds to 32, plus one gives 33, and the
                // result never falls below ControlInfo.Height.
                height = Math.Max(Convert.ToInt32(graphics.MeasureString(Text, Font, textWidth, format).Height) + 1, ControlInfo.Height);
            }
            return height;
        }
    }
}
