/*
 * A user control listing format samples with check boxes, where checking an item inserts that
 * sample's pattern into Format at the caret of the attached GcTextBox and unchecking removes that
 * pattern from it. The pattern for an item is picked from the sample's PatternNames and
 * PatternValues by matching FormatName. SelectCustomFormat works the other way, checking every
 * item whose text occurs in a given format. It sets ignoreItemCheck so its own check changes do
 * not re-enter the editing logic. LoadResources fills the list from EditFormatSetting.Samples and
 * sets the localized texts, and does nothing until InitializeFinished is set; FormatEditor must be
 * assigned before any item is checked.
 */
#pragma warning disable
using GrapeCity.Win.Spread.InputMan.CellType;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// テキスト用のチェックボックス付きグループボックスを表示するユーザーコントロールです。
	/// </summary>
	internal partial class TextBoxGroupBoxUserControl : BaseFormatUserControl
	{
		#region フィールド

		/// <summary>
		/// カスタムフォーマットのリスト項目
		/// </summary>
		protected GrapeCity.Win.Spread.InputMan.CellType.ListItem _customListItem = null;

		/// <summary>
		/// ヘルプ画像の右端からのオフセット
		/// </summary>
		private const int PictureBoxXoffset = 12;

		/// <summary>
		/// リソースのプレフィックス
		/// </summary>
		private const string PREFIX = "CharMaskFormatEditor.";

		/// <summary>
		/// デフォルトリソースのプレフィックス
		/// </summary>
		private const string DEFAULT_PREFIX = "FormatEditor.";

		/// <summary>
		/// デフォルトアプリケーションフォーマット情報
		/// </summary>
		private const string FORMAT_SETTING = "CharMaskFormatSetting";

		/// <summary>
		/// サンプルリストのフォーマットを編集するためのフォーマットエディタ
		/// </summary>
		private GcTextBox _formatEditor;
        #endregion

        /// <summary>
        /// Set while SelectCustomFormat changes check states, so sampleList_ItemCheck returns
        /// without touching the format.
        /// </summary>
        private bool ignoreItemCheck;
        /// <summary>
        /// Set by any key press in the list and cleared after each handled check; while false the
        /// check is treated as mouse-driven and focus moves to the format editor.
        /// </summary>
        private bool checkedFromKey;
		/// <summary>
		/// テキスト用のグループボックス付きチェックボックス UserControl を作成します。
		/// </summary>
		public TextBoxGroupBoxUserControl()
			: this("CharMaskFormatSetting", FormatEditorHelper.GetStringFromResource("SampleGroupBox", new string[] { "CharMaskFormatEditor.", "FormatEditor." }),
			 FormatEditorHelper.GetStringFromResource("SampleList.Header.Pattern", new string[] { "CharMaskFormatEditor.", "FormatEditor." }),
			  FormatEditorHelper.GetStringFromResource("SampleList.Header.Description", new string[] { "CharMaskFormatEditor.", "FormatEditor." }))
		{
		}

		/// <summary>
		/// テキスト用のグループボックス付きチェックボックス UserControl を作成します。
		/// </summary>
		/// <param name="formatSetting">アプリケーションフォーマット設定名</param>
		/// <param name="groupBoxText">グループボックス テキスト</param>
		/// <param name="patternText">リストパターンテキスト</param>
		/// <param name="descriptionText">リスト記述テキスト</param>
		public TextBoxGroupBoxUserControl(string formatSetting, string groupBoxText, string patternText, string descriptionText)
		{
			// While this is false any LoadResources call returns early; the explicit call below
			// does the real loading once the components exist.
			this.InitializeFinished = false;

			this.FormatSettingName = formatSetting;
			this.InitializeComponent();
			this.InitializeFinished = true;

			this.picHelpSample.Image = FormatEditorHelper.HelperImage;
            this.sampleList.ItemCheck += new ItemCheckEventHandler(sampleList_ItemCheck);
            this.sampleList.KeyDown += new KeyEventHandler(sampleList_KeyDown);
			// リソースファイルから各文言を取得して初期化
			this.LoadResources();

			// These arguments are applied after LoadResources, so they override the resource texts
			// it just set.
			this.sampleGroupBox.Text = groupBoxText;
			this.sampleList.Columns[0].Header.Text = patternText;
			this.sampleList.Columns[1].Header.Text = descriptionText;

			this.sampleList.ShowCheckBox = true;

			this.sampleList.CheckOnClick = true;
		}

        private void sampleList_KeyDown(object sender, KeyEventArgs e)
        {
            // A key press comes before the ItemCheck it causes, so the flag marks that check as
            // keyboard-driven.
            this.checkedFromKey = true;
        }

        private void sampleList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (this.ignoreItemCheck)
            {
                return;
            }

            int selectedItemIndex = e.Index;
            FormatSample selectedSample = null;
            string activePattern = String.Empty;

            if (selectedItemIndex != -1)
            {
                // The list index is used directly as the index into EditFormatSetting.Samples,
                // which works because LoadResources fills the list from that same collection.
                selectedSample = EditFormatSetting.Samples[selectedItemIndex];
            }

            if (selectedSample != null)
            {
                // The loop stops at the shorter of the two lists; if several names equal
                // FormatName the last match wins, and with no match activePattern stays empty.
                for (int i = 0;
                    i < selectedSample.PatternNames.Count &&
                    i < selectedSample.PatternValues.Count; i++)
                {
                    if (selectedSample.PatternNames[i] == this.FormatName)
                    {
                        activePattern = selectedSample.PatternValues[i];
                    }
                }
            }

            int selectionIndex = this.FormatEditor.SelectionStart;
            if (e.NewValue == CheckState.Checked)
            {
                if (this.Format != null)
                {
                    // Example: Format "AB", caret 1, no selection, pattern "X" gives "A" + "X" +
                    // "B" = "AXB"; with one character selected that character is replaced instead,
                    // giving "AX".
                    string frontHalf = this.Format.Substring(0, selectionIndex);
                    string backHalf = this.Format.Substring(selectionIndex, this.Format.Length - selectionIndex);
                    if (backHalf.Length > 0 && this.FormatEditor.SelectionLength > 0)
                    {
                        backHalf = backHalf.Substring(this.FormatEditor.SelectionLength, backHalf.Length - this.FormatEditor.SelectionLength);
                    }
                    this.Format = frontHalf + activePattern + backHalf;
                }
                else
                {
                    this.Format = activePattern;
                }
                // The caret moves forward by one whatever the pattern length.
                this.FormatEditor.SelectionStart = selectionIndex + 1;
            }
            else
            {
                int removeIndex = selectionIndex;
                string newPattern = String.Empty;
                // char数での検索でマップ外文字を含む場合のindexズレを修正
                for (int index = 0; index < this.Format.Length; index++)
                {
                    if (activePattern.Equals(this.Format.Substring(index, 1)))
                    {
                        if (index < selectionIndex)
                        {
                            removeIndex--;
                        }
                    }
                    else
                    {
                        newPattern += this.Format.Substring(index, 1);
                    }
                }
                this.Format = newPattern;
                this.FormatEditor.SelectionStart = removeIndex;
            }
            // Mouse-driven checks move focus to the format editor; keyboard checks leave focus on
            // the list.
            if (!this.checkedFromKey)
            {
                this.FormatEditor.Focus();
            }
            this.checkedFromKey = false;
            // Re-syncs every check box with the new format, not only the item just toggled.
            this.SelectCustomFormat(this.Format);
        }

		/// <summary>
		/// 編集対象のフォーマット エディタ
		/// </summary>
		internal GcTextBox FormatEditor
        {
			get { return this._formatEditor; }
			set { this._formatEditor = value; }
		}

		/// <summary>
		/// リストボックスの幅を補正します。
		/// </summary>
		internal void SyncListBoxWidth()
		{
			this.sampleList.Columns[1].AutoWidth = true;

			// The description column is auto-sized first so its width measures its content;
			// gridWidth is the space left beside the pattern column.
			int columnTotalWidth = sampleList.Columns[1].Width;
			int gridWidth = this.sampleList.ClientSize.Width - this.sampleList.Columns[0].Width;

			// 内容の幅が表示領域以上の場合は、自動設定を行い終了
			if (columnTotalWidth >= gridWidth)
			{
				this.sampleList.Columns[1].AutoWidth = true;
				return;
			}

			// 上記のケースに当てはまらない場合、項目の幅を調整する
			this.sampleList.Columns[1].AutoWidth = false;
			// Example: client width 354 and pattern column 80 give gridWidth 274, so content of
			// 200 pixels is stretched to 274 and only a vertical scroll bar is kept.
			this.sampleList.Columns[1].Width = gridWidth;
			this.sampleList.ScrollBars = ScrollBars.Vertical;
		}
		#region オーバーライド
		/// <summary>
		/// レイアウト時にヘルプ画像の位置を更新します。
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			this.SetPictureBoxLocation();
		}

		/// <summary>
		/// ヘルプボタンの描画位置を更新します
		/// </summary>
		private void SetPictureBoxLocation()
		{
			if (this.picHelpSample != null)
			{
				// Keeps the help image 12 pixels in from the right edge at the top: width 380 with
				// a 16-pixel image gives x = 352.
				this.picHelpSample.Location = new Point(this.Width - this.picHelpSample.Width - PictureBoxXoffset, 0);
			}
		}

		/// <summary>
		/// <see cref="System.Windows.Forms.Control.Font"/> プロパティの値が変更されたときに発生します。
		/// </summary>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			this.SetPictureBoxLocation();
		}
		#endregion 

		/// <summary>
		/// リソースから文言を取得して表示する
		/// </summary>
		public override void LoadResources()
		{
			if (!this.InitializeFinished)
			{
				return;
			}
			// サンプルリストを初期化
			this.sampleList.Items.Clear();
			// Cleared first so a reload does not duplicate the samples.
			FormatEditorHelper.Initialize(this.sampleList, this.EditFormatSetting.Samples);

			// ツールチップ、グループボックス、リストヘッダの表示文言を上書き
			toolTipHelp.SetToolTip(
				this.picHelpSample, FormatEditorHelper.GetStringFromResource("SampleTitle", new string[] { this.Prefix, this.DefaultPrefix }));
			// Each text is looked up with Prefix first and DefaultPrefix second.
			this.sampleGroupBox.Text = FormatEditorHelper.GetStringFromResource("SampleGroupBox", new string[] { this.Prefix, this.DefaultPrefix });
			this.sampleList.Columns[0].Header.Text = FormatEditorHelper.GetStringFromResource(
				"SampleList.Header.Pattern", new string[] { this.Prefix, this.DefaultPrefix });
			this.sampleList.Columns[1].Header.Text = FormatEditorHelper.GetStringFromResource(
				"SampleList.Header.Description", new string[] { this.Prefix, this.DefaultPrefix });

			// パターン列の幅をヘッダの文言に合わせて調整する
			this.sampleList.Columns[0].AutoWidth = true;
			// The header text is put into the first item's pattern cell so AutoWidth measures it;
			// 5 pixels are added, the cell text restored and the width fixed. This needs at least
			// one item in the list.
			string temp = this.sampleList.Items[0].SubItems[0].Value.ToString();
			this.sampleList.Items[0].SubItems[0].Value = this.sampleList.Columns[0].Header.Text;
			int width = this.sampleList.Columns[0].Width + 5;
			this.sampleList.Items[0].SubItems[0].Value = temp;
			this.sampleList.Columns[0].AutoWidth = false;
			this.sampleList.Columns[0].Width = width;
		}

		/// <summary>
		/// ツールチップを表示する前に呼ばれるメソッドです。
		/// ヘルプ画像の場合、グループボックスのテキストをタイトルに表示します。
		/// </summary>
		/// <param name="sender">イベントハンドルするオブジェクト。</param>
		/// <param name="e">イベント引数</param>
		private void toolTip1_Popup(object sender, PopupEventArgs e)
		{
            if (e.AssociatedControl==this.picHelpSample)
            {
				// Set just before the tip shows, so the title follows the current group box text.
				this.toolTipHelp.ToolTipTitle = this.sampleGroupBox.Text;
			}
		}

		/// <summary>
		/// フォーマットに基づいてリストボックスで選択されるアイテムを決定します
		/// </summary>
		/// <param name="format">フォーマットを指定してください。</param>
		internal void SelectCustomFormat(string format)
		{
			this.ignoreItemCheck = true;
			foreach (GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem in this.sampleList.Items)
			{
				// An item is checked when its text appears anywhere in the format, so "AXB" checks
				// an item whose text is "X".
				listItem.Checked = format.Contains((string)listItem.Text);
			}
			this.ignoreItemCheck = false;
		}
		#region プロパティ
		/// <summary>
		/// サンプルリストを取得します。
		/// </summary>
		internal GrapeCity.Win.Spread.InputMan.CellType.GcListBox SampleList
        {
			get { return this.sampleList; }
		}
		#endregion
	}
}
