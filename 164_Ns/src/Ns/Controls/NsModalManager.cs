using System.Threading.Tasks;

namespace Ns.Controls
{
    /// <summary>A window that hosts one of the product's screens (a user control) over its owner.</summary>
    public class DetailForm : Form
    {
        internal DetailForm(Form owner, Control content, string title, int formHeight, int formWidth)
        {
            Owner = owner;
            Text = title ?? string.Empty;
            StartPosition = owner != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(formWidth > 0 ? formWidth : content.Width, formHeight > 0 ? formHeight : content.Height);
            content.Dock = DockStyle.Fill;
            Controls.Add(content);
        }

        /// <summary>The screen the window shows.</summary>
        public Control Content => Controls.Count == 0 ? null : Controls[0];

        /// <summary>Closes the window; with dispose it also frees it and its screen.</summary>
        public void CloseForm(bool dispose)
        {
            Close();
            if (dispose && !IsDisposed && !Modal)
                Dispose();
        }
    }

    /// <summary>Opens the product's screens in windows over their owner, one modal screen at a time.</summary>
    public sealed class NsModalManager
    {
        private DetailForm openModal;

        public static NsModalManager Instance { get; } = new NsModalManager();

        /// <summary>
        /// A window for a screen, not yet shown (Show it); null while another modal screen is open
        /// or when the owner is gone. A size of 0 takes the screen's own size.
        /// </summary>
        public DetailForm CreateForm(Form owner, Control content, string title, int formHeight = 0, int formWidth = 0, bool modal = true)
        {
            if (owner == null || owner.IsDisposed || openModal != null && !openModal.IsDisposed && openModal.Visible)
                return null;
            var form = new DetailForm(owner, content, title, formHeight, formWidth);
            if (modal)
            {
                openModal = form;
                form.FormClosed += (s, e) => openModal = null;
            }
            return form;
        }

        /// <summary>Shows a screen in a modal window and waits until the screen (or the user) closes it.</summary>
        public DialogResult PopupDialogWindow(Control content, string title, bool resizable, Form owner)
        {
            using (var form = new DetailForm(owner ?? NsMessageBox.MainForm, content, title, 0, 0))
            {
                form.FormBorderStyle = resizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog;
                form.MaximizeBox = resizable;
                openModal = form;
                try
                {
                    return form.ShowDialog(owner ?? NsMessageBox.MainForm);
                }
                finally
                {
                    openModal = null;
                    form.Controls.Remove(content);
                }
            }
        }
    }

    /// <summary>
    /// A "please wait" window that runs AsyncOperation when it appears and closes when it ends;
    /// an exception of the operation is kept in OperationException.
    /// </summary>
    public class WaitForm : Form
    {
        private readonly Label message = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

        public WaitForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Size = new Size(240, 80);
            Controls.Add(message);
        }

        public string MessageText
        {
            get { return message.Text; }
            set { message.Text = value; }
        }

        public Func<Task> AsyncOperation { get; set; }

        public Exception OperationException { get; private set; }

        protected override async void OnShown(EventArgs e)
        {
            base.OnShown(e);
            try
            {
                if (AsyncOperation != null)
                    await AsyncOperation();
            }
            catch (Exception ex)
            {
                OperationException = ex;
            }
            Close();
        }
    }

    /// <summary>Error messages shown under the product's input controls.</summary>
    public static class clsControls
    {
        /// <summary>
        /// Shows the message in the label under the input (the label joins the input's parent the
        /// first time); an empty message hides it.
        /// </summary>
        public static void SetErrorMessage(Label label, Control owner, Control input, string message, int fontSize)
        {
            if (label == null)
                return;
            Control parent = owner.Parent ?? owner;
            if (label.Parent == null)
                parent.Controls.Add(label);
            label.AutoSize = true;
            label.ForeColor = Color.Red;
            if (fontSize > 0)
                label.Font = new Font(label.Font.FontFamily, fontSize);
            Point below = parent.PointToClient(input.PointToScreen(new Point(0, input.Height)));
            label.Location = below;
            label.Text = message ?? string.Empty;
            label.Visible = label.Text.Length != 0;
            label.BringToFront();
        }
    }
}
