/*
 * Builds a fixed-size about dialog whose displayed text all comes from abstract properties that
 * subclasses supply. The constructor first creates the controls with design-time text.
 * InitializeLocallizedInformations then overwrites that text from the properties and loads the
 * background image and icon. The background is rescaled when the display resolution is not 96 DPI.
 * The OK button closes the form and is both its accept and cancel button, and clicking the link
 * opens WebURL.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Licenses
{
	internal abstract class AboutBoxForm : Form
	{
		private IContainer components;

		private Label _labelProductName;

		private LinkLabel _linkLabelWebHome;

		private Label _labelCopyRight;

		private Label _labelLawInformation;

		private GroupBox _groupVersionInfomation;

		private Label _labelAssemblyVersion;

		private Label _labelFileVersion;

		private Label _labelAssemblyVersionPrompt;

		private Label _labelFileVersionPrompt;

		private Button _buttonOK;

		/// <summary>
		/// These properties are read from the base constructor, so overrides must already work
		/// before a subclass's constructor body runs.
		/// </summary>
		protected internal abstract string CopyrightYear { get; }

		protected internal abstract string Title { get; }

		protected internal abstract string ProductSeries { get; }

		protected internal abstract string ProductName { get; }

		protected internal abstract string Copyright { get; }

		protected internal abstract string WebURL { get; }

		protected internal abstract string VersionPrompt { get; }

		protected internal abstract string FileVersionPrompt { get; }

		protected internal abstract string FileVersion { get; }

		protected internal abstract string AssemblyVersionPrompt { get; }

		protected internal abstract string AssemblyVersion { get; }

		protected internal abstract string ManufacturerName { get; }

		protected internal abstract string CompanyAddress { get; }

		protected internal abstract string LawInformation { get; }

		protected internal abstract string OKButtonCaption { get; }

		internal AboutBoxForm()
		{
			this.DoubleBuffered = true;
			// InitializeComponent must create the controls first, or the text assignments that
			// follow would hit null fields.
			this.InitializeComponent();
			this.InitializeLocallizedInformations();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this._labelProductName = new System.Windows.Forms.Label();
			this._linkLabelWebHome = new System.Windows.Forms.LinkLabel();
			this._labelCopyRight = new System.Windows.Forms.Label();
			this._labelLawInformation = new System.Windows.Forms.Label();
			this._groupVersionInfomation = new System.Windows.Forms.GroupBox();
			this._labelAssemblyVersion = new System.Windows.Forms.Label();
			this._labelFileVersion = new System.Windows.Forms.Label();
			this._labelAssemblyVersionPrompt = new System.Windows.Forms.Label();
			this._labelFileVersionPrompt = new System.Windows.Forms.Label();
			this._buttonOK = new System.Windows.Forms.Button();
			this._groupVersionInfomation.SuspendLayout();
			base.SuspendLayout();
			this._labelProductName.AutoSize = true;
			this._labelProductName.BackColor = System.Drawing.Color.Transparent;
			this._labelProductName.Font = new System.Drawing.Font("Meiryo", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 128);
			this._labelProductName.Location = new System.Drawing.Point(180, 8);
			this._labelProductName.Name = "_labelProductName";
			this._labelProductName.Size = new System.Drawing.Size(284, 28);
			this._labelProductName.TabIndex = 10;
			this._labelProductName.Text = "InputMan for ASP.NET 3.0J";
			this._linkLabelWebHome.AutoSize = true;
			this._linkLabelWebHome.BackColor = System.Drawing.Color.Transparent;
			this._linkLabelWebHome.Location = new System.Drawing.Point(182, 210);
			this._linkLabelWebHome.Name = "_linkLabelWebHome";
			this._linkLabelWebHome.Size = new System.Drawing.Size(159, 13);
			this._linkLabelWebHome.TabIndex = 1;
			this._linkLabelWebHome.TabStop = true;
			this._linkLabelWebHome.Text = "http://product.example";
			this._linkLabelWebHome.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkLabelWebHomeLinkClicked);
			this._labelCopyRight.AutoSize = true;
			this._labelCopyRight.BackColor = System.Drawing.Color.Transparent;
			this._labelCopyRight.Location = new System.Drawing.Point(182, 230);
			this._labelCopyRight.Name = "_labelCopyRight";
			this._labelCopyRight.Size = new System.Drawing.Size(278, 13);
			this._labelCopyRight.TabIndex = 7;
			this._labelCopyRight.Text = "Copyright © 2015 GrapeCity, inc. All rights reserved.";
			this._labelLawInformation.BackColor = System.Drawing.Color.Transparent;
			this._labelLawInformation.Location = new System.Drawing.Point(182, 135);
			this._labelLawInformation.Name = "_labelLawInformation";
			this._labelLawInformation.Size = new System.Drawing.Size(273, 88);
			this._labelLawInformation.TabIndex = 12;
			this._labelLawInformation.Text = "この製品は、日本国著作権法および国際条約によって保護されています。この製品の全部または一部を無断で複製したり、正規のライセンスに拠らずランタイムを再配布すると、著作権の侵害になりますのでご注意ください。";
			this._groupVersionInfomation.BackColor = System.Drawing.Color.Transparent;
			this._groupVersionInfomation.Controls.Add(this._labelAssemblyVersion);
			this._groupVersionInfomation.Controls.Add(this._labelFileVersion);
			this._groupVersionInfomation.Controls.Add(this._labelAssemblyVersionPrompt);
			this._groupVersionInfomation.Controls.Add(this._labelFileVersionPrompt);
			this._groupVersionInfomation.ForeColor = System.Drawing.Color.Black;
			this._groupVersionInfomation.Location = new System.Drawing.Point(185, 50);
			this._groupVersionInfomation.Name = "_groupVersionInfomation";
			this._groupVersionInfomation.Size = new System.Drawing.Size(264, 69);
			this._groupVersionInfomation.TabIndex = 11;
			this._groupVersionInfomation.TabStop = false;
			this._groupVersionInfomation.Text = "製品の詳細情報";
			this._labelAssemblyVersion.AutoSize = true;
			this._labelAssemblyVersion.Location = new System.Drawing.Point(173, 37);
			this._labelAssemblyVersion.Name = "_labelAssemblyVersion";
			this._labelAssemblyVersion.Size = new System.Drawing.Size(70, 13);
			this._labelAssemblyVersion.TabIndex = 4;
			this._labelAssemblyVersion.Text = "2.0.2007.207";
			this._labelFileVersion.AutoSize = true;
			this._labelFileVersion.Location = new System.Drawing.Point(173, 20);
			this._labelFileVersion.Name = "_labelFileVersion";
			this._labelFileVersion.Size = new System.Drawing.Size(70, 13);
			this._labelFileVersion.TabIndex = 3;
			this._labelFileVersion.Text = "2.0.2007.207";
			this._labelAssemblyVersionPrompt.AutoSize = true;
			this._labelAssemblyVersionPrompt.Location = new System.Drawing.Point(20, 37);
			this._labelAssemblyVersionPrompt.Name = "_labelAssemblyVersionPrompt";
			this._labelAssemblyVersionPrompt.Size = new System.Drawing.Size(99, 13);
			this._labelAssemblyVersionPrompt.TabIndex = 1;
			this._labelAssemblyVersionPrompt.Text = "アセンブリバージョン:";
			this._labelFileVersionPrompt.AutoSize = true;
			this._labelFileVersionPrompt.Location = new System.Drawing.Point(20, 20);
			this._labelFileVersionPrompt.Name = "_labelFileVersionPrompt";
			this._labelFileVersionPrompt.Size = new System.Drawing.Size(89, 13);
			this._labelFileVersionPrompt.TabIndex = 0;
			this._labelFileVersionPrompt.Text = "ファイルバージョン:";
			this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._buttonOK.FlatStyle = FlatStyle.System;
			this._buttonOK.Location = new System.Drawing.Point(374, 319);
			this._buttonOK.Name = "_buttonOK";
			this._buttonOK.Size = new System.Drawing.Size(106, 25);
			this._buttonOK.TabIndex = 0;
			this._buttonOK.Text = "OK";
			this._buttonOK.UseVisualStyleBackColor = true;
			this._buttonOK.Click += new System.EventHandler(this.OnButtonOKClick);
			base.AcceptButton = this._buttonOK;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundImageLayout = ImageLayout.None;
			base.CancelButton = this._buttonOK;
			base.ClientSize = new System.Drawing.Size(487, 351);
			base.Controls.Add(this._buttonOK);
			base.Controls.Add(this._labelProductName);
			base.Controls.Add(this._linkLabelWebHome);
			base.Controls.Add(this._labelCopyRight);
			base.Controls.Add(this._labelLawInformation);
			base.Controls.Add(this._groupVersionInfomation);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "AboutBoxForm";
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "InputMan for ASP.NET 3.0J のバージョン情報";
			this._groupVersionInfomation.ResumeLayout(false);
			this._groupVersionInfomation.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void InitializeLocallizedInformations()
		{
			// Every assignment here replaces the design-time text set in InitializeComponent.
			this.Text = this.Title;
			this._labelProductName.Text = this.ProductName;
			this._groupVersionInfomation.Text = this.VersionPrompt;
			this._labelFileVersionPrompt.Text = this.FileVersionPrompt;
			this._labelFileVersion.Text = this.FileVersion;
			this._labelAssemblyVersionPrompt.Text = this.AssemblyVersionPrompt;
			this._labelAssemblyVersion.Text = this.AssemblyVersion;
			this._linkLabelWebHome.Text = this.WebURL;
			this._labelCopyRight.Text = this.Copyright;
			this._labelLawInformation.Text = this.LawInformation;
			this._buttonOK.Text = this.OKButtonCaption;
			Image image = Image.FromStream(Strings.AboutBoxBackground);
			float horizontalResolution;
			float verticalResolution;
			// A temporary 1x1 bitmap reports the current display resolution, which sets the scale
			// for the background.
			using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
			{
				horizontalResolution = bitmap.HorizontalResolution;
				verticalResolution = bitmap.VerticalResolution;
			}
			if (horizontalResolution != 96f || verticalResolution != 96f)
			{
				// At 144 DPI, a 480-pixel-wide image becomes round(480 * 144 / 96) = 720 pixels
				// wide. The unscaled image is disposed once the copy exists.
				System.Drawing.Bitmap bitmap2 = new System.Drawing.Bitmap(image, (int)System.Math.Round((double)(image.Width * horizontalResolution / 96f)), (int)System.Math.Round((double)(image.Height * verticalResolution / 96f)));
				image.Dispose();
				image = bitmap2;
			}
			this.BackgroundImage = image;
			this.Icon = new Icon(Strings.OneGrapeIcon);
		}

		private void OnButtonOKClick(object sender, System.EventArgs e)
		{
			Close();
		}

		private void OnLinkLabelWebHomeLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Failures to launch the address, such as having no handler for it, are ignored,
				// so clicking the link never throws.
				Process.Start(this.WebURL);
			}
			catch
			{
			}
		}
	}
}
