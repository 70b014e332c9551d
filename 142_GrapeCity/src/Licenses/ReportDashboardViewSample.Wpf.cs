/*
 * Builds a modal about dialog from localized resource strings, assembly and file version data and
 * a background image scaled to the display resolution. It also defines license providers that set
 * the feature each one requires and decide when license dialogs appear, what happens on license
 * errors and how the application ends. The Windows Forms providers pass the base class's
 * ShowAboutBox callback to WinForm.LicenseDialog, with the license location only at run time. The
 * web provider wraps its messages in a web template, and its OnError always throws. The rest is
 * constant tables, a covariant license-data interface and GDI/user32 native imports.
 */
namespace GrapeCity.Licenses {

    /// <summary>
    /// Fixed-size modal dialog. The constructor builds the layout in InitializeComponent and then
    /// replaces every designer text with resource values, so the strings typed in the layout are
    /// never what the user sees.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1301:ElementMustBeginWithLowerCaseLetter", Justification = "Ignore")]
    internal sealed class AboutBox : System.Windows.Forms.Form
    {
        /// <summary>
        /// A static constructor runs before the first instance is created and before any static
        /// member is used. This makes sure InjectTo receives the resource type before the localized
        /// properties below read LicenseResource.
        /// </summary>
        static AboutBox()
        {
            GrapeCity.QuaveRen.Licensing.Tools.LicenseResourceManager.InjectTo(typeof(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource));
        }

        /// <summary>
        /// Creates the dialog, runs it modally and disposes it. Any exception from construction,
        /// display or disposal is swallowed, so callers never see a failure from this method.
        /// </summary>
        public static void Show()
        {
            var div = new AboutBox();
            try
            {
                // Blocks until the form closes, whether through the OK button, Escape
                // (CancelButton is the same button) or the close box.
                div.ShowDialog();
                // A form shown with ShowDialog is hidden, not disposed, when it closes, so the
                // explicit Dispose is what frees its handle, controls and background bitmap.
                div.Dispose();
            }
            catch
            {
            }
        }

        internal AboutBox()
        {
            // Double buffering avoids flicker when the full-size background image is repainted
            // behind transparent labels.
            this.DoubleBuffered = true;
            // The controls must exist before the next call assigns their texts; reversing these
            // two calls would throw NullReferenceException.
            this.InitializeComponent();
            this.InitializeLocallizedInformations();
        }

