/*
 * Shows a license-status dialog for a beta-period product. The constructor stores the product, the
 * registration source, the remaining day count and an optional display name. It then builds the
 * controls and calls ConfigureContent, which fills in the header colour and icon, the body text
 * and the detail text from LicenseResource3 based on the day count. That order is required,
 * because ConfigureContent writes to controls that InitializeComponent creates. OkButton is both
 * the accept and the cancel button and returns DialogResult.OK.
 */
using GrapeCity.Common;
using GrapeCity.Common.Resources;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

internal class IAccessibleElement2<T> : Form where T : LicensedProduct, new()
{
    private T license;
    private IProductRegistration<T> licenseManager;
    private string customProductName;
    private int remainingDays;
    private System.ComponentModel.IContainer components;
    protected Panel HeaderPanel;
    protected Panel FooterPanel;
    protected Button OkButton;
    protected Label HeaderText;
    protected PictureBox HeaderIcon;
    protected FlowLayoutPanel BodyPanel;
    protected Label BodyText;
    protected Label BodyDetailHeader;
    protected TextBox BodyDetail;

    public IAccessibleElement2(T product, IProductRegistration<T> licenseManager, int remainingDays, string customProductName = null)
    {
        license = product;
        this.licenseManager = licenseManager;
        this.customProductName = customProductName;
        this.remainingDays = remainingDays;
        InitializeComponent();
        ConfigureContent();
        this.TopMost =  true;
    }

    /// <summary>
    /// Each time the form is activated, focus goes back to the OK button, so the read-only detail
    /// box never keeps focus when the dialog reappears.
    /// </summary>
    protected override void OnActivated(EventArgs e)
    {

        this.OkButton.Focus();
        base.OnActivated(e);
    }

    protected virtual void ConfigureContent()
    {
        var product = this.license;
        var isEvaluation = this.licenseManager.IsEvaluation;
        // Any positive day count counts as Beta, and zero or a negative count counts as Expired.
        // For example, 10 gives a green header with the beta icon, 3 gives an orange warning
        // header, and 0 gives an orange header with the error icon.
        var licenseState = remainingDays > 0 ? ActivationState3.Beta : ActivationState3.Expired;

        if (licenseState ==  ActivationState3.Beta)
        {
            if (remainingDays > 5)
            {
                this.HeaderIcon.Image = new Bitmap( LicenseResource3.icon_beta);
                this.HeaderPanel.BackColor = Color.Green;
                this.HeaderText.ForeColor = Color.White;
            }
            else if (remainingDays > 0)
            {
                this.HeaderIcon.Image = new Bitmap(LicenseResource3.icon_warning);
                this.HeaderPanel.BackColor = Color.Orange;
                this.HeaderText.ForeColor = Color.Black;
            }
        }
        else
        {
            this.HeaderIcon.Image = new Bitmap( LicenseResource3.icon_error);
            this.HeaderPanel.BackColor = Color.Orange;
            this.HeaderText.ForeColor = Color.Black;
        }

        base.Icon = new Icon( LicenseResource3.icon_info);
        this.Text = LicenseResource3.GetCompanyName();

        if (remainingDays > 0)
        {
            // The expiry date is today plus remainingDays, written as a long date in the current
            // culture. For example, 7 shows the date one week from today.
            this.BodyText.Text = $"This assembly is currently in BETA testing and will expire\r\non {DateTime.Today.AddDays(remainingDays).ToLongDateString()}.";
        }
        else
        {
            this.BodyText.Text = "The BETA test period for this assembly has ended.\r\nTo continue using this product, please visit our website or contact us to obtain the latest version.";
        }

        this.HeaderText.Text = LicenseResource3.GetBaseLicenseState(product, isEvaluation, licenseState, remainingDays);
        // The header font is 1.25 times the default size, so a default of 8.25 points becomes
        // about 10.3 points.
        this.HeaderText.Font = new Font(Control.DefaultFont.FontFamily, Control.DefaultFont.Size * 1.25f);

        this.BodyDetailHeader.Text = LicenseResource3.GetDetailLicenseHeader();
        this.BodyDetail.Text = LicenseResource3.GetDetailLicense(product, isEvaluation, licenseState, this.licenseManager.BaseDate, this.licenseManager.IsActivated, this.licenseManager.LicenseType);

        // A null or empty custom name leaves the detail text unchanged. Otherwise every
        // case-sensitive occurrence of the product assembly's simple name is replaced.
        if (!string.IsNullOrEmpty(this.customProductName))
        {
            string tmpProductName = product.GetType().Assembly.GetName().Name;

            string replaceMessage = this.BodyDetail.Text.Replace(tmpProductName, this.customProductName);
            this.BodyDetail.Text = replaceMessage;

        }

        this.OkButton.Text = LicenseResource3.GetLicenseButton();
        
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
    /// The header is docked to the top, the footer to the bottom, and the body flow panel fills the
    /// rest. The form grows and shrinks around them. Controls are docked in reverse order of
    /// addition, so the header and footer, added last, claim their edges before the body fills the
    /// remaining space.
    /// </summary>
    private void InitializeComponent()
    {
        this.HeaderPanel = new System.Windows.Forms.Panel();
        this.HeaderText = new System.Windows.Forms.Label();
        this.HeaderIcon = new System.Windows.Forms.PictureBox();
        this.FooterPanel = new System.Windows.Forms.Panel();
        this.OkButton = new System.Windows.Forms.Button();
        this.BodyPanel = new System.Windows.Forms.FlowLayoutPanel();
        this.BodyText = new System.Windows.Forms.Label();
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
        this.HeaderIcon.SizeMode = PictureBoxSizeMode.StretchImage;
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
        this.BodyPanel.AutoSize = true;
        this.BodyPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.BodyPanel.Controls.Add(this.BodyText);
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
        this.PerformLayout();

    }
}
