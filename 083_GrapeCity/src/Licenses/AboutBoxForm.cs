/*
 * Builds a fixed-size modal about dialog whose layout is created in code and whose texts come from
 * abstract string properties that a subclass supplies. The constructor lays out the controls
 * first. It then replaces every placeholder text with the subclass values and loads the background
 * and icon from resource streams. The background is rescaled when the bitmap resolution is not 96
 * DPI. OK closes the form, and the link opens the subclass's WebURL.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace GrapeCity.Licenses
{
    internal abstract class AboutBoxForm : Form
    {
        private IContainer components;
        private Label _labelProductName;
        private LinkLabel _linkLabelWebHome;
        private Label _labelCopyRight;
        private Label _labelLawInformation;
        private GroupBox _groupVersionInfomation;
        private Label _labelAssemblyVersion;
        private Label _labelFileVersion;
        private Label _labelAssemblyVersionPrompt;
        private Label _labelFileVersionPrompt;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button _buttonOK;

        internal AboutBoxForm()
        {
            this.DoubleBuffered = true;
            this.InitializeComponent();
            // This must follow InitializeComponent because it writes to the controls that method
            // creates. Since it runs inside the base constructor, the subclass overrides are
            // called before the subclass constructor body runs.
            this.InitializeLocallizedInformations();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The literal texts set here are placeholders only; InitializeLocallizedInformations
        /// overwrites each one right after this returns.
        /// </summary>
        private void InitializeComponent()
        {
            _labelProductName = new Label();
            _linkLabelWebHome = new LinkLabel();
            _labelCopyRight = new Label();
            _labelLawInformation = new Label();
            _groupVersionInfomation = new GroupBox();
            _labelAssemblyVersion = new Label();
            _labelFileVersion = new Label();
            _labelAssemblyVersionPrompt = new Label();
            _labelFileVersionPrompt = new Label();
            _buttonOK = new Button();
            flowLayoutPanel1 = new FlowLayoutPanel();
            _groupVersionInfomation.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();
            _labelProductName.AutoSize = true;
            _labelProductName.BackColor = Color.Transparent;
            _labelProductName.Font = new Font("Meiryo", 14f, FontStyle.Bold, GraphicsUnit.Point, 128);
            _labelProductName.Location = new Point(180, 8);
            _labelProductName.Name = "_labelProductName";
            _labelProductName.Size = new Size(284, 28);
            _labelProductName.TabIndex = 10;
            _labelProductName.Text = "InputMan for ASP.NET 3.0J";
            _linkLabelWebHome.AutoSize = true;
            _linkLabelWebHome.BackColor = Color.Transparent;
            _linkLabelWebHome.Location = new Point(0, 52);
            _linkLabelWebHome.Margin = new Padding(0);
            _linkLabelWebHome.Name = "_linkLabelWebHome";
            _linkLabelWebHome.Size = new Size(168, 13);
            _linkLabelWebHome.TabIndex = 1;
            _linkLabelWebHome.TabStop = true;
            _linkLabelWebHome.Text = "http://quaveren.example";
            _linkLabelWebHome.LinkClicked += new LinkLabelLinkClickedEventHandler(OnLinkLabelWebHomeLinkClicked);
            _labelCopyRight.AutoSize = true;
            _labelCopyRight.BackColor = Color.Transparent;
            _labelCopyRight.Location = new Point(182, 230);
            _labelCopyRight.Name = "_labelCopyRight";
            _labelCopyRight.Size = new Size(251, 13);
            _labelCopyRight.TabIndex = 7;
            _labelCopyRight.Text = "Copyright © 2019 GrapeCity, inc. All rights reserved.";
            _labelLawInformation.AutoSize = true;
            _labelLawInformation.BackColor = Color.Transparent;
            _labelLawInformation.Location = new Point(0, 0);
            _labelLawInformation.Margin = new Padding(0);
            _labelLawInformation.Name = "_labelLawInformation";
            _labelLawInformation.Size = new Size(272, 52);
            _labelLawInformation.TabIndex = 12;
            _labelLawInformation.Text = "この製品は、日本国著作権法および国際条約によって保護されています。この製品の全部または一部を無断で複製したり、正規のライセンスに拠らずランタイムを再配布すると、著作権の侵害になりますのでご注意ください。";
            _groupVersionInfomation.BackColor = Color.Transparent;
            _groupVersionInfomation.Controls.Add(_labelAssemblyVersion);
            _groupVersionInfomation.Controls.Add(_labelFileVersion);
            _groupVersionInfomation.Controls.Add(_labelAssemblyVersionPrompt);
            _groupVersionInfomation.Controls.Add(_labelFileVersionPrompt);
            _groupVersionInfomation.ForeColor = Color.Black;
            _groupVersionInfomation.Location = new Point(185, 50);
            _groupVersionInfomation.Name = "_groupVersionInfomation";
            _groupVersionInfomation.Size = new Size(264, 69);
            _groupVersionInfomation.TabIndex = 11;
            _groupVersionInfomation.TabStop = false;
            _groupVersionInfomation.Text = "製品の詳細情報";
            _labelAssemblyVersion.AutoSize = true;
            _labelAssemblyVersion.Location = new Point(173, 37);
            _labelAssemblyVersion.Name = "_labelAssemblyVersion";
            _labelAssemblyVersion.Size = new Size(70, 13);
            _labelAssemblyVersion.TabIndex = 4;
            _labelAssemblyVersion.Text = "2.0.2007.207";
            _labelFileVersion.AutoSize = true;
            _labelFileVersion.Location = new Point(173, 20);
            _labelFileVersion.Name = "_labelFileVersion";
            _labelFileVersion.Size = new Size(70, 13);
            _labelFileVersion.TabIndex = 3;
            _labelFileVersion.Text = "2.0.2007.207";
            _labelAssemblyVersionPrompt.AutoSize = true;
            _labelAssemblyVersionPrompt.Location = new Point(20, 37);
            _labelAssemblyVersionPrompt.Name = "_labelAssemblyVersionPrompt";
            _labelAssemblyVersionPrompt.Size = new Size(99, 13);
            _labelAssemblyVersionPrompt.TabIndex = 1;
            _labelAssemblyVersionPrompt.Text = "アセンブリバージョン:";
            _labelFileVersionPrompt.AutoSize = true;
            _labelFileVersionPrompt.Location = new Point(20, 20);
            _labelFileVersionPrompt.Name = "_labelFileVersionPrompt";
            _labelFileVersionPrompt.Size = new Size(89, 13);
            _labelFileVersionPrompt.TabIndex = 0;
            _labelFileVersionPrompt.Text = "ファイルバージョン:";
            _buttonOK.DialogResult = DialogResult.OK;
            _buttonOK.FlatStyle = FlatStyle.System;
            _buttonOK.Location = new Point(374, 319);
            _buttonOK.Name = "_buttonOK";
            _buttonOK.Size = new Size(106, 25);
            _buttonOK.TabIndex = 0;
            _buttonOK.Text = "OK";
            _buttonOK.UseVisualStyleBackColor = true;
            _buttonOK.Click += new EventHandler(OnButtonOKClick);
            flowLayoutPanel1.BackColor = Color.Transparent;
            flowLayoutPanel1.Controls.Add(_labelLawInformation);
            flowLayoutPanel1.Controls.Add(_linkLabelWebHome);
            flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanel1.Location = new Point(182, 135);
            flowLayoutPanel1.Margin = new Padding(0);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(273, 95);
            flowLayoutPanel1.TabIndex = 13;
            flowLayoutPanel1.WrapContents = false;
            this.AcceptButton = _buttonOK;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImageLayout = ImageLayout.None;
            this.CancelButton = _buttonOK;
            ClientSize = new Size(487, 351);
            Controls.Add(flowLayoutPanel1);
            Controls.Add(_buttonOK);
            Controls.Add(_labelProductName);
            Controls.Add(_labelCopyRight);
            Controls.Add(_groupVersionInfomation);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = nameof(AboutBoxForm);
            this.StartPosition = FormStartPosition.CenterScreen;
            Text = "InputMan for ASP.NET 3.0J のバージョン情報";
            _groupVersionInfomation.ResumeLayout(false);
            _groupVersionInfomation.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            this.PerformLayout();
        }

        private void InitializeLocallizedInformations()
        {
            this.Text = this.Title;
            this._labelProductName.Text = this.ProductName;
            this._groupVersionInfomation.Text = this.VersionPrompt;
            this._labelFileVersionPrompt.Text = this.FileVersionPrompt;
            this._labelFileVersion.Text = this.FileVersion;
            this._labelAssemblyVersionPrompt.Text = this.AssemblyVersionPrompt;
            this._labelAssemblyVersion.Text = this.AssemblyVersion;
            this._linkLabelWebHome.Text = this.WebURL;
            this._labelCopyRight.Text = this.Copyright;
            this._labelLawInformation.Text = this.LawInformation;
            this._buttonOK.Text = this.OKButtonCaption;
            Image image = Image.FromStream((Stream)Strings.AboutBoxBackground);
            float horizontalResolution;
            float verticalResolution;
            // A 1x1 bitmap is created only to read the resolution that a new bitmap gets on this
            // system.
            using (Bitmap diagnosisBmp = new Bitmap(1, 1))
            {
                horizontalResolution = diagnosisBmp.HorizontalResolution;
                verticalResolution = diagnosisBmp.VerticalResolution;
            }
            // For example, at 144 DPI a 480x360 image becomes Round(480*144/96)=720 by
            // Round(360*144/96)=540. When both axes are exactly 96, the decoded image is used
            // unchanged.
            if ((double)horizontalResolution != 96.0 || (double)verticalResolution != 96.0)
            {
                Bitmap bitmap = new Bitmap(image, (int)System.Math.Round((double)(image.Width * horizontalResolution / 96f)), (int)System.Math.Round((double)(image.Height * verticalResolution / 96f)));
                // The source image is disposed once the scaled copy exists, and the copy becomes
                // the BackgroundImage.
                image.Dispose();
                image = (Image)bitmap;
            }
            this.BackgroundImage = image;
            this.Icon = new Icon((Stream)Strings.OneGrapeIcon);
        }

        protected internal abstract string CopyrightYear { get; }

        protected internal abstract string Title { get; }

        protected internal abstract string ProductSeries { get; }

        protected internal abstract string ProductName { get; }

        protected internal abstract string Copyright { get; }

        protected internal abstract string WebURL { get; }

        protected internal abstract string VersionPrompt { get; }

        protected internal abstract string FileVersionPrompt { get; }

        protected internal abstract string FileVersion { get; }

        protected internal abstract string AssemblyVersionPrompt { get; }

        protected internal abstract string AssemblyVersion { get; }

        protected internal abstract string ManufacturerName { get; }

        protected internal abstract string CompanyAddress { get; }

        protected internal abstract string LawInformation { get; }

        protected internal abstract string OKButtonCaption { get; }

        private void OnButtonOKClick(object sender, System.EventArgs e) => this.Close();

        private void OnLinkLabelWebHomeLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The URL string is handed to the shell to open. Any exception is swallowed, so
                // the dialog stays up.
                Process.Start(this.WebURL);
            }
            catch
            {
            }
        }
    }
}
