/*
 * Shows a top-most Windows Forms dialog about a time-limited build of a licensed product. The
 * constructor stores the product info, the runtime license state, the day count and an optional
 * display name. It then builds the controls in InitializeComponent and only afterwards calls
 * ConfigureLicenseView, which needs those controls to exist. ConfigureLicenseView fills in the
 * header style, icons and texts, taking the evaluation flag, base date, company name and product
 * code from the license state.
 */
using GrapeCity.Common;
using GrapeCity.Common.Resources;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

class LicenseDialog7<T> : Form
	where T : LicensedProduct3, new()
{
	//Public
	public LicenseDialog7(T prodInfo, ILicenseState<T> runLicense, int trialDays, string productName = null)
	{
		_prodInfo = prodInfo;
		_runLicense = runLicense;
		_trialDays = trialDays;
		_productName = productName;
		InitializeComponent();
		ConfigureLicenseView();

		TopMost = true;
	}

	protected override void OnActivated(EventArgs e)
	{
		this.OkButton.Focus();
		base.OnActivated(e);
	}

	protected virtual void ConfigureLicenseView()
	{
		var prodInfo = _prodInfo;
		var isTrial = _runLicense.IsEvaluation;
		// Any positive day count maps to the TrialExpired state passed to the resource helpers,
		// and zero or a negative count maps to Licensed.
		var state = _trialDays > 0 ? ActivationState2.TrialExpired : ActivationState2.Licensed;

		ZoomMode mode;
		// The day count picks the header style: more than 5 days gives Fit (info icon, green), 1
		// to 5 gives Width (warning icon, orange), and zero or less gives Custom (error icon,
		// orange). For example, 3 days selects the warning header.
		if (_trialDays > 0)
		{
			if (_trialDays > 5)
			{
				mode = ZoomMode.Fit;
			}
			else
			{
				mode = ZoomMode.Width;
			}
		}
		else
		{
			mode = ZoomMode.Custom;
		}

		switch (mode)
		{
			case ZoomMode.Fit:
				this.HeaderIcon.Image = new Bitmap(LicenseResource2.InfoStream);
				this.HeaderPanel.BackColor = Color.Green;
				this.HeaderText.ForeColor = Color.White;
				break;

			case ZoomMode.Width:
				this.HeaderIcon.Image = new Bitmap(LicenseResource2.WarningStream);
				this.HeaderPanel.BackColor = Color.Orange;
				this.HeaderText.ForeColor = Color.Black;
				break;

			case ZoomMode.Custom:
				this.HeaderIcon.Image = new Bitmap(LicenseResource2.ErrorStream);
				this.HeaderPanel.BackColor = Color.Orange;
				this.HeaderText.ForeColor = Color.Black;
				break;
		}

		//set dialog design
		this.Icon = new Icon(LicenseResource2.LogomarkStream);
		this.Text = LicenseResource2.GetDialogText();

		if (_trialDays > 0)
		{
			// The date shown is today plus the day count, formatted with the current culture's
			// long date pattern.
			this.BodyText.Text = "This assembly is currently in BETA testing and will expire\r\non " + DateTime.Today.AddDays(_trialDays).ToLongDateString() + ".";
		}
		else
		{
			this.BodyText.Text = "The BETA test period for this assembly has ended.\r\nTo continue using this product, please visit our website or contact us to obtain the latest version.";
		}
		this.HeaderText.Text = LicenseResource2.GetDesignHeader(prodInfo, isTrial, state, _trialDays);
		this.HeaderText.Font = new Font(Control.DefaultFont.FontFamily, Control.DefaultFont.Size * 1.25f);
		this.BodyDetailHeader.Text = LicenseResource2.GetRunBodyDetailHeader();
		this.BodyDetail.Text = LicenseResource2.GetRunBodyDetail(prodInfo, isTrial, state, _runLicense.BaseDate, _runLicense.CompanyName, _runLicense.ProductCode);
		// When a display name is given, every occurrence of the assembly name of the product type
		// in the detail text is replaced by it.
		if (!string.IsNullOrEmpty(_productName))
		{
			var name = prodInfo.GetType().Assembly.GetName().Name;
			var body = this.BodyDetail.Text.Replace(name, _productName);
			this.BodyDetail.Text = body;
		}
		this.OkButton.Text = LicenseResource2.GetOkButtonText();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && _components != null)
		{
			_components.Dispose();
		}
		base.Dispose(disposing);
	}

	void InitializeComponent()
	{
		this.HeaderPanel = new Panel();
		this.HeaderText = new Label();
		this.HeaderIcon = new PictureBox();
		this.FooterPanel = new Panel();
		this.OkButton = new Button();
		this.BodyPanel = new FlowLayoutPanel();
		this.BodyText = new Label();
		this.BodyDetailHeader = new Label();
		this.BodyDetail = new TextBox();
		this.HeaderPanel.SuspendLayout();
		((ISupportInitialize)this.HeaderIcon).BeginInit();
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
		this.FooterPanel.Controls.Add(this.OkButton);
		this.FooterPanel.Dock = DockStyle.Bottom;
		this.FooterPanel.Location = new Point(0, 286);
		this.FooterPanel.Name = "footerPanel";
		this.FooterPanel.Size = new Size(400, 38);
		this.FooterPanel.TabIndex = 2;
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
		((ISupportInitialize)this.HeaderIcon).EndInit();
		this.FooterPanel.ResumeLayout(false);
		this.FooterPanel.PerformLayout();
		this.BodyPanel.ResumeLayout(false);
		this.BodyPanel.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	//Private
	T _prodInfo;
	ILicenseState<T> _runLicense;
	int _trialDays;
	string _productName;
	IContainer _components;

	protected Panel HeaderPanel;
	protected Panel FooterPanel;
	protected Button OkButton;
	protected Label HeaderText;
	protected PictureBox HeaderIcon;
	protected FlowLayoutPanel BodyPanel;
	protected Label BodyText;
	protected Label BodyDetailHeader;
	protected TextBox BodyDetail;
}
