/*
 * A spin box for editing a `Length` typed as text, with up and down buttons that the control draws
 * itself. Mouse presses on a button, the Up and Down arrow keys and a repeat timer all go through
 * `DoUp` and `DoDown`. These parse the current text, add or subtract one unit in the value's own
 * unit, and write the result back only if it stays between zero and 160 inches. `OnMouseDown`
 * records `_direction` and starts the timer, `Tick` keeps stepping and shortens the interval, and
 * `OnMouseUp` stops it. The text box's validation and text changes are raised again as this
 * control's own events.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    [ToolboxItem(false)]
    public sealed class LengthUpDownEx : ButtonEditBaseEx, ILayoutControl, ILayoutIndentable
    {
        /// <summary>
        /// Repeats steps while a button is held; its interval starts at 300 ms and `Tick` lowers it
        /// to 100 ms and then 30 ms.
        /// </summary>
        private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();
        private readonly Image _buttonDownBitmap;
        private readonly Image _buttonUpBitmap;
        private readonly ControlInfo _controlInfo;
        /// <summary>
        /// Chosen in `OnMouseDown` and read by every `Tick`, so holding a button keeps stepping the
        /// same way.
        /// </summary>
        private NumericDirection _direction;
        private bool _isDownPressed;
        private bool _isUpPressed;
        /// <summary>
        /// Counts ticks since the last button press; `OnMouseDown` resets it to 0 so speeding up
        /// starts over on each press.
        /// </summary>
        private int _tickCount;
        /// <summary>
        /// Step size in the value's own unit; nothing here changes it, so each step moves by
        /// exactly one unit.
        /// </summary>
        private int _increment = 1;

        public LengthUpDownEx(IServiceProvider serviceProvider)
            : base(serviceProvider, null)
        {
            _timer.Tick += Tick;
            TextBox.Validating += TextBoxValidating;
            TextBox.KeyDown += TextBox_KeyDown;
            TextBox.TextChanged += TextBox_TextChanged;
            // These are private copies of the resource images with transparency applied; this
            // control owns them and disposes them in `Dispose`.
            _buttonUpBitmap = new Bitmap(CommonResources.SpinUp);
            ((Bitmap)_buttonUpBitmap).MakeTransparent();
            _buttonDownBitmap = new Bitmap(CommonResources.SpinDown);
            ((Bitmap)_buttonDownBitmap).MakeTransparent();
            Flat = true;

            // Initialize the height and font for the Designer to know how to display the control.
            ControlRendering controlRendering = new ControlRendering(serviceProvider);
            // Takes its height and font from the rendering info for `NumericUpDownEx`, so this
            // control is sized like a numeric up-down.
            _controlInfo = controlRendering.ControlInfo(typeof (NumericUpDownEx));
            TextBox.Font = _controlInfo.Font;
            Height = _controlInfo.Height;
        }

        public override string Text
        {
            get { return TextBox.Text; }
            set { TextBox.Text = value; }
        }

        /// <summary>
        /// Maps the up button's client rectangle to screen coordinates and tests it against the
        /// live cursor position, so the result reflects where the mouse is when the property is
        /// read.
        /// </summary>
        private bool IsUpMouseOver
        {
            get
            {
                var rect = RectangleToScreen(GetUpButtonRect(ClientRectangle, Flat));
                return rect.Contains(Control.MousePosition);
            }
        }

        private bool IsDownMouseOver
        {
            get
            {
                var rect = RectangleToScreen(GetDownButtonRect(ClientRectangle, Flat));
                return rect.Contains(Control.MousePosition);
            }
        }

        public Length Value
        {
            // Parsed from the text box on every read, so it always reflects whatever the user last
            // typed.
            get { return new Length(TextBox.Text); }
            set
            {
                TextBox.Text = value.ToString();
                // Puts the caret at the start with no selection after each programmatic change.
                SetCaret();
            }
        }

        private void SetCaret()
        {
            TextBox.SelectionStart = 0;
            TextBox.SelectionLength = 0;
        }

        private void DoUp()
        {
            var originalValue = Value;
            Length convertValue = originalValue;
            // The step is built in the value's own unit, so a value of 2.5cm becomes 3.5cm rather
            // than having an inch added.
            convertValue += new Length(_increment, convertValue.OriginalUnit);

            //Incrementing beyond the max value doesn't change the value.
            if (convertValue <= new Length("160in"))
            {
                Value = convertValue;
            }
        }

        private void DoDown()
        {
            var originalValue = Value;
            Length convertValue = originalValue;
            convertValue -= new Length(_increment, convertValue.OriginalUnit);

            // Same rule at the bottom: 0.5in − 1in is below zero, so the value stays 0.5in.
            if (convertValue >= Length.Zero)
            {
                Value = convertValue;
            }
        }

        private Rectangle GetUpButtonRect(Rectangle clientRect, bool flat)
        {
            var rect = ControlRendering.GetButtonRect(clientRect, flat);

            // The up button takes the top half of the button area. For a button area 20 px high it
            // is 9 px in flat mode and 10 px otherwise.
            int buttonHeight = (rect.Height / 2) - 1;
            if (flat)
                return new Rectangle(rect.X, rect.Y, rect.Width, buttonHeight);

            return new Rectangle(rect.X, rect.Y, rect.Width, buttonHeight + 1);
        }

        private Rectangle GetDownButtonRect(Rectangle clientRect, bool flat)
        {
            var rect = ControlRendering.GetButtonRect(clientRect, flat);

            // For a 20 px area, `buttonHeight` is 12, so the flat down button starts 12 px down
            // and is 8 px high. The non-flat one starts at 11 and is 9 px high.
            int buttonHeight = (rect.Height / 2) + 2;
            if (flat)
                return new Rectangle(rect.X, rect.Y + buttonHeight, rect.Width, rect.Height - buttonHeight);

            return new Rectangle(rect.X, rect.Y + buttonHeight - 1, rect.Width, rect.Height - buttonHeight + 1);
        }

        private void DrawNumericUpDown(
            Graphics g, 
            Rectangle rect, 
            string text, 
            Font font,
            Color foreColor, 
            Color backColor,
            bool isEnabled,
            bool isMouseOver,
            bool isUpMouseOver,
            bool isDownMouseOver,
            bool isUpPressed,
            bool isDownPressed,
            bool isFocused,
            bool flat,
            bool fillContent,
            Image buttonUpBitmap,
            Image buttonDownBitmap)
        {
            // When the control is enabled its text box shows the value, so no visible text is
            // painted here. Text is only drawn when the control is disabled.
            if (isEnabled)
                text = string.Empty;

            if (fillContent)
            {
                using (var background = new SolidBrush(backColor))
                {
                    g.FillRectangle(background, rect);
                }
            }

            // A disabled control gets a Control-coloured fill, inset 2 px from the top-left,
            // behind the buttons and text.
            if (!isEnabled)
            {
                using (var background = new SolidBrush(SystemColors.Control))
                {
                    var disabledRect = rect;
                    disabledRect.X += 2;
                    disabledRect.Y += 2;
                    disabledRect.Height -= 3;
                    disabledRect.Width -= 2;

                    g.FillRectangle(background, disabledRect);
                }
            }

            var upButtonRect = GetUpButtonRect(rect, flat);
            var downButtonRect = GetDownButtonRect(rect, flat);
            var contentRect = ControlRendering.GetContentRect(rect, flat);
            contentRect.Height += 1;

            if (flat)
            {
                var borderColor = ControlRendering.Colors.ControlDark;
                if (isFocused)
                    borderColor = ControlRendering.Colors.SelectedText;

                using (Pen borderPen = new Pen(borderColor))
                {
                    g.DrawRectangle(borderPen, rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
            else
            {
                // The sunken 3D border is drawn one pixel larger so that it covers the right and
                // bottom edges.
                rect.Width += 1;
                // Fill in the right hand side border.
                rect.Height += 1;
                ControlPaint.DrawBorder3D(g, rect, Border3DStyle.Sunken);
            }

            // Each button is drawn only when both images exist. It is highlighted while the mouse
            // is over it or while the control has focus.
            if (buttonUpBitmap != null && buttonDownBitmap != null)
            {
                ControlRendering.DrawButton(
                    g,
                    upButtonRect,
                    buttonUpBitmap,
                    isUpPressed,
                    isUpMouseOver || isFocused, 
                    isUpMouseOver,
                    isEnabled,
                    flat,
                    ControlRendering.Colors
                );
            }

            if (buttonUpBitmap != null && buttonDownBitmap != null)
            {
                ControlRendering.DrawButton(
                    g,
                    downButtonRect,
                    buttonDownBitmap,
                    isDownPressed,
                    isDownMouseOver || isFocused, 
                    isDownMouseOver,
                    isEnabled,
                    flat,
                    ControlRendering.Colors
                );
            }

            if (text != null)
            {
                Color color = foreColor;
                if (!isEnabled)
                {
                    color = ControlRendering.Colors.ControlDark;
                }

                using (var format = new StringFormat())
                using (var textBrush = new SolidBrush(color))
                {
                    format.FormatFlags = StringFormatFlags.NoWrap;
                    format.LineAlignment = StringAlignment.Center;

                    g.DrawString(
                        text, font, textBrush,
                        rect, format);
                }
            }

            // The hover outline is drawn last, so it sits over the border.
            if (isMouseOver)
            {
                g.DrawRectangle(ControlRendering.Pens.SelectedText, rect);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            // The rectangle is one pixel smaller than the control so that `DrawRectangle` stays
            // inside the control's bounds.
            var rect = new Rectangle(0, 0, Width - 1, Height - 1);
            DrawNumericUpDown(
                g, rect, Text, Font, ForeColor, BackColor,
                Enabled, IsMouseOver, IsUpMouseOver, IsDownMouseOver, _isUpPressed, _isDownPressed, Focused, Flat, false, _buttonUpBitmap, _buttonDownBitmap);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left button steps the value or starts the repeat.
            if ((e.Button & MouseButtons.Left) > 0)
            {
                if (IsMouseOverButton)
                {
                    // The first step happens at once on the press; the timer adds more steps after
                    // 300 ms.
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
                    _isUpPressed = IsUpMouseOver;
                    _isDownPressed = IsDownMouseOver;
                }

                // A click anywhere focuses the control, which also turns on the focus highlight
                // for both buttons.
                Focus();

                Invalidate();
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Releasing the left button stops the repeat, even if the cursor has left the button
            // in the meantime.
            if ((e.Button & MouseButtons.Left) > 0)
            {
                _isUpPressed = false;
                _isDownPressed = false;
                _timer.Enabled = false;
                Invalidate();
            }

        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // The hover states are read from the live cursor during painting, so every mouse move
            // forces a repaint.
            Invalidate();
        }

        private void TextBoxValidating(object sender, CancelEventArgs e)
        {
            OnValidating(e);
        }

        /// <summary>
        /// Hides the base event. `OnTextChanged` raises only this event, so its subscribers are
        /// told about every edit made in the inner text box.
        /// </summary>
        public new event EventHandler TextChanged;
        protected override void OnTextChanged(EventArgs e)
        {
            TextChanged?.Invoke(this, e);
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            OnTextChanged(e);
        }

        public ControlInfo ControlInfo
        {
            get { return _controlInfo; }
        }

        public int Indentions { get; set; }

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

                // Detaches `Tick` so that a pending tick cannot step the value during or after
                // disposal.
                if (_timer != null)
                {
                    _timer.Tick -= Tick;
                }
            }

            base.Dispose(disposing);
        }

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
            // The speed-up is traced by tick count. The 3rd tick makes the count 3, which changes
            // 300 ms to 100 ms. The 11th tick makes it 11, which changes 100 ms to 30 ms.
            if (_tickCount > 2 && _timer.Interval == 300)
            {
                _timer.Interval = 100;
            }
            if (_tickCount > 10 && _timer.Interval == 100)
            {
                _timer.Interval = 30;
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Process additional key events.
            switch (e.KeyCode)
            {
                case Keys.Up:
                    DoUp();
                    // Marking the key as handled stops the text box from also moving its caret for
                    // Up and Down.
                    e.Handled = true;
                    break;
                case Keys.Down:
                    DoDown();
                    e.Handled = true;
                    break;
            }
        }
    }
}
