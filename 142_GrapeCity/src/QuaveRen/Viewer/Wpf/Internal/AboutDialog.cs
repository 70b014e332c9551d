using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Licensing.Resources;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
    internal sealed class AboutDialog : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _labelProductName;
        private System.Windows.Forms.LinkLabel _linkLabelWebHome;
        private System.Windows.Forms.Label _labelCopyRight;
        private System.Windows.Forms.Label _labelLawInformation;
        private System.Windows.Forms.GroupBox _groupVersionInfomation;
        private System.Windows.Forms.Label _labelAssemblyVersion;
        private System.Windows.Forms.Label _labelFileVersion;
        private System.Windows.Forms.Label _labelAssemblyVersionPrompt;
        private System.Windows.Forms.Label _labelFileVersionPrompt;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button _buttonOK;

        /// <summary>
        /// Runs once, before the first instance is built, so that every LicenseResource lookup
        /// below already sees the injected localized resources.
        /// </summary>
        static AboutDialog()
        {
            LocalizedResourceManager.InjectTo(typeof(LicenseResource));
        }

        /// <summary>
        /// Blocks until the user closes the dialog. Any exception from building or showing it is
        /// swallowed, so callers never see a failure.
        /// </summary>
        public static void Show()
        {
            var aboutBox = new AboutDialog();
            try
            {
                aboutBox.ShowDialog();
                aboutBox.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The order matters: InitializeComponent must create the controls before
        /// InitializeLocallizedInformations can set their text.
        /// </summary>
        internal AboutDialog()
        {
            this.DoubleBuffered = true;
            InitializeComponent();
            InitializeLocallizedInformations();
        }

        /// <summary>
        /// Disposes the designer container only on an explicit Dispose, not from the finalizer,
        /// then lets Form release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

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
            this._linkLabelWebHome.Size = new System.Drawing.Size(168, 18);
            this._linkLabelWebHome.TabIndex = 1;
            this._linkLabelWebHome.TabStop = true;
            this._linkLabelWebHome.Text = "https://www.vendor.example/reportsnet";
            this._linkLabelWebHome.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkLabelWebHomeLinkClicked);
            // 
            // _labelCopyRight
            // 
            this._labelCopyRight.AutoSize = true;
            this._labelCopyRight.BackColor = System.Drawing.Color.Transparent;
            this._labelCopyRight.Location = new System.Drawing.Point(182, 235);
            this._labelCopyRight.Name = "_labelCopyRight";
            this._labelCopyRight.Size = new System.Drawing.Size(251, 13);
            this._labelCopyRight.TabIndex = 7;
            this._labelCopyRight.Text = "Copyright © 2021 Example Vendor, inc. All rights reserved.";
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
            this._labelLawInformation.Text = "この製品は、日本国著作権法および国際条約によって保護されています。この製品の全部または一部を無断で複製したり、正規のライセンスに拠らずランタイムを再配布すると、著作権の侵害になりますのでご注意ください。";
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
            this.flowLayoutPanel1.Location = new System.Drawing.Point(182, 130);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(273, 102);
            this.flowLayoutPanel1.TabIndex = 13;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // AboutBox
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
            this.Name = "AboutBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "InputMan for ASP.NET 3.0J のバージョン情報";
            this._groupVersionInfomation.ResumeLayout(false);
            this._groupVersionInfomation.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Properties

        /// <summary>
        /// Fixed year passed into the About_CopyRight format string.
        /// </summary>
        string CopyrightYear
        {
            get { return "2023"; }
        }

        string Title
        {
            get { return string.Format(LicenseResource.About_DialogTitle, this.Product); }
        }

        string Product
        {
            get { return string.Format(LicenseResource.About_ProductName, ProductConstantsCopy.MajorVersion); }
        }

        string Copyright
        {
            get { return string.Format(LicenseResource.About_CopyRight, this.CopyrightYear); }
        }

        string WebURL
        {
            get { return LicenseResource.About_WebURL; }
        }

        string VersionPrompt
        {
            get { return LicenseResource.About_VersionPrompt; }
        }

        string FileVersionPrompt
        {
            get { return LicenseResource.About_FileVersionPrompt; }
        }

        /// <summary>
        /// Prefers ProductVersion when it contains a dash, for example "1.2.3-beta", and otherwise
        /// falls back to the numeric FileVersion of the executing assembly's file.
        /// </summary>
        string FileVersion
        {
            get
            {
                var fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
                return (fileVersion.ProductVersion.Contains("-")) ? fileVersion.ProductVersion : fileVersion.FileVersion;
            }
        }

        string AssemblyVersionPrompt
        {
            get { return LicenseResource.About_AssemblyVersionPrompt; }
        }

        /// <summary>
        /// Gives null if the assembly name has no version, which leaves the label empty.
        /// </summary>
        string AssemblyVersion
        {
            get { return this.GetType().Assembly.GetName().Version?.ToString(); }
        }


        internal string LawInformation
        {
            get { return LicenseResource.About_LawInformation; }
        }

        internal string OKButtonCaption
        {
            get { return LicenseResource.About_OKButtonCaption; }
        }

        #endregion // Properties


        #region Private methods.

        /// <summary>
        /// Replaces the designer placeholder text. The background is sized from the form's outer
        /// Size as it is at this point, so it must run after InitializeComponent has set
        /// ClientSize.
        /// </summary>
        private void InitializeLocallizedInformations()
        {
            this.Text = this.Title;
            this._labelProductName.Text = this.Product;
            this._groupVersionInfomation.Text = this.VersionPrompt;
            this._labelFileVersionPrompt.Text = this.FileVersionPrompt;
            this._labelFileVersion.Text = this.FileVersion;
            this._labelAssemblyVersionPrompt.Text = this.AssemblyVersionPrompt;
            this._labelAssemblyVersion.Text = this.AssemblyVersion;
            this._linkLabelWebHome.Text = this.WebURL;
            this._labelCopyRight.Text = this.Copyright;
            this._labelLawInformation.Text = this.LawInformation;
            this._buttonOK.Text = this.OKButtonCaption;
            this.BackgroundImage = GetBackgroundImage(this.Size);
            this.Icon = new Icon(LicenseResource.OneGrapeIcon);
        }

        /// <summary>
        /// Returns a new bitmap that the form then owns. Only the logo and the Graphics are
        /// disposed here. The logo is drawn at a left margin of 31 with its bottom 50 above the
        /// bitmap's bottom, both scaled by DPI. At 144 dpi with a 40-pixel logo, the y position is
        /// size.Height - GetSize(90, 144) = size.Height - 135.
        /// </summary>
        private static Image GetBackgroundImage(Size size)
        {
            var baseDpi = GetDpi();
            var bmp = new Bitmap(size.Width, size.Height);
            const int logoPadding = 50;
            const int xMargin = 31;
            using (Image logo = Image.FromStream(LicenseResource.AboutBoxBackground))
            using (var g = Graphics.FromImage(bmp))
            {
                g.PageUnit = GraphicsUnit.Pixel;
                g.Clear(Color.FromArgb(255, 252, 252, 252));
                g.DrawImage(logo, new Rectangle(
                    GetSize(xMargin, baseDpi.X),
                    size.Height - GetSize(logo.Height + logoPadding, baseDpi.Y),
                    GetSize(logo.Width, baseDpi.X),
                    GetSize(logo.Height, baseDpi.Y)
                ));
                return bmp;
            }
        }

        /// <summary>
        /// Uses the resolution a fresh 1x1 bitmap reports as the base DPI for scaling.
        /// </summary>
        private static PointF GetDpi()
        {
            using (var bmp = new Bitmap(1, 1))
                return new PointF(bmp.HorizontalResolution, bmp.VerticalResolution);
        }

        /// <summary>
        /// Scales a 96-dpi length to the given DPI, truncating. For example, 31 at 120 dpi gives
        /// 38.75, which becomes 38.
        /// </summary>
        private static int GetSize(int size, float dpi)
        {
            return (int)(size * dpi / 96f);
        }

        void OnButtonOKClick(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Opens WebURL through the shell; if no handler exists or the start fails, the click does
        /// nothing.
        /// </summary>
        void OnLinkLabelWebHomeLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = WebURL, UseShellExecute = true });
            }
            catch
            {
                // Do nothing on exception.
            }
        }
        #endregion // Private methods.
    }
}