        /// <summary>
        /// Disposes the component container only on explicit disposal (disposing true); on the
        /// finalizer path, managed objects are left alone. The base call disposes the child
        /// controls and the window handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When disposing is false, this runs from the finalizer, and other managed objects may
            // already have been finalized, so they are not touched.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            // Must run last so the base form still has its state while derived resources are
            // released.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls with fixed pixel positions at a 6x13 font scale and font-based auto
        /// scaling. Layout is suspended while they are added and resumed afterwards, so only one
        /// layout pass runs. The texts set here are placeholders that
        /// InitializeLocallizedInformations overwrites.
        /// </summary>
        private void InitializeComponent()
        {
            this._labelProductName = new global::System.Windows.Forms.Label();
            this._linkLabelWebHome = new global::System.Windows.Forms.LinkLabel();
            this._labelCopyRight = new global::System.Windows.Forms.Label();
            this._labelLawInformation = new global::System.Windows.Forms.Label();
            this._groupVersionInfomation = new global::System.Windows.Forms.GroupBox();
            this._labelAssemblyVersion = new global::System.Windows.Forms.Label();
            this._labelFileVersion = new global::System.Windows.Forms.Label();
            this._labelAssemblyVersionPrompt = new global::System.Windows.Forms.Label();
            this._labelFileVersionPrompt = new global::System.Windows.Forms.Label();
            this._buttonOK = new global::System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._groupVersionInfomation.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();

            // 
            // _labelProductName
            // 
            this._labelProductName.AutoSize = true;
            this._labelProductName.BackColor = global::System.Drawing.Color.Transparent;
            this._labelProductName.Font = new global::System.Drawing.Font("Meiryo", 14f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this._labelProductName.Location = new global::System.Drawing.Point(180, 8);
            this._labelProductName.Name = "_labelProductName";
            this._labelProductName.Size = new global::System.Drawing.Size(284, 28);
            this._labelProductName.TabIndex = 10;
            this._labelProductName.Text = "InputMan for ASP.NET 3.0J";

            // 
            // _linkLabelWebHome
            // 
            this._linkLabelWebHome.AutoSize = true;
            this._linkLabelWebHome.BackColor = global::System.Drawing.Color.Transparent;
            this._linkLabelWebHome.Location = new global::System.Drawing.Point(0, 52);
            this._linkLabelWebHome.Name = "_linkLabelWebHome";
            this._linkLabelWebHome.Size = new global::System.Drawing.Size(168, 13);
            this._linkLabelWebHome.Margin = new global::System.Windows.Forms.Padding(0);
            this._linkLabelWebHome.TabIndex = 1;
            this._linkLabelWebHome.TabStop = true;
            this._linkLabelWebHome.Text = "http://reports.example";
            this._linkLabelWebHome.LinkClicked += new global::System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkLabelWebHomeLinkClicked);

            // 
            // _labelCopyRight
            // 
            this._labelCopyRight.AutoSize = true;
            this._labelCopyRight.BackColor = global::System.Drawing.Color.Transparent;
            this._labelCopyRight.Location = new global::System.Drawing.Point(182, 230);
            this._labelCopyRight.Name = "_labelCopyRight";
            this._labelCopyRight.Size = new global::System.Drawing.Size(251, 13);
            this._labelCopyRight.TabIndex = 7;
            this._labelCopyRight.Text = "Copyright © 2020 GrapeCity, inc. All rights reserved.";

            // 
            // _labelLawInformation
            // 
            this._labelLawInformation.AutoSize = true;
            this._labelLawInformation.BackColor = global::System.Drawing.Color.Transparent;
            this._labelLawInformation.Location = new global::System.Drawing.Point(0, 0);
            this._labelLawInformation.Margin = new global::System.Windows.Forms.Padding(0);
            this._labelLawInformation.Name = "_labelLawInformation";
            this._labelLawInformation.Size = new global::System.Drawing.Size(272, 52);
            this._labelLawInformation.TabIndex = 12;
            this._labelLawInformation.Text = "この製品は、日本国著作権法および国際条約によって保護されています。この製品の全部または一部を無断で複製したり、正規のライセンスに拠らずランタイムを再配布すると、著作権の侵害になりますのでご注意ください。";

            // 
            // _groupVersionInfomation
            // 
            this._groupVersionInfomation.BackColor = global::System.Drawing.Color.Transparent;
            this._groupVersionInfomation.Controls.Add(this._labelAssemblyVersion);
            this._groupVersionInfomation.Controls.Add(this._labelFileVersion);
            this._groupVersionInfomation.Controls.Add(this._labelAssemblyVersionPrompt);
            this._groupVersionInfomation.Controls.Add(this._labelFileVersionPrompt);
            this._groupVersionInfomation.ForeColor = global::System.Drawing.Color.Black;
            this._groupVersionInfomation.Location = new global::System.Drawing.Point(185, 50);
            this._groupVersionInfomation.Name = "_groupVersionInfomation";
            this._groupVersionInfomation.Size = new global::System.Drawing.Size(264, 69);
            this._groupVersionInfomation.TabIndex = 11;
            this._groupVersionInfomation.TabStop = false;
            this._groupVersionInfomation.Text = "製品の詳細情報";

            // 
            // _labelAssemblyVersion
            // 
            this._labelAssemblyVersion.AutoSize = true;
            this._labelAssemblyVersion.Location = new global::System.Drawing.Point(173, 37);
            this._labelAssemblyVersion.Name = "_labelAssemblyVersion";
            this._labelAssemblyVersion.Size = new global::System.Drawing.Size(70, 13);
            this._labelAssemblyVersion.TabIndex = 4;
            this._labelAssemblyVersion.Text = "2.0.2007.207";

            // 
            // _labelFileVersion
            // 
            this._labelFileVersion.AutoSize = true;
            this._labelFileVersion.Location = new global::System.Drawing.Point(173, 20);
            this._labelFileVersion.Name = "_labelFileVersion";
            this._labelFileVersion.Size = new global::System.Drawing.Size(70, 13);
            this._labelFileVersion.TabIndex = 3;
            this._labelFileVersion.Text = "2.0.2007.207";

            // 
            // _labelAssemblyVersionPrompt
            // 
            this._labelAssemblyVersionPrompt.AutoSize = true;
            this._labelAssemblyVersionPrompt.Location = new global::System.Drawing.Point(20, 37);
            this._labelAssemblyVersionPrompt.Name = "_labelAssemblyVersionPrompt";
            this._labelAssemblyVersionPrompt.Size = new global::System.Drawing.Size(99, 13);
            this._labelAssemblyVersionPrompt.TabIndex = 1;
            this._labelAssemblyVersionPrompt.Text = "アセンブリバージョン:";

            // 
            // _labelFileVersionPrompt
            // 
            this._labelFileVersionPrompt.AutoSize = true;
            this._labelFileVersionPrompt.Location = new global::System.Drawing.Point(20, 20);
            this._labelFileVersionPrompt.Name = "_labelFileVersionPrompt";
            this._labelFileVersionPrompt.Size = new global::System.Drawing.Size(89, 13);
            this._labelFileVersionPrompt.TabIndex = 0;
            this._labelFileVersionPrompt.Text = "ファイルバージョン:";

            // 
            // _buttonOK
            // 
            this._buttonOK.DialogResult = global::System.Windows.Forms.DialogResult.OK;
            this._buttonOK.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this._buttonOK.Location = new global::System.Drawing.Point(374, 319);
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Size = new global::System.Drawing.Size(106, 25);
            this._buttonOK.TabIndex = 0;
            this._buttonOK.Text = "OK";
            this._buttonOK.UseVisualStyleBackColor = true;
            this._buttonOK.Click += new global::System.EventHandler(this.OnButtonOKClick);

            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = global::System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(_labelLawInformation);
            this.flowLayoutPanel1.Controls.Add(_linkLabelWebHome);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(182, 135);
            this.flowLayoutPanel1.Margin = new global::System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(273, 95);
            this.flowLayoutPanel1.TabIndex = 13;
            this.flowLayoutPanel1.WrapContents = false;

            // 
            // AboutBox
            // 
            this.AcceptButton = this._buttonOK;
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.None;
            this.CancelButton = this._buttonOK;
            this.ClientSize = new global::System.Drawing.Size(487, 351);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this._buttonOK);
            this.Controls.Add(this._labelProductName);
            this.Controls.Add(this._labelCopyRight);
            this.Controls.Add(this._groupVersionInfomation);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "InputMan for ASP.NET 3.0J のバージョン情報";
            this._groupVersionInfomation.ResumeLayout(false);
            this._groupVersionInfomation.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private string CopyrightYear
        {
            get
            {
                return "2020";
            }
        }

