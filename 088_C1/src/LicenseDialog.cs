/*
 * Shows the trial status of a licensed component in a fixed-size, top-most dialog with a coloured
 * header, a message body and a read-only detail box. The constructor stores the license status and
 * remaining days, builds the controls, then fills their text and images, so InitializeComponent
 * must run before InitializeContent. Enter and Escape both close the dialog through the single OK
 * button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Common;
using GrapeCity.Common.Resources;

class LicenseDialog<T> : Form where T : ProductInfo2, new()
{
    T component;
    ILicenseStatus<T> licenseStatus;
    int daysRemaining;
    string productName;
    IContainer components;

    protected Panel HeaderPanel;
    protected Panel FooterPanel;
    protected System.Windows.Forms.Button OkButton;
    protected Label HeaderText;
    protected PictureBox HeaderIcon;
    protected FlowLayoutPanel ContentPanel;
    protected Label BodyText;
    protected Label BodyDetailHeader;
    protected TextBox BodyDetail;

    public LicenseDialog(T component, ILicenseStatus<T> licenseStatus, int daysRemaining, string productName = null)
    {
        this.component = component;
        this.licenseStatus = licenseStatus;
        this.daysRemaining = daysRemaining;
        this.productName = productName;

        InitializeComponent();
        InitializeContent();
        TopMost = true;
    }

    /// <summary>
    /// Focus goes to OK each time the form is activated, so a key press can dismiss it at once.
    /// </summary>
    protected override void OnActivated(EventArgs e)
    {
        OkButton.Focus();
        base.OnActivated(e);
    }

    /// <summary>
    /// Picks one of three header styles from daysRemaining: above 5 is green with the info image, 1
    /// to 5 is orange with the warning image, and 0 or less is orange with the error image. For
    /// example, 3 days selects case 1. Zero or negative days also pass TrialExpired as the state to
    /// the resource texts.
    /// </summary>
    protected virtual void InitializeContent()
    {
        var product = component;
        var showLinks = licenseStatus.IsTrial;
        var state = daysRemaining > 0 ? ActivationState.TrialActivated : ActivationState.TrialExpired;

        switch(daysRemaining > 0? (daysRemaining > 5? 0 : 1) : 2)
        {
            case 0: //BETA 期限切れではなく残りExpireDataが6日以上
                HeaderIcon.Image = new Bitmap(LicenseResource.InfoImage);
                HeaderPanel.BackColor = Color.Green;
                HeaderText.ForeColor = Color.White;
                break;
            case 1: //BETA 期限切れではなく残りExpireDataが5日以下
                HeaderIcon.Image = new Bitmap(LicenseResource.WarningImage);
                HeaderPanel.BackColor = Color.Orange;
                HeaderText.ForeColor = Color.Black;
                break;
            case 2: //BETA 期限切れ
                HeaderIcon.Image = new Bitmap(LicenseResource.ErrorImage);
                HeaderPanel.BackColor = Color.Orange;
                HeaderText.ForeColor = Color.Black;
                break;
        }

        Icon = new Icon(LicenseResource.LicenseDialogLauncher);
        Text = LicenseResource.GetDialogTitle();

        if (daysRemaining > 0)
        {
            // The expiry date shown is today plus daysRemaining, so 10 gives the date ten days
            // from today.
            BodyText.Text = "This assembly is currently in BETA testing and will expire\r\non " + System.DateTime.Today.AddDays(daysRemaining).ToLongDateString() + ".";
        }
        else
        {
            BodyText.Text = "The BETA test period for this assembly has ended.\r\nTo continue using this product, please visit our website or contact us to obtain the latest version.";
        }

        HeaderText.Text = LicenseResource.GetHeaderText(product, showLinks, state, daysRemaining);
        HeaderText.Font = new Font(Control.DefaultFont.FontFamily, Control.DefaultFont.Size * 1.25f);

        BodyDetailHeader.Text = LicenseResource.GetRunDetailHeader();
        BodyDetail.Text = LicenseResource.GetDetailText(product, showLinks, state, licenseStatus.BaseDate, licenseStatus.LicenseType, licenseStatus.LicenseOwner);

        // When a display name is given, every occurrence of T's assembly simple name in the detail
        // text is replaced by it.
        if (!string.IsNullOrEmpty(productName))
        {
            var assemblyName = product.GetType().Assembly.GetName().Name;
            assemblyName = BodyDetail.Text.Replace(assemblyName, productName);
            BodyDetail.Text = assemblyName;
        }

        OkButton.Text = LicenseResource.GetOkButtonText();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds and lays out the controls; layout is suspended while the header, content and footer
    /// panels are docked, so sizes are computed once at the end.
    /// </summary>
    private void InitializeComponent()
    {
        this.HeaderPanel = new System.Windows.Forms.Panel();
        this.HeaderText = new System.Windows.Forms.Label();
        this.HeaderIcon = new System.Windows.Forms.PictureBox();
        this.FooterPanel = new System.Windows.Forms.Panel();
        this.OkButton = new System.Windows.Forms.Button();
        this.ContentPanel = new System.Windows.Forms.FlowLayoutPanel();
        this.BodyText = new System.Windows.Forms.Label();
        this.BodyDetailHeader = new System.Windows.Forms.Label();
        this.BodyDetail = new System.Windows.Forms.TextBox();
        this.HeaderPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.HeaderIcon)).BeginInit();
        this.FooterPanel.SuspendLayout();
        this.ContentPanel.SuspendLayout();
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
        this.HeaderIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        this.HeaderIcon.TabIndex = 0;
        this.HeaderIcon.TabStop = false;
        // 
        // footerPanel
        // 
        this.FooterPanel.AutoSize = true;
        this.FooterPanel.Controls.Add(this.OkButton);
        this.FooterPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.FooterPanel.Location = new System.Drawing.Point(0, 286);
        this.FooterPanel.Name = "footerPanel";
        this.FooterPanel.Size = new System.Drawing.Size(400, 38);
        this.FooterPanel.TabIndex = 2;
        // 
        // okButton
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
        // flowLayoutPanel1
        // 
        this.ContentPanel.AutoSize = true;
        this.ContentPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.ContentPanel.Controls.Add(this.BodyText);
        this.ContentPanel.Controls.Add(this.BodyDetailHeader);
        this.ContentPanel.Controls.Add(this.BodyDetail);
        this.ContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.ContentPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
        this.ContentPanel.Location = new System.Drawing.Point(0, 50);
        this.ContentPanel.Name = "flowLayoutPanel1";
        this.ContentPanel.Padding = new System.Windows.Forms.Padding(2);
        this.ContentPanel.Size = new System.Drawing.Size(400, 236);
        this.ContentPanel.TabIndex = 1;
        this.ContentPanel.WrapContents = false;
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
        this.CancelButton = this.OkButton;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.BackColor = System.Drawing.SystemColors.Window;
        this.ClientSize = new System.Drawing.Size(400, 324);
        this.Controls.Add(this.ContentPanel);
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
        this.ContentPanel.ResumeLayout(false);
        this.ContentPanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
