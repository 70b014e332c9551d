/*
 * Wraps a WinForms TextBox, made by CreateTextBoxControl, as an element of the framework. The
 * element's style becomes the box's word wrap, Return handling and alignment. Win32 edit messages
 * read the line count and the text formatting rectangle. For centered or far vertical alignment,
 * the rectangle is moved down inside the client area, and it is moved again when typing changes
 * the line count. The nested TextBox subclass passes key events to the element, lets a
 * focus-handling IView decide about Tab, Return and Escape, and paints a gray cue banner over an
 * empty, unfocused box.
 */
namespace C1.Framework
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    internal class TextBoxElement : ControlHostElement
    {
        /// <summary>
        /// The line count at the last vertical alignment. OnTextChanged compares it with the
        /// current count to decide whether the text must be shifted again.
        /// </summary>
        private int _lineCount;

        private const int EM_CHARFROMPOS = 215;
        private const int EM_LINEFROMCHAR = 201;
        private const int EM_GETLINECOUNT = 186;
        private const int EM_GETRECT = 178;
        private const int EM_SETRECT = 179;

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage_Rect(IntPtr hWnd, int msg, IntPtr wParam, ref Rectangle lParam);

        public TextBoxElement(Style style, String text)
            : base(style)
        {
            Control = CreateTextBoxControl();
            TextBox.Visible = false;
            TextBox.AutoSize = false;
            TextBox.BorderStyle = BorderStyle.None;
            TextBox.Margin = Padding.Empty;
            // Multiline is set because the edit control only honours EM_SETRECT in multiline mode,
            // and UpdateAlignment relies on it to shift the text.
            TextBox.Multiline = true;
            TextBox.AcceptsReturn = true;
            this.Text = text;
        }

        public TextBoxElement(string text)
            : this(null, text)
        {
        }

        public TextBoxElement(Style style)
            : this(style, String.Empty)
        {
        }

        public TextBoxElement()
            : this(null, String.Empty)
        {
        }

        public String Text
        {
            get
            {
                return (TextBox == null) ? string.Empty : TextBox.Text;
            }
            set
            {
                if (TextBox != null)
                {
                    TextBox.Text = value;
                }
            }
        }

        public TextBox TextBox
        {
            get
            {
                return this.Control as TextBox;
            }
        }

        public override void OnTextChanged(EventArgs e)
        {
            // IsHandleCreated is checked first because LineCount reads Control.Handle. Re-aligning
            // only when the line count changes avoids a SendMessage round trip for edits within a
            // line.
            if (Control.IsHandleCreated && _lineCount > -1 && _lineCount != LineCount)
            {
                UpdateAlignment();
            }
            base.OnTextChanged(e);
        }

        protected void UpdateAlignment()
        {
            switch (RenderStyle.HorizontalAlignment)
            {
                case Alignment.Far:
                    TextBox.TextAlign = HorizontalAlignment.Right;
                    break;
                case Alignment.Center:
                    TextBox.TextAlign = HorizontalAlignment.Center;
                    break;
                default:
                    TextBox.TextAlign = HorizontalAlignment.Left;
                    break;
            }

            // Near alignment leaves the formatting rectangle alone. For Center and Far, the
            // current left edge and width are kept and only the vertical position changes.
            Alignment verticalAlignment = RenderStyle.VerticalAlignment;
            if (verticalAlignment == Alignment.Center || verticalAlignment == Alignment.Far)
            {
                _lineCount = LineCount;
                Rectangle current = Rectangle.Empty;
                SendMessage_Rect(Control.Handle, EM_GETRECT, IntPtr.Zero, ref current);
                Rectangle r = TextBox.ClientRectangle;
                r.X = current.X;
                r.Width = current.Width;
                // Example: client height 60, two lines, font height 15: textHeight 32 and space
                // 28, so Far moves the text down 28 and Center moves it down 14. Text taller than
                // the box gets space 0 and stays at the top.
                int textHeight = _lineCount * TextBox.Font.Height + 2;
                int space = Math.Max(0, r.Height - textHeight);
                if (verticalAlignment == Alignment.Far)
                {
                    r.Offset(0, space);
                }
                else
                {
                    r.Offset(0, space / 2);
                }
                SendMessage_Rect(Control.Handle, EM_SETRECT, IntPtr.Zero, ref r);
            }
        }

        protected int LineCount
        {
            get
            {
                return SendMessage(Control.Handle, EM_GETLINECOUNT, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Returns the formatting rectangle moved from client coordinates into the element's
        /// coordinate space by adding Bounds. It is empty while the box has no window handle.
        /// </summary>
        public System.Drawing.Rectangle GetVisibleTextRect()
        {
            var r = System.Drawing.Rectangle.Empty;
            if (this.TextBox.IsHandleCreated)
            {
                SendMessage_Rect(this.TextBox.Handle, EM_GETRECT, System.IntPtr.Zero, ref r);
                r.X = r.X + this.Bounds.X;
                r.Y = r.Y + this.Bounds.Y;
            }

            return r;
        }

        public override void Layout(Graphics g)
        {
            if (IsDirty)
            {
                if (AutoSize)
                {
                    // A MaxLength from 1 to 50 sets the width. Otherwise, the default 32767
                    // included, the width follows the text: "abc" gives max(8, 5) = 8, so ten
                    // zeros are measured.
                    int chars = TextBox.MaxLength;
                    if (chars <= 0 || chars > 50)
                    {
                        chars = Math.Max(8, TextBox.Text.Length + 2);
                    }
                    Style style = this.RenderStyle;
                    Rectangle r = this.Bounds;
                    // With AutoWidth off, the current width is passed so the measurement is
                    // constrained to it. The style's inflation then adds borders and padding to
                    // the measured size.
                    r.Size = Measure(style, g, new string('0', chars + 2),
                        AutoWidth ? -1 : r.Width);
                    r = style.Inflate(r);
                    SetSize(r.Size);
                }
                SetDirty(false);
            }
        }

        public override void ApplyStyle()
        {
            if (this.TextBox != null)
            {
                base.ApplyStyle();
                // Word wrap also turns AcceptsReturn on or off, and Multiline unless vertical
                // alignment needs it, so without wrap Return can reach the view.
                ApplyTextBoxStyle();
            }
        }

        protected virtual TextBox CreateTextBoxControl()
        {
            return new TextBoxWithTabHandling();
        }

        protected virtual void ApplyTextBoxStyle()
        {
            if (TextBox != null)
            {
                bool wordWrap = RenderStyle.WordWrap;
                Alignment verticalAlignment = RenderStyle.VerticalAlignment;
                TextBox.WordWrap = wordWrap;
                // Multiline is also kept on for Center and Far alignment, because EM_SETRECT needs
                // it.
                TextBox.Multiline = wordWrap || verticalAlignment == Alignment.Center || verticalAlignment == Alignment.Far;
                TextBox.AcceptsReturn = wordWrap;
                UpdateAlignment();
            }
        }

        protected class TextBoxWithTabHandling : TextBox
        {
            protected override bool IsInputKey(Keys keyData)
            {
                // The key rules below apply only when the parent is an IView that handles element
                // focus. Otherwise the TextBox's normal rules decide.
                IView view = Parent as IView;
                if (view != null && view.HandleElementFocus)
                {
                    switch (keyData)
                    {
                        case Keys.Tab:
                        case Keys.Tab | Keys.Shift:
                            // Tab and Shift+Tab go to the view only when the box would not take
                            // them as text, and Return likewise when AcceptsReturn is off. Escape
                            // is always the view's decision.
                            if (!AcceptsTab)
                            {
                                return view.IsInputKey(this, keyData);
                            }
                            break;
                        case Keys.Return:
                            if (!AcceptsReturn)
                                return view.IsInputKey(this, keyData);
                            break;
                        case Keys.Return | Keys.Control:
                            if (Multiline)
                            {
                                // Ctrl+Return is always an input key in a multiline box, whatever
                                // AcceptsReturn is set to.
                                return true;
                            }
                            break;
                        case Keys.Escape:
                            return view.IsInputKey(this, keyData);
                    }
                }
                return base.IsInputKey(keyData);
            }

            protected override void OnKeyDown(KeyEventArgs e)
            {
                // Tag links the control back to its element, so the element's key handlers run
                // before the TextBox's own.
                TextBoxElement element = Tag as TextBoxElement;
                if (element != null)
                {
                    element.OnKeyDown(e);
                }
                if (e.KeyData == Keys.Tab || e.KeyData == (Keys.Tab | Keys.Shift))
                {
                    if (!AcceptsTab)
                    {
                        // Stops the KeyPress that would otherwise follow a Tab the box does not
                        // accept.
                        e.SuppressKeyPress = true;
                    }
                }
                base.OnKeyDown(e);
            }

            protected override void OnKeyPress(KeyPressEventArgs e)
            {
                TextBoxElement element = Tag as TextBoxElement;
                if (element != null)
                {
                    element.OnKeyPress(e);
                }
                base.OnKeyPress(e);
            }

            protected override void OnKeyUp(KeyEventArgs e)
            {
                TextBoxElement element = Tag as TextBoxElement;
                if (element != null)
                {
                    element.OnKeyUp(e);
                }
                base.OnKeyUp(e);
            }

            protected override void WndProc(ref Message m)
            {
                const int WM_PAINT = 15;
                base.WndProc(ref m);
                // The banner is drawn after normal painting and only while the box is empty and
                // unfocused. When the box is disabled, it is drawn against the Control colour
                // instead of BackColor.
                if (m.Msg == WM_PAINT && !Focused && string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(CueBanner))
                {
                    using (Graphics g = CreateGraphics())
                    {
                        C1.Framework.Extension.TextBoxEx.DrawText(this, g, CueBanner, SystemColors.GrayText,
                            Enabled ? BackColor : SystemColors.Control);
                    }
                }
            }

            public string CueBanner { get; set; }
        }


    }
}
