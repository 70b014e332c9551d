/// <summary>
/// Fixed-size about window whose layout is built in code and whose visible texts are then replaced
/// by values from abstract properties that a subclass supplies. The constructor first runs
/// InitializeComponent, which creates every control with placeholder text. It then runs
/// InitializeLocallizedInformations, which overwrites those texts and loads the background image
/// and icon from resource streams. The OK button closes the form, and clicking the link label
/// passes WebURL to Process.Start.
/// </summary>
internal abstract class AboutBoxFormBase : System.Windows.Forms.Form {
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
    protected internal abstract string CopyrightYear {
        get;
    }
    protected internal abstract string Title {
        get;
    }
    protected internal abstract string ProductSeries {
        get;
    }
    protected internal abstract string ProductName {
        get;
    }
    protected internal abstract string Copyright {
        get;
    }
    protected internal abstract string WebURL {
        get;
    }
    protected internal abstract string VersionPrompt {
        get;
    }
    protected internal abstract string FileVersionPrompt {
        get;
    }
    protected internal abstract string FileVersion {
        get;
    }
    protected internal abstract string AssemblyVersionPrompt {
        get;
    }
    protected internal abstract string AssemblyVersion {
        get;
    }
    protected internal abstract string ManufacturerName {
        get;
    }
    protected internal abstract string CompanyAddress {
        get;
    }
    protected internal abstract string LawInformation {
        get;
    }
    protected internal abstract string OKButtonCaption {
        get;
    }