        /// <summary>
        /// Formats the dialog-title resource with Product as argument {0}.
        /// </summary>
        private string Title
        {
            get
            {
                return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.About_DialogTitle, this.Product);
            }
        }

        private string Product
        {
            get
            {
                return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.About_ProductName, new global::System.Version(global::VersionInfo.Version).Major);
            }
        }

        private string Copyright
        {
            get
            {
                return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.About_CopyRight, this.CopyrightYear);
            }
        }

        /// <summary>
        /// The same value is used as the link text and as the Process.Start target, so the two
        /// always match.
        /// </summary>
        private string WebURL
        {
            get
            {
                return GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.About_WebURL;
            }
        }

        private string VersionPrompt
        {
            get
            {
                return GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.About_VersionPrompt;
            }
        }

        private string FileVersionPrompt
        {
            get
            {
                return GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.About_FileVersionPrompt;
            }
        }

        /// <summary>
        /// Reads the version resource of the file that contains this class. A product version
        /// containing '-', such as "2.1.0-preview", is shown as is; "2.1.0" has no hyphen, so the
        /// plain FileVersion is shown instead.
        /// </summary>
        private string FileVersion
        {
            get
            {
                System.Diagnostics.FileVersionInfo _fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
                if (_fileVersionInfo.ProductVersion.Contains("-"))
                {
                    return _fileVersionInfo.ProductVersion;
                }

                return _fileVersionInfo.FileVersion;
            }
        }

        private string AssemblyVersionPrompt
        {
            get
            {
                return GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.About_AssemblyVersionPrompt;
            }
        }

        private string AssemblyVersion
        {
            get
            {
                // Uses the version from this assembly's identity; the null-conditional operator
                // gives null when the name carries no version.
                return this.GetType().Assembly.GetName().Version?.ToString();
            }
        }

        /// <summary>
        /// Unlike the other text properties, this one is internal and can be read from outside the
        /// class.
        /// </summary>
        internal string LawInformation
        {
            get
            {
                return GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.About_LawInformation;
            }
        }

        /// <summary>
        /// Protected internal, so derived or same-assembly code can read the button caption.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1304:NonPrivateReadonlyFieldsMustBeginWithUpperCaseLetter", Justification = "Ignore")]
        protected internal string OKButtonCaption
        {
            get
            {
                return GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.About_OKButtonCaption;
            }
        }

        /// <summary>
        /// First assigns all visible texts from the properties above, then builds the background
        /// bitmap, resizes it when the reported resolution is not 96, and sets the form icon from a
        /// resource.
        /// </summary>
        private void InitializeLocallizedInformations()
        {
            this.Text = Title;
            _labelProductName.Text = Product;
            _groupVersionInfomation.Text = VersionPrompt;
            _labelFileVersionPrompt.Text = FileVersionPrompt;
            _labelFileVersion.Text = FileVersion;
            _labelAssemblyVersionPrompt.Text = AssemblyVersionPrompt;
            _labelAssemblyVersion.Text = AssemblyVersion;
            _linkLabelWebHome.Text = WebURL;
            _labelCopyRight.Text = Copyright;
            _labelLawInformation.Text = LawInformation;
            _buttonOK.Text = OKButtonCaption;

            // The bitmap is created here and owned by this method until it is handed to the form.
            var image = GetBackgroundImage();
            // Resolution is read from a fresh bitmap rather than from this form's window; see
            // GetDpi.
            GetDpi(out var dpiX, out var dpiY);
            // Scaling happens only off 96 DPI, the resolution the layout was designed at. For 144
            // DPI the width becomes Math.Round(493*144/96) = Math.Round(739.5) = 740 and the
            // height 468; for 120 DPI it becomes 616 by 390.
            if (dpiX != 96 || dpiY != 96)
            {
                var newBitmap = new System.Drawing.Bitmap(image, (int)System.Math.Round(image.Width * dpiX / 96), (int)System.Math.Round(image.Height * dpiY / 96));
                // The resized copy is a separate bitmap, so the original is disposed at once and
                // only one image stays alive.
                image.Dispose();
                image = newBitmap;
            }

            // With BackgroundImageLayout set to None, the image is drawn at the top-left corner at
            // its own size and not stretched to the client area.
            this.BackgroundImage = image;
            // The icon is constructed from the resource object each time a dialog is built.
            this.Icon = new System.Drawing.Icon(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.OneGrapeIcon);
        }

        /// <summary>
        /// Gets the background image.
        /// </summary>
        /// <returns>a background image</returns>
        private static System.Drawing.Image GetBackgroundImage()
        {
            // The canvas has fixed pixel dimensions, independent of the form size; resolution
            // scaling is applied by the caller.
            const int width = 493;
            const int height = 312;
            // The caller owns this bitmap; the decoded resource image and the Graphics object are
            // disposed by the using blocks.
            System.Drawing.Image backgroundBitmap = new System.Drawing.Bitmap(width, height);
            using (var backgroundImage = System.Drawing.Image.FromStream(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.AboutBoxBackground))
            {
                using (var graphics = System.Drawing.Graphics.FromImage(backgroundBitmap))
                {
                    // Pixel units make the rectangle below map one-to-one to canvas pixels.
                    graphics.PageUnit = System.Drawing.GraphicsUnit.Pixel;
                    // Fills the canvas with an opaque near-white colour first, so areas the
                    // resource image does not cover are not transparent.
                    graphics.Clear(System.Drawing.Color.FromArgb(255, 252, 252, 252));
                    // Draws the resource image at its own size, 31 pixels from the left, with its
                    // bottom edge 20 pixels above the canvas bottom. An image 200 pixels tall
                    // lands at y = 312 - 200 - 20 = 92; one taller than 292 gets a negative y, and
                    // its top is clipped.
                    graphics.DrawImage(backgroundImage, new System.Drawing.Rectangle(31, height - backgroundImage.Height - 20, backgroundImage.Width, backgroundImage.Height));
                }
            }

            return backgroundBitmap;
        }

        /// <summary>
        /// Gets the system display dpi.
        /// </summary>
        /// <param name="dpiX">displayed horizontal dpi</param>
        /// <param name="dpiY">displayed vertical dpi</param>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Ignore")]
        private static void GetDpi(out float dpiX, out float dpiY)
        {
            // The 1x1 bitmap exists only so its horizontal and vertical resolutions can be read;
            // it is disposed before the method returns.
            using (var bitmap = new System.Drawing.Bitmap(1, 1))
            {
                dpiX = bitmap.HorizontalResolution;
                dpiY = bitmap.VerticalResolution;
            }
        }

        /// <summary>
        /// Closing ends the modal loop in Show, which then disposes the form.
        /// </summary>
        private void OnButtonOKClick(object sender, global::System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Opens WebURL through Process.Start. Any exception is ignored, so a failed launch leaves
        /// the dialog open without an error.
        /// </summary>
        private void OnLinkLabelWebHomeLinkClicked(object sender, global::System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(WebURL);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Dispose checks this container for null before disposing it.
        /// </summary>
        private readonly global::System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Controls created in InitializeComponent and given their final text in
        /// InitializeLocallizedInformations.
        /// </summary>
        private global::System.Windows.Forms.Label _labelProductName;
        private global::System.Windows.Forms.LinkLabel _linkLabelWebHome;
        private global::System.Windows.Forms.Label _labelCopyRight;
        private global::System.Windows.Forms.Label _labelLawInformation;
        private global::System.Windows.Forms.GroupBox _groupVersionInfomation;
        private global::System.Windows.Forms.Label _labelAssemblyVersion;
        private global::System.Windows.Forms.Label _labelFileVersion;
        private global::System.Windows.Forms.Label _labelAssemblyVersionPrompt;
        private global::System.Windows.Forms.Label _labelFileVersionPrompt;
        private global::System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private global::System.Windows.Forms.Button _buttonOK;
    }
}

