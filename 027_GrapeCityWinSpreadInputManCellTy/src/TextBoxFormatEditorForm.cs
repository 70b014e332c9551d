/*
 * A dialog for editing a text format string, combining a sample list, a custom-format control that
 * holds the actual Format, and a preview control. Format reads and writes the custom-format
 * control and raises FormatChanged only when the string differs. Edits flow both ways. A change
 * reported by the sample list is copied into the custom control while _lockEvent is set. A text
 * change in the custom control updates the sample list and its checks unless that lock is set.
 * Prefix, DefaultPrefix, FormatName and FormatSettingName are written to both controls together,
 * and Result wraps the current Format in a one-element list.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// テキスト用のフォーマットエディタフォームです。
	/// </summary>
	internal partial class TextBoxFormatEditorForm : Form
	{
		/// <summary>
		/// ロック状態を示す値のサポート用
		/// </summary>
		protected bool _lockEvent = false;

		/// <summary>
		/// フォーマット変更イベント
		/// </summary>
		public event EventHandler FormatChanged;

		/// <summary>
		/// テキス用のフォーマットエディタ フォームの新しいインスタンスを初期化します。
		/// </summary>
		public TextBoxFormatEditorForm() : this(new Control())
		{
		}

		/// <summary>
		/// スプレッド用のフォーマットエディタ フォームの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="previewControl">プレビュー用コントロール</param>
		public TextBoxFormatEditorForm(Control previewControl)
		{
			// Must run first: it creates the child controls used below, including the sample list
			// taken from the virtual CreateFormatSampleUserControl, so a derived override of that
			// property runs before the derived constructor body.
			this.InitializeComponent();

			this.button2.Text = SR.GetString("FormatEditorForm.button2");

			// ダイアログ設定
			this.ShowInTaskbar = false;
			// No minimize or maximize boxes and no taskbar entry, so the form behaves as a modal
			// dialog.
			this.MinimizeBox = false;
			this.MaximizeBox = false;

			// プレビュー用コントロールを設定
			this.formatPreviewUserControl1.PreviewControl = previewControl;

			// 基本形式選択コントロールを設定
			this.StartPosition = FormStartPosition.CenterScreen;
			if (this.GetCustomFormatSelectUserControl != null)
			{
				// Skipped while _lockEvent is set, so a change that began in the sample list is
				// not pushed back into it.
				this.GetCustomFormatSelectUserControl.FormatTextChanged += delegate
				{
					if (!this._lockEvent)
					{
						this.sampleGroupBoxUserControl1.Format = this.Format;
						this.sampleGroupBoxUserControl1.SelectCustomFormat(this.Format);
					}
				};
			}
		}
        /// <summary>
        /// プレフィックスを定義します
        /// </summary>
        public virtual string Prefix
        {
			get { return this.sampleGroupBoxUserControl1.Prefix; }
			set
			{
				this.sampleGroupBoxUserControl1.Prefix = value;
				// The getter reads only the sample list, so both controls are kept in step by
				// always setting them together.
				this.GetCustomFormatSelectUserControl.Prefix = value;
			}
		}

		/// <summary>
		/// フォーマット選択エディタ
		/// </summary>
		internal virtual BaseFormatUserControl GetCustomFormatSelectUserControl
		{
			get { return this.customFormatSelectUserControl1; }
		}

		/// <summary>
		/// サンプルリスト付きエディタ
		/// </summary>
		protected virtual TextBoxGroupBoxUserControl CreateFormatSampleUserControl
        {
			// Read by InitializeComponent to create the sample list; each read builds a new
			// instance, and a derived form can override it to supply another control.
			get { return new TextBoxGroupBoxUserControl(); }
		}

		/// <summary>
		/// サンプルリスト付きエディタ
		/// </summary>
		public TextBoxGroupBoxUserControl GetSampleUserControl
		{
			get { return this.sampleGroupBoxUserControl1; }
		}

		/// <summary>
		/// ダイアログに表示するフォーマット表示名を取得または設定します。
		/// </summary>
		public string FormatName
		{
			get { return this.sampleGroupBoxUserControl1.FormatName; }
			set
			{
				this.sampleGroupBoxUserControl1.FormatName = value;
				this.GetCustomFormatSelectUserControl.FormatName = value;
			}
		}

		/// <summary>
		/// リソースのデフォルトプレフィックスを取得または設定します。
		/// ユーザーのカスタマイズリソースに対して設定されているプレフィックスが見つからないときに、
		/// このプレフィックス値を使用します。
		/// </summary>
		public virtual string DefaultPrefix
        {
			get { return this.sampleGroupBoxUserControl1.DefaultPrefix; }
			set
			{
				this.sampleGroupBoxUserControl1.DefaultPrefix = value;
				this.GetCustomFormatSelectUserControl.DefaultPrefix = value;
			}
		}

		/// <summary>
		/// 表示するフォーマット設定を取得または設定します
		/// </summary>
		public virtual string FormatSettingName
		{
			get { return this.sampleGroupBoxUserControl1.FormatSettingName; }
			set
			{
				this.sampleGroupBoxUserControl1.FormatSettingName = value;
				this.GetCustomFormatSelectUserControl.FormatSettingName = value;
			}
		}

		/// <summary>
		/// 書式プレビュー用のコントロールを取得または設定します。
		/// </summary>
		public virtual Control PreviewControl
		{
			get { return this.formatPreviewUserControl1.PreviewControl; }
			set { this.formatPreviewUserControl1.PreviewControl = value; }
		}

		/// <summary>
		/// 設定された書式を取得します。
		/// </summary>
		public virtual List<string> Result
        {
			get
			{
				// Capacity 1 because the list only ever carries the current Format.
				List<string> temp = new List<string>(1);
				temp.Add(this.Format);
				return temp;
			}
		}

		/// <summary>
		/// 表示フォーマットを取得または設定します。
		/// </summary>
		public virtual string Format
		{
			get
			{
				return this.GetCustomFormatSelectUserControl.Format;
			}

			set
			{
				// Assigning an equal string does nothing, so FormatChanged fires only on a real
				// change.
				if (value != this.GetCustomFormatSelectUserControl.Format)
				{
					this.GetCustomFormatSelectUserControl.Format = value;
					// Raised after the custom control holds the new value, so handlers reading
					// Format see it.
					this.OnFormatChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// <see cref="FormatChanged"/> イベントを発生させます。
		/// </summary>
		/// <param name="eventArgs">イベント データを格納しているインスタンス</param>
		protected void OnFormatChanged(EventArgs eventArgs)
		{
			// With no subscribers nothing is raised.
			if (this.FormatChanged != null)
			{
				this.FormatChanged(this, eventArgs);
			}
		}

		/// <summary>
		/// 書式編集画面からのフォーマットが変更された場合のイベントです。
		/// </summary>
		/// <param name="sender">イベントハンドルするオブジェクト。</param>
		/// <param name="e">イベント引数</param>
		protected void sampleGroupBoxUserControl1_FormatModified(object sender, EventArgs e)
        {
			// The items are re-checked against the sample list's new format, which is copied into
			// the custom field below.
			this.sampleGroupBoxUserControl1.SelectCustomFormat(this.sampleGroupBoxUserControl1.Format);
			// The lock makes the constructor's FormatTextChanged handler skip re-applying the
			// format to the sample list; finally clears it even if the assignment throws.
			this._lockEvent = true;
			try
			{
				this.Format = this.sampleGroupBoxUserControl1.Format;
			}
			finally
			{
				this._lockEvent = false;
			}
		}
    }
}
