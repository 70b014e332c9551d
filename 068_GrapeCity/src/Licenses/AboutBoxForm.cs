/*
 * Defines an abstract, fixed-size About dialog whose texts all come from abstract properties that
 * a derived class supplies. The constructor first builds the controls with placeholder text in
 * InitializeComponent. It then calls InitializeLocallizedInformations, which overwrites the
 * captions with the property values and installs a generated background image scaled to the
 * measured DPI. The OK button closes the form, and the link label launches the address given by
 * WebURL.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace GrapeCity.Licenses
{
    /// <summary>
    /// Form for displaying product information.
    /// </summary>
    internal abstract class AboutBoxForm : Form
    {
        #region Properties

        /// <summary>
        /// Gets Copyright line string in caption. (locallized)
        /// </summary>
        protected internal abstract string CopyrightYear { get; }

        /// <summary>
        /// Gets Titlebar string (locallized)
        /// </summary>
        protected internal abstract string Title { get; }

        /// <summary>
        /// Gets Product series name string. (locallized)
        /// </summary>
        protected internal abstract string ProductSeries { get; }

        /// <summary>
        /// Gets Product name string. (locallized)
        /// </summary>
        protected internal abstract string ProductName { get; }

        /// <summary>
        /// Gets Copyright line string in caption. (locallized)
        /// </summary>
        protected internal abstract string Copyright { get; }

        /// <summary>
        /// Gets Sales web URL string. (locallized)
        /// </summary>
        protected internal abstract string WebURL { get; }

        /// <summary>
        /// Gets Caption string for version information group. (locallized)
        /// </summary>
        protected internal abstract string VersionPrompt { get; }

        /// <summary>
        /// Gets Caption string for file version label. (locallized)
        /// </summary>
        protected internal abstract string FileVersionPrompt { get; }

        /// <summary>
        /// Gets Product File version string.
        /// </summary>
        protected internal abstract string FileVersion { get; }

        /// <summary>
        /// Gets Caption string for assembly version label. (locallized)
        /// </summary>
        protected internal abstract string AssemblyVersionPrompt { get; }

        /// <summary>
        /// Gets Product assembly version string.
        /// </summary>
        protected internal abstract string AssemblyVersion { get; }

        /// <summary>
        /// Gets Company information string for distribution. (localized)
        /// </summary>
        protected internal abstract string ManufacturerName { get; }

        /// <summary>
        /// Gets Company address information for distribution. (localized)
        /// </summary>
        protected internal abstract string CompanyAddress { get; }

        /// <summary>
        /// Gets Law information strings. (localized)
        /// </summary>
        protected internal abstract string LawInformation { get; }

        /// <summary>
        /// Gets String for Ok button. (localized)
        /// </summary>
        protected internal abstract string OKButtonCaption { get; }

        #endregion Properties

        #region Construction

        /// <summary>
        /// The abstract properties are read here during base construction, before a derived
        /// constructor body runs, so overrides must not depend on state that the derived
        /// constructor sets up.
        /// </summary>
        internal AboutBoxForm()
        {
            DoubleBuffered = true;

            //
            // Required development support for Win32 Form.
            //
            InitializeComponent();
            // Must follow InitializeComponent, because it writes to the controls that call
            // creates, and they are null before it.
            InitializeLocallizedInformations();
        }

        #endregion Construction

        #region Implementation

        /// <summary>
        /// Cleaning the resources which are used.
        /// </summary>
        /// <param name="disposing"><c>true</c> for managed resource clearing.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form de
        /// <summary>
        /// Designer support method call.
        /// Cannot modify the code contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._labelProductName = new System.Windows.Forms.Label();
            this._linkLabelWebHome = new System.Windows.Forms.LinkLabel();
            this._labelCopyRight = new System.Windows.Forms.Label();
            this._labelLawInformation = new System.Windows.Forms.Label();
            this._groupVersionInfomation = new System.Windows.Forms.GroupBox();
            this._labelAssemblyVersion = new System.Windows.Forms.Label();
            this._labelFileVersion = new System.Windows.Forms.Label();
            this._labelAssemblyVersionPrompt = new System.Windows.Forms.Label();
            this._labelFileVersionPrompt = new System.Windows.Forms.Label();
            this._buttonOK = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._groupVersionInfomation.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            //
            // _labelProductName
            //
            this._labelProductName.AutoSize = true;
            this._labelProductName.BackColor = System.Drawing.Color.Transparent;
            this._labelProductName.Font = new System.Drawing.Font("Meiryo", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this._labelProductName.Location = new System.Drawing.Point(180, 8);
            this._labelProductName.Name = "_labelProductName";
            this._labelProductName.Size = new System.Drawing.Size(284, 28);
            this._labelProductName.TabIndex = 10;
            this._labelProductName.Text = "InputMan for ASP.NET 3.0J";
            //
            // _linkLabelWebHome
            //
            this._linkLabelWebHome.AutoSize = true;
            this._linkLabelWebHome.BackColor = System.Drawing.Color.Transparent;
            this._linkLabelWebHome.Location = new System.Drawing.Point(0, 52);
            this._linkLabelWebHome.Margin = new System.Windows.Forms.Padding(0);
            this._linkLabelWebHome.Name = "_linkLabelWebHome";
            this._linkLabelWebHome.Size = new System.Drawing.Size(168, 13);
            this._linkLabelWebHome.TabIndex = 1;
            this._linkLabelWebHome.TabStop = true;
            this._linkLabelWebHome.Text = "http://reports.vendor.example";
            this._linkLabelWebHome.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkLabelWebHomeLinkClicked);
            //
            // _labelCopyRight
            //
            this._labelCopyRight.AutoSize = true;
            this._labelCopyRight.BackColor = System.Drawing.Color.Transparent;
            this._labelCopyRight.Location = new System.Drawing.Point(182, 230);
            this._labelCopyRight.Name = "_labelCopyRight";
            this._labelCopyRight.Size = new System.Drawing.Size(251, 13);
            this._labelCopyRight.TabIndex = 7;
            this._labelCopyRight.Text = "Copyright © 2019 Example Vendor, inc. All rights reserved.";
            //
            // _labelLawInformation
            //
            this._labelLawInformation.AutoSize = true;
            this._labelLawInformation.BackColor = System.Drawing.Color.Transparent;
            this._labelLawInformation.Location = new System.Drawing.Point(0, 0);
            this._labelLawInformation.Margin = new System.Windows.Forms.Padding(0);
            this._labelLawInformation.Name = "_labelLawInformation";
            this._labelLawInformation.Size = new System.Drawing.Size(272, 52);
            this._labelLawInformation.TabIndex = 12;
            this._labelLawInformation.Text = "この製品は、日本国著作権法および国際条約によって保護されています。この製品の全部また" +
    "は一部を無断で複製したり、正規のライセンスに拠らずランタイムを再配布すると、著作権の" +
    "侵害になりますのでご注意ください。";
            //
            // _groupVersionInfomation
            //
            this._groupVersionInfomation.BackColor = System.Drawing.Color.Transparent;
            this._groupVersionInfomation.Controls.Add(this._labelAssemblyVersion);
            this._groupVersionInfomation.Controls.Add(this._labelFileVersion);
            this._groupVersionInfomation.Controls.Add(this._labelAssemblyVersionPrompt);
            this._groupVersionInfomation.Controls.Add(this._labelFileVersionPrompt);
            this._groupVersionInfomation.ForeColor = System.Drawing.Color.Black;
            this._groupVersionInfomation.Location = new System.Drawing.Point(185, 50);
            this._groupVersionInfomation.Name = "_groupVersionInfomation";
            this._groupVersionInfomation.Size = new System.Drawing.Size(264, 69);
            this._groupVersionInfomation.TabIndex = 11;
            this._groupVersionInfomation.TabStop = false;
            this._groupVersionInfomation.Text = "製品の詳細情報";
            //
            // _labelAssemblyVersion
            //
            this._labelAssemblyVersion.AutoSize = true;
            this._labelAssemblyVersion.Location = new System.Drawing.Point(173, 37);
            this._labelAssemblyVersion.Name = "_labelAssemblyVersion";
            this._labelAssemblyVersion.Size = new System.Drawing.Size(70, 13);
            this._labelAssemblyVersion.TabIndex = 4;
            this._labelAssemblyVersion.Text = "2.0.2007.207";
            //
            // _labelFileVersion
            //
            this._labelFileVersion.AutoSize = true;
            this._labelFileVersion.Location = new System.Drawing.Point(173, 20);
            this._labelFileVersion.Name = "_labelFileVersion";
            this._labelFileVersion.Size = new System.Drawing.Size(70, 13);
            this._labelFileVersion.TabIndex = 3;
            this._labelFileVersion.Text = "2.0.2007.207";
            //
            // _labelAssemblyVersionPrompt
            //
            this._labelAssemblyVersionPrompt.AutoSize = true;
            this._labelAssemblyVersionPrompt.Location = new System.Drawing.Point(20, 37);
            this._labelAssemblyVersionPrompt.Name = "_labelAssemblyVersionPrompt";
            this._labelAssemblyVersionPrompt.Size = new System.Drawing.Size(99, 13);
            this._labelAssemblyVersionPrompt.TabIndex = 1;
            this._labelAssemblyVersionPrompt.Text = "アセンブリバージョン:";
            //
            // _labelFileVersionPrompt
            //
            this._labelFileVersionPrompt.AutoSize = true;
            this._labelFileVersionPrompt.Location = new System.Drawing.Point(20, 20);
            this._labelFileVersionPrompt.Name = "_labelFileVersionPrompt";
            this._labelFileVersionPrompt.Size = new System.Drawing.Size(89, 13);
            this._labelFileVersionPrompt.TabIndex = 0;
            this._labelFileVersionPrompt.Text = "ファイルバージョン:";
            //
            // _buttonOK
            //
            this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._buttonOK.Location = new System.Drawing.Point(374, 319);
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Size = new System.Drawing.Size(106, 25);
            this._buttonOK.TabIndex = 0;
            this._buttonOK.Text = "OK";
            this._buttonOK.UseVisualStyleBackColor = true;
            this._buttonOK.Click += new System.EventHandler(this.OnButtonOKClick);
            //
            // flowLayoutPanel1
            //
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this._labelLawInformation);
            this.flowLayoutPanel1.Controls.Add(this._linkLabelWebHome);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(182, 135);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(273, 95);
            this.flowLayoutPanel1.TabIndex = 13;
            this.flowLayoutPanel1.WrapContents = false;
            //
            // AboutBoxForm
            //
            this.AcceptButton = this._buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.CancelButton = this._buttonOK;
            this.ClientSize = new System.Drawing.Size(487, 351);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this._buttonOK);
            this.Controls.Add(this._labelProductName);
            this.Controls.Add(this._labelCopyRight);
            this.Controls.Add(this._groupVersionInfomation);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBoxForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "InputMan for ASP.NET 3.0J のバージョン情報";
            this._groupVersionInfomation.ResumeLayout(false);
            this._groupVersionInfomation.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Windows Form de

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed")]
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label _labelProductName;
        /// <summary>
        /// Sits in the top-down flow panel below the law text, so a longer law text pushes the link
        /// down instead of overlapping it.
        /// </summary>
        private System.Windows.Forms.LinkLabel _linkLabelWebHome;
        private System.Windows.Forms.Label _labelCopyRight;
        private System.Windows.Forms.Label _labelLawInformation;
        private System.Windows.Forms.GroupBox _groupVersionInfomation;
        private System.Windows.Forms.Label _labelAssemblyVersion;
        private System.Windows.Forms.Label _labelFileVersion;
        private System.Windows.Forms.Label _labelAssemblyVersionPrompt;
        private System.Windows.Forms.Label _labelFileVersionPrompt;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        /// <summary>
        /// Set as both AcceptButton and CancelButton, so Enter and Esc act like clicking OK and end
        /// a modal dialog with DialogResult.OK.
        /// </summary>
        private System.Windows.Forms.Button _buttonOK;

        private void InitializeLocallizedInformations()
        {
            Text = Title;
            _labelProductName.Text = ProductName;
            _groupVersionInfomation.Text = VersionPrompt;
            _labelFileVersionPrompt.Text = FileVersionPrompt;
            _labelFileVersion.Text = FileVersion;
            _labelAssemblyVersionPrompt.Text = AssemblyVersionPrompt;
            _labelAssemblyVersion.Text = AssemblyVersion;
            _linkLabelWebHome.Text = WebURL;
            _labelCopyRight.Text = Copyright;
            _labelLawInformation.Text = LawInformation;
            _buttonOK.Text = OKButtonCaption;
            Image bgImage = GetBackgroundImage();
            float dpiX, dpiY;
            GetDpi(out dpiX, out dpiY);
            // Rescales only when either axis differs from 96 DPI; at 120 DPI the 493×312 canvas
            // becomes 616×390, since 493·120/96 = 616.25 rounds to 616 and 312·120/96 = 390.
            if (dpiX != 96.0f || dpiY != 96.0f)
            {
                Bitmap resizedBgImage = new Bitmap(bgImage, (int)Math.Round(bgImage.Width * dpiX / 96.0), (int)Math.Round(bgImage.Height * dpiY / 96.0));
                // The scaled Bitmap is a new image, so the unscaled one is disposed here to free
                // its GDI+ resources before the reference is replaced.
                bgImage.Dispose();
                bgImage = resizedBgImage;
            }
            BackgroundImage = bgImage;
            Icon = new Icon(Strings.OneGrapeIcon);
        }

        /// <summary>
        /// Returns a new 493×312 canvas that the caller owns. The backdrop is cleared to an opaque
        /// near-white, and the resource logo is drawn at its natural size 31 pixels from the left,
        /// with its bottom edge 20 pixels above the canvas bottom; a 100-pixel-high logo therefore
        /// starts at y = 312 − 100 − 20 = 192.
        /// </summary>
        private static Image GetBackgroundImage()
        {
            int width = 493;
            int height = 312;
            Bitmap viewImage = new Bitmap(width, height);
            using (Image logo = Image.FromStream(Strings.AboutBoxBackground))
            using (Graphics g = Graphics.FromImage(viewImage))
            {
                g.PageUnit = GraphicsUnit.Pixel;
                g.Clear(Color.FromArgb(255, 252, 252, 252)); // #fcfcfc
                g.DrawImage(logo, new Rectangle(31, height - logo.Height - 20, logo.Width, logo.Height));
            }
            return viewImage;
        }

        /// <summary>
        /// Reports the resolution GDI+ gives a freshly created 1×1 bitmap; that bitmap is only a
        /// probe and is disposed before the method returns.
        /// </summary>
        private static void GetDpi(out float dpiX, out float dpiY)
        {
            using (Bitmap b = new Bitmap(1, 1))
            {
                dpiX = b.HorizontalResolution;
                dpiY = b.VerticalResolution;
            }
        }

        private void OnButtonOKClick(object sender, EventArgs e)
        {
            Close();
        }

        private void OnLinkLabelWebHomeLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Hands WebURL to Process.Start and swallows any failure, such as having no
                // handler for the address, so a click never throws out of the dialog.
                System.Diagnostics.Process.Start(WebURL);
            }
            catch
            {
            }
        }

        #endregion Implementation
    }
}
