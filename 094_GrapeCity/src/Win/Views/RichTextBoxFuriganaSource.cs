/*
 * Gives the base tracker cached copies of a RichTextBox's text and selection. These are refreshed
 * on TextChanged and SelectionChanged rather than read live at each query.
 */
namespace GrapeCity.Win.Views
{
    using System;
    using System.Windows.Forms;

    internal class RichTextBoxFuriganaSource : BaseFuriganaSource
    {
        private RichTextBox _textbox;
        private string _text;
        private int _selectionStart;
        private int _selectionLength;

        public RichTextBoxFuriganaSource(RichTextBox hostControl)
            : base(hostControl)
        {
            this._textbox = hostControl;
            // The caches are seeded from the control, so the first baseline matches its state at
            // construction.
            this._textbox.SelectionChanged += _textbox_SelectionChanged;
            this._text = this._textbox.Text;
            this._selectionStart = this._textbox.SelectionStart;
            this._selectionLength = this._textbox.SelectionLength;
        }

        private RichTextBox RichTextBox
        {
            get
            {
                if (this._textbox == null)
                {
                    this._textbox = this.Target as RichTextBox;
                }
                return this._textbox;
            }
        }

        protected override string Text
        {
            get
            {
                return this._text;
            }
        }

        protected override int SelectionStart
        {
            get
            {
                return this._selectionStart;
            }
        }

        protected override int SelectionLength
        {
            get
            {
                return this._selectionLength;
            }
        }

        protected override void _hostControl_TextChanged(object sender, EventArgs e)
        {
            // The cache is refreshed before the base handler runs, because that handler's
            // TrackTextChanged reads Text.
            this._text = Target.Text;
            base._hostControl_TextChanged(sender, e);
        }

        /// <summary>
        /// Keeps the cached selection current, so a baseline taken on a key or mouse press sees the
        /// latest selection.
        /// </summary>
        private void _textbox_SelectionChanged(object sender, EventArgs e)
        {
            this._selectionStart = this.RichTextBox.SelectionStart;
            this._selectionLength = this.RichTextBox.SelectionLength;
        }
    }
}
