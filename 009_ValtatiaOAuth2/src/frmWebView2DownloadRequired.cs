using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Valtatia.OAuth2.Core
{
    /// <summary>Tells the user that the WebView2 Runtime is needed for the web auth, and offers its download page.</summary>
    public class frmWebView2DownloadRequired : Form
    {

        #region Fields

        private const string DownloadUri = "https://developer.microsoft.com/microsoft-edge/webview2/";

        #endregion

        #region Constructor

        public frmWebView2DownloadRequired()
        {

            Label lblMessage = new Label()
            {
                Text = "The Microsoft Edge WebView2 Runtime is required to sign in. Download and install it, then try again.",
                Dock = DockStyle.Fill,
                Padding = new Padding(12)
            };
            Button btnDownload = new Button() { Text = "Download", DialogResult = DialogResult.OK };
            Button btnCancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel flpButtons = new FlowLayoutPanel() { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };

            btnDownload.Click += btnDownload_Click;
            flpButtons.Controls.Add(btnCancel);
            flpButtons.Controls.Add(btnDownload);
            Controls.Add(lblMessage);
            Controls.Add(flpButtons);

            Text = "WebView2 Runtime Required";
            AcceptButton = btnDownload;
            CancelButton = btnCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(420, 180);

        }

        #endregion

        #region Event Handling

        private void btnDownload_Click(object sender, EventArgs e)
        {
            // Opens the download page in the default browser; the button's DialogResult then closes the form with OK.
            Process.Start(new ProcessStartInfo(DownloadUri) { UseShellExecute = true });
        }

        #endregion

    }
}
