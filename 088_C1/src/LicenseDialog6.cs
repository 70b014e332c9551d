/*
 * Modal dialog that shows the license state and offers follow-up actions. The constructor stores
 * the product, license record and reset action, builds the controls, then fills them from
 * LicenseResource4 according to the license state and IsEvaluation. When IsEvaluation is false it
 * shows an activation link, an optional web link chosen by a code from LicenseResource4.i, and an
 * about button when a reset action exists. When it is true it shows read-only detail text instead.
 * Link handlers open URLs through the shell and ignore failures.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using GrapeCity.Common;
using GrapeCity.Common.Resources;

internal class LicenseDialog6<T0> : Form where T0 : LicensedProduct2, new()
{
	T0 product;
	ILicenseInfo<T0> licenseInfo;
	/// <summary>
	/// Reset action; when null the about button stays hidden.
	/// </summary>
	private Action continueAction;
	private System.ComponentModel.IContainer components;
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

    void OnContinueButtonClicked(object sender, EventArgs e)
    {
        continueAction();
    }

	public LicenseDialog6(T0 product, ILicenseInfo<T0> conf, Action resetAction)
	{
		this.product = product;
		this.licenseInfo = conf;
        continueAction = resetAction;

        // Must run first, because UpdateLicenseView writes to the controls it creates.
        InitializeComponent();
		UpdateLicenseView();
        if (continueAction == null)
            AboutButton.Visible = false;
		// Keeps the dialog above other windows, including the host application.
		TopMost = true;
	}

	protected override void OnActivated(EventArgs e)
	{
		// Keyboard focus returns to OK each time the form is activated.
		this.OkButton.Focus();
		base.OnActivated(e);
	}

	protected virtual void UpdateLicenseView()
	{
		T0 p = this.product;
		bool evaluation = this.licenseInfo.IsEvaluation;
		ActivationState4 state = this.licenseInfo.State;
		int status = this.licenseInfo.GetStatus();

        // LicenseResource4.a maps the state to one of three SpinDirection codes: Unspecified gives
        // a green header with white text, while Up and Down give orange with black and differ only
        // in icon. Other values keep the designer defaults.
        switch (LicenseResource4.a(this.licenseInfo.State))
		{
			case SpinDirection.Unspecified:
				this.HeaderIcon.Image = new Bitmap(LicenseResource4.az);
				this.HeaderPanel.BackColor = System.Drawing.Color.Green;
				this.HeaderText.ForeColor = System.Drawing.Color.White;
				break;
			case SpinDirection.Up:
				this.HeaderIcon.Image = new Bitmap(LicenseResource4.ba);
				this.HeaderPanel.BackColor = System.Drawing.Color.Orange;
				this.HeaderText.ForeColor = System.Drawing.Color.Black;
				break;
			case SpinDirection.Down:
				this.HeaderIcon.Image = new Bitmap(LicenseResource4.ay);
				this.HeaderPanel.BackColor = System.Drawing.Color.Orange;
				this.HeaderText.ForeColor = System.Drawing.Color.Black;
				break;
		}

        this.Icon = new Icon(LicenseResource4.bb);
        this.Text = LicenseResource4.b();

		this.HeaderText.Text = LicenseResource4.g(p, evaluation, state, status);
		// Scales the default size by 1.25, e.g. 8.25pt becomes 10.3125pt.
		this.HeaderText.Font = new Font(Control.DefaultFont.FontFamily, Control.DefaultFont.Size * 1.25f);
        CalendarView er;
        // Besides the body text, i returns through er the code that selects the web link.
        this.BodyText.Text = LicenseResource4.i(p, evaluation, state, status, out er);

		if (!evaluation)
		{
			this.BodyDetailHeader.Visible = false;
			this.BodyDetail.Visible = false;
			this.BodyActivateLink.Visible = true;
			this.BodyActivateLink.Text = LicenseResource4.k();
            // Handlers are added with +=, so every call to this virtual method attaches another
            // one.
            this.BodyActivateLink.LinkClicked += OnActivateLinkClicked;
			// Day means no web link; each of the five other listed codes attaches its own handler,
			// and an unlisted code shows the text with no handler.
			if (er != CalendarView.Day)
			{
				this.BodyWebLink.Visible = true;
				this.BodyWebLink.Text = LicenseResource4.l(er);
				switch (er)
				{
					case CalendarView.Month:
						this.BodyWebLink.LinkClicked += OnBuyLinkClicked;
						break;
					case CalendarView.Year:
						this.BodyWebLink.LinkClicked += OnRenewLinkClicked;
						break;
					case CalendarView.Decade:
						this.BodyWebLink.LinkClicked += OnUpgradeLinkClicked;
						break;
					case CalendarView.Century:
						this.BodyWebLink.LinkClicked += OnSupportLinkClicked;
						break;
					case CalendarView.Era:
						this.BodyWebLink.LinkClicked += OnDetailsLinkClicked;
						break;
					default:
						break;
				}
			}
			this.AboutButton.Text = LicenseResource4.d();
            if (continueAction == null)
                AboutButton.Visible = false;
            else
            {
                AboutButton.Visible = true;
                // The lambda reads the field when clicked and runs the reset action.
                AboutButton.Click += (s, e) => continueAction();
            }
        }
		else
		{
			this.BodyDetailHeader.Visible = true;
			this.BodyDetail.Visible = true;
			this.BodyWebLink.Visible = false;
			this.BodyActivateLink.Visible = false;
            this.AboutButton.Visible = false;

            this.BodyDetailHeader.Text = LicenseResource4.f();
			// Detail text is built from the license's BaseDate, CompanyName and ProductCode.
			this.BodyDetail.Text = LicenseResource4.m(p, evaluation, state, this.licenseInfo.BaseDate, this.licenseInfo.CompanyName, this.licenseInfo.ProductCode);
		}
		this.OkButton.Text = LicenseResource4.c();
	}

	protected void OnActivateLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		ProductLicenseProvider<T0>.LaunchLicenseManager();
	}

	protected void OnBuyLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			// UseShellExecute is needed to open a URL in the default browser on .NET Core; any
			// failure, such as no browser, is swallowed.
			Process.Start(new ProcessStartInfo(HelpLinks2.GetStartedUrl) { UseShellExecute = true });
		}
		catch { }
	}

	protected void OnRenewLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			Process.Start(new ProcessStartInfo(HelpLinks2.GetStartedUrlAlternate) { UseShellExecute = true });
		}
		catch { }
	}

	protected void OnUpgradeLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			Process.Start(new ProcessStartInfo(HelpLinks2.PricingUrl) { UseShellExecute = true });
		}
		catch { }
	}

	protected void OnSupportLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			Process.Start(new ProcessStartInfo(HelpLinks2.OnlineLicenseUrl) { UseShellExecute = true });
		}
		catch { }
	}

	protected void OnDetailsLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			Process.Start(new ProcessStartInfo(HelpLinks2.FaqUrl) { UseShellExecute = true });
		}
		catch { }
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Lays out a header docked top, a footer docked bottom and a top-down, non-wrapping body that
	/// fills the rest; the body is added first so it takes only the space left by the two panels.
	/// OK is both AcceptButton and CancelButton with DialogResult.OK, so Enter and Escape both
	/// close the dialog as OK. Scaling follows DPI against a 96 dpi base.
	/// </summary>
	private void InitializeComponent()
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
		((System.ComponentModel.ISupportInitialize)this.HeaderIcon).BeginInit();
		this.FooterPanel.SuspendLayout();
		this.BodyPanel.SuspendLayout();
		this.SuspendLayout();
		// 
		// headerPanel
		// 
		this.HeaderPanel.AutoSize = true;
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
		((System.ComponentModel.ISupportInitialize)this.HeaderIcon).EndInit();
		this.FooterPanel.ResumeLayout(false);
		this.FooterPanel.PerformLayout();
		this.BodyPanel.ResumeLayout(false);
		this.BodyPanel.PerformLayout();
		this.ResumeLayout(false);
		this.AutoScaleDimensions = new SizeF(96f, 96f);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.PerformLayout();
	}
}
