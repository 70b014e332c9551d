namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using GrapeCity.Win.Views;
    using System.Windows.Forms;

    /// <summary>
    /// The rich text input control: its text lives in an inner rich text box that fills it.
    /// </summary>
    public class GcRichTextBox : Control
    {
        private readonly MSInnerRichTextBox _innerRichTextBox = new MSInnerRichTextBox();

        public GcRichTextBox()
        {
            this._innerRichTextBox.BorderStyle = BorderStyle.None;
            this._innerRichTextBox.Dock = DockStyle.Fill;
            this.Controls.Add(this._innerRichTextBox);
        }

        internal MSInnerRichTextBox InnerRichTextBox
        {
            get { return this._innerRichTextBox; }
        }

        public override string Text
        {
            get { return this._innerRichTextBox.Text; }
            set { this._innerRichTextBox.Text = value; }
        }
    }
}
