/*
 * Base about-box dialog. The designer layout is built first, and then every visible text is
 * replaced by values from abstract properties that subclasses supply. A background image, scaled
 * to the display resolution, and an icon are then loaded from the Strings resources. The OK button
 * closes the dialog, and the link label opens WebURL.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Security.Permissions;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// プロダクトのバージョン情報を表すための抽象クラスを表します。
	/// </summary>
	internal abstract class AboutBoxForm : Form
	{
		/// <summary>
		/// Designer component container, disposed with the form; it stays null unless components
		/// are added to it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label _labelProductName;
		private System.Windows.Forms.LinkLabel _linkLabelWebHome;
		private System.Windows.Forms.Label _labelCopyRight;
		private System.Windows.Forms.Label _labelLawInformation;
		private System.Windows.Forms.GroupBox _groupVersionInfomation;
		private System.Windows.Forms.Label _labelAssemblyVersion;
		private System.Windows.Forms.Label _labelFileVersion;
		private System.Windows.Forms.Label _labelAssemblyVersionPrompt;
		private System.Windows.Forms.Label _labelFileVersionPrompt;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.Button _buttonOK;

		/// <summary>
		/// 著作権の年を取得します。
		/// </summary>
		protected internal abstract string CopyrightYear { get; }
		/// <summary>
		/// ダイアログタイトルを取得します。
		/// </summary>
		protected internal abstract string Title { get; }
		/// <summary>
		/// 製品シリーズ情報を取得します。
		/// </summary>
		protected internal abstract string ProductSeries { get; }
		/// <summary>
		/// 製品名を取得します。
		/// </summary>
		protected internal abstract string ProductName { get; }
		/// <summary>
		/// 製品の著作権情報を取得します。
		/// </summary>
		protected internal abstract string Copyright { get; }
		/// <summary>
		/// QuaveRenのWeb上のURLを取得します。
		/// </summary>
		protected internal abstract string WebURL { get; }
		/// <summary>
		/// バージョン情報のタイトルを取得します。
		/// </summary>
		protected internal abstract string VersionPrompt { get; }
		/// <summary>
		/// ファイルバージョンの情報の見出しを取得します。
		/// </summary>
		protected internal abstract string FileVersionPrompt { get; }
		/// <summary>
		/// ファイルバージョン情報を取得します。
		/// </summary>
		protected internal abstract string FileVersion { get; }
		/// <summary>
		/// アセンブリバージョンの情報の見出しを取得します。
		/// </summary>
		protected internal abstract string AssemblyVersionPrompt { get; }
		/// <summary>
		/// アセンブリバージョン情報を取得します。
		/// </summary>
		protected internal abstract string AssemblyVersion { get; }
		/// <summary>
		/// ダイアログの企業名情報を取得します。
		/// </summary>
		protected internal abstract string ManufacturerName { get; }
		/// <summary>
		/// ダイアログの企業住所情報を取得します。
		/// </summary>
		protected internal abstract string CompanyAddress { get; }
		/// <summary>
		/// ダイアログの著作権情報を取得します。
		/// </summary>
		protected internal abstract string LawInformation { get; }
		/// <summary>
		/// ダイアログの「OK」ボタンの文字列情報を取得します。
		/// </summary>
		protected internal abstract string OKButtonCaption { get; }

		#region Internal Members

		/// <summary>
		/// Subclass overrides of the abstract properties are read here, during base construction,
		/// so they must not depend on state set in a subclass constructor.
		/// </summary>
		internal AboutBoxForm()
		{
			//ちらつき防止対応
			this.DoubleBuffered = true;
			//UI初期化
			InitializeComponent();

			//ローカライズに従って、UIを設定していきます。
			InitializeLocallizedInformations();
		}

		#endregion

		#region Protected (Overrided) Methods

		/// <summary>
		/// Disposes the designer container on explicit disposal only, then lets Form release the
		/// rest.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Designer-generated layout; the placeholder texts set here are all overwritten by
		/// InitializeLocallizedInformations, so edit sizes and positions here, not wording.
		/// </summary>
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
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._groupVersionInfomation.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _labelProductName
            // 
            this._labelProductName.AutoSize = true;
            this._labelProductName.BackColor = System.Drawing.Color.Transparent;
            this._labelProductName.Font = new System.Drawing.Font("Meiryo", 14.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this._labelProductName.Location = new System.Drawing.Point(180, 8);
            this._labelProductName.Name = "_labelProductName";
            this._labelProductName.Size = new System.Drawing.Size(284, 28);
            this._labelProductName.TabIndex = 10;
            this._labelProductName.Text = "InputMan for ASP.NET 3.0J";
            // 
            // _linkLabelWebHome
            // 
            this._linkLabelWebHome.AutoSize = true;
            this._linkLabelWebHome.BackColor = System.Drawing.Color.Transparent;
            this._linkLabelWebHome.Location = new System.Drawing.Point(0, 52);
            this._linkLabelWebHome.Margin = new System.Windows.Forms.Padding(0);
            this._linkLabelWebHome.Name = "_linkLabelWebHome";
            this._linkLabelWebHome.Size = new System.Drawing.Size(168, 13);
            this._linkLabelWebHome.TabIndex = 1;
            this._linkLabelWebHome.TabStop = true;
            this._linkLabelWebHome.Text = "http://www.example";
            this._linkLabelWebHome.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkLabelWebHomeLinkClicked);
            // 
            // _labelCopyRight
            // 
            this._labelCopyRight.AutoSize = true;
            this._labelCopyRight.BackColor = System.Drawing.Color.Transparent;
            this._labelCopyRight.Location = new System.Drawing.Point(182, 230);
            this._labelCopyRight.Name = "_labelCopyRight";
            this._labelCopyRight.Size = new System.Drawing.Size(251, 13);
            this._labelCopyRight.TabIndex = 7;
            this._labelCopyRight.Text = "Copyright © 2018 GrapeCity, inc. All rights reserved.";
            // 
            // _labelLawInformation
            // 
            this._labelLawInformation.AutoSize = true;
            this._labelLawInformation.BackColor = System.Drawing.Color.Transparent;
            this._labelLawInformation.Location = new System.Drawing.Point(0, 0);
            this._labelLawInformation.Margin = new System.Windows.Forms.Padding(0);
            this._labelLawInformation.Name = "_labelLawInformation";
            this._labelLawInformation.Size = new System.Drawing.Size(272, 52);
            this._labelLawInformation.TabIndex = 12;
            this._labelLawInformation.Text = "この製品は、日本国著作権法および国際条約によって保護されています。この製品の全部または一部を無断で複製したり、正規のライセンスに拠らずランタイムを再配布すると、著作権の侵害になりますのでご注意ください。";
            // 
            // _groupVersionInfomation
            // 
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
            // 
            // _labelAssemblyVersion
            // 
            this._labelAssemblyVersion.AutoSize = true;
            this._labelAssemblyVersion.Location = new System.Drawing.Point(173, 37);
            this._labelAssemblyVersion.Name = "_labelAssemblyVersion";
            this._labelAssemblyVersion.Size = new System.Drawing.Size(70, 13);
            this._labelAssemblyVersion.TabIndex = 4;
            this._labelAssemblyVersion.Text = "2.0.2007.207";
            // 
            // _labelFileVersion
            // 
            this._labelFileVersion.AutoSize = true;
            this._labelFileVersion.Location = new System.Drawing.Point(173, 20);
            this._labelFileVersion.Name = "_labelFileVersion";
            this._labelFileVersion.Size = new System.Drawing.Size(70, 13);
            this._labelFileVersion.TabIndex = 3;
            this._labelFileVersion.Text = "2.0.2007.207";
            // 
            // _labelAssemblyVersionPrompt
            // 
            this._labelAssemblyVersionPrompt.AutoSize = true;
            this._labelAssemblyVersionPrompt.Location = new System.Drawing.Point(20, 37);
            this._labelAssemblyVersionPrompt.Name = "_labelAssemblyVersionPrompt";
            this._labelAssemblyVersionPrompt.Size = new System.Drawing.Size(99, 13);
            this._labelAssemblyVersionPrompt.TabIndex = 1;
            this._labelAssemblyVersionPrompt.Text = "アセンブリバージョン:";
            // 
            // _labelFileVersionPrompt
            // 
            this._labelFileVersionPrompt.AutoSize = true;
            this._labelFileVersionPrompt.Location = new System.Drawing.Point(20, 20);
            this._labelFileVersionPrompt.Name = "_labelFileVersionPrompt";
            this._labelFileVersionPrompt.Size = new System.Drawing.Size(89, 13);
            this._labelFileVersionPrompt.TabIndex = 0;
            this._labelFileVersionPrompt.Text = "ファイルバージョン:";
            // 
            // _buttonOK
            // 
            this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._buttonOK.Location = new System.Drawing.Point(374, 319);
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Size = new System.Drawing.Size(106, 25);
            this._buttonOK.TabIndex = 0;
            this._buttonOK.Text = "OK";
            this._buttonOK.UseVisualStyleBackColor = true;
            this._buttonOK.Click += new System.EventHandler(this.OnButtonOKClick);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this._labelLawInformation);
            this.flowLayoutPanel1.Controls.Add(this._linkLabelWebHome);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(182, 135);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(273, 95);
            this.flowLayoutPanel1.TabIndex = 13;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // AboutBoxForm
            // 
            this.AcceptButton = this._buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.CancelButton = this._buttonOK;
            this.ClientSize = new System.Drawing.Size(487, 351);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this._buttonOK);
            this.Controls.Add(this._labelProductName);
            this.Controls.Add(this._labelCopyRight);
            this.Controls.Add(this._groupVersionInfomation);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBoxForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "InputMan for ASP.NET 3.0J のバージョン情報";
            this._groupVersionInfomation.ResumeLayout(false);
            this._groupVersionInfomation.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		/// <summary>
		/// Copies each localized property into its control, then loads the background image and
		/// icon from resource streams.
		/// </summary>
		private void InitializeLocallizedInformations()
		{
			this.Text = Title;

			_labelProductName.Text = ProductName;

			_groupVersionInfomation.Text = VersionPrompt;
			_labelFileVersionPrompt.Text = FileVersionPrompt;
			_labelFileVersion.Text = FileVersion;
			_labelAssemblyVersionPrompt.Text = AssemblyVersionPrompt;
			_labelAssemblyVersion.Text = AssemblyVersion;
			_linkLabelWebHome.Text = WebURL;
			_labelCopyRight.Text = Copyright;
			_labelLawInformation.Text = LawInformation;

			_buttonOK.Text = OKButtonCaption;

			// The background is drawn at 96 dpi; the resolution a fresh 1x1 bitmap reports is used
			// as the current display resolution.
			Image background = Image.FromStream(Strings.AboutBoxBackground);
			float xDpi, yDpi;
			using (var image = new Bitmap(1, 1))
			{
				xDpi = image.HorizontalResolution;
				yDpi = image.VerticalResolution;
			}

			// Example: at 144 dpi a 480-pixel-wide image becomes Round(480*144/96) = 720 pixels;
			// at exactly 96 dpi the original image is kept unscaled.
			if (xDpi != 96 || yDpi != 96)
			{
				var background2 = new Bitmap(background, (int) Math.Round(background.Width*xDpi/96),
				                             (int) Math.Round(background.Height*yDpi/96));
				// The unscaled image is no longer needed once the scaled copy exists.
				background.Dispose();
				background = background2;
			}

			BackgroundImage = background;
			Icon = new Icon(Strings.OneGrapeIcon);
		}

		/// <summary>
		/// The button also has DialogResult OK and is the accept and cancel button, so Enter and
		/// Esc close the dialog as well.
		/// </summary>
		private void OnButtonOKClick(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Opens WebURL through the shell; if no handler can open it, the exception is ignored and
		/// nothing happens.
		/// </summary>
		private void OnLinkLabelWebHomeLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				Process.Start(WebURL);
			}
			catch{}
		}
		#endregion
	}
}
