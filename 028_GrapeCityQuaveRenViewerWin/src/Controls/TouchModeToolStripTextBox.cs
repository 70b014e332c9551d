using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    /// <summary>
    /// Represents a text box control on the Toolstrip that allows the user to enter or edit text.
    /// It is different with ToolStripControlHost as ToolStripControlHost swallow mouse events, preventing TouchModeToolStripTextBox from receiving them.
    /// </summary>
    internal sealed class TouchModeToolStripTextBox : ToolStripTextBox
    {
        private TextBoxNativeWindowListener? _textBoxListener;
        private bool _disposed = false;

        public TouchModeToolStripTextBox()
        {
            // Multiline keeps the height adjustable for touch, and WordWrap off keeps the text on
            // one line.
            base.TextBox!.Multiline = true;
            base.TextBox!.WordWrap = false;
            // The listener watches the inner edit box so mouse and touch events still reach this
            // item.
            _textBoxListener = new TextBoxNativeWindowListener(base.TextBox!);

            this.Font = DefaultFontFactory.DefaultWinFormsFont;
        }

        protected override void Dispose(bool disposing)
        {
            // Guards against a second Dispose releasing the listener again or repeating base
            // disposal.
            if (_disposed)
                return;

            if (disposing)
            {
                _textBoxListener?.Dispose();
                _textBoxListener = null;
            }

            base.Dispose(disposing);
            _disposed = true;
        }
    }
}
