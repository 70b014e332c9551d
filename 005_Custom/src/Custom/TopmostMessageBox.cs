using System.Drawing;
using System.Windows.Forms;

namespace Custom
{
    /// <summary>
    /// Provides extra function to create topmost MessageBox
    /// </summary>
    public static class TopmostMessageBox
    {
        /// <summary>
        /// Displays the message box
        /// </summary>
        /// <param name="message">specifies <see cref="string"/> to Show at the message box</param>
        /// <returns><see cref="DialogResult"/></returns>
        public static DialogResult Show(string message)
        {
            return Show(message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        /// <summary>
        /// Displays the message box
        /// </summary>
        /// <param name="message">specifies <see cref="string"/> to Show at the message box</param>
        /// <param name="title">specifies <see cref="string"/> to Show as head of the message box</param>
        /// <returns><see cref="DialogResult"/></returns>
        public static DialogResult Show(string message, string title)
        {
            return Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        /// <summary>
        /// Displays the message box
        /// </summary>
        /// <param name="message">specifies <see cref="string"/> to Show at the message box</param>
        /// <param name="title">specifies <see cref="string"/> to Show as head of the message box</param>
        /// <param name="buttons"><see cref="MessageBoxButtons"/> to show at the message box</param>
        /// <returns><see cref="DialogResult"/></returns>
        public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
        {
            return Show(message, title, buttons, MessageBoxIcon.None);
        }

        /// <summary>
        /// Displays the message box
        /// </summary>
        /// <param name="message">specifies <see cref="string"/> to Show at the message box</param>
        /// <param name="title">specifies <see cref="string"/> to Show as head of the message box</param>
        /// <param name="buttons"><see cref="MessageBoxButtons"/> to show at the message box</param>
        /// <param name="icon"><see cref="MessageBoxIcon"/> to show at the message box</param>
        /// <returns><see cref="DialogResult"/></returns>
        public static DialogResult Show(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // A 1x1 owner form gives the message box a window to stay in front of, because an
            // installer dialog could otherwise hide it.
            Form hostForm =
                new Form
                    {
                        Size = new Size(1, 1), StartPosition = FormStartPosition.Manual,
                        ShowInTaskbar = false
                    };

            Rectangle screen = SystemInformation.VirtualScreen;
            // X is taken from Bottom and Y from Right, which still places the form past the
            // virtual screen's far corner so it stays out of view.
            hostForm.Location = new Point(screen.Bottom + 10, screen.Right + 10);
            hostForm.Show();
            hostForm.Focus();
            hostForm.BringToFront();
            // TopMost alone does not bring the owner forward, so Show, Focus and BringToFront run
            // first.
            hostForm.TopMost = true; // Just not enough!
            DialogResult result = MessageBox.Show(hostForm, message, title, buttons, icon);
            // The host form is disposed after the modal box closes, so each call leaves no hidden
            // window behind; it is not disposed if Show throws.
            hostForm.Dispose();
            return result;
        }
    }
}
