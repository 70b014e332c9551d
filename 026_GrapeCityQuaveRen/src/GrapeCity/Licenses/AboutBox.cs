/*
 * Builds and shows a modal product information dialog. The static constructor injects the
 * localized resource class once. The instance constructor lays out the controls with placeholder
 * text, then overwrites each caption from LicenseResource and adds a DPI-scaled background bitmap
 * and the window icon. Show() creates the dialog, runs it modally and disposes it afterwards,
 * ignoring any exception raised while it is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Licensing.Resources;
using Size = System.Drawing.Size;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// 製品情報を表示するダイアログボックスを実装します。
	/// </summary>
	internal sealed class AboutBox : Form
	{
		static AboutBox()
		{
#pragma warning disable 618
			// Runs once before the first use of AboutBox, so the LicenseResource strings read by
			// InitializeLocallizedInformations are in place by then; warning 618 is silenced
			// because the injection call is marked obsolete.
			GrapeCity.QuaveRen.Licensing.Tools.LicenseResourceManager.InjectTo(typeof(LicenseResource));
#pragma warning restore 618
		}

		/// <summary>
		/// ダイアログを表示します。
		/// </summary>
		public static void Show()
		{
			// The constructor runs outside the try block, so an exception while building the form
			// reaches the caller; only exceptions from ShowDialog or Dispose are swallowed.
			AboutBox dialog = new AboutBox();
			try
			{
				dialog.ShowDialog();
				dialog.Dispose();
			}
			catch (Exception)
			{	// ライセンス情報の採取処理や、共通ダイアログ以外では、当処理でエラーが発生しても無視する
			}
		}

		internal AboutBox()
		{
			this.DoubleBuffered = true; // 背景のちらつき防止
			InitializeComponent();
			// Must come after InitializeComponent, because it replaces the designer's placeholder
			// texts and needs the controls to exist already.
			InitializeLocallizedInformations();

		}

		/// <summary>
		/// <see cref="T:GrapeCity.Licenses.AboutBox"/> を解放します。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true、破棄しない場合は false。</param>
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


		#region コントロール初期化コードは無視してください。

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
			this._labelProductName.Font = new System.Drawing.Font("Meiryo", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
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
			this._linkLabelWebHome.Text = "http://reports.example";
			this._linkLabelWebHome.LinkClicked += this.OnLinkLabelWebHomeLinkClicked;
			//
			// _labelCopyRight
			//
			this._labelCopyRight.AutoSize = true;
			this._labelCopyRight.BackColor = System.Drawing.Color.Transparent;
			this._labelCopyRight.Location = new System.Drawing.Point(182, 230);
			this._labelCopyRight.Name = "_labelCopyRight";
			this._labelCopyRight.Size = new System.Drawing.Size(251, 13);
			this._labelCopyRight.TabIndex = 7;
			this._labelCopyRight.Text = "Copyright © 2020 GrapeCity, inc. All rights reserved.";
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
			this._labelLawInformation.Text = "この製品は、日本国著作権法および国際条約によって保護されています。" +
				"この製品の全部または一部を無断で複製したり、正規のライセンスに拠らずランタイムを再配布すると、著作権の侵害になります" +
				"のでご注意ください。";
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
			this._buttonOK.Click += this.OnButtonOKClick;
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
			// AboutBox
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
			this.Name = "AboutBox";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "InputMan for ASP.NET 3.0J のバージョン情報";
			this._groupVersionInfomation.ResumeLayout(false);
			this._groupVersionInfomation.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion // コントロール初期化コードは無視してください。

		#region アプリケーション固有情報の取得・設定

		private string CopyrightYear => "2020";

		private string Title
			=> string.Format(LicenseResource.About_DialogTitle, Product);

		private string Product
			=> string.Format(LicenseResource.About_ProductName, new Version("14.2.20743.0").Major);

		private string Copyright
			=> string.Format(LicenseResource.About_CopyRight, CopyrightYear);

		private string WebURL
			=> LicenseResource.About_WebURL;

		private string VersionPrompt
			=> LicenseResource.About_VersionPrompt;

		private string FileVersionPrompt
			=> LicenseResource.About_FileVersionPrompt;

		private string FileVersion
			=> GetVersion();

		private string AssemblyVersionPrompt
			=> LicenseResource.About_AssemblyVersionPrompt;

		private string AssemblyVersion
			=> GetVersion();

		internal string LawInformation
			=> LicenseResource.About_LawInformation;

		/// <summary>
		/// OK ボタンに表示する文字列を取得します。
		/// </summary>
		/// <value></value>
		protected internal string OKButtonCaption
			=> LicenseResource.About_OKButtonCaption;

		/// <summary>
		/// FileVersion and AssemblyVersion both come from here, so both labels show the same
		/// four-part version of this assembly.
		/// </summary>
		private string GetVersion()
		{
			return GetType().Assembly.GetName().Version.ToString();
		}
		#endregion //アプリケーション固有情報の取得・設定

		#region 初期化処理
		private void InitializeLocallizedInformations()
		{
			Text = this.Title;
			_labelProductName.Text = this.Product;
			_groupVersionInfomation.Text = this.VersionPrompt;
			_labelFileVersionPrompt.Text = this.FileVersionPrompt;
			_labelFileVersion.Text = this.FileVersion;
			_labelAssemblyVersionPrompt.Text = this.AssemblyVersionPrompt;
			_labelAssemblyVersion.Text = this.AssemblyVersion;
			_linkLabelWebHome.Text = this.WebURL;
			_labelCopyRight.Text = this.Copyright;
			_labelLawInformation.Text = this.LawInformation;
			_buttonOK.Text = this.OKButtonCaption;

			var background = GetBackgroundImage();
			GetDpi(out var dpiX, out var dpiY);
			// At 96 DPI the 493x312 background is used as drawn; otherwise each axis is scaled,
			// e.g. at 144 DPI 493*1.5=739.5 rounds to 740 and 312*1.5 gives 468.
			if (dpiX != 96 || dpiY != 96)
			{	// ネイティブ以外の大きさに縮小拡大
				var resizedImage = new Bitmap(
					background,
					(int)Math.Round(background.Width * dpiX / 96),
					(int)Math.Round(background.Height * dpiY / 96));
				// The unscaled bitmap is disposed once the scaled copy exists, so only one bitmap
				// remains as the form's BackgroundImage.
				background.Dispose();
				background = resizedImage;
			}
			BackgroundImage = background;

			this.Icon = new Icon(LicenseResource.OneGrapeIcon);
		}

		private static Image GetBackgroundImage()
		{
			var width = 493;
			var height = 312;
			var toReturn = new Bitmap(width, height);

			// The canvas is first cleared to an almost white colour, then the footer image is
			// drawn at x=31 with its bottom edge 20 pixels above the canvas bottom; the stream
			// image and the Graphics are released before the bitmap is returned.
			using (var footer = Image.FromStream(LicenseResource.AboutBoxBackground))
			using (var graphics = Graphics.FromImage(toReturn))
			{
				graphics.PageUnit = GraphicsUnit.Pixel;
				graphics.Clear(Color.FromArgb(255, 252, 252, 252));
				graphics.DrawImage(
					footer,
					new Rectangle(31, height - footer.Height - 20, footer.Width, footer.Height));
			}
			return toReturn;
		}

		private static void GetDpi(out float dpiX, out float dpiY)
		{
			// A throwaway 1x1 bitmap is created only to read the resolution it reports, which
			// InitializeLocallizedInformations compares against 96.
			using (var g = new Bitmap(1, 1))
			{
				dpiX = g.HorizontalResolution;
				dpiY = g.VerticalResolution;
			}
		}

		// 閉じる
		private void OnButtonOKClick(object sender, EventArgs e)
		{
			// Because the form is shown modally, closing it ends the ShowDialog call in Show().
			Close();
		}

		// ファームへのリンクをクリック
		private void OnLinkLabelWebHomeLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start(WebURL);
			}
			catch
			{	// 関連付けられたアプリケーションがない、ということも考えられるので、例外は無視する
			}
		}
		#endregion // 初期化処理
	}
}
