using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

namespace GrapeCity.Win.Views
{
    using Control = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;
    using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;
    using ButtonState = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState;
    using ButtonBase = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonBase;

    /// <summary>
    /// Hosts an editor's content next to the password "reveal" (eye) button. The button is hidden
    /// until the editor asks for it (a password was typed while focused); while it is held down
    /// the editor shows the real text. The content fills the rest of the container.
    /// </summary>
    internal class RevealButtonContainer : Control
    {
        private readonly Control _content;
        private readonly IElement _editor;
        private readonly RevealButton _revealButton;

        /// <summary>Raised when the button is pressed or released.</summary>
        public event EventHandler RevealStateChanged;

        /// <param name="content">The element shown in the container (the editor or its scrolling container).</param>
        /// <param name="editor">The editor whose password the button reveals; it keeps the focus.</param>
        public RevealButtonContainer(Control content, IElement editor)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }
            this._content = content;
            this._editor = editor ?? content;
            this._revealButton = new RevealButton(this);
            this._revealButton.Visible = false;
            this.Children.Add(content);
            this.Children.Add(this._revealButton);
        }

        /// <summary>The hosted content.</summary>
        public Control Content
        {
            get { return this._content; }
        }

        public IElement Editor
        {
            get { return this._editor; }
        }

        public void ShowRevealButton()
        {
            if (!this._revealButton.Visible)
            {
                this._revealButton.Visible = true;
                this.PerformLayout();
                this.Invalidate();
            }
        }

        public void HideRevealButton()
        {
            if (this._revealButton.Visible)
            {
                bool wasPressed = this._revealButton.Pressed;
                this._revealButton.Visible = false;
                this._revealButton.Pressed = false;
                this.PerformLayout();
                this.Invalidate();
                if (wasPressed)
                {
                    this.OnRevealStateChanged(EventArgs.Empty);
                }
            }
        }

        public bool IsRevealButtonVisible()
        {
            return this._revealButton.Visible;
        }

        /// <summary>Whether the eye button is held down (the real text is shown meanwhile).</summary>
        public bool IsRevealButtonPressed()
        {
            return this._revealButton.Visible && this._revealButton.Pressed;
        }

        protected virtual void OnRevealStateChanged(EventArgs e)
        {
            this.RevealStateChanged?.Invoke(this, e);
        }

        protected override Size GetPreferredSize(Size proposedSize)
        {
            Size size = this._content.Size;
            if (this._revealButton.Visible)
            {
                size.Width += this.ButtonWidth;
            }
            return size;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.PerformLayout();
        }

        /// <summary>The button takes a square on the right, as tall as the container; the content the rest.</summary>
        protected override void OnLayout(EventArgs e)
        {
            base.OnLayout(e);
            Size size = this.Size;
            int buttonWidth = this._revealButton.Visible ? Math.Min(this.ButtonWidth, size.Width) : 0;
            bool rightToLeft = this.RightToLeft == RightToLeft.Yes;
            int contentLeft = rightToLeft ? buttonWidth : 0;
            this._content.Location = new Point(contentLeft, 0);
            this._content.Size = new Size(Math.Max(0, size.Width - buttonWidth), size.Height);
            if (buttonWidth > 0)
            {
                this._revealButton.Location = new Point(rightToLeft ? 0 : size.Width - buttonWidth, 0);
                this._revealButton.Size = new Size(buttonWidth, size.Height);
            }
        }

        private int ButtonWidth
        {
            get { return Math.Max(SystemInformation.VerticalScrollBarWidth, Math.Min(this.Size.Height, 24)); }
        }

        /// <summary>The eye button: drawn flat, pressed while the left mouse button is down on it.</summary>
        private sealed class RevealButton : ButtonBase
        {
            private readonly RevealButtonContainer _owner;
            private bool _pressed;

            public RevealButton(RevealButtonContainer owner)
            {
                this._owner = owner;
                this.TabStop = false;
                this.Cursor = Cursors.Default;
            }

            public bool Pressed
            {
                get { return this._pressed; }
                set { this._pressed = value; }
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                if (e.Button == MouseButtons.Left && !this._pressed)
                {
                    this._pressed = true;
                    this.Invalidate();
                    this._owner.OnRevealStateChanged(EventArgs.Empty);
                }
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                this.Release();
            }

            protected override void OnMouseCaptureChanged(EventArgs e)
            {
                base.OnMouseCaptureChanged(e);
                this.Release();
            }

            private void Release()
            {
                if (this._pressed)
                {
                    this._pressed = false;
                    this.Invalidate();
                    this._owner.OnRevealStateChanged(EventArgs.Empty);
                }
            }

            protected override void OnPaintControl(PaintEventArgs e)
            {
                Graphics g = e.Context.GdiplusGraphics;
                Rectangle bounds = new Rectangle(Point.Empty, this.Size);
                Color back = this._pressed ? SystemColors.ControlDark : this.IsMouseOver ? SystemColors.ControlLight : SystemColors.Window;
                using (SolidBrush brush = new SolidBrush(back))
                {
                    g.FillRectangle(brush, bounds);
                }
                // An eye: an almond outline with the pupil in the middle.
                int w = Math.Max(6, bounds.Width - 8);
                int h = Math.Max(4, w / 2);
                Rectangle eye = new Rectangle(bounds.X + (bounds.Width - w) / 2, bounds.Y + (bounds.Height - h) / 2, w, h);
                Color fore = this._pressed ? SystemColors.HighlightText : SystemColors.ControlText;
                SmoothingMode old = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                using (Pen pen = new Pen(fore))
                {
                    g.DrawEllipse(pen, eye);
                }
                int pupil = Math.Max(2, h / 2);
                using (SolidBrush brush = new SolidBrush(fore))
                {
                    g.FillEllipse(brush, eye.X + (eye.Width - pupil) / 2, eye.Y + (eye.Height - pupil) / 2, pupil, pupil);
                }
                g.SmoothingMode = old;
            }
        }
    }
}
