/*
 * Supplies the base tracker with the live caret and selection of a standard TextBox; the text and
 * events are handled by the base class.
 */
namespace GrapeCity.Win.Views
{
    using System.Windows.Forms;

    internal class TextBoxFuriganaSource : BaseFuriganaSource
    {
        private TextBox _textbox;

        public TextBoxFuriganaSource(TextBox hostControl)
            : base(hostControl)
        {
            this._textbox = hostControl;
        }

        /// <summary>
        /// Casts Target while the field is still null, covering any read before the constructor
        /// body assigns it.
        /// </summary>
        private TextBox TextBox
        {
            get
            {
                if (this._textbox == null)
                {
                    this._textbox = this.Target as TextBox;
                }
                return this._textbox;
            }
        }

        protected override int SelectionStart
        {
            get
            {
                return this.TextBox.SelectionStart;
            }
        }

        protected override int SelectionLength
        {
            get
            {
                return this.TextBox.SelectionLength;
            }
        }
    }
}
