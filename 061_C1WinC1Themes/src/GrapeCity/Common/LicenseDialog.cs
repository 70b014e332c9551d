/*
 * Shows a modal license status window for product type T, filling its text, colours and links from
 * the license provider and the LicenseMessages helpers. The constructor stores the product,
 * provider and optional extra action, builds the controls, then calls ApplyLicenseState, which
 * needs those controls to exist already. A valid license shows a read-only details box; any other
 * state shows an activation link, an optional web link chosen by the message builder, and an About
 * button only when an extra action was supplied. The OK button both accepts and cancels, so Enter
 * and Escape close the dialog.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Common.Resources;

namespace GrapeCity.Common {
  internal class LicenseDialog<T> : Form where T : ProductBase, new() {
    private T product;
    private IProvider<T> license;
    private Action additionalAction;
    protected System.Windows.Forms.Panel HeaderPanel;
    protected System.Windows.Forms.Panel FooterPanel;
    protected System.Windows.Forms.Button AboutButton;
    protected System.Windows.Forms.Button OkButton;
    private System.ComponentModel.IContainer components = (System.ComponentModel.IContainer) null;
    protected System.Windows.Forms.Label HeaderText;
    protected PictureBox HeaderIcon;
    protected System.Windows.Forms.FlowLayoutPanel BodyPanel;
    protected System.Windows.Forms.Label BodyText;
    protected LinkLabel BodyWebLink;
    protected LinkLabel BodyActivateLink;
    protected System.Windows.Forms.Label BodyDetailHeader;
    protected System.Windows.Forms.TextBox BodyDetail;

    public LicenseDialog(T product, IProvider<T> license, Action additionalAction) {
      this.product = product;
      this.license = license;
      this.additionalAction = additionalAction;
      this.InitializeComponent();
      // The state is applied after InitializeComponent because it writes into controls that method
      // creates.
      this.ApplyLicenseState();
      // Without an extra action the About button is hidden whatever the license state, since it
      // would have nothing to run.
      if (this.additionalAction != null)
        return;
      this.AboutButton.Visible = false;
    }

    /// <summary>
    /// Focus moves to OK on every activation, so a keypress goes to OK and not to a link.
    /// </summary>
    protected override void OnActivated(EventArgs e) {
      this.OkButton.Focus();
      base.OnActivated(e);
    }

    protected virtual void ApplyLicenseState() {
      T product = this.product;
      bool isValid = this.license.IsReadOnly();
      ItemState2 licenseType = this.license.State();
      int trialDays = this.license.Count();
      // Any icon category not listed leaves the header with no image and its designer colours.
      switch (LicenseMessages.GetIconType(this.license.State())) {
        case ResourceCategory.General:
          this.HeaderIcon.Image = (Image) new Bitmap(LicenseMessages.GetValidImage());
          this.HeaderPanel.BackColor = Color.Green;
          this.HeaderText.ForeColor = Color.White;
          break;
        case ResourceCategory.Strings2:
          this.HeaderIcon.Image = (Image) new Bitmap(LicenseMessages.GetExpiringImage());
          this.HeaderPanel.BackColor = Color.Orange;
          this.HeaderText.ForeColor = Color.Black;
          break;
        case ResourceCategory.Images:
          this.HeaderIcon.Image = (Image) new Bitmap(LicenseMessages.GetExpiredImage());
          this.HeaderPanel.BackColor = Color.Orange;
          this.HeaderText.ForeColor = Color.Black;
          break;
      }
      this.Icon = new Icon(LicenseMessages.GetProductIcon());
      this.Text = LicenseMessages.GetProductTitle();
      this.HeaderText.Text = LicenseMessages.MakeHeaderMessage(product, isValid, licenseType, trialDays);
      // The header font is 1.25 times the default size; an 8.25 pt default gives about 10.3 pt.
      this.HeaderText.Font = new Font(Control.DefaultFont.FontFamily, Control.DefaultFont.Size * 1.25f);
      ResourceKind linkType;
      this.BodyText.Text = LicenseMessages.MakeBodyMessage(product, isValid, licenseType, trialDays, out linkType);
      // The validity flag comes from IsReadOnly and alone chooses between the details layout and
      // the activation layout.
      if (isValid) {
        this.BodyDetailHeader.Visible = true;
        this.BodyDetail.Visible = true;
        this.BodyWebLink.Visible = false;
        this.BodyActivateLink.Visible = false;
        this.AboutButton.Visible = false;
        this.BodyDetailHeader.Text = LicenseMessages.GetBodyDetailHeader();
        this.BodyDetail.Text = LicenseMessages.MakeDetailMessageOfLicense(product, isValid, licenseType, (DateTime?) this.license.LastModified(), this.license.Suffix(), this.license.Prefix());
      }
      else {
        this.BodyDetailHeader.Visible = false;
        this.BodyDetail.Visible = false;
        this.BodyActivateLink.Visible = true;
        this.BodyActivateLink.Text = LicenseMessages.MakeActivateLinkMessage();
        this.BodyActivateLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnActivateLinkClicked);
        // ResourceKind.Text means no web link is set up here; every other listed kind sets the
        // link text and attaches the one handler that opens its page.
        if (linkType != ResourceKind.Text) {
          this.BodyWebLink.Visible = true;
          this.BodyWebLink.Text = LicenseMessages.MakeWebLinkMessage(linkType);
          switch (linkType) {
            case ResourceKind.Image:
              this.BodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OpenGetStartedLink);
              break;
            case ResourceKind.Icon2:
              this.BodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OpenGetStartedAltLink);
              break;
            case ResourceKind.Font:
              this.BodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OpenPricingLink);
              break;
            case ResourceKind.Sound:
              this.BodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OpenOnlineLicenseLink);
              break;
            case ResourceKind.Binary:
              this.BodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OpenFaqLink);
              break;
          }
        }
        this.AboutButton.Text = LicenseMessages.MakeAboutButtonMessage();
        // Here the Click handler is attached only when there is an action, so OnAboutClicked is
        // never wired to a null delegate.
        if (this.additionalAction == null)
          this.AboutButton.Visible = false;
        else {
          this.AboutButton.Visible = true;
          this.AboutButton.Click += new EventHandler(this.OnAboutClicked);
        }
      }
      this.OkButton.Text = LicenseMessages.MakeOkButtonMessage();
    }

    protected void OnActivateLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      // Hands activation to the license provider's manager; the dialog itself stays open.
      ProductLicenseProvider2<T>.RunLicenseManager();
    }

    protected void OpenGetStartedLink(object sender, LinkLabelLinkClickedEventArgs e) {
      // UseShellExecute lets the system shell open the address in the default browser, and any
      // failure to start it is ignored so the dialog keeps running.
      try {
        Process.Start(new ProcessStartInfo() {
          FileName = "https://www.vendor.example/get-started/",
          UseShellExecute = true
        });
      }
      catch {
      }
    }

    protected void OpenGetStartedAltLink(object sender, LinkLabelLinkClickedEventArgs e) {
      try {
        Process.Start(new ProcessStartInfo() {
          FileName = "https://www.vendor.example/get-started/",
          UseShellExecute = true
        });
      }
      catch {
      }
    }

    protected void OpenPricingLink(object sender, LinkLabelLinkClickedEventArgs e) {
      try {
        Process.Start(new ProcessStartInfo() {
          FileName = "http://www.vendor.example/pricing",
          UseShellExecute = true
        });
      }
      catch {
      }
    }

    protected void OpenOnlineLicenseLink(object sender, LinkLabelLinkClickedEventArgs e) {
      try {
        Process.Start(new ProcessStartInfo() {
          FileName = "http://www.vendor.example/docs/license/online-license/overview.html",
          UseShellExecute = true
        });
      }
      catch {
      }
    }

    protected void OpenFaqLink(object sender, LinkLabelLinkClickedEventArgs e) {
      try {
        Process.Start(new ProcessStartInfo() {
          FileName = "https://www.vendor.example/sales/faq/",
          UseShellExecute = true
        });
      }
      catch {
      }
    }

    protected override void Dispose(bool disposing){
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Controls.Add order matters for docking: the body is added first, so it is docked last and
    /// fills the space left between the top header and the bottom footer.
    /// </summary>
    private void InitializeComponent(){
      this.HeaderPanel = new System.Windows.Forms.Panel();
      this.HeaderText = new System.Windows.Forms.Label();
      this.HeaderIcon = new System.Windows.Forms.PictureBox();
      this.FooterPanel = new System.Windows.Forms.Panel();
      this.AboutButton = new System.Windows.Forms.Button();
      this.OkButton = new System.Windows.Forms.Button();
      this.BodyPanel = new System.Windows.Forms.FlowLayoutPanel();
      this.BodyText = new System.Windows.Forms.Label();
      this.BodyWebLink = new System.Windows.Forms.LinkLabel();
      this.BodyActivateLink = new System.Windows.Forms.LinkLabel();
      this.BodyDetailHeader = new System.Windows.Forms.Label();
      this.BodyDetail = new System.Windows.Forms.TextBox();
      this.HeaderPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.HeaderIcon)).BeginInit();
      this.FooterPanel.SuspendLayout();
      this.BodyPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // HeaderPanel
      // 
      this.HeaderPanel.AutoSize = true;
      this.HeaderPanel.Controls.Add(this.HeaderText);
      this.HeaderPanel.Controls.Add(this.HeaderIcon);
      this.HeaderPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.HeaderPanel.Location = new System.Drawing.Point(0, 0);
      this.HeaderPanel.Name = "headerPanel";
      this.HeaderPanel.Padding = new System.Windows.Forms.Padding(2);
      this.HeaderPanel.Size = new System.Drawing.Size(400, 50);
      this.HeaderPanel.TabIndex = 0;
      // 
      // HeaderText
      // 
      this.HeaderText.AutoSize = true;
      this.HeaderText.Location = new System.Drawing.Point(48, 7);
      this.HeaderText.Margin = new System.Windows.Forms.Padding(0, 5, 5, 5);
      this.HeaderText.MaximumSize = new System.Drawing.Size(345, 0);
      this.HeaderText.MinimumSize = new System.Drawing.Size(345, 0);
      this.HeaderText.Name = "headerText";
      this.HeaderText.Size = new System.Drawing.Size(345, 13);
      this.HeaderText.TabIndex = 0;
      // 
      // HeaderIcon
      // 
      this.HeaderIcon.Location = new System.Drawing.Point(7, 7);
      this.HeaderIcon.Margin = new System.Windows.Forms.Padding(5);
      this.HeaderIcon.Name = "headerIcon";
      this.HeaderIcon.Size = new System.Drawing.Size(36, 36);
      this.HeaderIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.HeaderIcon.TabIndex = 0;
      this.HeaderIcon.TabStop = false;
      // 
      // FooterPanel
      // 
      this.FooterPanel.AutoSize = true;
      this.FooterPanel.Controls.Add(this.AboutButton);
      this.FooterPanel.Controls.Add(this.OkButton);
      this.FooterPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.FooterPanel.Location = new System.Drawing.Point(0, 286);
      this.FooterPanel.Name = "footerPanel";
      this.FooterPanel.Size = new System.Drawing.Size(400, 38);
      this.FooterPanel.TabIndex = 2;
      // 
      // AboutButton
      // 
      this.AboutButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.AboutButton.AutoSize = true;
      this.AboutButton.Location = new System.Drawing.Point(7, 7);
      this.AboutButton.Margin = new System.Windows.Forms.Padding(5);
      this.AboutButton.Name = "aboutButton";
      this.AboutButton.Size = new System.Drawing.Size(80, 24);
      this.AboutButton.TabIndex = 0;
      this.AboutButton.UseVisualStyleBackColor = true;
      // 
      // OkButton
      // 
      this.OkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.OkButton.AutoSize = true;
      this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.OkButton.Location = new System.Drawing.Point(313, 7);
      this.OkButton.Margin = new System.Windows.Forms.Padding(5);
      this.OkButton.Name = "okButton";
      this.OkButton.Size = new System.Drawing.Size(80, 24);
      this.OkButton.TabIndex = 1;
      this.OkButton.UseVisualStyleBackColor = true;
      // 
      // BodyPanel
      // 
      this.BodyPanel.AutoSize = true;
      this.BodyPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.BodyPanel.Controls.Add(this.BodyText);
      this.BodyPanel.Controls.Add(this.BodyWebLink);
      this.BodyPanel.Controls.Add(this.BodyActivateLink);
      this.BodyPanel.Controls.Add(this.BodyDetailHeader);
      this.BodyPanel.Controls.Add(this.BodyDetail);
      this.BodyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.BodyPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
      this.BodyPanel.Location = new System.Drawing.Point(0, 50);
      this.BodyPanel.Name = "flowLayoutPanel1";
      this.BodyPanel.Padding = new System.Windows.Forms.Padding(2);
      this.BodyPanel.Size = new System.Drawing.Size(400, 236);
      this.BodyPanel.TabIndex = 1;
      this.BodyPanel.WrapContents = false;
      // 
      // BodyText
      // 
      this.BodyText.AutoSize = true;
      this.BodyText.Location = new System.Drawing.Point(7, 7);
      this.BodyText.Margin = new System.Windows.Forms.Padding(5);
      this.BodyText.MaximumSize = new System.Drawing.Size(386, 0);
      this.BodyText.MinimumSize = new System.Drawing.Size(386, 70);
      this.BodyText.Name = "bodyText";
      this.BodyText.Size = new System.Drawing.Size(386, 70);
      this.BodyText.TabIndex = 0;
      // 
      // BodyWebLink
      // 
      this.BodyWebLink.AutoSize = true;
      this.BodyWebLink.Location = new System.Drawing.Point(12, 82);
      this.BodyWebLink.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
      this.BodyWebLink.Name = "bodyWebLink";
      this.BodyWebLink.Size = new System.Drawing.Size(0, 13);
      this.BodyWebLink.TabIndex = 1;
      // 
      // BodyActivateLink
      // 
      this.BodyActivateLink.AutoSize = true;
      this.BodyActivateLink.Location = new System.Drawing.Point(12, 95);
      this.BodyActivateLink.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
      this.BodyActivateLink.Name = "bodyActivateLink";
      this.BodyActivateLink.Size = new System.Drawing.Size(0, 13);
      this.BodyActivateLink.TabIndex = 2;
      // 
      // BodyDetailHeader
      // 
      this.BodyDetailHeader.AutoSize = true;
      this.BodyDetailHeader.Location = new System.Drawing.Point(7, 113);
      this.BodyDetailHeader.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
      this.BodyDetailHeader.Name = "bodyDetailHeader";
      this.BodyDetailHeader.Size = new System.Drawing.Size(0, 13);
      this.BodyDetailHeader.TabIndex = 3;

      // 
      // BodyDetail
      // 
      this.BodyDetail.Location = new System.Drawing.Point(7, 131);
      this.BodyDetail.Margin = new System.Windows.Forms.Padding(5);
      this.BodyDetail.Multiline = true;
      this.BodyDetail.Name = "bodyDetail";
      this.BodyDetail.ReadOnly = true;
      this.BodyDetail.Size = new System.Drawing.Size(386, 100);
      this.BodyDetail.TabIndex = 4;
      this.BodyDetail.WordWrap = false;
      // 
      // LicenseDialog
      // 
      this.AcceptButton = this.OkButton;
      this.AutoSize = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.CancelButton = this.OkButton;
      this.ClientSize = new System.Drawing.Size(400, 324);
      this.Controls.Add(this.BodyPanel);
      this.Controls.Add(this.FooterPanel);
      this.Controls.Add(this.HeaderPanel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "LicenseDialog";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.HeaderPanel.ResumeLayout(false);
      this.HeaderPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.HeaderIcon)).EndInit();
      this.FooterPanel.ResumeLayout(false);
      this.FooterPanel.PerformLayout();
      this.BodyPanel.ResumeLayout(false);
      this.BodyPanel.PerformLayout();
      this.ResumeLayout(false);
      this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.PerformLayout();
    }

    /// <summary>
    /// Attached only from ApplyLicenseState's invalid branch when additionalAction is non-null.
    /// </summary>
    private void OnAboutClicked(object sender, EventArgs e) {
      this.additionalAction();
    }
  }
}