namespace GrapeCity.Licenses {

    /// <summary>
    /// Web-forms provider. Its required feature is chosen per instance through the constructor,
    /// while the other providers fix it per class.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Ignore")]
    internal class WebFormLicenseProvider : QuaveRenLicenseProvider
    {
        /// <summary>
        /// Get-only auto property; it can be assigned only in the constructor.
        /// </summary>
        internal override Features FeatureRequired { get; }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Ignore")]
        public WebFormLicenseProvider(Features feature)
        {
            this.FeatureRequired = feature;
        }

        internal override void ShowDesignTimeLicenseDialog(
            System.Type componentType,
            GcLicenseInfo licenseInfoState,
            object instance)
        {
            // Passes null as the license location because no assembly applies at design time.
            WinForm.LicenseDialog.ShowDialog(this.ShowAboutBox, componentType, licenseInfoState, null, instance);
        }

        /// <summary>
        /// Wraps the base message in the web template only when the message is non-empty; null or
        /// empty is returned unchanged. For example, a base message "M" becomes the template
        /// formatted with "M" as {0}.
        /// </summary>
        internal override string GetEndApplicationMessage(GcLicenseInfo licenseInfo, System.Type componentType)
        {
            string msg = base.GetEndApplicationMessage(licenseInfo, componentType);
            return string.IsNullOrEmpty(msg)
                ? msg
                : string.Format(GrapeCity.QuaveRen.Licensing.Strings.Exception_WebLicenseMessage, msg);
        }

