/*
 * Shows a product's license status in a fixed-size modal-style window. The constructor stores the
 * product, its licensing source and an optional continue action, builds the controls, then fills
 * them from the license state. ApplyLicenseState picks the header icon and colors from the status
 * and text from LicenseResource1. It then chooses one of two body layouts, set by IsTrialMode: an
 * activation link, an optional web link and a continue button, or a read-only detail box. The web
 * link handlers open a URL through the shell and swallow any failure.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

internal class LicenseDialog4<TProduct> : System.Windows.Forms.Form where TProduct : IProductModel, new()
{

    /// <summary>
    /// Product passed to every LicenseResource1 text helper.
    /// </summary>
    private TProduct product;

    /// <summary>
    /// Source of trial flag, activation state, remaining days and detail fields; read only by
    /// ApplyLicenseState.
    /// </summary>
    private IProductLicensing<TProduct> licenseInfo;

    /// <summary>
    /// Optional callback for the continue button; null hides that button.
    /// </summary>
    private Action continueAction;

    private IContainer components;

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
    /// InitializeComponents must run first, because ApplyLicenseState writes to the controls it
    /// creates. ApplyLicenseState is virtual and called here, so an override runs before a
    /// subclass's constructor body and cannot rely on that subclass's fields being set.
    /// </summary>
    public LicenseDialog4(TProduct product, IProductLicensing<TProduct> licenseInfo, Action continueAction)
    {
        this.product = product;
        this.licenseInfo = licenseInfo;
        this.continueAction = continueAction;
        InitializeComponents();
        ApplyLicenseState();
        // Runs after ApplyLicenseState, so a null continueAction hides the button whatever the
        // state.
        if (this.continueAction == null)
            AboutButton.Visible = false;
        // Keeps the dialog above other windows.
        TopMost = true;
    }

    /// <summary>
    /// Moves focus to OK each time the window is activated, so Enter or Space confirms it.
    /// </summary>
    protected override void OnActivated(EventArgs e)
    {
        OkButton.Focus();
        base.OnActivated(e);
    }

    /// <summary>
    /// Each call wires handlers with +=, so calling it a second time would stack a second set of
    /// click handlers.
    /// </summary>
    protected virtual void ApplyLicenseState()
    {
        TProduct currentProduct = product;
        bool isTrialMode = licenseInfo.IsTrialMode;
        GrapeCity.Common.ActivationState1 state = licenseInfo.Form;
        int remainingDays = licenseInfo.GetRemainingDays();
        SuggestionMode status = GrapeCity.Common.Resources.LicenseResource1.GetStatus(licenseInfo.Form);
        // Only these three status values set an icon and colors. Any other value leaves the header
        // with the icon, panel color and text color it had before.
        switch (status)
        {
            case SuggestionMode.Active:
                // Wraps the resource image in a new Bitmap, so the PictureBox holds its own
                // instance.
                this.HeaderIcon.Image = new Bitmap(GrapeCity.Common.Resources.LicenseResource1.ActiveIcon);
                this.HeaderPanel.BackColor = Color.Green;
                this.HeaderText.ForeColor = Color.White;
                break;

            case SuggestionMode.Trial:
                this.HeaderIcon.Image = new Bitmap(GrapeCity.Common.Resources.LicenseResource1.TrialIcon);
                this.HeaderPanel.BackColor = Color.Orange;
                this.HeaderText.ForeColor = Color.Black;
                break;

            case SuggestionMode.Expired:
                this.HeaderIcon.Image = new Bitmap(GrapeCity.Common.Resources.LicenseResource1.ExpiredIcon);
                this.HeaderPanel.BackColor = Color.Orange;
                this.HeaderText.ForeColor = Color.Black;
                break;
        }
        base.Icon = new Icon(GrapeCity.Common.Resources.LicenseResource1.DialogIcon);
        this.Text = GrapeCity.Common.Resources.LicenseResource1.GetTitle();
        this.HeaderText.Text = GrapeCity.Common.Resources.LicenseResource1.GetHeaderText(currentProduct, isTrialMode, state, remainingDays);
        // Header font is the default family at 1.25 times its size, for example 8pt becomes 10pt.
        this.HeaderText.Font = new Font(DefaultFont.FontFamily, DefaultFont.Size * 1.25f);
        GroupMode linkKind;
        // GetBodyText also reports through linkKind which web link, if any, belongs under the
        // text.
        this.BodyText.Text = GrapeCity.Common.Resources.LicenseResource1.GetBodyText(currentProduct, isTrialMode, state, remainingDays, out linkKind);
        
        // Branch taken when IsTrialMode is false: the activation link and continue button are
        // shown, and the detail box is hidden.
        if (!isTrialMode)
        {
            this.BodyDetailHeader.Visible = false;
            this.BodyDetail.Visible = false;
            this.BodyActivateLink.Visible = true;
            this.BodyActivateLink.Text = GrapeCity.Common.Resources.LicenseResource1.GetActivateLinkText();
            this.BodyActivateLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnActivateLinkClicked);
            // The default GroupMode value means no web link, so BodyWebLink stays as initialized,
            // with no text set here.
            if (linkKind != default(GroupMode))
            {
                this.BodyWebLink.Visible = true;
                this.BodyWebLink.Text = GrapeCity.Common.Resources.LicenseResource1.GetWebLinkText(linkKind);
                // Each kind gets its own URL handler. A value outside these five cases shows the
                // link text with no click handler.
                switch (linkKind)
                {
                    case GroupMode.Purchase:
                        this.BodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OpenPurchaseLink);
                        break;

                    case GroupMode.Renew:
                        this.BodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OpenRenewLink);
                        break;

                    case GroupMode.Register:
                        this.BodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OpenRegisterLink);
                        break;

                    case GroupMode.Support:
                        this.BodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OpenSupportLink);
                        break;

                    case GroupMode.None2:
                        this.BodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OpenContactLink);
                        break;
                }
            }
            this.AboutButton.Text = GrapeCity.Common.Resources.LicenseResource1.GetContinueButtonText();
            if (continueAction == null)
                this.AboutButton.Visible = false;
            else
            {
                this.AboutButton.Visible = true;
                // The lambda reads the continueAction field at click time.
                this.AboutButton.Click += new EventHandler((sender, e) => continueAction());
            }
        }
        else
        {
            // Trial layout: only the detail header and detail box are shown, with base date,
            // region and company filled in by GetDetailText.
            this.BodyDetailHeader.Visible = true;
            this.BodyDetail.Visible = true;
            this.BodyWebLink.Visible = false;
            this.BodyActivateLink.Visible = false;
            this.AboutButton.Visible = false;
            this.BodyDetailHeader.Text = GrapeCity.Common.Resources.LicenseResource1.GetDetailHeaderText();
            this.BodyDetail.Text = GrapeCity.Common.Resources.LicenseResource1.GetDetailText(currentProduct, isTrialMode, state, licenseInfo.BaseDate, licenseInfo.LicenseRegion, licenseInfo.LicenseCompany);
        }
        // OK text is set on both branches.
        this.OkButton.Text = GrapeCity.Common.Resources.LicenseResource1.GetOkButtonText();
    }

    protected void OnActivateLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // Opens the activation dialog through the static method of GenericLicenseProvider for the
        // same TProduct.
        GenericLicenseProvider<TProduct>.ShowActivationDialog();
    }

    protected void OpenPurchaseLink(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            // UseShellExecute lets the operating system open the URL in its default handler. The
            // empty catch keeps any failure from leaving the click handler.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
            {
                FileName = ProductLinks.PurchaseUrl,
                UseShellExecute = true
            });
        }
        catch { }
    }

    protected void OpenRenewLink(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            // Same pattern as the purchase link, with the renew URL.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
            {
                FileName = ProductLinks.RenewUrl,
                UseShellExecute = true
            });
        }
        catch { }
    }

    protected void OpenRegisterLink(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            // Same pattern, with the register URL.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
            {
                FileName = ProductLinks.RegisterUrl,
                UseShellExecute = true
            });
        }
        catch { }
    }

    protected void OpenSupportLink(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            // Same pattern, with the support URL.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
            {
                FileName = ProductLinks.SupportUrl,
                UseShellExecute = true
            });
        }
        catch { }
    }

    protected void OpenContactLink(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            // Same pattern, with the contact URL.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
            {
                FileName = ProductLinks.ContactUrl,
                UseShellExecute = true
            });
        }
        catch { }
    }

    protected override void Dispose(bool disposing)
    {
        // Disposes the components container only on an explicit dispose and only when it exists,
        // then lets Form release its own resources.
        if (disposing && this.components != null)
            this.components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the whole control tree in code, in designer style. Layout is suspended while
    /// properties are set and resumed at the end, so positions are computed once.
    /// </summary>
    private void InitializeComponents()
    {
        this.HeaderPanel = new Panel();
        this.HeaderText = new Label();
        this.HeaderIcon = new PictureBox();
        this.FooterPanel = new Panel();
        this.AboutButton = new Button();
        this.OkButton = new Button();
        this.BodyPanel = new FlowLayoutPanel();
        this.BodyText = new Label();
        this.BodyWebLink = new LinkLabel();
        this.BodyActivateLink = new LinkLabel();
        this.BodyDetailHeader = new Label();
        this.BodyDetail = new TextBox();
        this.HeaderPanel.SuspendLayout();
        ((ISupportInitialize)(this.HeaderIcon)).BeginInit();
        this.FooterPanel.SuspendLayout();
        this.BodyPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // headerPanel
        // 
        this.HeaderPanel.AutoSize = true;
        // HeaderText and HeaderIcon sit at fixed positions inside the header, with the icon on the
        // left at 7,7 and the text starting at x 48.
        this.HeaderPanel.Controls.Add(this.HeaderText);
        this.HeaderPanel.Controls.Add(this.HeaderIcon);
        this.HeaderPanel.Dock = DockStyle.Top;
        this.HeaderPanel.Location = new Point(0, 0);
        this.HeaderPanel.Name = "headerPanel";
        this.HeaderPanel.Padding = new Padding(2);
        this.HeaderPanel.Size = new Size(400, 50);
        this.HeaderPanel.TabIndex = 0;
        // 
        // headerText
        // 
        this.HeaderText.AutoSize = true;
        this.HeaderText.Location = new Point(48, 7);
        this.HeaderText.Margin = new Padding(0, 5, 5, 5);
        // Equal minimum and maximum width fix the label at 345 pixels. The zero maximum height
        // lets it grow downward as the text wraps.
        this.HeaderText.MaximumSize = new Size(345, 0);
        this.HeaderText.MinimumSize = new Size(345, 0);
        this.HeaderText.Name = "headerText";
        this.HeaderText.Size = new Size(345, 13);
        this.HeaderText.TabIndex = 0;
        // 
        // headerIcon
        // 
        this.HeaderIcon.Location = new Point(7, 7);
        this.HeaderIcon.Margin = new Padding(5);
        this.HeaderIcon.Name = "headerIcon";
        this.HeaderIcon.Size = new Size(36, 36);
        // StretchImage scales any icon to 36 by 36.
        this.HeaderIcon.SizeMode = PictureBoxSizeMode.StretchImage;
        this.HeaderIcon.TabIndex = 0;
        this.HeaderIcon.TabStop = false;
        // 
        // footerPanel
        // 
        this.FooterPanel.AutoSize = true;
        this.FooterPanel.Controls.Add(this.AboutButton);
        this.FooterPanel.Controls.Add(this.OkButton);
        this.FooterPanel.Dock = DockStyle.Bottom;
        this.FooterPanel.Location = new Point(0, 286);
        this.FooterPanel.Name = "footerPanel";
        this.FooterPanel.Size = new Size(400, 38);
        this.FooterPanel.TabIndex = 2;
        // 
        // aboutButton
        // 
        this.AboutButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.AboutButton.AutoSize = true;
        this.AboutButton.Location = new Point(7, 7);
        this.AboutButton.Margin = new Padding(5);
        this.AboutButton.Name = "aboutButton";
        this.AboutButton.Size = new Size(80, 24);
        this.AboutButton.TabIndex = 0;
        this.AboutButton.UseVisualStyleBackColor = true;
        // 
        // okButton
        // 
        this.OkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.OkButton.AutoSize = true;
        // Clicking OK closes the dialog with DialogResult.OK.
        this.OkButton.DialogResult = DialogResult.OK;
        this.OkButton.Location = new Point(313, 7);
        this.OkButton.Margin = new Padding(5);
        this.OkButton.Name = "okButton";
        this.OkButton.Size = new Size(80, 24);
        this.OkButton.TabIndex = 1;
        this.OkButton.UseVisualStyleBackColor = true;
        // 
        // flowLayoutPanel1
        // 
        this.BodyPanel.AutoSize = true;
        this.BodyPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.BodyPanel.Controls.Add(this.BodyText);
        this.BodyPanel.Controls.Add(this.BodyWebLink);
        this.BodyPanel.Controls.Add(this.BodyActivateLink);
        this.BodyPanel.Controls.Add(this.BodyDetailHeader);
        this.BodyPanel.Controls.Add(this.BodyDetail);
        this.BodyPanel.Dock = DockStyle.Fill;
        // TopDown flow with WrapContents off stacks the five body controls in one column. Hidden
        // controls take no space, so the two layouts chosen in ApplyLicenseState close up without
        // gaps.
        this.BodyPanel.FlowDirection = FlowDirection.TopDown;
        this.BodyPanel.Location = new Point(0, 50);
        this.BodyPanel.Name = "flowLayoutPanel1";
        this.BodyPanel.Padding = new Padding(2);
        this.BodyPanel.Size = new Size(400, 236);
        this.BodyPanel.TabIndex = 1;
        this.BodyPanel.WrapContents = false;
        // 
        // bodyText
        // 
        this.BodyText.AutoSize = true;
        this.BodyText.Location = new Point(7, 7);
        this.BodyText.Margin = new Padding(5);
        this.BodyText.MaximumSize = new Size(386, 0);
        // Fixed 386-pixel width with a 70-pixel minimum height keeps the body text box from
        // collapsing when the text is short.
        this.BodyText.MinimumSize = new Size(386, 70);
        this.BodyText.Name = "bodyText";
        this.BodyText.Size = new Size(386, 70);
        this.BodyText.TabIndex = 0;
        // 
        // bodyWebLink
        // 
        this.BodyWebLink.AutoSize = true;
        this.BodyWebLink.Location = new Point(12, 82);
        this.BodyWebLink.Margin = new Padding(10, 0, 10, 0);
        this.BodyWebLink.Name = "bodyWebLink";
        this.BodyWebLink.Size = new Size(0, 13);
        this.BodyWebLink.TabIndex = 1;
        // 
        // bodyActivateLink
        // 
        this.BodyActivateLink.AutoSize = true;
        this.BodyActivateLink.Location = new Point(12, 95);
        this.BodyActivateLink.Margin = new Padding(10, 0, 10, 0);
        this.BodyActivateLink.Name = "bodyActivateLink";
        this.BodyActivateLink.Size = new Size(0, 13);
        this.BodyActivateLink.TabIndex = 2;
        // 
        // bodyDetailHeader
        // 
        this.BodyDetailHeader.AutoSize = true;
        this.BodyDetailHeader.Location = new Point(7, 113);
        this.BodyDetailHeader.Margin = new Padding(5, 5, 5, 0);
        this.BodyDetailHeader.Name = "bodyDetailHeader";
        this.BodyDetailHeader.Size = new Size(0, 13);
        this.BodyDetailHeader.TabIndex = 3;
        // 
        // bodyDetail
        // 
        this.BodyDetail.Location = new Point(7, 131);
        this.BodyDetail.Margin = new Padding(5);
        this.BodyDetail.Multiline = true;
        this.BodyDetail.Name = "bodyDetail";
        this.BodyDetail.ReadOnly = true;
        this.BodyDetail.Size = new Size(386, 100);
        this.BodyDetail.TabIndex = 4;
        // Read-only, multi-line, without word wrap, so each detail line stays on one row.
        this.BodyDetail.WordWrap = false;
        // 
        // LicenseDialog
        // 
        this.AcceptButton = this.OkButton;
        this.CancelButton = this.OkButton;
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.BackColor = SystemColors.Window;
        this.ClientSize = new Size(400, 324);
        // BodyPanel is added before the footer and header, so its Fill dock takes only the space
        // the Top and Bottom docks leave.
        this.Controls.Add(this.BodyPanel);
        this.Controls.Add(this.FooterPanel);
        this.Controls.Add(this.HeaderPanel);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "LicenseDialog";
        this.StartPosition = FormStartPosition.CenterScreen;
        this.HeaderPanel.ResumeLayout(false);
        this.HeaderPanel.PerformLayout();
        ((ISupportInitialize)(this.HeaderIcon)).EndInit();
        this.FooterPanel.ResumeLayout(false);
        this.FooterPanel.PerformLayout();
        this.BodyPanel.ResumeLayout(false);
        this.BodyPanel.PerformLayout();
        this.ResumeLayout(false);
        // Sizes above were laid out at 96 DPI and are rescaled on displays with other DPI
        // settings.
        this.AutoScaleDimensions = new SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.PerformLayout();
    }

    /// <summary>
    /// Calls continueAction with no null check, so it only suits a dialog built with a non-null
    /// action.
    /// </summary>
    private void InvokeContinue(object sender, EventArgs e)
    {
        continueAction();
    }
}
