/*
 * A modal WinForms dialog that describes a product's license state. The constructor builds the
 * controls, then ApplyLicenseState reads the registration's evaluation flag, activation state and
 * day count. LicenseResource3 supplies the header style and texts, and the links are wired from
 * them. An evaluation registration gets a read-only detail box; any other gets an activation link
 * and an optional web link. The optional continue action is the only thing the About button can
 * run.
 */
using C1.Util.Licensing;
using GrapeCity.Common;
using GrapeCity.Common.Resources;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Each TProduct is cast through object to LicensedProduct whenever it is passed to
/// LicenseResource3.
/// </summary>
internal class GenericLicenseProvider<TProduct> : Form where TProduct : LicensedProduct, new()
{
	private TProduct product;

	private IProductRegistration<TProduct> licenseInfo;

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
	/// InitializeComponent must run before ApplyLicenseState, which writes to the controls it
	/// creates. ApplyLicenseState reads registration at once, so registration must not be null. A
	/// null onContinue hides the About button.
	/// </summary>
	public GenericLicenseProvider(TProduct productInfo, IProductRegistration<TProduct> registration, Action onContinue)
	{
		product = productInfo;
		licenseInfo = registration;
		continueAction = onContinue;
		InitializeComponent();
		ApplyLicenseState();
		if (continueAction == null)
		{
			AboutButton.Visible = false;
		}
		base.TopMost = true;
	}

	/// <summary>
	/// Focusing OK on each activation lets Enter close the dialog; Escape also closes it, because
	/// OK is both the accept button and the cancel button.
	/// </summary>
	protected override void OnActivated(EventArgs e)
	{
		OkButton.Focus();
		base.OnActivated(e);
	}

	/// <summary>
	/// Runs once, from the constructor. Handlers are attached with +=, so calling it again would
	/// attach each link handler a second time.
	/// </summary>
	protected virtual void ApplyLicenseState()
	{
		TProduct current = product;
		bool evaluation = licenseInfo.IsEvaluation;
		ActivationState3 state = licenseInfo.i;
		int daysLeft = licenseInfo.s();
		// Below gives a green header with white text; Above and Auto give an orange header with
		// black text and different icons. Any other value leaves the header as InitializeComponent
		// left it.
		switch (LicenseResource3.c(licenseInfo.i))
		{
		case DropDownPosition.Below:
			HeaderIcon.Image = new Bitmap(LicenseResource3.az);
			HeaderPanel.BackColor = Color.Green;
			HeaderText.ForeColor = Color.White;
			break;
		case DropDownPosition.Above:
			HeaderIcon.Image = new Bitmap(LicenseResource3.ba);
			HeaderPanel.BackColor = Color.Orange;
			HeaderText.ForeColor = Color.Black;
			break;
		case DropDownPosition.Auto:
			HeaderIcon.Image = new Bitmap(LicenseResource3.ay);
			HeaderPanel.BackColor = Color.Orange;
			HeaderText.ForeColor = Color.Black;
			break;
		}
		base.Icon = new Icon(LicenseResource3.bb);
		Text = LicenseResource3.d();
		HeaderText.Text = LicenseResource3.i((LicensedProduct)(object)current, evaluation, state, daysLeft);
		HeaderText.Font = new Font(DefaultFont.FontFamily, DefaultFont.Size * 1.25f);
		BodyText.Text = LicenseResource3.k((LicensedProduct)(object)current, evaluation, state, daysLeft, out var actionLinkType);
		if (!evaluation)
		{
			BodyDetailHeader.Visible = false;
			BodyDetail.Visible = false;
			BodyActivateLink.Visible = true;
			BodyActivateLink.Text = LicenseResource3.m();
			BodyActivateLink.LinkClicked += new LinkLabelLinkClickedEventHandler(OnActivateLinkClicked);
			// Normal means no web link. Each of the other five listed values binds one HelpLinks
			// handler, and an unlisted value shows the text with no handler.
			if (actionLinkType != RibbonItemState.Normal)
			{
				BodyWebLink.Visible = true;
				BodyWebLink.Text = LicenseResource3.n(actionLinkType);
				switch (actionLinkType)
				{
				case RibbonItemState.Hover:
					BodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler(OpenPurchaseLink);
					break;
				case RibbonItemState.Pressed:
					BodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler(OpenActivationLink);
					break;
				case RibbonItemState.Disabled:
					BodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler(OpenTrialLink);
					break;
				case RibbonItemState.Focused:
					BodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler(OpenSupportLink);
					break;
				case RibbonItemState.Checked:
					BodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler(OpenDetailsLink);
					break;
				}
			}
			AboutButton.Text = LicenseResource3.f();
			// For a non-evaluation registration the About button shows only when there is a
			// continue action. Clicking it runs that action without closing the form.
			if (continueAction == null)
			{
				AboutButton.Visible = false;
			}
			else
			{
				AboutButton.Visible = true;
				AboutButton.Click += delegate
				{
					continueAction();
				};
			}
		}
		else
		{
			// An evaluation registration shows only the detail box: both links and the About
			// button are hidden, and the detail text comes from o with the base date, the
			// activation flag and t.
			BodyDetailHeader.Visible = true;
			BodyDetail.Visible = true;
			BodyWebLink.Visible = false;
			BodyActivateLink.Visible = false;
			AboutButton.Visible = false;
			BodyDetailHeader.Text = LicenseResource3.h();
			BodyDetail.Text = LicenseResource3.o((LicensedProduct)(object)current, evaluation, state, (DateTime?)licenseInfo.BaseDate, licenseInfo.IsActivated, licenseInfo.t);
		}
		OkButton.Text = LicenseResource3.e();
	}

