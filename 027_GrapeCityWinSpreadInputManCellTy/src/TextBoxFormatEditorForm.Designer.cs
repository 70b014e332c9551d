#pragma warning disable
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	internal partial class TextBoxFormatEditorForm : Form
	{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		protected TextBoxGroupBoxUserControl sampleGroupBoxUserControl1;
		protected FormatPreviewUserControl formatPreviewUserControl1;
		protected System.Windows.Forms.Button button1;
		protected System.Windows.Forms.Button button2;
		protected CustomFormatSelectUserControl customFormatSelectUserControl1;

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Windows フォーム デザイナで生成されたコード
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.formatPreviewUserControl1 = new GrapeCity.Win.Spread.InputMan.CellType.Design.FormatPreviewUserControl();
			this.sampleGroupBoxUserControl1 = this.CreateFormatSampleUserControl;
			this.customFormatSelectUserControl1 = new GrapeCity.Win.Spread.InputMan.CellType.Design.CustomFormatSelectUserControl();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(218, 431);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(80, 25);
			this.button1.TabIndex = 10;
			this.button1.Text = "OK";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(304, 431);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(80, 25);
			this.button2.TabIndex = 11;
			this.button2.Text = "Cancel";
			this.button2.UseVisualStyleBackColor = true;
			// 
			// formatPreviewUserControl1
			// 
			this.formatPreviewUserControl1.Location = new System.Drawing.Point(12, 344);
			this.formatPreviewUserControl1.Name = "formatPreviewUserControl1";
			this.formatPreviewUserControl1.Size = new System.Drawing.Size(372, 57);
			this.formatPreviewUserControl1.TabIndex = 2;
			// 
			// sampleGroupBoxUserControl1
			// 
			this.sampleGroupBoxUserControl1.DefaultPrefix = null;
			this.sampleGroupBoxUserControl1.Format = null;
			this.sampleGroupBoxUserControl1.FormatName = null;
			this.sampleGroupBoxUserControl1.FormatSettingName = "CharMaskFormatSetting";
			this.sampleGroupBoxUserControl1.Location = new System.Drawing.Point(12, 12);
			this.sampleGroupBoxUserControl1.Name = "sampleGroupBoxUserControl1";
			this.sampleGroupBoxUserControl1.Prefix = null;
			this.sampleGroupBoxUserControl1.Size = new System.Drawing.Size(372, 259);
			this.sampleGroupBoxUserControl1.TabIndex = 0;
			this.sampleGroupBoxUserControl1.FormatChanged += new System.EventHandler(this.sampleGroupBoxUserControl1_FormatModified);
			// 
			// customFormatSelectUserControl1
			// 
			this.customFormatSelectUserControl1.DefaultPrefix = null;
			this.customFormatSelectUserControl1.Format = "";
			this.customFormatSelectUserControl1.FormatName = null;
			this.customFormatSelectUserControl1.FormatSettingName = "CharMaskFormatSetting";
			this.customFormatSelectUserControl1.Location = new System.Drawing.Point(12, 278);
			this.customFormatSelectUserControl1.Name = "customFormatSelectUserControl1";
			this.customFormatSelectUserControl1.Prefix = null;
			this.customFormatSelectUserControl1.Size = new System.Drawing.Size(372, 60);
			this.customFormatSelectUserControl1.TabIndex = 1;
			// 
			// FormatEditorForm
			// 
			this.AcceptButton = this.button1;
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(396, 468);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.formatPreviewUserControl1);
			this.Controls.Add(this.sampleGroupBoxUserControl1);
			this.Controls.Add(this.customFormatSelectUserControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormatEditorForm";
			this.Text = "FormatEditorForm";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
