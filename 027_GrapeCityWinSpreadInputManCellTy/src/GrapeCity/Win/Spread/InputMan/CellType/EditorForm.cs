/*
 * A fixed-size dialog base with OK and Cancel buttons; their DialogResult values and the
 * AcceptButton and CancelButton settings let Enter and Escape close it, and their captions come
 * from resources for the current UI culture. A help service can be assigned from outside, and
 * ShowHelp passes it the keyword returned by the overridable GetHelpKeyword.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	internal class EditorForm : System.Windows.Forms.Form
	{
		private IHelpService _helpService;
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.Button okButton;
		public System.Windows.Forms.Button cancelButton;

		#region セル型ダイアログのコンストラクタ
		public EditorForm()
		{
			// Runs first so the buttons exist; the captions below then replace the literal "OK"
			// and "Cancel" texts it assigns.
			InitializeComponent();

			//以下、リソース文字列の設定
			cancelButton.Text = GrapeCity.Win.Spread.InputMan.CellType.Design.SR.GetString(System.Globalization.CultureInfo.CurrentUICulture, "DialogEditor.CancelButton");
			okButton.Text = GrapeCity.Win.Spread.InputMan.CellType.Design.SR.GetString(System.Globalization.CultureInfo.CurrentUICulture, "DialogEditor.OkButton");
		}
		#endregion

		#region ヘルプサービス
		/// <summary>
		/// ヘルプサービス
		/// </summary>
		public IHelpService HelpService
		{
			set
			{
				_helpService = value;
			}
			get
			{
				return _helpService;
			}
		}
		#endregion

		#region ヘルプ
		/// <summary>
		/// ヘルプ
		/// </summary>
		private void HelpServiceForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		/// <summary>
		/// ヘルプ
		/// </summary>
		private void HelpServiceForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
		}

		/// <summary>
		/// ヘルプ
		/// </summary>
		private void ShowHelp()
		{
			// With no help service assigned, no help is shown and nothing throws.
			if (_helpService != null)
				_helpService.ShowHelpFromKeyword(this.GetHelpKeyword());
		}

		/// <summary>
		/// ヘルプ
		/// </summary>
		/// <returns></returns>
		protected virtual string GetHelpKeyword()
		{
			// Returns an empty keyword by default; a derived form can override this to choose its
			// own help topic.
			return String.Empty;
		}
		#endregion

		#region 解放
		/// <summary>
		/// 使用されているリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(400, 336);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(496, 336);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(88, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// EditorForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(594, 369);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditorForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "EditorForm";
			this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.HelpServiceForm_HelpButtonClicked);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.HelpServiceForm_HelpRequested);
			this.ResumeLayout(false);
		}
	}
}