	protected void OnActivateLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		IRibbonItemLayout<TProduct>.LaunchLicenseManager();
	}

	/// <summary>
	/// Each link handler opens one HelpLinks address through the shell. Any failure to start the
	/// process is swallowed, so the dialog stays open.
	/// </summary>
	protected void OpenPurchaseLink(object sender, LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			Process.Start(new ProcessStartInfo
			{
				FileName = HelpLinks.GetStartedUrl,
				UseShellExecute = true
			});
		}
		catch
		{
		}
	}

	protected void OpenActivationLink(object sender, LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			Process.Start(new ProcessStartInfo
			{
				FileName = HelpLinks.GetStartedFallbackUrl,
				UseShellExecute = true
			});
		}
		catch
		{
		}
	}

	protected void OpenTrialLink(object sender, LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			Process.Start(new ProcessStartInfo
			{
				FileName = HelpLinks.PricingUrl,
				UseShellExecute = true
			});
		}
		catch
		{
		}
	}

	protected void OpenSupportLink(object sender, LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			Process.Start(new ProcessStartInfo
			{
				FileName = HelpLinks.OnlineLicenseDocsUrl,
				UseShellExecute = true
			});
		}
		catch
		{
		}
	}

	protected void OpenDetailsLink(object sender, LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			Process.Start(new ProcessStartInfo
			{
				FileName = HelpLinks.FaqUrl,
				UseShellExecute = true
			});
		}
		catch
		{
		}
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
	/// Builds the controls with layout suspended and resumes the child panels first. The body is
	/// added first with Fill docking, so it takes the space left between the top header and the
	/// bottom footer. Dpi scaling from a 96-dpi base resizes the form on other DPI settings.
	/// </summary>
	private void InitializeComponent()
	{
		HeaderPanel = new Panel();
		HeaderText = new Label();
		HeaderIcon = new PictureBox();
		FooterPanel = new Panel();
		AboutButton = new Button();
		OkButton = new Button();
		BodyPanel = new FlowLayoutPanel();
		BodyText = new Label();
		BodyWebLink = new LinkLabel();
		BodyActivateLink = new LinkLabel();
		BodyDetailHeader = new Label();
		BodyDetail = new TextBox();
		HeaderPanel.SuspendLayout();
		((ISupportInitialize)HeaderIcon).BeginInit();
		FooterPanel.SuspendLayout();
		BodyPanel.SuspendLayout();
		SuspendLayout();
		HeaderPanel.AutoSize = true;
		HeaderPanel.Controls.Add(HeaderText);
		HeaderPanel.Controls.Add(HeaderIcon);
		HeaderPanel.Dock = DockStyle.Top;
		HeaderPanel.Location = new Point(0, 0);
		HeaderPanel.Name = "headerPanel";
		HeaderPanel.Padding = new Padding(2);
		HeaderPanel.Size = new Size(400, 50);
		HeaderPanel.TabIndex = 0;
		HeaderText.AutoSize = true;
		HeaderText.Location = new Point(48, 7);
		HeaderText.Margin = new Padding(0, 5, 5, 5);
		HeaderText.MaximumSize = new Size(345, 0);
		HeaderText.MinimumSize = new Size(345, 0);
		HeaderText.Name = "headerText";
		HeaderText.Size = new Size(345, 13);
		HeaderText.TabIndex = 0;
		HeaderIcon.Location = new Point(7, 7);
		HeaderIcon.Margin = new Padding(5);
		HeaderIcon.Name = "headerIcon";
		HeaderIcon.Size = new Size(36, 36);
		HeaderIcon.SizeMode = PictureBoxSizeMode.StretchImage;
		HeaderIcon.TabIndex = 0;
		HeaderIcon.TabStop = false;
		FooterPanel.AutoSize = true;
		FooterPanel.Controls.Add(AboutButton);
		FooterPanel.Controls.Add(OkButton);
		FooterPanel.Dock = DockStyle.Bottom;
		FooterPanel.Location = new Point(0, 286);
		FooterPanel.Name = "footerPanel";
		FooterPanel.Size = new Size(400, 38);
		FooterPanel.TabIndex = 2;
		AboutButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
		AboutButton.AutoSize = true;
		AboutButton.Location = new Point(7, 7);
		AboutButton.Margin = new Padding(5);
		AboutButton.Name = "aboutButton";
		AboutButton.Size = new Size(80, 24);
		AboutButton.TabIndex = 0;
		AboutButton.UseVisualStyleBackColor = true;
		OkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		OkButton.AutoSize = true;
		OkButton.DialogResult = DialogResult.OK;
		OkButton.Location = new Point(313, 7);
		OkButton.Margin = new Padding(5);
		OkButton.Name = "okButton";
		OkButton.Size = new Size(80, 24);
		OkButton.TabIndex = 1;
		OkButton.UseVisualStyleBackColor = true;
		BodyPanel.AutoSize = true;
		BodyPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		BodyPanel.Controls.Add(BodyText);
		BodyPanel.Controls.Add(BodyWebLink);
		BodyPanel.Controls.Add(BodyActivateLink);
		BodyPanel.Controls.Add(BodyDetailHeader);
		BodyPanel.Controls.Add(BodyDetail);
		BodyPanel.Dock = DockStyle.Fill;
		BodyPanel.FlowDirection = FlowDirection.TopDown;
		BodyPanel.Location = new Point(0, 50);
		BodyPanel.Name = "flowLayoutPanel1";
		BodyPanel.Padding = new Padding(2);
		BodyPanel.Size = new Size(400, 236);
		BodyPanel.TabIndex = 1;
		BodyPanel.WrapContents = false;
		BodyText.AutoSize = true;
		BodyText.Location = new Point(7, 7);
		BodyText.Margin = new Padding(5);
		BodyText.MaximumSize = new Size(386, 0);
		BodyText.MinimumSize = new Size(386, 70);
		BodyText.Name = "bodyText";
		BodyText.Size = new Size(386, 70);
		BodyText.TabIndex = 0;
		BodyWebLink.AutoSize = true;
		BodyWebLink.Location = new Point(12, 82);
		BodyWebLink.Margin = new Padding(10, 0, 10, 0);
		BodyWebLink.Name = "bodyWebLink";
		BodyWebLink.Size = new Size(0, 13);
		BodyWebLink.TabIndex = 1;
		BodyActivateLink.AutoSize = true;
		BodyActivateLink.Location = new Point(12, 95);
		BodyActivateLink.Margin = new Padding(10, 0, 10, 0);
		BodyActivateLink.Name = "bodyActivateLink";
		BodyActivateLink.Size = new Size(0, 13);
		BodyActivateLink.TabIndex = 2;
		BodyDetailHeader.AutoSize = true;
		BodyDetailHeader.Location = new Point(7, 113);
		BodyDetailHeader.Margin = new Padding(5, 5, 5, 0);
		BodyDetailHeader.Name = "bodyDetailHeader";
		BodyDetailHeader.Size = new Size(0, 13);
		BodyDetailHeader.TabIndex = 3;
		BodyDetail.Location = new Point(7, 131);
		BodyDetail.Margin = new Padding(5);
		BodyDetail.Multiline = true;
		BodyDetail.Name = "bodyDetail";
		BodyDetail.ReadOnly = true;
		BodyDetail.Size = new Size(386, 100);
		BodyDetail.TabIndex = 4;
		BodyDetail.WordWrap = false;
		base.AcceptButton = OkButton;
		base.CancelButton = OkButton;
		this.AutoSize = true;
		base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		BackColor = SystemColors.Window;
		base.ClientSize = new Size(400, 324);
		base.Controls.Add(BodyPanel);
		base.Controls.Add(FooterPanel);
		base.Controls.Add(HeaderPanel);
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "LicenseDialog";
		base.StartPosition = FormStartPosition.CenterScreen;
		HeaderPanel.ResumeLayout(performLayout: false);
		HeaderPanel.PerformLayout();
		((ISupportInitialize)HeaderIcon).EndInit();
		FooterPanel.ResumeLayout(performLayout: false);
		FooterPanel.PerformLayout();
		BodyPanel.ResumeLayout(performLayout: false);
		BodyPanel.PerformLayout();
		ResumeLayout(performLayout: false);
		AutoScaleDimensions = new SizeF(96f, 96f);
		AutoScaleMode = AutoScaleMode.Dpi;
		PerformLayout();
	}

	private void OnContinueClicked(object sender, EventArgs e)
	{
		continueAction();
	}
}