        /// <summary>
        /// Ignores the usage mode and always throws a LicenseException for the given type with a
        /// null instance, so this override never returns normally.
        /// </summary>
        internal override void OnError(System.ComponentModel.LicenseUsageMode actualUsageMode, System.Type type)
        {
            string errorCodeMessage = GetWebErrorCodeMessage();
            throw new System.ComponentModel.LicenseException(type, null, errorCodeMessage);
        }

        /// <summary>
        /// Applies the same rule to the shared error-code text: empty stays empty, and anything
        /// else is wrapped in the web template.
        /// </summary>
        private static string GetWebErrorCodeMessage()
        {
            string msg = GrapeCity.QuaveRen.Licensing.Strings.ErrorCodeMessage;
            return string.IsNullOrEmpty(msg)
                ? msg
                : string.Format(GrapeCity.QuaveRen.Licensing.Strings.Exception_WebLicenseMessage, msg);
        }

        /// <summary>
        /// Tries the run-time license first and falls back to the design-time license only when the
        /// base returns null; either lookup may still yield null.
        /// </summary>
        internal override GcLicenseInfo GetRunTimeLicense(System.Type componentType)
        {
            GcLicenseInfo licenseInfo = base.GetRunTimeLicense(componentType);
            return licenseInfo ?? this.GetDesignTimeLicense(componentType);
        }
    }

    /// <summary>
    /// Designer provider requiring WinDesigner, with an extra trial rule that hides the dialog for
    /// one kind of host instance.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Ignore")]
    internal class QuaveRenDesignerLicenseProvider : WinFormLicenseProvider
    {
        internal override Features FeatureRequired => Features.WinDesigner;

        /// <summary>
        /// True when the license carries the WinDesigner feature. Otherwise, only in app-tools
        /// licensing mode is any valid GcLicense accepted; outside that mode the result is false.
        /// </summary>
        public static bool IsLicensed(System.ComponentModel.License license)
        {
            if (LicenseExtensions.IsLicensed(license, Features.WinDesigner))
            {
                return true;
            }

            return Utils.IsAppToolsLicensingMode ? IsValid(license) : false;
        }

        private static bool IsValid(System.ComponentModel.License lic)
        {
            // The type pattern fails for null or for any License that is not a GcLicense. A match
            // must have non-empty info that exists, is valid and is not expired.
            return lic is GcLicense gc && gc != null && !gc.Info.IsEmpty && gc.Info.Exist && gc.Info.Valid && !gc.Info.Expired;
        }

        /// <summary>
        /// Suppresses the dialog for a trial license when the instance's runtime type has the
        /// simple name EditorPane, whatever its namespace. Every other case, including a null
        /// instance, is decided by the base class.
        /// </summary>
        internal override bool ShouldShowDialog(System.ComponentModel.LicenseUsageMode actualUsageMode, GcLicenseInfo licenseInfo, object instance)
        {
            // The object pattern matches any non-null instance, so only null reaches the discard
            // arm and gives null.
            string typeName = instance switch
            {
                object _ => instance.GetType().Name,
                _ => null
            };

            // licenseInfo is dereferenced only on this branch, so its null-safety matters only for
            // EditorPane instances.
            if (typeName == "EditorPane")
            {
                if (licenseInfo.IsTrial)
                {
                    return false;
                }
            }

            return base.ShouldShowDialog(actualUsageMode, licenseInfo, instance);
        }
    }

    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Ignore")]
    internal sealed class QuaveRenEditorPaneLicenseProvider : WinFormLicenseProvider
    {
        /// <summary>
        /// Requires the EditorPane feature and otherwise keeps every Windows Forms default.
        /// </summary>
        internal override Features FeatureRequired => Features.EditorPane;

