/*
 * Extends TextBox so a disabled box paints its own text in ForeColor and an empty, unfocused box
 * shows placeholder text. CheckDisabledStyle switches user painting on or off whenever Enabled or
 * focus changes, and OnPaint then draws the text itself. After the base class handles each 0x000F
 * message, placeholder text is drawn on top. The style check is held off until the first such
 * message arrives.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Input.Base.Editors
{
    internal class TextEditorBase : TextBox
    {
        private string _placeHolder = string.Empty;
        private bool _initializing = true;

        public Color PlaceHolderColor { get; set; }  = Color.Transparent;

        public TextEditorBase()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }
        public string PlaceHolder
        {
            get
            {
                return _placeHolder;
            }
            set
            {
                // Also passes the value to the view object stored in Tag.
                _placeHolder = value;
                (Tag as C1.Win.Input.Base.Views.ITextBoxBaseView).PlaceHolder = _placeHolder;
            }
        }

        protected override void CreateHandle()
        {
            base.CreateHandle();

            if (this.IsHandleCreated)
            {
                // Margins can only be applied once a handle exists, so they are set again each
                // time the handle is recreated.
                ValueHelper.SetEditMargins(this, 2);
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            CheckDisabledStyle();
            base.OnEnabledChanged(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            CheckDisabledStyle();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            CheckDisabledStyle();
            base.OnLostFocus(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (!Enabled)
            {
                string txt = Text;
                // Masks the drawn text, so "abc" with '*' becomes "***".
                if (PasswordChar != 0)
                {
                    txt = new string(PasswordChar, Text.Length);
                }

                //need draw manually
                C1.Framework.Extension.TextBoxEx.DrawText(this, e.Graphics, txt, ForeColor, BackColor);
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x000F && _initializing)
            {
                // Clearing the flag first lets CheckDisabledStyle act, since it does nothing while
                // initializing.
                _initializing = false;
                CheckDisabledStyle();
            }

            base.WndProc(ref m);

            if (m.Msg == 0x000F)
            {
                DrawPlaceHolder();
            }
        }

        private void DrawPlaceHolder()
        {
            if (!Focused && string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(PlaceHolder))
            {
                // Transparent means no placeholder color was set, so ForeColor is used instead.
                Color phcolor = this.PlaceHolderColor == Color.Transparent ? this.ForeColor : this.PlaceHolderColor;
                using (Graphics g = CreateGraphics())
                {
                    C1.Framework.Extension.TextBoxEx.DrawText(this, g, PlaceHolder, phcolor, BackColor);
                }
            }
        }

        private void CheckDisabledStyle()
        {
            bool invalidate = false;
            // True only when disabled with a non-GrayText ForeColor. For example, disabled with
            // Black gives true, so user painting is turned on and OnPaint draws the text in Black.
            var shouldHaveDisabledStyle = !Enabled && ForeColor != SystemColors.GrayText;
            var currentStyle = ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint;
            if (GetStyle(currentStyle) != shouldHaveDisabledStyle && !_initializing)
            {
                SetStyle(currentStyle, shouldHaveDisabledStyle);
                invalidate = true;
            }

            if (invalidate)
            {
                Invalidate(true);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ThemeChanged(object newTheme)
        {
        }
    }
}
