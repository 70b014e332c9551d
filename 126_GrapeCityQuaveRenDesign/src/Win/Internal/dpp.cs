/*
 * Shows a modal about dialog. The designer layout fills its controls with placeholder text, and
 * the constructor then overwrites that text with resource strings and the assembly's versions. It
 * also sets a background bitmap composed at the current DPI. Static Show builds one dialog, shows
 * it modally and disposes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal sealed class dpp : Form
	{
		private System.ComponentModel.IContainer components;
		private Label _labelProductName;
		private LinkLabel _linkLabelWebHome;
		private Label _labelCopyRight;
		private Label _labelLawInformation;
		private GroupBox _groupVersionInfomation;
		private Label _labelAssemblyVersion;
		private Label _labelFileVersion;
		private Label _labelAssemblyVersionPrompt;
		private Label _labelFileVersionPrompt;
		private string Copyright = dpj.Copyright;
		private FlowLayoutPanel flowLayoutPanel1;
		private Button _buttonOK;

		/// <summary>
		/// Runs once, before the first dialog exists, so the resource type is handed to
		/// doj.InjectTo before any property below reads it.
		/// </summary>
		static dpp()
		{
			doj.InjectTo(typeof(Licensing.Resources.LicenseResource));
		}

		/// <summary>
		/// Exceptions from showing or disposing the dialog are caught and dropped, so the caller
		/// never sees them.
		/// </summary>
		public static void Show()
		{
			dpp dialog = new dpp();
			try
			{
				dialog.ShowDialog();
				dialog.Dispose();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// InitializeComponent must come first, because the localization step writes into the
		/// controls it creates.
		/// </summary>
		internal dpp()
		{
			DoubleBuffered = true;
			InitializeComponent();
			InitializeLocallizedInformations();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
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
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this._groupVersionInfomation.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _labelProductName
			// 
			this._labelProductName.AutoSize = true;
			this._labelProductName.BackColor = System.Drawing.Color.Transparent;
			this._labelProductName.Font = new System.Drawing.Font("Meiryo", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(128)));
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
			this._linkLabelWebHome.Size = new System.Drawing.Size(168, 18);
			this._linkLabelWebHome.TabIndex = 1;
			this._linkLabelWebHome.TabStop = true;
			this._linkLabelWebHome.Text = "https://www.vendor.example/quaverennet";
			this._linkLabelWebHome.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkLabelWebHomeLinkClicked);
			// 
			// _labelCopyRight
			// 
			this._labelCopyRight.AutoSize = true;
			this._labelCopyRight.BackColor = System.Drawing.Color.Transparent;
			this._labelCopyRight.Location = new System.Drawing.Point(182, 235);
			this._labelCopyRight.Name = "_labelCopyRight";
			this._labelCopyRight.Size = new System.Drawing.Size(251, 13);
			this._labelCopyRight.TabIndex = 7;
			this._labelCopyRight.Text = "Copyright © 2021 GrapeCity, inc. All rights reserved.";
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
			this._buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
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
			this.flowLayoutPanel1.Location = new System.Drawing.Point(182, 130);
			this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(273, 102);
			this.flowLayoutPanel1.TabIndex = 13;
			this.flowLayoutPanel1.WrapContents = false;
			// 
			// AboutBox
			// 
			this.AcceptButton = this._buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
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
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "InputMan for ASP.NET 3.0J のバージョン情報";
			this._groupVersionInfomation.ResumeLayout(false);
			this._groupVersionInfomation.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private string Title
		{
			get { return string.Format(Licensing.Resources.LicenseResource.About_DialogTitle, Product); }
		}

		private string Product
		{
			get { return string.Format(Licensing.Resources.LicenseResource.About_ProductName, dpj.MajorVersion); }
		}

		private string WebURL
		{
			get { return "https://developer.vendor.example/quaverennet"; }
		}

		private string VersionPrompt
		{
			get { return Licensing.Resources.LicenseResource.About_VersionPrompt; }
		}

		private string FileVersionPrompt
		{
			get { return Licensing.Resources.LicenseResource.About_FileVersionPrompt; }
		}

		/// <summary>
		/// Reads the version resource of the assembly file on disk. A product version with a
		/// hyphen, such as 3.1.0-preview, is shown instead of the file version, while 3.1.0 shows
		/// the file version.
		/// </summary>
		private string FileVersion
		{
			get
			{
				var install = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
				return install.ProductVersion.Contains("-") ? install.ProductVersion : install.FileVersion;
			}
		}

		private string AssemblyVersionPrompt
		{
			get { return Licensing.Resources.LicenseResource.About_AssemblyVersionPrompt; }
		}

		private string AssemblyVersion
		{
			get { return GetType().Assembly.GetName().Version?.ToString(); }
		}

		internal string LawInformation
		{
			get { return Licensing.Resources.LicenseResource.About_LawInformation; }
		}

		internal string OKButtonCaption
		{
			get { return Licensing.Resources.LicenseResource.About_OKButtonCaption; }
		}

		/// <summary>
		/// Replaces the designer placeholder text. The background is built last because it is sized
		/// from the form's Size, which InitializeComponent has already fixed.
		/// </summary>
		private void InitializeLocallizedInformations()
		{
			Text = Title;
			_labelProductName.Text = Product;
			_groupVersionInfomation.Text = VersionPrompt;
			_labelFileVersionPrompt.Text = FileVersionPrompt;
			_labelFileVersion.Text = FileVersion;
			_labelAssemblyVersionPrompt.Text = AssemblyVersionPrompt;
			_labelAssemblyVersion.Text = AssemblyVersion;
			_linkLabelWebHome.Text = WebURL;
			_labelCopyRight.Text = Copyright;
			_labelLawInformation.Text = LawInformation;
			_buttonOK.Text = OKButtonCaption;
			Icon = new Icon(dpl.GetResourceStream("QuaveRen.ico"));
			BackgroundImage = GetBackgroundImage(Size);
		}

		private static Image GetBackgroundImage(Size size)
		{
			var dpi = GetDpi();
			var imageWidth = size.Width;
			var imageHeight = size.Height;
			var image = new Bitmap(imageWidth, imageHeight);
			using (var backgroundImage = Image.FromStream(dpl.GetResourceStream("QuaveRenAboutBackGround.png")))
			using (var g = Graphics.FromImage(image))
			{
				g.PageUnit = GraphicsUnit.Pixel;
				g.Clear(Color.FromArgb(255, 252, 252, 252));
				// Scales 96-dpi offsets and sizes. At 144 dpi, a 100x200 picture is drawn 150x300
				// at x 46, with its bottom 75 pixels (50 logical) above the bitmap's bottom edge.
				var point = new Rectangle(GetSize(31, dpi.X), imageHeight - GetSize(backgroundImage.Height + 50, dpi.Y), GetSize(backgroundImage.Width, dpi.X), GetSize(backgroundImage.Height, dpi.Y));
				g.DrawImage(backgroundImage, point);
			}
			return image;
		}

		private static PointF GetDpi()
		{
			using (var image = new Bitmap(1, 1))
				return new PointF(image.HorizontalResolution, image.VerticalResolution);
		}

		/// <summary>
		/// Converts a length in 96-dpi units and truncates the result: 31 at 120 dpi gives 38.75,
		/// which becomes 38.
		/// </summary>
		private static int GetSize(int size, float dpi) => (int)((size) * dpi / 96);

		private void OnButtonOKClick(object sender, EventArgs e)
		{
			Close();
		}

		private void OnLinkLabelWebHomeLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Shell execution lets the system's default handler open the address, and any
				// failure to start it is ignored.
				System.Diagnostics.Process.Start(
					new System.Diagnostics.ProcessStartInfo
					{
						FileName = WebURL,
						UseShellExecute = true
					});
			}
			catch { }
		}
	}
}
