/*
 * An abstract modal about dialog. The designer layout builds the controls with placeholder text,
 * and the constructor then overwrites that text with values from abstract properties that each
 * subclass supplies. The background image is read from a resource stream and rescaled when the
 * display resolution is not 96 DPI, and the icon comes from a second resource stream. OK closes
 * the form, and the link label hands WebURL to Process.Start.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// コンポーネントに関する情報を提供するダイアログのGUIを提供します。
	/// </summary>
	abstract class AboutBoxForm : Form
	{
		#region "フィールド"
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
		#endregion

		#region "Protectedプロパティ"
		/// <summary>
		/// Subclasses supply the display text. Because the base constructor reads these properties
		/// before any subclass constructor body runs, an override must not depend on fields that a
		/// subclass constructor assigns.
		/// </summary>
		protected internal abstract string CopyrightYear{ get; }
		protected internal abstract string Title{ get; }
		protected internal abstract string ProductSeries{ get; }
		protected internal abstract string ProductName{ get; }
		protected internal abstract string Copyright{ get; }
		protected internal abstract string WebURL{ get; }
		protected internal abstract string VersionPrompt{ get; }
		protected internal abstract string FileVersionPrompt{ get; }
		protected internal abstract string FileVersion{ get; }
		protected internal abstract string AssemblyVersionPrompt{ get; }
		protected internal abstract string AssemblyVersion{ get; }
		protected internal abstract string ManufacturerName{ get; }
		protected internal abstract string CompanyAddress{ get; }
		protected internal abstract string LawInformation{ get; }
		protected internal abstract string OKButtonCaption{ get; }
		#endregion

		#region "コンストラクタ"
		/// <summary>
		/// 新しいインスタンスを初期化します。
		/// </summary>
		internal AboutBoxForm(){
			// Double buffering reduces flicker when the large background image is repainted.
			this.DoubleBuffered = true;
			this.InitializeComponent();
			// Must follow InitializeComponent, because it writes into the controls that method
			// creates and replaces their placeholder text.
			this.InitializeLocallizedInformations();
		}
		#endregion

		#region "Overrideメソッド"

		/// <summary>
		/// フォームによって使用されているすべてのリソースをクリーンアップします。
		/// </summary>
		/// <param name="disposing">アンマネージ リソースを破棄する場合は true を指定し、破棄しない場合は false を指定します。</param>
		protected override void Dispose(bool disposing){
			if( disposing && (this.components != null) ){
				this.components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region "Windows フォーム デザイナで生成されたコード"

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent(){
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
			this._linkLabelWebHome.Text = "http://www.reports.example";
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
			this._labelCopyRight.Text = "Copyright © 2019 GrapeCity, inc. All rights reserved.";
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
			this._labelLawInformation.Text = "この製品は、日本国著作権法および国際条約によって保護されています。この製品の全部または一" +
    "部を無断で複製したり、正規のライセンスに拠らずランタイムを再配布すると、著作権の侵害にな" +
    "りますのでご注意ください。";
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
		#endregion

		#region "メソッド"

		private void InitializeLocallizedInformations(){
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

			Image backgroundImage = Image.FromStream(Strings.AboutBoxBackground);
			float deviceHorizontalResolution;
			float deviceVerticalResolution;
			// The resolution that a fresh 1x1 Bitmap reports is taken as the current display DPI,
			// and the bitmap is disposed as soon as both values are read.
			using(Bitmap dummy = new Bitmap(1, 1)){
			   	deviceHorizontalResolution = dummy.HorizontalResolution;
			   	deviceVerticalResolution = dummy.VerticalResolution;
			}
			// Example: at 120 DPI a 480x360 image becomes round(480*120/96)=600 by
			// round(360*120/96)=450. When both axes are exactly 96, the loaded image is used
			// unchanged.
			if(deviceHorizontalResolution!=96.0f || deviceVerticalResolution!=96.0f){
				Bitmap newBackgroundImage = new Bitmap(
					   	backgroundImage,
					   	(int)Math.Round((double)(backgroundImage.Width*deviceHorizontalResolution/96.0f)),
				   		(int)Math.Round((double)(backgroundImage.Height*deviceVerticalResolution/96.0f)));
				// The original is disposed only after the scaled copy has been drawn from it. The
				// copy then becomes the image the form keeps.
				backgroundImage.Dispose();
				backgroundImage=newBackgroundImage;
			}
			this.BackgroundImage = backgroundImage;
			this.Icon=new Icon(Strings.OneGrapeIcon);
		}
		#endregion

		#region "イベントハンドラ"
		/// <summary>
		/// The button is also the form's AcceptButton and CancelButton and has DialogResult OK, so
		/// Enter and Esc close the dialog as well.
		/// </summary>
		private void OnButtonOKClick(object sender, EventArgs e){
			this.Close();
		}

		private void OnLinkLabelWebHomeLinkClicked(object sender, LinkLabelLinkClickedEventArgs e){
			try{
				// Reads the WebURL property rather than the link text, although both hold the same
				// value after initialization. A failure to start the process is swallowed, so the
				// dialog stays open.
				System.Diagnostics.Process.Start(this.WebURL);
			}catch{}
		}
		#endregion

	}
}
