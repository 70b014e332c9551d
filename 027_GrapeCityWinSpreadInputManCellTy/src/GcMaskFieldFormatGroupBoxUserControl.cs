/*
 * Group box with a checkable list of mask format samples, plus a final "Custom" row and a help
 * icon. The list is filled from the Samples of EditFormatSetting. Checking a row looks up that
 * sample's pattern for the current FormatName and sets Format. Focus then moves to the shared
 * FormatEditor text box, and SelectCustomFormat re-checks the row that matches. ignoreItemCheck
 * stops those programmatic check changes from running the check handler again. The list's row
 * layout rests on the Custom row being last, at index Samples.Count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	internal class GcMaskFieldFormatGroupBoxUserControl :BaseFormatUserControl
	{
		#region コンストラクタ

		/// <summary>
		/// Builds the group with the "MaskFormatSetting" key and reads its three captions with the
		/// "MaskFormatEditor." and "FormatEditor." resource prefixes.
		/// </summary>
		public GcMaskFieldFormatGroupBoxUserControl()
			: this( "MaskFormatSetting",
					FormatEditorHelper.GetStringFromResource( "SampleGroupBox", "MaskFormatEditor.", "FormatEditor." ),
					FormatEditorHelper.GetStringFromResource( "SampleList.Header.Pattern", "MaskFormatEditor.", "FormatEditor." ),
					FormatEditorHelper.GetStringFromResource( "SampleList.Header.Description", "MaskFormatEditor.", "FormatEditor." ) )
		{ 
		
		}

		public GcMaskFieldFormatGroupBoxUserControl( string formatSetting,string groupBoxText, string patternText, string descriptionText )
		{
			// LoadResources returns early while InitializeFinished is false, so calls made before
			// InitializeComponent has created sampleList do nothing; the explicit LoadResources
			// call after the flag is set fills the list.
			InitializeFinished = false;
			this.FormatSettingName = formatSetting;
			InitializeComponent();
			InitializeFinished = true;

			this.picHelpSample.Image = FormatEditorHelper.HelperImage;

			sampleList.ItemCheck += new ItemCheckEventHandler( sampleList_ItemCheck );
			sampleList.KeyDown += new KeyEventHandler( sampleList_KeyDown );

			this.LoadResources();

			this.sampleGroupBox.Text = groupBoxText;

			this.sampleList.Columns[0].Header.Text = patternText;
			this.sampleList.Columns[1].Header.Text = descriptionText;

			this.sampleList.ShowCheckBox = true;
			this.sampleList.CheckOnClick = true;
		}
		#endregion

		/// <summary>
		/// Set by any key press in the list and cleared after each handled check, so the next check
		/// handler can tell a keyboard toggle from a mouse click.
		/// </summary>
		private bool checkedFromKey = false;
		void sampleList_KeyDown( object sender, KeyEventArgs e )
		{
			checkedFromKey = true;
		}

		#region メンバ
		
		#region 操作
		private bool ignoreItemCheck = false;
		/// <summary>
		/// Turns a check change into a Format value. With three samples, rows 0 to 2 are samples
		/// and row 3 is Custom. Checking row 1 scans that sample's PatternNames for FormatName and
		/// keeps the last matching PatternValue; if none matches, Format stays null. Unchecking any
		/// row clears Format and forces the Custom row.
		/// </summary>
		void sampleList_ItemCheck( object sender, ItemCheckEventArgs e )
		{
			//コールバック中は操作しない
			if( ignoreItemCheck ) {
				return;
			}
			
			int checkedIndex = e.Index;  //現在チェックが付いているインデックス  -1の時は操作対象外

			//パターン化 Customか使用できない場合はnull、それ以外は該当するパターンの文字列
			FormatSample sample = null;   
			string result = string.Empty;
			bool isCustom = false;

			//操作対象のインデックが存在しなければ（インデックスが-1はCustomが無い時）
			isCustom = checkedIndex == EditFormatSetting.Samples.Count;   //常に最後

			//処理
			//インデックスが有効なら処理を行います
			if( checkedIndex != -1 && !isCustom ) {
				sample = EditFormatSetting.Samples[checkedIndex];
			}

			if( sample != null ) {
				// The loop stops at the shorter of the two lists, so names without values are
				// skipped.
				for( int i = 0; i < sample.PatternNames.Count && i < sample.PatternValues.Count; i++ ) {
					if( sample.PatternNames[i] == this.FormatName ) {
						result = sample.PatternValues[i];
					}
				}
			}

			//チェック操作に対する値のセットを行います
			if( e.NewValue == CheckState.Checked ) {
				//値のリセット
				if( Format != null ) {
					Format = null;
				}

				//バインドされているフォーマットからサンプルを選択
				if( !string.IsNullOrEmpty( result ) ) {
					Format = result;
				}
			} else {
				Format = null;
				isCustom = true;
			}

			//textBoxへのフォーカスを抑止
			if( !this.checkedFromKey ) {
				// Keyboard toggles leave focus in the list; mouse clicks send it to the text box
				// so the user can edit the chosen format.
				this.FormatEditor.Focus();
			}
			this.checkedFromKey = false;

			//--指定した書式に合致するカスタム書式の選択--//
			this.SelectCustomFormat( Format, isCustom );
		}

		private GcTextBox _formatEditor;
		internal GcTextBox FormatEditor
		{
			set
			{
				this._formatEditor = value;
			}
			get
			{
				return this._formatEditor;
			}
		}
		#endregion


		// サンプルリストのカラム2の幅を調製します
		// 必要があればスクロールバーを表示します
		internal void SyncListBoxWidth()
		{
			//リストコントロールの幅になるようにインデックスの幅を調整
			
			sampleList.Columns[1].AutoWidth = true;
			// Measures the natural content width first, then compares it with the space left after
			// the first column.
			int autoWidth = sampleList.Columns[1].Width;

			int listWidth = sampleList.ClientSize.Width
							- sampleList.Columns[0].Width;

			// If the content is at least as wide as the space, the column keeps its auto width.
			// Otherwise it is stretched, for example to 290 when the space is 290 and the content
			// needs 200.
			if( autoWidth >= listWidth ) {
				sampleList.Columns[1].AutoWidth = true;
				return;
			}

			sampleList.Columns[1].AutoWidth = false;
			sampleList.Columns[1].Width = listWidth;
			sampleList.ScrollBars = ScrollBars.Vertical;
		}
		/// <summary>
		/// The help icon sits this many pixels in from the right edge, at the top of the control.
		/// </summary>
		private const int PictureBoxXoffset = 12;
		private const string PREFIX = "MaskFormatEditor.";
		private const string DEFAULT_PREFIX = "FormatEditor.";

		//ListControlの情報を保持するListItem
		protected ListItem _customListItem;

		#region リサイズ

		/// <summary>
		/// Repositions the help icon after each layout, so it tracks the right edge as the control
		/// resizes.
		/// </summary>
		protected override void OnLayout( LayoutEventArgs e )
		{
			base.OnLayout( e );
			SetPictureBoxLocation();
		}

		private void SetPictureBoxLocation()
		{
			if( this.picHelpSample != null ) {
				picHelpSample.Location = new Point( this.Width - this.picHelpSample.Width - PictureBoxXoffset, 0 );
			}
		}

		/// <summary>
		/// A font change can change layout metrics, so the icon is placed again.
		/// </summary>
		protected override void OnFontChanged( EventArgs e )
		{
			base.OnFontChanged( e );
			SetPictureBoxLocation();
		}

		#endregion


		#region リソースファイルからの情報の読み取り

		//リソースファイルの文字列を利用して構成
		public override void LoadResources()
		{
			//Designerはフォーマット情報を取得してから処理を行います
			if( !InitializeFinished ) {
				return;
			}

			// The Custom row is appended after the samples so that its index equals Samples.Count,
			// which the check handler and SelectCustomFormat rely on.
			sampleList.Items.Clear();
			FormatEditorHelper.Initialize( this.sampleList, this.EditFormatSetting.Samples );

			//Customの項目を追加
			sampleList.Items.Add( new ListItem(
				new SubItem( "Custom" ),
				new SubItem()
			) );

			//ラベルのツールチップ
			toolTipHelp.SetToolTip( this.picHelpSample,
				FormatEditorHelper.GetStringFromResource( "SampleTitle", Prefix, DefaultPrefix ) );

			//リソースファイルのテキストを読み取って、ラベルなどに代入。
			sampleGroupBox.Text =
				FormatEditorHelper.GetStringFromResource( "SampleGroupBox", Prefix, DefaultPrefix );

			this.sampleList.Columns[0].Header.Text =
				FormatEditorHelper.GetStringFromResource( "SampleList.Header.Pattern", Prefix, DefaultPrefix );
			this.sampleList.Columns[1].Header.Text =
				FormatEditorHelper.GetStringFromResource( "SampleList.Header.Description", Prefix, DefaultPrefix );

			//Columnのリサイズ
			//1列目の幅は、テキストが隠れないように、
			//ヘッダの幅 ＋ ５ の値に設定
			sampleList.Columns[0].AutoWidth = true; //ヘッダーのテキストが隠れないように
			// To size column 0 to its header text, the first row briefly shows the header text
			// while auto width measures it, then gets its own value back. The width is fixed at
			// the measured width plus 5. Items[0] always exists because the Custom row was just
			// added.
			var tempString = sampleList.Items[0].SubItems[0].Value.ToString();  // 退避
			sampleList.Items[0].SubItems[0].Value = this.sampleList.Columns[0].Header.Text;
			int width0 = sampleList.Columns[0].Width + 5;
			sampleList.Items[0].SubItems[0].Value = tempString;
			this.sampleList.Columns[0].AutoWidth = false;
			this.sampleList.Columns[0].Width = width0;             //最小幅に
		}

		/// <summary>
		/// Each time the help balloon opens over the icon, its title is set from the group box
		/// caption.
		/// </summary>
		private void toolTip1_Popup( object sender, PopupEventArgs e )
		{
			if( e.AssociatedControl == this.picHelpSample ) {
				this.toolTipHelp.ToolTipTitle = sampleGroupBox.Text;
			}
		}
		#endregion

		/// <summary>
		/// Checks every row whose Text equals format and unchecks the rest. If no row matches, or
		/// forceCustomFormat is true (which unchecks all rows), the last row, Custom, is checked.
		/// ignoreItemCheck is held for the whole pass so the check handler does not react to these
		/// changes.
		/// </summary>
		internal void SelectCustomFormat( string format, bool forceCustomFormat )
		{
			//コールバック中は動作しない
			this.ignoreItemCheck = true;

			ListItem sample;
			bool isCustom = false;
			bool equal = false;
			for( int i = 0; i < sampleList.Items.Count; i++ ) {
				sample = sampleList.Items[i];
				equal = sample.Text.Equals( format );
				sample.Checked = forceCustomFormat ? false : equal;
				if( !isCustom ) {
					isCustom = equal;
				}
			}
			//Custom または 強制カスタム
			if( !isCustom | forceCustomFormat ) {
				sampleList.Items[sampleList.Items.Count - 1].Checked = true;
			}
			//コールバック解除
			this.ignoreItemCheck = false;
		}

		/// <summary>
		/// Exposed so the parent editor can set column widths and scroll bars.
		/// </summary>
		internal GcListBox SampleList
		{
			get
			{
				return this.sampleList;
			}
		}
		#endregion

		#region 定数
		//書式選択のサンプルに利用する項目設定のキー
		private const string FORMAT_SETTING = "MaskFormatSetting";
		#endregion

		#region 初期化と解放


		protected override void Dispose( bool disposing )
		{
			// components owns toolTipHelp, so disposing the container also releases the tooltip.
			if( disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox sampleGroupBox;
		protected GcListBox sampleList;
		private System.Windows.Forms.ToolTip toolTipHelp;
		private System.Windows.Forms.PictureBox picHelpSample;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			GrapeCity.Win.Spread.InputMan.CellType.ListColumn listColumnDesign1 = new GrapeCity.Win.Spread.InputMan.CellType.ListColumn();
			GrapeCity.Win.Spread.InputMan.CellType.ListColumn listColumnDesign2 = new GrapeCity.Win.Spread.InputMan.CellType.ListColumn();
			this.sampleGroupBox = new System.Windows.Forms.GroupBox();
			this.picHelpSample = new System.Windows.Forms.PictureBox();
			this.sampleList = new GrapeCity.Win.Spread.InputMan.CellType.GcListBox();
			this.toolTipHelp = new System.Windows.Forms.ToolTip( this.components );
			this.sampleGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picHelpSample)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sampleList)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox
			// 
			this.sampleGroupBox.Controls.Add( this.picHelpSample );
			this.sampleGroupBox.Controls.Add( this.sampleList );
			this.sampleGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sampleGroupBox.Location = new System.Drawing.Point( 0, 0 );
			this.sampleGroupBox.Name = "TextBoxGroupBox";
			this.sampleGroupBox.Padding = new System.Windows.Forms.Padding( 10 );
			this.sampleGroupBox.Size = new System.Drawing.Size( 380, 213 );
			this.sampleGroupBox.TabIndex = 0;
			this.sampleGroupBox.TabStop = false;
			this.sampleGroupBox.Text = "Sample Format";
			// 
			// picHelp
			// 
			this.picHelpSample.Location = new System.Drawing.Point( 351, 1 );
			this.picHelpSample.Name = "picHelpSample";
			this.picHelpSample.Size = new System.Drawing.Size( 16, 17 );
			this.picHelpSample.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picHelpSample.TabIndex = 1;
			this.picHelpSample.TabStop = false;
			// 
			// sampleList
			// 
			this.sampleList.Dock = System.Windows.Forms.DockStyle.Fill;
			listColumnDesign1.Header.Text = "Pattern";
			listColumnDesign1.AutoWidth = true;
			listColumnDesign2.Header.Text = "Description";
			this.sampleList.Columns.AddRange( new GrapeCity.Win.Spread.InputMan.CellType.ListColumn[] {
            listColumnDesign1,
            listColumnDesign2} );
			this.sampleList.Location = new System.Drawing.Point( 13, 26 );
			this.sampleList.Name = "sampleList";
			this.sampleList.Size = new System.Drawing.Size( 354, 174 );
			this.sampleList.TabIndex = 0;
			this.sampleList.Text = "gcListBox1";
			// 
			// toolTip1
			// 
			this.toolTipHelp.IsBalloon = true;
			this.toolTipHelp.ToolTipTitle = " ";
			this.toolTipHelp.ToolTipIcon = System.Windows.Forms.ToolTipIcon.None;
			this.toolTipHelp.Popup += new System.Windows.Forms.PopupEventHandler( this.toolTip1_Popup );
			// 
			// FormatGroupBoxUserControl
			// 
			this.Controls.Add( this.sampleGroupBox );
			this.Name = "GcMaskFieldFormatGroupBoxUserControl";
			this.Size = new System.Drawing.Size( 380, 213 );
			this.sampleGroupBox.ResumeLayout( false );
			((System.ComponentModel.ISupportInitialize)(this.picHelpSample)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sampleList)).EndInit();
			this.ResumeLayout( false );

		}
		#endregion

	}
}