        /// <summary>
        /// Checks only the EditorPane feature; there is no app-tools fallback as in the designer
        /// provider.
        /// </summary>
        public static bool IsLicensed(System.ComponentModel.License lic)
        {
            return LicenseExtensions.IsLicensed(lic, Features.EditorPane);
        }
    }

    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Ignore")]
    internal class QuaveRenViewerLicenseProvider : WinFormLicenseProvider
    {
        /// <summary>
        /// Viewer provider requiring WinViewer.
        /// </summary>
        internal override Features FeatureRequired => Features.WinViewer;

        /// <summary>
        /// Never allows a dialog without an instance, even in app-tools mode; otherwise, it applies
        /// the Windows Forms rule.
        /// </summary>
        internal override bool AllowShowDialog(System.ComponentModel.LicenseUsageMode actualUsageMode, GcLicenseInfo licenseInfo, object instance)
        {
            if (instance == null)
            {
                return false;
            }

            return base.AllowShowDialog(actualUsageMode, licenseInfo, instance);
        }
    }

    /// <summary>
    /// Base for the Windows Forms providers. It routes dialogs through WinForm.LicenseDialog, ends
    /// the process at run time and can substitute design-time licenses in app-tools mode.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Ignore")]
    internal abstract class WinFormLicenseProvider : QuaveRenLicenseProvider
    {
        internal override bool AllowShowDialog(System.ComponentModel.LicenseUsageMode actualUsageMode, GcLicenseInfo licenseInfo, object instance)
        {
            // In app-tools licensing mode, the dialog is allowed unconditionally, and the base
            // checks are skipped.
            if (Utils.IsAppToolsLicensingMode)
            {
                return true;
            }

            return base.AllowShowDialog(actualUsageMode, licenseInfo, instance);
        }

        internal override void ShowDesignTimeLicenseDialog(
            System.Type componentType,
            GcLicenseInfo licenseInfo,
            object instance)
        {
            // Design-time dialogs carry no license location.
            WinForm.LicenseDialog.ShowDialog(this.ShowAboutBox, componentType, licenseInfo, null, instance);
        }

        internal override void ShowRunTimeLicenseDialog(
            System.Type componentType,
            GcLicenseInfo licenseInfo,
            System.Reflection.Assembly licenseLocation,
            object instance)
        {
            // Run-time dialogs also pass the assembly the license was looked up from.
            WinForm.LicenseDialog.ShowDialog(this.ShowAboutBox, componentType, licenseInfo, licenseLocation, instance);
        }

        /// <summary>
        /// At run time, outside the license compiler, the process ends with exit code 0. In every
        /// other case, or if Exit throws, ending is left to the base class.
        /// </summary>
        internal override void EndApplication(
            System.ComponentModel.LicenseUsageMode actualUsageMode,
            System.Type componentType,
            GcLicenseInfo licenseInfo)
        {
            // Both conditions are needed: design time and the license compiler must not terminate
            // their host process.
            if (actualUsageMode == System.ComponentModel.LicenseUsageMode.Runtime && !GcLicenseProvider<QuaveRenProductInfo>.IsLicenseCompiler)
            {
                try
                {
                    System.Environment.Exit(0);
                }
                catch (System.Exception)
                {
                    // Runs only when Environment.Exit throws, so the base handling still takes
                    // place.
                    base.EndApplication(actualUsageMode, componentType, licenseInfo);
                }
            }
            else
            {
                base.EndApplication(actualUsageMode, componentType, licenseInfo);
            }
        }

        /// <summary>
        /// In app-tools licensing mode, the design-time license is used at run time as well;
        /// otherwise, the base run-time lookup applies.
        /// </summary>
        internal override GcLicenseInfo GetRunTimeLicense(System.Type componentType)
            => Utils.IsAppToolsLicensingMode
                ? GetDesignTimeLicense(componentType)
                : base.GetRunTimeLicense(componentType);
    }
}

/// <summary>
/// Shared API name constants
/// </summary>
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Ignore")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1649:FileHeaderFileNameDocumentationMustMatchFileName", Justification = "Ignore")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Ignore")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Ignore")]
internal static class AssemblyInfo
{
    /// <summary>
    /// Gets Major Version
    /// </summary>
    public const string MajorVersion = "15";

    /// <summary>
    /// Gets Product Name
    /// </summary>
    public const string ProductName = "QuaveRen";

    /// <summary>
    /// Gets Company Name
    /// </summary>
    public const string CompanyName = "GrapeCity";

    /// <summary>
    /// Gets Assembly Key
    /// </summary>
    public const string QuaveRenKey = "GrapeCity\\QuaveRen\\v15";

    /// <summary>
    /// Gets Software Key Prefix
    /// </summary>
    public const string SoftwareKeyPrefix = "SOFTWARE\\";

    /// <summary>
    /// Gets 64Bit software KeyPrefix
    /// </summary>
    public const string Software64KeyPrefix = "SOFTWARE\\Wow6432Node\\";
}

/// <summary>
/// Shared API name constants
/// </summary>
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Ignore")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1649:FileHeaderFileNameDocumentationMustMatchFileName", Justification = "Ignore")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Ignore")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Ignore")]
internal static class AssemblyInfo1
{
    /// <summary>
    /// Gets Major Version
    /// </summary>
    public const string MajorVersion = "15";

