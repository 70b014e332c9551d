/*
 * Shows an always-on-top dialog that reports how many days a beta assembly has left, or that it
 * has expired. The constructor stores its arguments, builds the controls and then fills them
 * through ApplyLicenseState. That method picks the header colours and icon from the day count and
 * writes a body message with the expiry date. It takes the header, label, detail and button text
 * from the licensing resources and the validator's data.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.Common;
using GrapeCity.Common.Resources;

internal class LicenseDialog3<T> : Form
	where T : IProductModel, new()
{
	private readonly T _resource;
	private readonly IProductLicensing<T> _validator;
	private readonly int _remaining;
	private readonly string _fakeAssembly;

	IContainer components = null;

	protected Panel HeaderPanel;
	protected Panel FooterPanel;
	protected Button OkButton;
	protected Label HeaderText;
	protected PictureBox HeaderIcon;
	protected FlowLayoutPanel ContentPanel;
	protected Label BodyText;
	protected Label BodyDetailHeader;
	protected TextBox BodyDetail;

	public LicenseDialog3(T resource, IProductLicensing<T> validator, int remaining, string fakeAssembly = null)
	{
		_resource = resource;
		_validator = validator;
		_remaining = remaining;
		_fakeAssembly = fakeAssembly;

		// Must run before ApplyLicenseState, which writes to the controls created here and would
		// otherwise hit null fields.
		InitializeComponent();
		ApplyLicenseState();

		this.TopMost = true;
	}

	protected override void OnActivated(EventArgs e)
	{
		this.OkButton.Focus();
		base.OnActivated(e);
	}

	protected virtual void ApplyLicenseState()
	{
		var resource = _resource;
		var trail = _validator.IsTrialMode;
		// The state has two levels, but the header look below has three because of the extra
		// five-day threshold.
		var state = _remaining <= 0
			? ActivationState.Invalid
			: ActivationState.Trial;

		// For example, 10 days gives Active (green), 5 or 3 gives Trial (orange), and 0 or -2
		// gives Expired.
		var icon = _remaining > 0
			? (_remaining > 5 ? SuggestionMode.Active : SuggestionMode.Trial)
			: SuggestionMode.Expired;

		switch (icon)
		{
			case SuggestionMode.Active:
				this.HeaderIcon.Image = new Bitmap(LicenseResource1.resource_ok);
				this.HeaderPanel.BackColor = Color.Green;
				this.HeaderText.ForeColor = Color.White;
				break;
			case SuggestionMode.Trial:
				this.HeaderIcon.Image = new Bitmap(LicenseResource1.resource_warning);
				this.HeaderPanel.BackColor = Color.Orange;
				this.HeaderText.ForeColor = Color.Black;
				break;
			case SuggestionMode.Expired:
				this.HeaderIcon.Image = new Bitmap(LicenseResource1.resource_error);
				this.HeaderPanel.BackColor = Color.Orange;
				this.HeaderText.ForeColor = Color.Black;
				break;
		}

		this.Icon = new Icon(LicenseResource1.resourceFormIcon);
		this.Text = LicenseResource1.ProductName();
		if (_remaining > 0)
		{
			// With 3 days left, this shows the date three days after today, in the current
			// culture's long date format.
			this.BodyText.Text = "This assembly is currently in BETA testing and will expire\r\non " + DateTime.Today.AddDays(_remaining).ToLongDateString() + ".";
		}
		else
		{
			this.BodyText.Text = "The BETA test period for this assembly has ended.\r\nTo continue using this product, please visit our website or contact us to obtain the latest version.";
		}
		this.HeaderText.Text = LicenseResource1.CalculateVerbiage(resource, trail, state, _remaining);
		// Scales the default font size by 1.25, so an 8pt default becomes 10pt.
		this.HeaderText.Font = new Font(DefaultFont.FontFamily, DefaultFont.Size * 1.25f);
		this.BodyDetailHeader.Text = LicenseResource1.GetLabel();
		this.BodyDetail.Text = LicenseResource1.CalculateDetail(resource, trail, state, _validator.BaseDate, _validator.LicenseRegion, _validator.LicenseCompany);

		if (!string.IsNullOrEmpty(_fakeAssembly))
		{
			var tname = resource.GetType().Assembly.GetName().Name;
			// Replace swaps every occurrence of the assembly's short name, including any inside
			// longer words.
			var replaced = this.BodyDetail.Text.Replace(tname, _fakeAssembly);
			this.BodyDetail.Text = replaced;
		}

		this.OkButton.Text = LicenseResource1.GetOkButtonText();
	}

	protected override void Dispose(bool disposing)
	{
		// The container is disposed only on an explicit Dispose call, not during finalization.
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Windows Form Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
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
		this.HeaderIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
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

	#endregion
}
