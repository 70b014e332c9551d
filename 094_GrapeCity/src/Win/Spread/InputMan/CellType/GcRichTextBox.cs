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
            this._innerRichTextBox.MouseDown += InnerRichTextBox_MouseDown;
        }

        /// <summary>How much taller the context menu items are when opened by touch (as EditBase's; 1 adds nothing).</summary>
        internal float TouchContextMenuScale { get; set; } = 1f;

        /// <summary>The device of the last mouse press on the text (as EditBase's).</summary>
        internal GrapeCity.Win.MultiTouch.User32.MessageDeviceType DeviceType { get; private set; }

        private void InnerRichTextBox_MouseDown(object sender, MouseEventArgs e)
        {
            DeviceType = GrapeCity.Win.MultiTouch.User32.GetMessageDevice();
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
