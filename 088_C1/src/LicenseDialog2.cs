/*
 * Shows a fixed-size, always-on-top WinForms dialog that describes a product's license state. It
 * takes the product object, a license status source and an optional About callback. The
 * constructor builds the controls, then PopulateContent reads IsTrial, State, the remaining-day
 * count and the detail fields from the status source and fills the labels through LicenseResource.
 * When IsTrial is false, the body gets an activation-tool link, an optional web link chosen from
 * the link kind LicenseResource reports, and the About button; when it is true, a read-only detail
 * box appears instead. The OK button is both the accept and the cancel button, so Enter and Esc
 * both close the dialog with DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Common;
using GrapeCity.Common.Resources;

internal class LicenseDialog2<T> : Form where T : ProductInfo2, new()
{
    private T licensedProduct;
    /// <summary>
    /// Source of IsTrial, State, the day count and the detail values, all read in PopulateContent.
    /// </summary>
    private ILicenseStatus<T> licenseContext;
    private Action aboutAction;
    private IContainer components = null;
    protected Panel HeaderPanel;
    protected Panel FooterPanel;
    protected Button AboutButton;
    protected Button OkButton;
    protected Label HeaderText;
    protected PictureBox HeaderIcon;
    protected FlowLayoutPanel BodyPanel;
    protected Label BodyText;
    protected LinkLabel BodyWebLink;
    protected LinkLabel BodyActivateLink;
    protected Label BodyDetailHeader;
    protected TextBox BodyDetail;

    /// <summary>
    /// Initializes a new instance of the LicenseDialog2 class.
    /// </summary>
    public LicenseDialog2(
        T notifier, ILicenseStatus<T> manager, Action aboutAction)
    {
        licensedProduct = notifier;
        licenseContext = manager;
        this.aboutAction = aboutAction;

        // InitializeComponent must run first, because PopulateContent writes into the controls it
        // creates. The check below hides About for a null callback in either branch.
        InitializeComponent();
        PopulateContent();

        if (this.aboutAction == null)
        {
            AboutButton.Visible = false;
        }

        TopMost = true;
    }

    protected override void OnActivated(EventArgs e)
    {
        // Runs on every activation, so returning to the dialog puts focus back on OK.
        OkButton.Focus();
        base.OnActivated(e);
    }

    /// <summary>
    /// Because the constructor calls this virtual method, an override runs before a derived class's
    /// constructor body. Handlers are attached with +=, so a second call would subscribe them
    /// again, and one click would then run twice.
    /// </summary>
    protected virtual void PopulateContent()
    {
        var notifier = licensedProduct;
        bool isTrial = licenseContext.IsTrial;
        var cond = licenseContext.State;
        // EnsureTabSelection supplies the remaining-day count used by the header and body text.
        var remainingDays = licenseContext.EnsureTabSelection();
        // Through GetSeverity, activated states get the info image on green with white text,
        // expired states get the warning image, and every other state gets the error image; the
        // last two use orange with black text.
        var iconState = LicenseResource.GetSeverity(licenseContext.State);
        switch (iconState)
        {
            case ColorMode.Normal:

                HeaderIcon.Image = new Bitmap(LicenseResource.InfoImage);
                HeaderPanel.BackColor = Color.Green;
                HeaderText.ForeColor = Color.White;
                break;
            case ColorMode.Compact:
                HeaderIcon.Image = new Bitmap(LicenseResource.WarningImage);
                HeaderPanel.BackColor = Color.Orange;
                HeaderText.ForeColor = Color.Black;
                break;
            case ColorMode.Hidden:
                HeaderIcon.Image = new Bitmap(LicenseResource.ErrorImage);
                HeaderPanel.BackColor = Color.Orange;
                HeaderText.ForeColor = Color.Black;
                break;
            default:
                break;
        }

        Icon = new Icon(LicenseResource.LicenseDialogLauncher);

        // ダイアログテキスト
        Text = LicenseResource.GetDialogTitle();

        // ヘッダ部
        HeaderText.Text = LicenseResource.GetHeaderText(notifier, isTrial, cond, remainingDays);

        // The header uses the form's default font family at 1.25 times its size; for example, 8.25
        // points becomes about 10.3.
        HeaderText.Font = new Font(DefaultFont.FontFamily, DefaultFont.Size * 1.25f);

        // 本文部
        ToolState linkKind;
        // linkKind comes back with the body text and decides below whether a web link appears and
        // which one.
        BodyText.Text = LicenseResource.GetBodyText(notifier, isTrial, cond, remainingDays, out linkKind);

        // 本文 (リンク)
        if (!isTrial)
        {
            BodyDetailHeader.Visible = false;
            BodyDetail.Visible = false;

            BodyActivateLink.Visible = true;
            BodyActivateLink.Text = LicenseResource.GetActivateToolLinkText();
            // Clicking it calls TrackBarElement<T>.InvokeActivationToolExe, whatever linkKind is.
            BodyActivateLink.LinkClicked += OnActivateLinkClicked;

            if (linkKind != ToolState.None)
            {
                BodyWebLink.Visible = true;
                BodyWebLink.Text = LicenseResource.GetLinkText(linkKind);

                // Each handler matches the label GetLinkText returned for the same kind, so a new
                // link kind needs a case here, in GetLinkText and in FormatBodyText.
                switch (linkKind)
                {
                    case ToolState.Hover:
                        BodyWebLink.LinkClicked += OnFaqLinkClicked;
                        break;
                    case ToolState.Pressed:
                        BodyWebLink.LinkClicked += OnActivationLinkClicked;
                        break;
                    case ToolState.Focused:
                        BodyWebLink.LinkClicked += OnShopLinkClicked;
                        break;
                    case ToolState.Disabled:
                        BodyWebLink.LinkClicked += OnHowToActivateLinkClicked;
                        break;
                    case ToolState.Selected:
                        BodyWebLink.LinkClicked += OnRenewalLinkClicked;
                        break;
                }
            }

            AboutButton.Text = LicenseResource.GetAboutButtonText();
            if (aboutAction == null)
            {
                AboutButton.Visible = false;
            }
            else
            {
                AboutButton.Visible = true;
                // The lambda reads the aboutAction field at click time.
                AboutButton.Click +=
                    (sender, e) => aboutAction();
            }
        }
        else
        {
            BodyDetailHeader.Visible = true;
            BodyDetail.Visible = true;
            BodyWebLink.Visible = false;
            BodyActivateLink.Visible = false;
            AboutButton.Visible = false;
            BodyDetailHeader.Text = LicenseResource.GetRunDetailHeader();
            // BaseDate, LicenseType and LicenseOwner fill GetDetailText's baseTime, digitString
            // and productKey parameters by position.
            BodyDetail.Text = LicenseResource.GetDetailText(notifier, isTrial, cond,
                licenseContext.BaseDate, licenseContext.LicenseType, licenseContext.LicenseOwner);
        }

        // 「OK」ボタン
        OkButton.Text = LicenseResource.GetOkButtonText();
    }

    protected void OnActivateLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        TrackBarElement<T>.InvokeActivationToolExe();
    }

    protected void OnFaqLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // UseShellExecute true lets the shell open the target with its registered handler. Any
        // exception from the launch is caught and ignored, so a failed open leaves the dialog as
        // it was. The other link handlers follow the same pattern with a different VelteNorLinks
        // target.
        try
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = VelteNorLinks.GetStartedLink,
                UseShellExecute = true,
            });
        }
        catch
        {
        }
    }

    protected void OnActivationLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = VelteNorLinks.GetStartedLinkAlt,
                UseShellExecute = true,
            });
        }
        catch
        {
        }
    }

    protected void OnShopLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = VelteNorLinks.PricingUrl,
                UseShellExecute = true,
            });
        }
        catch
        {
        }
    }

    protected void OnHowToActivateLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = VelteNorLinks.OnlineLicenseOverviewUrl,
                UseShellExecute = true,
            });
        }
        catch
        {
        }
    }

    protected void OnRenewalLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = VelteNorLinks.LicensingFaqUrl,
                UseShellExecute = true,
            });
        }
        catch
        {
        }
    }

    private void OnAboutButtonClicked(object sender, EventArgs e)
    {
        // Calls aboutAction without a null check.
        aboutAction();
    }

    protected override void Dispose(bool disposing)
    {
        // Disposes the designer container only on explicit disposal, then lets the Form release
        // its controls.
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Windows フォーム デザイナによって生成されたコード

    /// <summary>
    /// デザイナ サポートに必要なメソッドであり、コード エディタで変更しないでください。
    /// </summary>
    private void InitializeComponent()
    {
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
        // headerPanel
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
        // headerText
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
        // headerIcon
        // 
        this.HeaderIcon.Location = new System.Drawing.Point(7, 7);
        this.HeaderIcon.Margin = new System.Windows.Forms.Padding(5);
        this.HeaderIcon.Name = "headerIcon";
        this.HeaderIcon.Size = new System.Drawing.Size(36, 36);
        this.HeaderIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        this.HeaderIcon.TabIndex = 0;
        this.HeaderIcon.TabStop = false;
        // 
        // footerPanel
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
        // aboutButton
        // 
        this.AboutButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        this.AboutButton.AutoSize = true;
        this.AboutButton.Location = new System.Drawing.Point(7, 7);
        this.AboutButton.Margin = new System.Windows.Forms.Padding(5);
        this.AboutButton.Name = "aboutButton";
        this.AboutButton.Size = new System.Drawing.Size(80, 24);
        this.AboutButton.TabIndex = 0;
        this.AboutButton.UseVisualStyleBackColor = true;
        // 
        // okButton
        // 
        this.OkButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.OkButton.AutoSize = true;
        this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.OkButton.Location = new System.Drawing.Point(313, 7);
        this.OkButton.Margin = new System.Windows.Forms.Padding(5);
        this.OkButton.Name = "okButton";
        this.OkButton.Size = new System.Drawing.Size(80, 24);
        this.OkButton.TabIndex = 1;
        this.OkButton.UseVisualStyleBackColor = true;
        // 
        // flowLayoutPanel1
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
        // bodyText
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
        // bodyWebLink
        // 
        this.BodyWebLink.AutoSize = true;
        this.BodyWebLink.Location = new System.Drawing.Point(12, 82);
        this.BodyWebLink.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
        this.BodyWebLink.Name = "bodyWebLink";
        this.BodyWebLink.Size = new System.Drawing.Size(0, 13);
        this.BodyWebLink.TabIndex = 1;
        // 
        // bodyActivateLink
        // 
        this.BodyActivateLink.AutoSize = true;
        this.BodyActivateLink.Location = new System.Drawing.Point(12, 95);
        this.BodyActivateLink.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
        this.BodyActivateLink.Name = "bodyActivateLink";
        this.BodyActivateLink.Size = new System.Drawing.Size(0, 13);
        this.BodyActivateLink.TabIndex = 2;
        // 
        // bodyDetailHeader
        // 
        this.BodyDetailHeader.AutoSize = true;
        this.BodyDetailHeader.Location = new System.Drawing.Point(7, 113);
        this.BodyDetailHeader.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
        this.BodyDetailHeader.Name = "bodyDetailHeader";
        this.BodyDetailHeader.Size = new System.Drawing.Size(0, 13);
        this.BodyDetailHeader.TabIndex = 3;
        // 
        // bodyDetail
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
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.PerformLayout();

    }
    #endregion
}
