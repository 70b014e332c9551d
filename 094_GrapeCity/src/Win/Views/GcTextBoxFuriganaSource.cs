/*
 * Supplies the base tracker with the live caret and selection of a GcTextBox; the text and all
 * event handling come from the base class.
 */
namespace GrapeCity.Win.Views
{
    using Input = GrapeCity.Win.Spread.InputMan.CellType;
    using System.Windows.Forms;

    internal class GcTextBoxFuriganaSource : BaseFuriganaSource
    {
        private Input.GcTextBox _textbox;

        public GcTextBoxFuriganaSource(Input.GcTextBox hostControl)
            : base(hostControl)
        {
            this._textbox = hostControl;
        }

        /// <summary>
        /// Falls back to casting Target while the field is still null, which covers any read before
        /// the constructor body assigns it.
        /// </summary>
        private Input.GcTextBox TextBox
        {
            get
            {
                if (this._textbox == null)
                {
                    this._textbox = this.Target as Input.GcTextBox;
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
