/*
 * Hosts one new TFormatEditor control in a fixed-size modal dialog with OK and Cancel buttons.
 * Either button sets DialogResult and closes the form. The caller reads the edited values through
 * FormatEditor after the dialog returns. On Load, the child controls are walked to reset their
 * cursors.
 */
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Forms;
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// Formatのダイアログを表すクラスです。
	/// </summary>
	/// <typeparam name="TFormatEditor">書式設定ユーザコントロールの基底クラスで保持しているタイプ</typeparam>
	internal class SetFormatDialog<TFormatEditor> : Form where TFormatEditor : Control, new()
	{
		#region フィールド
		private Button _cancelButton;
		private Button _okButton;
		private TFormatEditor _formatEditor;
		#endregion
		#region コンストラクタ
		/// <summary>
		/// CharMaskFormatEditor.SetFormatDialogクラスのインスタンスを初期化します。
		/// </summary>
		public SetFormatDialog()
		{
			this._cancelButton = new Button();
			this._okButton = new Button();
			// new() on the type constraint lets the dialog build its own editor, which it keeps
			// for its whole life.
			this._formatEditor = new TFormatEditor();

			this.SuspendLayout();
			// 
			// cancelButton
			// 
			this._cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			// Cancel skips validation, so the dialog can be dismissed even while the editor holds
			// invalid input.
			this._cancelButton.CausesValidation = false;
			this._cancelButton.DialogResult = DialogResult.Cancel;
			this._cancelButton.Location = new Point(407, 458);
			this._cancelButton.TabIndex = 2;
			this._cancelButton.Text = SR.GetString("DialogEditor.Cancel");
			this._cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// okButton
			// 
			this._okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._okButton.Location = new Point(325, 458);
			this._okButton.Margin = new Padding(3, 1, 3, 3);
			this._okButton.TabIndex = 1;
			this._okButton.Text = SR.GetString("DialogEditor.OK");
			this._okButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// _formatEditor
			// 
			this._formatEditor.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom) 
				| (AnchorStyles.Left | AnchorStyles.Right);
			this._formatEditor.Location = new Point(13, 13);
			this._formatEditor.Margin = new Padding(3, 3, 3, 10);
			this._formatEditor.Size = new Size(469, 433);
			this._formatEditor.TabIndex = 0;
			// 
			// SetFormatDialog
			// 
			this.ClientSize = new Size(494, 493);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._formatEditor);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			// Enter triggers OK and Esc triggers Cancel through these form-level bindings.
			this.AcceptButton = this._okButton;
			this.CancelButton = this._cancelButton;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Set Format Dialog";
			this.ResumeLayout(false);
			// Hooked after layout, so the cursor reset runs once the form is loading.
			this.Load += new System.EventHandler(this.SetFormatDialog_Load);
		}
		#endregion
		#region イベントハンドラ
		private void SetFormatDialog_Load(object sender, System.EventArgs e)
		{
			// ユーザーコントロールの上にいる場合にカーソルが正常に表示されないため、Loadの最後にカーソルを初期化する
			ResetCursors(this);
		}
		#endregion
		#region メソッド
		/// <summary>
		/// Recurses depth-first, but stops at each ControlBase and does not descend into its
		/// children; it calls ResetCursor on that control instead.
		/// </summary>
		private static void ResetCursors(Control ctrl)
		{
			if (ctrl.Controls.Count == 0)
				return;

			foreach (Control child in ctrl.Controls)
			{
				if (child is ControlBase)
					(child as ControlBase).ResetCursor();
				else
					ResetCursors(child);
			}
		}
		private void OKButton_Click(object sender, System.EventArgs e)
		{
			// The OK button has no DialogResult of its own, so the result is set here before
			// closing.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
		#endregion
		#region 公開プロパティ
		/// <summary>
		/// 書式設定ユーザコントロールを取得します。
		/// </summary>
		public TFormatEditor FormatEditor{get{return this._formatEditor;}}
		#endregion
	}
}
