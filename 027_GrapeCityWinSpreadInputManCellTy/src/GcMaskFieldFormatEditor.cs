/*
 * A user control for editing mask formats that keeps three views in step: a list of sample
 * formats, a text box for a custom format, and a GcMask preview. The sample list and the custom
 * group share one GcTextBox. A sample pick writes its format into the text box. Typing in the box
 * writes the text back into the sample group and checks the matching sample row. _eventLock and
 * _formatChangedBySample stop the two handlers from echoing each other's updates. The preview's
 * fields are rebuilt from the custom format whenever the custom group raises
 * NeedValidFormatChanged.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	internal class GcMaskFieldFormatEditor : UserControl
	{
		private System.ComponentModel.IContainer components = null;

		private CustomFormatSelectUserControl customFormatGroupBox;
		private GcMaskFieldFormatGroupBoxUserControl sampleGroupBox;
		/// <summary>
		/// Set while one handler is pushing a value into the other view; a handler that finds it
		/// set returns at once, which breaks the sample-to-text-to-sample loop.
		/// </summary>
		private bool _eventLock;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.GroupBox grpPreview;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private GrapeCity.Win.Spread.InputMan.CellType.GcMask previewGcMask;

		#region 初期化

		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.customFormatGroupBox = new GrapeCity.Win.Spread.InputMan.CellType.Design.CustomFormatSelectUserControl();
			this.sampleGroupBox = new GrapeCity.Win.Spread.InputMan.CellType.Design.GcMaskFieldFormatGroupBoxUserControl();
			this.grpPreview = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.previewGcMask = new GrapeCity.Win.Spread.InputMan.CellType.GcMask();
			this.tableLayoutPanel1.SuspendLayout();
			this.grpPreview.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
			this.tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
			this.tableLayoutPanel1.Controls.Add( this.customFormatGroupBox, 0, 1 );
			this.tableLayoutPanel1.Controls.Add( this.sampleGroupBox, 0, 0 );
			this.tableLayoutPanel1.Controls.Add( this.grpPreview, 1, 1 );
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point( 0, 0 );
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
			this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 60F ) );
			this.tableLayoutPanel1.Size = new System.Drawing.Size( 614, 307 );
			this.tableLayoutPanel1.TabIndex = 3;
			// 
			// customFormatGroupBox
			// 
			this.customFormatGroupBox.DefaultPrefix = null;
			this.customFormatGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.customFormatGroupBox.Format = "";
			this.customFormatGroupBox.FormatName = null;
			this.customFormatGroupBox.FormatSettingName = "MaskFormatSetting";
			this.customFormatGroupBox.Location = new System.Drawing.Point( 0, 247 );
			this.customFormatGroupBox.Margin = new System.Windows.Forms.Padding( 0, 0, 3, 0 );
			this.customFormatGroupBox.Name = "customFormatGroupBox";
			this.customFormatGroupBox.Prefix = null;
			this.customFormatGroupBox.Size = new System.Drawing.Size( 304, 60 );
			this.customFormatGroupBox.TabIndex = 1;
			// 
			// sampleGroupBox
			// 
			this.tableLayoutPanel1.SetColumnSpan( this.sampleGroupBox, 2 );
			this.sampleGroupBox.DefaultPrefix = null;
			this.sampleGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sampleGroupBox.Format = null;
			this.sampleGroupBox.FormatName = null;
			this.sampleGroupBox.FormatSettingName = "MaskFormatSetting";
			this.sampleGroupBox.Location = new System.Drawing.Point( 0, 0 );
			this.sampleGroupBox.Margin = new System.Windows.Forms.Padding( 0, 0, 0, 6 );
			this.sampleGroupBox.Name = "sampleGroupBox";
			this.sampleGroupBox.Prefix = null;
			this.sampleGroupBox.Size = new System.Drawing.Size( 614, 241 );
			this.sampleGroupBox.TabIndex = 0;
			this.sampleGroupBox.FormatChanged += new System.EventHandler( this.sampleGroupBox_FormatChanged );
			// 
			// grpPreview
			// 
			this.grpPreview.Controls.Add( this.tableLayoutPanel2 );
			this.grpPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grpPreview.Location = new System.Drawing.Point( 307, 247 );
			this.grpPreview.Margin = new System.Windows.Forms.Padding( 0, 0, 3, 0 );
			this.grpPreview.Name = "grpPreview";
			this.grpPreview.Padding = new System.Windows.Forms.Padding( 10 );
			this.grpPreview.Size = new System.Drawing.Size( 304, 60 );
			this.grpPreview.TabIndex = 2;
			this.grpPreview.TabStop = false;
			this.grpPreview.Text = "Preview";
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.ColumnCount = 1;
			this.tableLayoutPanel2.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
			this.tableLayoutPanel2.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
			this.tableLayoutPanel2.Controls.Add( this.previewGcMask, 0, 0 );
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point( 10, 23 );
			this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding( 0 );
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 1;
			this.tableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
			this.tableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
			this.tableLayoutPanel2.Size = new System.Drawing.Size( 284, 27 );
			this.tableLayoutPanel2.TabIndex = 4;
			// 
			// previewGcMask
			// 
			this.previewGcMask.Dock = System.Windows.Forms.DockStyle.Fill;
			this.previewGcMask.Location = new System.Drawing.Point( 5, 0 );
			this.previewGcMask.Margin = new System.Windows.Forms.Padding( 5, 0, 5, 0 );
			this.previewGcMask.Name = "previewGcMask";
			this.previewGcMask.Size = new System.Drawing.Size( 274, 21 );
			this.previewGcMask.TabIndex = 4;
			// 
			// GcMaskFormatEditor
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add( this.tableLayoutPanel1 );
			this.Name = "GcMaskFieldFormatEditor";
			this.Size = new System.Drawing.Size( 614, 307 );
			this.tableLayoutPanel1.ResumeLayout( false );
			this.grpPreview.ResumeLayout( false );
			this.tableLayoutPanel2.ResumeLayout( false );
			this.ResumeLayout( false );

		}
		#endregion

		#region 終了
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) ) {
				components.Dispose();
				customFormatGroupBox.FormatEditor.TextChanged -= new EventHandler( FormatEditor_TextChanged );
				sampleGroupBox.FormatChanged -= new EventHandler( sampleGroupBox_FormatChanged );
			}
			base.Dispose( disposing );
		}
		#endregion

		public GcMaskFieldFormatEditor()
		{
			InitializeComponent();
			// After this assignment, the sample group writes into and focuses the same text box
			// that the custom group owns.
			sampleGroupBox.FormatEditor = customFormatGroupBox.FormatEditor;
			customFormatGroupBox.FormatEditor.TextChanged += new EventHandler( FormatEditor_TextChanged );
			sampleGroupBox.FormatChanged += new EventHandler( sampleGroupBox_FormatChanged );
			// Any change the custom group flags as needing validation rebuilds the preview from
			// the current format.
			customFormatGroupBox.NeedValidFormatChanged += ( sender, args ) =>
			{
				ValidateFormat();
			};

			//GcListBoxのカラムの幅の設定
			if( sampleGroupBox.SampleList.Columns.Count >= 2 ) {
				sampleGroupBox.SampleList.Columns[1].AutoWidth = false;
				sampleGroupBox.SampleList.Columns[1].Width = sampleGroupBox.SampleList.ClientSize.Width
				   - sampleGroupBox.SampleList.Columns[0].Width;
				sampleGroupBox.SampleList.ScrollBars = ScrollBars.Vertical;
			}
			grpPreview.Text = SR.GetString( "GcMaskFieldFormatEditor.grpPreview" );
		}

		#region PreviewGcDateTime
		/// <summary>
		/// Clears the preview's fields and adds them again from the custom format string, so the
		/// preview always reflects the text as it stands now.
		/// </summary>
		private void ValidateFormat()
		{
			//カスタムフォーマット入力ボックスにある文字列の検査
			previewGcMask.Fields.Clear();
			previewGcMask.Fields.AddRange( this.customFormatGroupBox.Format );
		}
		#endregion

		/// <summary>
		/// True only while a sample pick is being copied into the text box, so the text-changed
		/// handler does not copy it straight back into the sample group.
		/// </summary>
		private bool _formatChangedBySample;
		#region TextBoxのテキストが変更された場合に呼ばれるイベントハンドラ

		/// <summary>
		/// Copies the chosen sample's format into the shared text box and then raises FormatChanged
		/// to listeners. The finally block clears both flags even if a listener throws, so later
		/// edits are not ignored.
		/// </summary>
		private void sampleGroupBox_FormatChanged( object sender, EventArgs e )
		{
			if( _eventLock ) {
				return;
			}
			try {
				_eventLock = true;

				this._formatChangedBySample = true;
				this.customFormatGroupBox.FormatEditor.Text = sampleGroupBox.Format;
				OnFormatChanged( EventArgs.Empty );
			} finally {
				_eventLock = false;
				this._formatChangedBySample = false;
			}
		}
		#endregion

		private void FormatEditor_TextChanged( object sender, EventArgs e )
		{
			// Raised before the lock check, so listeners see every text change, including the ones
			// that come from a sample pick.
			OnFormatEditorTextChanged( e );
			if( _eventLock ) {
				return;
			}

			try {
				_eventLock = true;
				//サンプルから来たものでなければサンプルに入力
				if( !this._formatChangedBySample ) {
					sampleGroupBox.Format = customFormatGroupBox.FormatEditor.Text;
					//サンプルでテキストが一致するものを選択
					sampleGroupBox.SelectCustomFormat( customFormatGroupBox.FormatEditor.Text, false );
				}
			} finally {
				_eventLock = false;
			}
		}

		protected virtual void OnFormatChanged( EventArgs e )
		{
			if( FormatChanged != null ) {
				FormatChanged( this, e );
			}
		}

		public event EventHandler FormatChanged;

		protected void OnFormatEditorTextChanged( EventArgs e )
		{
			if( FormatEditorTextChanged != null ) {
				FormatEditorTextChanged( this, e );
			}
		}

		public event EventHandler FormatEditorTextChanged;

		/// <summary>
		/// True while the sample group holds focus.
		/// </summary>
		protected virtual bool CancelAllValidating
		{
			get
			{
				return this.ActiveControl == this.sampleGroupBox;
			}
		}

		#region Format関連のプロパティ
		//サンプル選択時に利用する情報フォーマット読み込みキー
		public virtual string FormatSettingName
		{
			get
			{
				return sampleGroupBox.FormatSettingName;
			}
			set
			{
				sampleGroupBox.FormatSettingName = value;
				customFormatGroupBox.FormatSettingName = value;
			}
		}

		//サンプル選択時に利用する書式のキー名
		public virtual string FormatName
		{
			get
			{
				return sampleGroupBox.FormatName;
			}
			set
			{
				// Kept the same in both children, for the same reason as FormatSettingName.
				sampleGroupBox.FormatName = value;
				customFormatGroupBox.FormatName = value;
			}
		}

		/// <summary>
		/// 入力書式の取得/設定
		/// </summary>
		internal string Format
		{
			get
			{
				return customFormatGroupBox.Format;
			}
			set
			{
				// Only the custom group holds the format; the sample group learns of changes
				// through the text box handlers.
				customFormatGroupBox.Format = value;
			}
		}


		//サンプル選択時に利用する表示用日付・時刻書式の接頭辞
		public virtual string SamplePrefix
		{
			get
			{
				return sampleGroupBox.Prefix;
			}
			set
			{
				sampleGroupBox.Prefix = value;
			}
		}

		//カスタム書式選択時に利用する表示用日付・時刻書式の接頭辞
		public virtual string CustomPrefix
		{
			get
			{
				return customFormatGroupBox.Prefix;
			}
			set
			{
				customFormatGroupBox.Prefix = value;
			}
		}

		//サンプル選択時に利用する表示用日付・時刻書式の接頭辞のデフォルト値
		public virtual string SampleDefaultPrefix
		{
			get
			{
				return sampleGroupBox.DefaultPrefix;
			}
			set
			{
				sampleGroupBox.DefaultPrefix = value;
			}
		}

		//カスタム書式選択時に利用する表示用日付・時刻書式の接頭辞のデフォルト値
		public virtual string CustomDefaultPrefix
		{
			get
			{
				return customFormatGroupBox.DefaultPrefix;
			}
			set
			{
				customFormatGroupBox.DefaultPrefix = value;
			}
		}
		#endregion
	}


}
