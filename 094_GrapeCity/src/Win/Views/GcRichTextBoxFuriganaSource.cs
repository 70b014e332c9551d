/*
 * Adapts a GcRichTextBox by handing all tracking to a RichTextBoxFuriganaSource bound to its inner
 * rich text box, while Target reports the outer control.
 */
namespace GrapeCity.Win.Views
{
    using System;
    using Input = GrapeCity.Win.Spread.InputMan.CellType;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Input;

    internal class GcRichTextBoxFuriganaSource : IFuriganaSource
    {
        private Input.GcRichTextBox _hostControl;
        private RichTextBoxFuriganaSource _innerFuriganaSource;

        public GcRichTextBoxFuriganaSource(Input.GcRichTextBox hostControl)
        {
            this._hostControl = hostControl;
            // The inner source watches the inner box's text, selection and key events, and its
            // change events are forwarded through this object.
            this._innerFuriganaSource = new RichTextBoxFuriganaSource(hostControl.InnerRichTextBox);
            this._innerFuriganaSource.TextSourceChanged += _innerFuriganaSource_TextSourceChanged;
        }

        /// <summary>
        /// Re-raises the event with this object as sender and the inner source's arguments
        /// unchanged.
        /// </summary>
        private void _innerFuriganaSource_TextSourceChanged(object sender, TextSourceChangedEventArgs e)
        {
            if (this.TextSourceChanged != null)
                TextSourceChanged(this, e);
        }

        public string TextSource
        {
            get
            {
                return _innerFuriganaSource.TextSource;
            }
        }

        public event EventHandler<TextSourceChangedEventArgs> TextSourceChanged;

        public Control Target
        {
            get 
            {
                return _hostControl;
            }
        }

        /// <summary>
        /// The inner source's matching rules apply, judged on the inner box's focus and tracked
        /// text.
        /// </summary>
        public FuriganaSegments PreferredFuriganaSegments
        {
            get
            {
                return _innerFuriganaSource.PreferredFuriganaSegments;
            }
        }

        public void StartEditing(Ime imeDevice)
        {
            this._innerFuriganaSource.StartEditing(imeDevice);
        }

        public void EndEditing()
        {
            this._innerFuriganaSource.EndEditing();
        }

        public void UpdateImeDevice(Ime imeDevice)
        {
            this._innerFuriganaSource.UpdateImeDevice(imeDevice);
        }

        public void Initiate()
        {
            this._innerFuriganaSource.Initiate();
        }

        /// <summary>
        /// Disposing detaches the inner source's host-control handlers.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);

            this._innerFuriganaSource.Dispose();
        }
    }
}
