/*
 * Provides an integer spin editor built on ButtonEditBaseEx. The inner TextBox holds the number as
 * text, and Value parses and clamps it to Minimum..Maximum on every read and write. Steps come
 * from clicks on the two halves of the button area, from the Up and Down arrow keys, and from a
 * timer that repeats the last clicked direction while the left button stays down, getting faster
 * as it runs. OnPaint draws a flat or 3D border and two bitmap buttons. The inner text box's
 * Validating and TextChanged events are raised again as the control's own.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    [ToolboxItem(false)]
    public sealed class NumericUpDownEx : ButtonEditBaseEx, ILayoutControl, ILayoutIndentable
    {
        /// <summary>
        /// Auto-repeat timer, started by a left click on a button and stopped on left button
        /// release.
        /// </summary>
        private readonly Timer _timer = new Timer();
        private int _increment = 1;
        private int _minimum = 0;
        private int _maximum = 100;
        private readonly Image _buttonUpBitmap;
        private readonly Image _buttonDownBitmap;
        /// <summary>
        /// The direction of the last button press; Tick repeats it.
        /// </summary>
        private NumericDirection _direction;
        private int _tickCount;
        internal bool isUpPressed = false;
        internal bool isDownPressed = false;
        private int _indentions;
        private readonly NumericUpDownInfo _controlInfo;
        /// <summary>
        /// Accepts an optional minus sign followed by digits only. "-12" matches, while "+5", " 7"
        /// and "" do not.
        /// </summary>
        private static readonly Regex MatchValidValue = new Regex("^[-]?[0-9]+$", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);
        /// <summary>
        /// Tests a single typed character: it must be a digit or a minus sign.
        /// </summary>
        private static readonly Regex MatchValidKey = new Regex("[0-9-]", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public NumericUpDownEx(IServiceProvider serviceProvider, IThemeManager themeManager = null)
            : base(serviceProvider, themeManager)
        {
            _timer.Tick += Tick;

            TextBox.Validating += TextBoxValidating;
            TextBox.KeyPress += TextBox_KeyPress;
            TextBox.KeyDown += TextBox_KeyDown;
            TextBox.TextChanged += TextBox_TextChanged;

            // The resource images are copied and made transparent; these copies are disposed in
            // Dispose.
            _buttonUpBitmap = new Bitmap(GrapeCity.QuaveRen.Design.Resources.CommonResources.SpinUp);
            ((Bitmap)_buttonUpBitmap).MakeTransparent();
            _buttonDownBitmap = new Bitmap(GrapeCity.QuaveRen.Design.Resources.CommonResources.SpinDown);
            ((Bitmap)_buttonDownBitmap).MakeTransparent();

            Flat = true;

            var controlRendering = new ControlRendering(serviceProvider, themeManager);
            // ControlInfo must return a NumericUpDownInfo for this type, or _controlInfo is null
            // and the Font access below throws.
            _controlInfo = controlRendering.ControlInfo(typeof(NumericUpDownEx)) as NumericUpDownInfo;

            TextBox.Font = _controlInfo.Font;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_buttonUpBitmap != null)
                {
                    _buttonUpBitmap.Dispose();
                }

                if (_buttonDownBitmap != null)
                {
                    _buttonDownBitmap.Dispose();
                }

                if (_timer != null)
                {
                    _timer.Tick -= Tick;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Text is the raw, unclamped content of the inner text box.
        /// </summary>
        public override string Text
        {
            get
            {
                return TextBox.Text;
            }
            set
            {
                TextBox.Text = value;
            }
        }

        /// <summary>
        /// Compares the button area on screen with the current cursor position, so the result
        /// reflects where the mouse is when it is read, not the coordinates of an event.
        /// </summary>
        private bool IsUpMouseOver =>
            RectangleToScreen(GetUpButtonRect(this.ClientRectangle, Flat)).Contains(Cursor.Position);

        private bool IsDownMouseOver =>
            RectangleToScreen(GetDownButtonRect(this.ClientRectangle, Flat)).Contains(Cursor.Position);

        /// <summary>
        /// Changing Minimum or Maximum does not rewrite the current text; the new range applies the
        /// next time Value is read or written.
        /// </summary>
        public int Minimum
        {
            get
            {
                return _minimum;
            }
            set
            {
                _minimum = value;
            }
        }

        public int Value
        {
            get
            {
                // Reading never throws: text that is not a valid number reads as Minimum.
                return ConvertToValidValue(TextBox.Text);
            }
            set
            {
                // The written number is clamped before it is shown, and the caret moves to the
                // start.
                TextBox.Text = ConvertToValidValue(value.ToString()).ToString(CultureInfo.CurrentUICulture);
                SetCaret();
            }
        }

        public int Maximum
        {
            get
            {
                return _maximum;
            }
            set
            {
                _maximum = value;
            }
        }

        public int Increment
        {
            get
            {
                return _increment;
            }
            set
            {
                _increment = value;
            }
        }

        /// <summary>
        /// Traces with range 0..100: "abc" or "" gives 0, "150" gives 100, "-5" gives 0, and "42"
        /// stays 42. A digit string too long for an int, with or without a minus sign, fails
        /// TryParse and gives Maximum.
        /// </summary>
        private int ConvertToValidValue(string strValue)
        {
            int intValue = Minimum;
            if (MatchValidValue.IsMatch(strValue))
            {
                if (Int32.TryParse(strValue, out intValue))
                {
                    if (intValue > Maximum)
                    {
                        intValue = Maximum;
                    }
                    else if (intValue < Minimum)
                    {
                        intValue = Minimum;
                    }
                }
                else
                {
                    intValue = Maximum;
                }
            }

            return intValue;
        }

        private void SetCaret()
        {
            TextBox.SelectionStart = 0;
            TextBox.SelectionLength = 0;
        }

        private void DoUp()
        {
            int value = Value;
            // Written as a subtraction so the test never computes value + increment. Any value
            // within one increment of Maximum snaps to it: with Maximum 100 and increment 5, 97
            // becomes 100 and 94 becomes 99.
            if (Maximum - _increment > value)
            {
                value += _increment;
            }
            else
            {
                value = Maximum;
            }

            Value = value;
        }

        private void DoDown()
        {
            int value = Value;
            // Mirrors DoUp: with Minimum 0 and increment 5, 3 becomes 0 and 8 becomes 3.
            if (Minimum + _increment < value)
            {
                value -= _increment;
            }
            else
            {
                value = Minimum;
            }

            Value = value;
        }

        /// <summary>
        /// Takes the top half of the button area minus one pixel. For a 20-pixel area that is
        /// height 9 when flat and 10 otherwise.
        /// </summary>
        private Rectangle GetUpButtonRect(Rectangle clientRect, bool flat)
        {
            const int offset = 1;
            var buttonRect = ControlRendering.GetButtonRect(clientRect, flat);
            int height = (buttonRect.Height / 2) - 1;
            if (flat)
            {
                return new Rectangle(buttonRect.X, buttonRect.Y, buttonRect.Width, height);
            }
            else
            {
                return new Rectangle(buttonRect.X, buttonRect.Y, buttonRect.Width, height + offset);
            }
        }

        /// <summary>
        /// Starts 2 pixels below the middle of the button area. For a 20-pixel area the flat
        /// rectangle is Y + 12 with height 8, and the 3D one is Y + 11 with height 9.
        /// </summary>
        private Rectangle GetDownButtonRect(Rectangle clientRect, bool flat)
        {
            const int offset = 2;
            var buttonRect = ControlRendering.GetButtonRect(clientRect, flat);
            int height = (buttonRect.Height / 2) + offset;
            if (flat)
            {
                return new Rectangle(buttonRect.X, buttonRect.Y + height, buttonRect.Width, buttonRect.Height - height);
            }
            else
            {
                return new Rectangle(buttonRect.X, buttonRect.Y + height - 1, buttonRect.Width, buttonRect.Height - height + 1);
            }
        }

        private void DrawNumericUpDown(Graphics g, Rectangle rect, string text, Font font, Color foreColor, Color backColor, bool isEnabled, bool isMouseOver, bool isUpMouseOver, bool isDownMouseOver, bool isUpPressed, bool isDownPressed, bool isFocused, bool flat, bool fillContent, Image buttonUpBitmap, Image buttonDownBitmap)
        {
            // When enabled the text is cleared, so the string is painted here only for a disabled
            // control.
            if (isEnabled)
            {
                text = string.Empty;
            }

            if (fillContent)
            {
                using (var brush = new SolidBrush(backColor))
                {
                    g.FillRectangle(brush, rect);
                }
            }

            // A disabled control gets an inset Control-colored fill that keeps clear of the
            // border.
            if (!isEnabled)
            {
                using (var brush = new SolidBrush(SystemColors.Control))
                {
                    var fillRect = rect;
                    fillRect.X += 2;
                    fillRect.Y += 2;
                    fillRect.Height -= 3;
                    fillRect.Width -= 2;
                    g.FillRectangle(brush, fillRect);
                }
            }

            var upButtonRect = GetUpButtonRect(rect, flat);
            var downButtonRect = GetDownButtonRect(rect, flat);

            var contentRect = ControlRendering.GetContentRect(rect, flat);
            contentRect.Height++;

            if (flat)
            {
                Color borderColor = ControlRendering.Colors.ControlDark;
                if (isFocused)
                {
                    borderColor = ControlRendering.Colors.SelectedText;
                }

                using (var pen = new Pen(borderColor))
                {
                    g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
            else
            {
                // The rectangle passed in is one pixel smaller than the client area, so it grows
                // back before the 3D border is drawn.
                rect.Width++;
                rect.Height++;
                ControlPaint.DrawBorder3D(g, rect, Border3DStyle.Sunken);
            }

            // Both bitmaps are required before either button is drawn.
            if (buttonUpBitmap != null && buttonDownBitmap != null)
            {
                // A button shows highlighted while hovered or while the control has focus, and
                // pressed while its flag is set by OnMouseDown.
                ControlRendering.DrawButton(g, upButtonRect, buttonUpBitmap, isUpPressed, isUpMouseOver || isFocused, isUpMouseOver, isEnabled, flat, ControlRendering.Colors);
            }

            if (buttonUpBitmap != null && buttonDownBitmap != null)
            {
                ControlRendering.DrawButton(g, downButtonRect, buttonDownBitmap, isDownPressed, isDownMouseOver || isFocused, isDownMouseOver, isEnabled, flat, ControlRendering.Colors);
            }

            if (text != null)
            {
                Color fColor = foreColor;
                if (!isEnabled)
                {
                    fColor = ControlRendering.Colors.ControlDark;
                }

                using (var format = new StringFormat())
                using (var brush = new SolidBrush(fColor))
                {
                    format.FormatFlags = StringFormatFlags.NoWrap;
                    format.LineAlignment = StringAlignment.Center;
                    g.DrawString(text, font, brush, rect, format);
                }
            }

            // A hovered control gets an extra outline in the selected text color.
            if (isMouseOver)
            {
                g.DrawRectangle(ControlRendering.Pens.SelectedText, rect);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            // One pixel smaller than the client area so the right and bottom border lines stay
            // visible.
            var rect = new Rectangle(0, 0, Width - 1, Height - 1);

            // fillContent is false, so this method does not paint the background fill.
            DrawNumericUpDown(g, rect, Text, Font, ForeColor, BackColor, Enabled, IsMouseOver, IsUpMouseOver, IsDownMouseOver, isUpPressed, isDownPressed, Focused, Flat, false, _buttonUpBitmap, _buttonDownBitmap);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // A press steps once at once, then arms the timer at 300 ms so holding the button
                // keeps stepping.
                if (IsMouseOverButton)
                {
                    if (IsUpMouseOver)
                    {
                        _direction = NumericDirection.Up;
                        DoUp();
                    }

                    if (IsDownMouseOver)
                    {
                        _direction = NumericDirection.Down;
                        DoDown();
                    }

                    _tickCount = 0;
                    _timer.Interval = 300;
                    _timer.Enabled = true;
                    // The pressed flags follow the half under the cursor and are drawn by OnPaint
                    // until the button is released.
                    isUpPressed = IsUpMouseOver;
                    isDownPressed = IsDownMouseOver;
                }

                // Any left click focuses the control, which also makes both buttons draw
                // highlighted.
                Focus();
                Invalidate();
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                isUpPressed = false;
                isDownPressed = false;
                // Releasing the left button stops auto-repeat and clears the pressed look.
                _timer.Enabled = false;
                Invalidate();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Every mouse move repaints so the hover state of both buttons stays current.
            Invalidate();
        }

        private void TextBoxValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            OnValidating(e);
        }

        private static void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace is always allowed through.
            if (e.KeyChar == (char)Keys.Back)
            {
                return;
            }

            bool isValidKey = MatchValidKey.IsMatch(e.KeyChar.ToString(CultureInfo.CurrentUICulture));
            // Only single characters are filtered, so text like "1-2" can still be typed; Value
            // then treats it as invalid and returns Minimum.
            e.Handled = !isValidKey;
        }

        /// <summary>
        /// Occurs after the <see cref="NumericUpDownEx.Text"/> property has changed in some way.
        /// </summary>
        public new event EventHandler TextChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            if (TextChanged != null)
            {
                TextChanged(this, e);
            }
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            OnTextChanged(e);
        }

        /// <summary>
        /// Each tick takes one step, then speeds up: 300 ms until the third tick, 100 ms until the
        /// eleventh, then 30 ms. That reaches the fastest rate after about 0.9 s + 0.8 s = 1.7 s of
        /// holding.
        /// </summary>
        private void Tick(object sender, EventArgs e)
        {
            if (_direction == NumericDirection.Up)
            {
                DoUp();
            }
            else
            {
                DoDown();
            }

            _tickCount++;
            if (_tickCount > 2 && _timer.Interval == 300)
            {
                _timer.Interval = 100;
            }

            if (_tickCount > 10 && _timer.Interval == 100)
            {
                _timer.Interval = 30;
            }
        }

        public ControlInfo ControlInfo => _controlInfo;

        // indention: 0 1 2...
        public int Indentions
        {
            get => _indentions;
            set => _indentions = value;
        }

        /// <summary>
        /// Each arrow key-down takes one step, including keyboard auto-repeat; marking it handled
        /// keeps the text box from using the key to move the caret.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                DoUp();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Down)
            {
                DoDown();
                e.Handled = true;
            }
        }
    }
}