    /// <summary>
    /// Order matters: the abstract getters are called here, before any subclass constructor body
    /// has run, so overrides must not rely on state set in a subclass constructor.
    /// </summary>
    internal AboutBoxFormBase() {
        this.DoubleBuffered = true;
        InitializeComponent();
        InitializeLocallizedInformations();
    }
    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    private void InitializeComponent() {
        _labelProductName = new System.Windows.Forms.Label();
        _linkLabelWebHome = new System.Windows.Forms.LinkLabel();
        _labelCopyRight = new System.Windows.Forms.Label();
        _labelLawInformation = new System.Windows.Forms.Label();
        _groupVersionInfomation = new System.Windows.Forms.GroupBox();
        _labelAssemblyVersion = new System.Windows.Forms.Label();
        _labelFileVersion = new System.Windows.Forms.Label();
        _labelAssemblyVersionPrompt = new System.Windows.Forms.Label();
        _labelFileVersionPrompt = new System.Windows.Forms.Label();
        _buttonOK = new System.Windows.Forms.Button();
        flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
        _groupVersionInfomation.SuspendLayout();
        flowLayoutPanel1.SuspendLayout();
        base.SuspendLayout();
        _labelProductName.AutoSize = true;
        _labelProductName.BackColor = System.Drawing.Color.Transparent;
        _labelProductName.Font = new System.Drawing.Font("Meiryo", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)128);
        _labelProductName.Location = new System.Drawing.Point(180, 8);
        _labelProductName.Name = "_labelProductName";
        _labelProductName.Size = new System.Drawing.Size(284, 28);
        _labelProductName.TabIndex = 10;
        _labelProductName.Text = "InputMan for ASP.NET 3.0J";
        _linkLabelWebHome.AutoSize = true;
        _linkLabelWebHome.BackColor = System.Drawing.Color.Transparent;
        _linkLabelWebHome.Location = new System.Drawing.Point(0, 52);
        _linkLabelWebHome.Margin = new System.Windows.Forms.Padding(0);
        _linkLabelWebHome.Name = "_linkLabelWebHome";
        _linkLabelWebHome.Size = new System.Drawing.Size(168, 13);
        _linkLabelWebHome.TabIndex = 1;
        _linkLabelWebHome.TabStop = true;
        _linkLabelWebHome.Text = "http://www.vendor.example";
        _linkLabelWebHome.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(OnLinkLabelWebHomeLinkClicked);
        _labelCopyRight.AutoSize = true;
        _labelCopyRight.BackColor = System.Drawing.Color.Transparent;
        _labelCopyRight.Location = new System.Drawing.Point(182, 230);
        _labelCopyRight.Name = "_labelCopyRight";
        _labelCopyRight.Size = new System.Drawing.Size(251, 13);
        _labelCopyRight.TabIndex = 7;
        _labelCopyRight.Text = "Copyright © 2020 Example Vendor, inc. All rights reserved.";
        _labelLawInformation.AutoSize = true;
        _labelLawInformation.BackColor = System.Drawing.Color.Transparent;
        _labelLawInformation.Location = new System.Drawing.Point(0, 0);
        _labelLawInformation.Margin = new System.Windows.Forms.Padding(0);
        _labelLawInformation.Name = "_labelLawInformation";
        _labelLawInformation.Size = new System.Drawing.Size(272, 52);
        _labelLawInformation.TabIndex = 12;
        _labelLawInformation.Text = "この製品は、日本国著作権法および国際条約によって保護されています。この製品の全部または一部を無断で複製したり、正規のライセンスに拠らずランタイムを再配布すると、著作権の侵害になりますのでご注意ください。";
        _groupVersionInfomation.BackColor = System.Drawing.Color.Transparent;
        _groupVersionInfomation.Controls.Add(_labelAssemblyVersion);
        _groupVersionInfomation.Controls.Add(_labelFileVersion);
        _groupVersionInfomation.Controls.Add(_labelAssemblyVersionPrompt);
        _groupVersionInfomation.Controls.Add(_labelFileVersionPrompt);
        _groupVersionInfomation.ForeColor = System.Drawing.Color.Black;
        _groupVersionInfomation.Location = new System.Drawing.Point(185, 50);
        _groupVersionInfomation.Name = "_groupVersionInfomation";
        _groupVersionInfomation.Size = new System.Drawing.Size(264, 69);
        _groupVersionInfomation.TabIndex = 11;
        _groupVersionInfomation.TabStop = false;
        _groupVersionInfomation.Text = "製品の詳細情報";
        _labelAssemblyVersion.AutoSize = true;
        _labelAssemblyVersion.Location = new System.Drawing.Point(173, 37);
        _labelAssemblyVersion.Name = "_labelAssemblyVersion";
        _labelAssemblyVersion.Size = new System.Drawing.Size(70, 13);
        _labelAssemblyVersion.TabIndex = 4;
        _labelAssemblyVersion.Text = "2.0.2007.207";
        _labelFileVersion.AutoSize = true;
        _labelFileVersion.Location = new System.Drawing.Point(173, 20);
        _labelFileVersion.Name = "_labelFileVersion";
        _labelFileVersion.Size = new System.Drawing.Size(70, 13);
        _labelFileVersion.TabIndex = 3;
        _labelFileVersion.Text = "2.0.2007.207";
        _labelAssemblyVersionPrompt.AutoSize = true;
        _labelAssemblyVersionPrompt.Location = new System.Drawing.Point(20, 37);
        _labelAssemblyVersionPrompt.Name = "_labelAssemblyVersionPrompt";
        _labelAssemblyVersionPrompt.Size = new System.Drawing.Size(99, 13);
        _labelAssemblyVersionPrompt.TabIndex = 1;
        _labelAssemblyVersionPrompt.Text = "アセンブリバージョン:";
        _labelFileVersionPrompt.AutoSize = true;
        _labelFileVersionPrompt.Location = new System.Drawing.Point(20, 20);
        _labelFileVersionPrompt.Name = "_labelFileVersionPrompt";
        _labelFileVersionPrompt.Size = new System.Drawing.Size(89, 13);
        _labelFileVersionPrompt.TabIndex = 0;
        _labelFileVersionPrompt.Text = "ファイルバージョン:";
        _buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        _buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
        _buttonOK.Location = new System.Drawing.Point(374, 319);
        _buttonOK.Name = "_buttonOK";
        _buttonOK.Size = new System.Drawing.Size(106, 25);
        _buttonOK.TabIndex = 0;
        _buttonOK.Text = "OK";
        _buttonOK.UseVisualStyleBackColor = true;
        _buttonOK.Click += new System.EventHandler(OnButtonOKClick);
        flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
        flowLayoutPanel1.Controls.Add(_labelLawInformation);
        flowLayoutPanel1.Controls.Add(_linkLabelWebHome);
        flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
        flowLayoutPanel1.Location = new System.Drawing.Point(182, 135);
        flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
        flowLayoutPanel1.Name = "flowLayoutPanel1";
        flowLayoutPanel1.Size = new System.Drawing.Size(273, 95);
        flowLayoutPanel1.TabIndex = 13;
        flowLayoutPanel1.WrapContents = false;
        base.AcceptButton = _buttonOK;
        base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
        base.CancelButton = _buttonOK;
        base.ClientSize = new System.Drawing.Size(487, 351);
        base.Controls.Add(flowLayoutPanel1);
        base.Controls.Add(_buttonOK);
        base.Controls.Add(_labelProductName);
        base.Controls.Add(_labelCopyRight);
        base.Controls.Add(_groupVersionInfomation);
        base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.Name = "AboutBoxForm";
        base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "InputMan for ASP.NET 3.0J のバージョン情報";
        _groupVersionInfomation.ResumeLayout(false);
        _groupVersionInfomation.PerformLayout();
        flowLayoutPanel1.ResumeLayout(false);
        flowLayoutPanel1.PerformLayout();
        base.ResumeLayout(false);
        base.PerformLayout();
    }
    private void InitializeLocallizedInformations() {
        // Every literal text assigned in InitializeComponent is overwritten in this method, so
        // none of those placeholder strings reaches the running dialog.
        this.Text = Title;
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
        System.Drawing.Image background = System.Drawing.Image.FromStream((System.IO.Stream)GrapeCity.Licenses.Strings.AboutBoxBackground);
        float dpiX, dpiY;
        // A throwaway 1x1 bitmap is used only to read the horizontal and vertical resolution that
        // new bitmaps get, and that resolution is taken as the current DPI.
        using (System.Drawing.Bitmap probe = new System.Drawing.Bitmap(1, 1)) {
            dpiX = probe.HorizontalResolution;
            dpiY = probe.VerticalResolution;
        }
        // At any resolution other than 96 DPI the image is resized in proportion. For example, a
        // 480x360 image at 120 DPI becomes 600x450 (480*120/96 and 360*120/96), and the original
        // is disposed once the scaled copy exists.
        if (dpiX != 96f || dpiY != 96f) {
            System.Drawing.Bitmap scaled = new System.Drawing.Bitmap(background, (int)System.Math.Round((double)(background.Width * dpiX / 96f)), (int)System.Math.Round((double)(background.Height * dpiY / 96f)));
            background.Dispose();
            background = scaled;
        }
        this.BackgroundImage = background;
        base.Icon = new System.Drawing.Icon((System.IO.Stream)GrapeCity.Licenses.Strings.OneGrapeIcon);
    }
    private void OnButtonOKClick(object sender, System.EventArgs e) {
        base.Close();
    }
    private void OnLinkLabelWebHomeLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
        // Any failure to start the link target is swallowed, so clicking the link never raises an
        // error to the user.
        try {
            System.Diagnostics.Process.Start(WebURL);
        } catch {
        }
    }
}
