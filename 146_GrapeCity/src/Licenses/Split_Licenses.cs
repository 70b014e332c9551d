/*
 * Builds a fixed-size about dialog whose visible texts are filled from abstract properties while
 * the form is constructed, and scales its embedded background bitmap to the display resolution.
 * SplashForm supplies those texts from a string resource table and the version of its assembly.
 * AboutEditor lets a property grid open the same dialog modally through the designer's editor
 * service.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Reflection;
using System.Resources;

namespace GrapeCity.Licenses
{
	#region Split file GrapeCity/Licenses/AboutBoxForm.cs

	/// <summary>
	/// The literal texts set in InitializeComponent are overwritten by
	/// InitializeLocallizedInformations in the constructor, so the abstract properties decide what
	/// is shown.
	/// </summary>
	internal abstract class AboutBoxForm : System.Windows.Forms.Form
	{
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
		private System.Windows.Forms.Button _buttonOK;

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

		/// <summary>
		/// Order matters, because the controls must exist before their texts are written. The
		/// overridden properties run from this base constructor before any subclass constructor
		/// body, so they can rely only on subclass field initializers.
		/// </summary>
		internal AboutBoxForm()
		{
			this.DoubleBuffered = true;
			InitializeComponent();
			InitializeLocallizedInformations();
		}

		/// <summary>
		/// The component container is disposed only on an explicit dispose and only if one exists.
		/// The base form then releases its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out positions, sizes and texts. The OK button is both AcceptButton and
		/// CancelButton, so Enter and Escape both close the dialog.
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
			this._groupVersionInfomation.SuspendLayout();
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
			this._linkLabelWebHome.Location = new System.Drawing.Point(182, 210);
			this._linkLabelWebHome.Name = "_linkLabelWebHome";
			this._linkLabelWebHome.Size = new System.Drawing.Size(159, 13);
			this._linkLabelWebHome.TabIndex = 1;
			this._linkLabelWebHome.TabStop = true;
			this._linkLabelWebHome.Text = "http://reports.example";
			this._linkLabelWebHome.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkLabelWebHomeLinkClicked);
			// 
			// _labelCopyRight
			// 
			this._labelCopyRight.AutoSize = true;
			this._labelCopyRight.BackColor = System.Drawing.Color.Transparent;
			this._labelCopyRight.Location = new System.Drawing.Point(182, 230);
			this._labelCopyRight.Name = "_labelCopyRight";
			this._labelCopyRight.Size = new System.Drawing.Size(278, 13);
			this._labelCopyRight.TabIndex = 7;
			this._labelCopyRight.Text = "Copyright © 2015 GrapeCity, inc. All rights reserved.";
			// 
			// _labelLawInformation
			// 
			this._labelLawInformation.BackColor = System.Drawing.Color.Transparent;
			this._labelLawInformation.Location = new System.Drawing.Point(182, 135);
			this._labelLawInformation.Name = "_labelLawInformation";
			this._labelLawInformation.Size = new System.Drawing.Size(273, 88);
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
			// AboutBoxForm
			// 
			this.AcceptButton = this._buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.CancelButton = this._buttonOK;
			this.ClientSize = new System.Drawing.Size(487, 351);
			this.Controls.Add(this._buttonOK);
			this.Controls.Add(this._labelProductName);
			this.Controls.Add(this._linkLabelWebHome);
			this.Controls.Add(this._labelCopyRight);
			this.Controls.Add(this._labelLawInformation);
			this.Controls.Add(this._groupVersionInfomation);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBoxForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "InputMan for ASP.NET 3.0J のバージョン情報";
			this._groupVersionInfomation.ResumeLayout(false);
			this._groupVersionInfomation.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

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

			// The background bitmap and the icon are both read from resources embedded in the
			// executing assembly.
			Assembly asm = Assembly.GetExecutingAssembly();

			Image dlgbmp = Image.FromStream(asm.GetManifestResourceStream("GrapeCity.Licenses.dlgbmp.bmp"));

			// A new in-memory bitmap takes its resolution from the display, and that resolution is
			// read here as the current DPI.
			float dpiX, dpiY;
			using (Bitmap bitmap = new Bitmap(1, 1))
			{
				dpiX = bitmap.HorizontalResolution;
				dpiY = bitmap.VerticalResolution;
			}

			// At 144 DPI, a 200x150 image becomes round(200*144/96)=300 by round(150*144/96)=225.
			// At exactly 96 on both axes, the loaded image is kept as is.
			if (dpiX != 96F || dpiY != 96F)
			{
				dlgbmp = new Bitmap(dlgbmp, (int)Math.Round(dlgbmp.Width * dpiX / 96), (int)Math.Round(dlgbmp.Height * dpiY / 96));
			}

			this.BackgroundImage = dlgbmp;

			this.Icon = new Icon(asm.GetManifestResourceStream("GrapeCity.Licenses.OneGrape.ico"));
		}

		/// <summary>
		/// Closing ends ShowDialog, which returns OK because of the button's DialogResult.
		/// </summary>
		private void OnButtonOKClick(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Opens WebURL with the shell's default handler. Any failure to start it is ignored and
		/// the dialog stays open.
		/// </summary>
		private void OnLinkLabelWebHomeLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start(WebURL);
			}
			catch
			{ }
		}
	}
	#endregion

	#region Split file GrapeCity/Licenses/SplashForm.cs

	/// <summary>
	/// Concrete about box whose texts come from the resource table in SR. Both version labels come
	/// from the assembly that defines the runtime type.
	/// </summary>
	internal class SplashForm : AboutBoxForm
	{
		/// <summary>
		/// As a field initializer, this is assigned before the AboutBoxForm constructor reads the
		/// overrides below. If it were set in the constructor body instead, it would still be null
		/// at that point.
		/// </summary>
		private System.Resources.ResourceManager SR = new System.Resources.ResourceManager("GrapeCity.Licenses.Strings", typeof(SplashForm).Assembly);
		public SplashForm()
		{
		}

		protected internal override string CopyrightYear
		{
			get
			{
				return "2015";
			}
		}

		protected internal override string Title
		{
			get
			{
				// Any {0} in the resource pattern receives ProductName.
				return string.Format(SR.GetString("About.DialogTitle"), ProductName);
			}
		}

		protected internal override string ProductSeries
		{
			get
			{
				return SR.GetString("About.ProductSeries");
			}
		}

		protected internal override string ProductName
		{
			get
			{
				return SR.GetString("About.ProductName");
			}
		}

		protected internal override string Copyright
		{
			get
			{
				return string.Format(SR.GetString("About.CopyRight"), CopyrightYear);
			}
		}

		protected internal override string WebURL
		{
			get
			{
				return SR.GetString("About.WebURL");
			}
		}

		protected internal override string VersionPrompt
		{
			get
			{
				return SR.GetString("About.VersionPrompt");
			}
		}

		protected internal override string FileVersionPrompt
		{
			get
			{
				return SR.GetString("About.FileVersionPrompt");
			}
		}

		protected internal override string FileVersion
		{
			get
			{
				// File and assembly version both report the assembly version number, not a
				// separate file version.
				return GetVersion();
			}
		}

		protected internal override string AssemblyVersionPrompt
		{
			get
			{
				return SR.GetString("About.AssemblyVersionPrompt");
			}
		}

		protected internal override string AssemblyVersion
		{
			get
			{
				return GetVersion();
			}
		}

		protected internal override string ManufacturerName
		{
			get
			{
				return SR.GetString("About.ManufacturerName");
			}
		}

		protected internal override string CompanyAddress
		{
			get
			{
				return SR.GetString("About.CompanyAddress");
			}
		}

		protected internal override string LawInformation
		{
			get
			{
				return SR.GetString("About.LawInformation");
			}
		}

		protected internal override string OKButtonCaption
		{
			get
			{
				return SR.GetString("About.OKButtonCaption");
			}
		}

		private string GetFileVersion()
		{
			return GetVersion();
		}

		private string GetVersion()
		{
			// GetType returns the runtime type, so the version is that of the assembly defining
			// it. ToString gives four parts, such as 2.0.2007.207.
			string version = this.GetType().Assembly.GetName().Version.ToString();

			return version;
		}
	}
	#endregion

	#region Split file GrapeCity/Licenses/AboutEditor.cs

	/// <summary>
	/// Property-grid editor that opens the about box instead of editing a value; every path of
	/// EditValue returns null.
	/// </summary>
	internal class AboutEditor : System.Drawing.Design.UITypeEditor
	{
		// IWindowsFormsEditorServiceオブジェクト
		private IWindowsFormsEditorService edSvc = null;

		// プロパティグリッドでプロパティ値を編集する方法 'エディタ呼び出し
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// もし、ITypeDescriptorContextが取得できないなら
			if (context == null || context.Instance == null || provider == null)
			{ return null; }
			// IWindowsFormsEditorServiceをサポートしているかを調べる

			edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			//もし、IWindowsFormsEditorServiceが取得できないなら
			if (edSvc == null)
			{
				return null;
			}
			else
			{
				SplashForm f = new SplashForm();
				// The dialog is shown modally through the designer's editor service and disposed
				// as soon as that call returns.
				edSvc.ShowDialog(f);
				f.Dispose();
			}
			return null;
		}

		// プロパティグリッドでこのAboutプロパティを編集するなら「このクラスをモーダルで使え」ってこと
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// ITypeDescriptorContextが取得できたら
			if (context != null && context.Instance != null)
			{
				// The Modal style gives the property an ellipsis button that calls EditValue.
				// Without a context instance, the base style applies.
				return UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}

		public UITypeEditorEditStyle GetEditStyle()
		{
			// Overload without a context that always answers Modal.
			return UITypeEditorEditStyle.Modal;
		}

	}
	#endregion

}
