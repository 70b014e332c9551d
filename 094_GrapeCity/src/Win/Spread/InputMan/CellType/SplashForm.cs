using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The version box the controls' AboutBox methods show: product, assembly and version, copyright.
    /// Written from its callers (AboutBox of each control and validator); the text comes from
    /// GrapeCity.Copyright and the assembly's own name.
    /// </summary>
    internal class SplashForm : Form
    {
        private readonly Label _productLabel;
        private readonly Label _versionLabel;
        private readonly Label _copyrightLabel;
        private readonly Button _okButton;

        public SplashForm()
        {
            this.Text = "About " + Copyright.AssemblyProductName;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(360, 150);

            AssemblyName name = typeof(SplashForm).Assembly.GetName();

            _productLabel = CreateLabel(Copyright.AssemblyProductName + " - InputMan cell types", 16, new Font(this.Font, FontStyle.Bold));
            _versionLabel = CreateLabel(name.Name + "  Version " + Copyright.Version, 48, null);
            _copyrightLabel = CreateLabel(Copyright.AssemblyCopyright, 72, null);

            _okButton = new Button();
            _okButton.Text = "OK";
            _okButton.DialogResult = DialogResult.OK;
            _okButton.Size = new Size(80, 26);
            _okButton.Location = new Point(this.ClientSize.Width - _okButton.Width - 16, this.ClientSize.Height - _okButton.Height - 12);
            _okButton.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;

            this.Controls.Add(_productLabel);
            this.Controls.Add(_versionLabel);
            this.Controls.Add(_copyrightLabel);
            this.Controls.Add(_okButton);
            this.AcceptButton = _okButton;
            this.CancelButton = _okButton;
        }

        private Label CreateLabel(string text, int top, Font font)
        {
            Label label = new Label();
            label.AutoSize = false;
            label.Text = text;
            label.Location = new Point(16, top);
            label.Size = new Size(this.ClientSize.Width - 32, 20);
            if (font != null)
                label.Font = font;
            return label;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _productLabel.Font != this.Font)
                _productLabel.Font.Dispose();
            base.Dispose(disposing);
        }
    }
}