    /// <summary>
    /// Gets Product Name
    /// </summary>
    public const string ProductName = "QuaveRen";

    /// <summary>
    /// Gets Company Name
    /// </summary>
    public const string CompanyName = "GrapeCity";

    /// <summary>
    /// Gets Assembly Key
    /// </summary>
    public const string QuaveRenKey = "GrapeCity\\QuaveRen\\v15";

    /// <summary>
    /// Gets Software Key Prefix
    /// </summary>
    public const string SoftwareKeyPrefix = "SOFTWARE\\";

    /// <summary>
    /// Gets 64Bit software KeyPrefix
    /// </summary>
    public const string Software64KeyPrefix = "SOFTWARE\\Wow6432Node\\";
}

/// <summary>
/// Internal assembly version information
/// </summary>
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Ignore")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1649:FileHeaderFileNameDocumentationMustMatchFileName", Justification = "Ignore")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Ignore")]
internal static class VersionInfo
{
    /// <summary>
    /// Gets assembly version
    /// </summary>
    public const string Version = "15.0.3.0";

    /// <summary>
    /// Gets package version
    /// </summary>
    public const string PackageVersion = "15.0.3";
}

/// <summary>
/// Internal assembly version information
/// </summary>
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Ignore")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1649:FileHeaderFileNameDocumentationMustMatchFileName", Justification = "Ignore")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Ignore")]
internal static class VersionInfo1
{
    /// <summary>
    /// Gets assembly version
    /// </summary>
    public const string Version = "15.0.3.0";

    /// <summary>
    /// Gets package version
    /// </summary>
    public const string PackageVersion = "15.0.3";
}

namespace GrapeCity
{

    /// <summary>
    /// Assembly names and strong-name strings. Each AssemblyInfo constant is a simple name followed
    /// by ", PublicKey=" and the PublicKey value, joined at compile time, which is the form of a
    /// strong-named assembly reference.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1649:FileHeaderFileNameDocumentationMustMatchFileName", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Ignore")]
    internal static class Consts
    {
        /// <summary>
        /// Public key token
        /// </summary>
        public const string PublicKeyToken = "cc4967777c49a3ff";

        /// <summary>
        /// Assembly name for WPF Viewer EXE.
        /// </summary>
        public const string WpfViewerExeAssemblyName = "GrapeCity.QuaveRen.WpfViewer";

        /// <summary>
        /// Assembly name for Viewer EXE
        /// </summary>
        public const string ViewerExeAssemblyName = "GrapeCity.QuaveRen.Viewer";

        /// <summary>
        /// Assembly name for Classic Designer EXE.
        /// </summary>
        public const string DesignerExeAssemblyName = "GrapeCity.QuaveRen.DesignerClassic";

        /// <summary>
        /// Assembly name for Advanced Designer EXE.
        /// </summary>
        public const string AdvancedDesignerExeAssemblyName = "GrapeCity.QuaveRen.Designer";

        /// <summary>
        /// Assembly name for WpfSurface DLL (for the integration with Visual Studio/Blend)
        /// </summary>
        public const string WpfSurfaceAssemblyName = "WpfSurface";

        /// <summary>
        /// Assembly name for DesignToolsServer DLL (for the integration with Visual Studio/Blend)
        /// </summary>
        public const string DesignToolsServerAssemblyName = "DesignToolsServer";

        /// <summary>
        /// Assembly name for Blend DLL (for the integration with Blend)
        /// </summary>
        public const string BlendAssemblyName = "Blend";

        /// <summary>
        /// Assembly name for Blend DLL public token (for the integration with Blend)
        /// </summary>
        public const string BlendAssemblyPublicToken = "31bf3856ad364e35";

        /// <summary>
        /// Public key of each assembly.
        /// </summary>
        public const string PublicKey =
            "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

        /// <summary>
        /// Assembly info of Viewer dll.
        /// </summary>
        public const string ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win, PublicKey=" + PublicKey;

        /// <summary>
        /// Assembly info of Designer dll.
        /// </summary>
        public const string DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win, PublicKey=" + PublicKey;

        /// <summary>
        /// Assembly info of Wpf Viewer dll.
        /// </summary>
        public const string WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf, PublicKey=" + PublicKey;

        /// <summary>
        /// Assembly info of Pdf Export dll.
        /// </summary>
        public const string PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf, PublicKey=" + PublicKey;

        /// <summary>
        /// Assembly info of VisualStudio assembly.
        /// </summary>
        public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio, PublicKey=" + PublicKey;
    }
}

namespace GrapeCity.Common
{
    /// <summary>
    /// Read-only view of license data. T is covariant (out), so a view over a derived product type
    /// can be used where the base Product type is expected, and T needs a public parameterless
    /// constructor.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1403:FileMayOnlyContainASingleNamespace", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1649:FileHeaderFileNameDocumentationMustMatchFileName", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Ignore")]
    internal interface ILicenseData<out T> where T : Product, new()
    {
        T Product { get; }

        ActivationState State { get; }

        /// <summary>
        /// A method rather than a property, so each call may compute the count afresh.
        /// </summary>
        int GetLeftDays();

        string LicenseText { get; }

        bool Trial { get; }

        string Edition { get; }

        string Features { get; }

        string Domains { get; }

        string SerialKey { get; }

        string MachineName { get; }

        bool IsRuntime { get; }

        /// <summary>
        /// The DateTime that counted values such as the remaining days may be measured from.
        /// </summary>
        System.DateTime BaseDate { get; }

        /// <summary>
        /// Returns both results through out parameters, so callers receive the state and the text
        /// from a single call.
        /// </summary>
        void VerifyLicense(out ActivationState state, out string licenseText);
    }
}
namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    /// <summary>
    /// Raw Windows GDI and user32 imports. Handles they return are not released automatically:
    /// DeleteDC frees memory DCs, DeleteObject frees bitmaps, and the value SelectObject returns is
    /// the previously selected object of that type.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Ignore")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Ignore")]
    internal static class NativeMethods
    {
        /// <summary>Creates a memory device context (DC) compatible with the specified device.</summary>
        /// <param name="hdc">A handle to an existing DC. If this handle is NULL, the function creates a memory DC compatible with the application's current screen.</param>
        /// <returns>
        /// If the function succeeds, the return value is the handle to a memory DC.
        /// If the function fails, the return value is NULL.
        /// </returns>
        [global::System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Winapi)]
        public static extern global::System.IntPtr CreateCompatibleDC([global::System.Runtime.InteropServices.In] global::System.IntPtr hdc);

        /// <summary>Creates a bitmap compatible with the device that is associated with the specified device context.</summary>
        /// <param name="hdc">A handle to a device context.</param>
        /// <param name="nWidth">The bitmap width, in pixels.</param>
        /// <param name="nHeight">The bitmap height, in pixels.</param>
        /// <returns>
        /// If the function succeeds, the return value is the handle to the compatible bitmap (DDB).
        /// If the function fails, the return value is NULL.
        /// </returns>
        [global::System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "CreateCompatibleBitmap", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Winapi)]
        public static extern global::System.IntPtr CreateCompatibleBitmap([global::System.Runtime.InteropServices.In] global::System.IntPtr hdc, int nWidth, int nHeight);

        /// <summary>Retrieves the display device context for the entire window, including title bar, menus, and scroll bars. A window display device context makes it possible to draw in a window's nonclient area.</summary>
        /// <param name="hwnd">A handle to the window with a display device context that is to be retrieved. If this value is NULL, GetWindowDC retrieves the display device context for the entire screen.</param>
        /// <returns>
        /// <para>The return value is the handle to a device context for the specified window. If the function fails, the return value is NULL, indicating an error or an invalid hWnd parameter.</para>
        /// </returns>
        [global::System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindowDC", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Winapi)]
        public static extern global::System.IntPtr GetWindowDC([global::System.Runtime.InteropServices.In] global::System.IntPtr hwnd);

        /// <summary>Selects an object into the specified device context (DC). The new object replaces the previous object of the same type.</summary>
        /// <param name="hdc">A handle to the DC.</param>
        /// <param name="hgdiobj">A handle to the object to be selected.</param>
        /// <returns>
        /// If the selected object is not a region and the function succeeds, the return value is the handle of the object being replaced.
        /// </returns>
        [global::System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "SelectObject", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Winapi)]
        public static extern global::System.IntPtr SelectObject([global::System.Runtime.InteropServices.In] global::System.IntPtr hdc, [global::System.Runtime.InteropServices.In] global::System.IntPtr hgdiobj);

        /// <summary>Deletes the specified device context (DC).</summary>
        /// <param name="hdc">A handle to the device context.</param>
        /// <returns>
        /// If the function succeeds, the return value is nonzero.
        /// If the function fails, the return value is zero.
        /// </returns>
        [global::System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "DeleteDC", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Winapi)]
        public static extern int DeleteDC([global::System.Runtime.InteropServices.In] global::System.IntPtr hdc);

        /// <summary>Deletes a logical pen, brush, font, bitmap, region, or palette, freeing all system resources associated with the object. After the object is deleted, the specified handle is no longer valid.</summary>
        /// <param name="hObject">A handle to a logical pen, brush, font, bitmap, region, or palette.</param>
        /// <returns>
        /// If the function succeeds, the return value is nonzero.
        /// If the function fails, the return value is zero.
        /// </returns>
        [global::System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "DeleteObject", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Winapi)]
        public static extern global::System.IntPtr DeleteObject([global::System.Runtime.InteropServices.In] global::System.IntPtr hObject);
    }
}
