/*
 * Shows a group box that lists the sample formats of EditFormatSetting.Samples, followed by a
 * trailing custom item, with a help icon pinned to the top right corner. Picking a sample writes a
 * format string to Format. Picking the custom item or nothing clears Format in the base handler.
 * Subclasses override that handler to join several pattern values into one string. LoadResources
 * rebuilds the list and the captions, and does nothing until construction has set
 * InitializeFinished.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.Win.Spread.InputMan.CellType;
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// サンプル用("Sample Format"と書かれたグループボックス)のユーザーコントロールを表すクラスです。
	/// </summary>
	internal class SampleGroupBoxUserControl : BaseFormatUserControl
	{
		#region フィールド

		/// <summary>
		/// 設定一覧の末尾に表示する"ユーザー定義"のListItem
		/// </summary>
		protected ListItem _customListItem;
		
		/// <summary>
		/// Gap in pixels between the help icon and the control's right edge.
		/// </summary>
		private const int PictureBoxXoffset = 12;
		private const string PREFIX = "CharMaskFormatEditor.";
		private const string DEFAULT_PREFIX = "FormatEditor.";
		private const string FORMAT_SETTING = "CharMaskFormatSetting";

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.GroupBox sampleGroupBox;
		/// <summary>
		/// 設定一覧
		/// </summary>
		protected GcListBox sampleList;
		private System.Windows.Forms.ToolTip toolTipHelp;
		private System.Windows.Forms.PictureBox picHelpSample;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// CharMaskFormatEditor.SampleGroupBoxUserControlクラスのインスタンスを初期化します。
		/// </summary>
		public SampleGroupBoxUserControl() : 
			this(FORMAT_SETTING, FormatEditorHelper.GetStringFromResource("SampleGroupBox", new string[] {PREFIX, DEFAULT_PREFIX}), 
			FormatEditorHelper.GetStringFromResource("SampleList.Header.Pattern", new string[] {PREFIX, DEFAULT_PREFIX}), 
			FormatEditorHelper.GetStringFromResource("SampleList.Header.Description", new string[] {PREFIX, DEFAULT_PREFIX}))
		{
		}

		/// <summary>
		/// CharMaskFormatEditor.SampleGroupBoxUserControlクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="formatSetting">編集している書式文字列種別(一度も編集されていない場合は、DateTimeFormatSetting.IDか、NumberFormatSetting.IDを指定して下さい。)</param>
		/// <param name="groupBoxText">グループボックスの表示テキスト</param>
		/// <param name="patternText">パターン列の表示テキスト</param>
		/// <param name="descriptionText">概要列の表示テキスト</param>
		public SampleGroupBoxUserControl(string formatSetting, string groupBoxText, string patternText, string descriptionText)
		{
			// Keeps LoadResources a no-op while the child controls are still being created.
			this.InitializeFinished = false;

			this.FormatSettingName = formatSetting;

			this.InitializeComponent();

			this.InitializeFinished = true;
			this.picHelpSample.Image = FormatEditorHelper.HelperImage;
			// The handler is hooked only after InitializeComponent, so the designer setup cannot
			// trigger it.
			this.sampleList.SelectedIndexChanged += new EventHandler(this.SampleList_SelectedIndexChanged);

			// The explicit reload happens here because InitializeFinished is now true.
			this.LoadResources();
			// These captions are assigned after LoadResources, so the constructor arguments win
			// over the resource strings it set.
			this.sampleGroupBox.Text = groupBoxText;
			this.sampleList.Columns[0].Header.Text = patternText;
			this.sampleList.Columns[1].Header.Text = descriptionText;

		}
		#endregion

		#region オーバーライドメソッド
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			// Keeps the help icon right-aligned after every layout pass. Width 380 and icon width
			// 16 give x = 380 - 16 - 12 = 352.
			this.SetPictureBoxLocation();
		}
		private void SetPictureBoxLocation()
		{
			// Layout or font events can arrive before the icon exists, hence the null check.
			if(this.picHelpSample != null)
				this.picHelpSample.Location = new Point(this.Width - this.picHelpSample.Width - PictureBoxXoffset, 0);
		}

		/// <summary>
		/// Fontプロパティが変更されたとき発生します。
		/// この公開メソッドは公開されたイベント ハンドラ デリゲートを 
		/// 実行することで、派生クラスOnFontChangedイベントを
		/// 無効にします。 
		/// </summary>
		/// <param name="e">EventArgs 発生したイベントに関するデータを格納します。</param>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			this.SetPictureBoxLocation();
		}		
		#endregion

		#region 書式文字列の設定製作に使用するメソッド
		/// <summary>
		/// List indices are assumed to line up with Samples. The custom item sits after the last
		/// sample and is excluded before indexing.
		/// </summary>
		protected virtual void SampleList_SelectedIndexChanged(object sender, EventArgs e)
		{
			FormatSample setSample = null;
			string selectedFormat = string.Empty;

			if (this.sampleList.SelectedItem != this._customListItem && this.sampleList.SelectedIndex != -1)
			{
				setSample = this.EditFormatSetting.Samples[this.sampleList.SelectedIndex];
			}
			if (setSample != null)
			{ 
				// No break is used, so when a name repeats, the last matching value wins.
				for (int i = 0; ((i < setSample.PatternNames.Count) && (i < setSample.PatternValues.Count)); i++)
				{
					if (setSample.PatternNames[i] == this.FormatName)
					{
						selectedFormat = setSample.PatternValues[i];
					}
				}
			}
			// Also reached for the custom item or no selection, which sets Format to an empty
			// string.
			this.Format = selectedFormat;
		}
		#endregion
		#region 基本的にSampleGroupBoxUserControl内で使用するメソッド

		/// <summary>
		/// ユーザー定義の項目が選択されているかのフラグを取得します。
		/// </summary>
		internal bool CustomItemSelected
		{
			get {return this.sampleList.SelectedItem == this._customListItem; }
		}

		/// <summary>
		/// ResourceManagerから格納された文字列や書式文字列の設定が変更された場合の動作を定義します。
		/// </summary>
		public override void LoadResources()
		{
			// 初期化が完了していなければなにもしない
			if (!this.InitializeFinished)
				return;

			// Clearing first prevents duplicate rows when the resources or the format setting are
			// reloaded.
			this.sampleList.Items.Clear();
			FormatEditorHelper.Initialize(this.sampleList, this.EditFormatSetting.Samples);

			// A new custom item is created on each reload, and CustomItemSelected and SelectCustom
			// compare against this instance.
			this._customListItem = new ListItem(FormatEditorHelper.GetStringFromResource("Custom", new string[] {this.Prefix, this.DefaultPrefix}));
			this.sampleList.Items.Add(this._customListItem);

			this.toolTipHelp.SetToolTip(this.picHelpSample, FormatEditorHelper.GetStringFromResource("SampleTitle", new string[] {this.Prefix, this.DefaultPrefix}));
			this.sampleGroupBox.Text = FormatEditorHelper.GetStringFromResource("SampleGroupBox", new string[] {this.Prefix, this.DefaultPrefix});
			this.sampleList.Columns[0].Header.Text = FormatEditorHelper.GetStringFromResource("SampleList.Header.Pattern", new string[] {this.Prefix, this.DefaultPrefix});
			this.sampleList.Columns[1].Header.Text = FormatEditorHelper.GetStringFromResource("SampleList.Header.Description", new string[] {this.Prefix, this.DefaultPrefix});
		}

		/// <summary>
		/// The balloon title is taken from the group box text at popup time, so it follows later
		/// caption changes.
		/// </summary>
		private void toolTip1_Popup(object sender, PopupEventArgs e)
		{
			if (e.AssociatedControl == this.picHelpSample)
			{
				this.toolTipHelp.ToolTipTitle = this.sampleGroupBox.Text;
			}
		}

		#endregion
		#region 移譲メソッド

		/// <summary>
		/// ユーザー定義のサンプルを選択します。
		/// </summary>
		internal void SelectCustom()
		{
			this.sampleList.SelectedItem = this._customListItem;
		}		
		#endregion
		
		#region このユーザー コントロールを閉じるときに Dispose で後始末してください
		/// <summary>
		/// The components container owns toolTipHelp, so disposing it releases the tooltip.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region コード ジェネレータで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Spread.InputMan.CellType.ListColumn listColumn1 = new GrapeCity.Win.Spread.InputMan.CellType.ListColumn();
			Spread.InputMan.CellType.ListColumn listColumn2 = new GrapeCity.Win.Spread.InputMan.CellType.ListColumn();
			this.sampleGroupBox = new System.Windows.Forms.GroupBox();
			this.picHelpSample = new System.Windows.Forms.PictureBox();
			this.sampleList = new GrapeCity.Win.Spread.InputMan.CellType.GcListBox(null, null);
			this.toolTipHelp = new System.Windows.Forms.ToolTip(this.components);
			this.sampleGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picHelpSample)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sampleList)).BeginInit();
			this.SuspendLayout();
			// 
			// sampleGroupBox
			// 
			this.sampleGroupBox.Controls.Add(this.picHelpSample);
			this.sampleGroupBox.Controls.Add(this.sampleList);
			this.sampleGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sampleGroupBox.Location = new System.Drawing.Point(0, 0);
			this.sampleGroupBox.Name = "sampleGroupBox";
			this.sampleGroupBox.Padding = new System.Windows.Forms.Padding(10);
			this.sampleGroupBox.Size = new System.Drawing.Size(380, 213);
			this.sampleGroupBox.TabIndex = 0;
			this.sampleGroupBox.TabStop = false;
			this.sampleGroupBox.Text = "Sample Format";
			// 
			// picHelpSample
			// 
			this.picHelpSample.Location = new System.Drawing.Point(351, 1);
			this.picHelpSample.Name = "picHelpSample";
			this.picHelpSample.Size = new System.Drawing.Size(16, 17);
			this.picHelpSample.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picHelpSample.TabIndex = 1;
			this.picHelpSample.TabStop = false;
			// 
			// sampleList
			// 
			this.sampleList.Dock = System.Windows.Forms.DockStyle.Fill;
			listColumn1.Header.Text = "Pattern";
			listColumn1.AutoWidth = true;
			listColumn2.AutoWidth = true;
			listColumn2.Header.Text = "Description";
			this.sampleList.Columns.AddRange(new Spread.InputMan.CellType.ListColumn[] {
			listColumn1,
			listColumn2});
			this.sampleList.Location = new System.Drawing.Point(13, 26);
			this.sampleList.Name = "sampleList";
			this.sampleList.Size = new System.Drawing.Size(354, 174);
			this.sampleList.TabIndex = 0;
			this.sampleList.Text = "gcListBox1";
			// 
			// toolTipHelp
			// 
			this.toolTipHelp.IsBalloon = true;
			this.toolTipHelp.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			this.toolTipHelp.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
			// 
			// SampleGroupBoxUserControl
			// 
			this.Controls.Add(this.sampleGroupBox);
			this.Name = "SampleGroupBoxUserControl";
			this.Size = new System.Drawing.Size(380, 213);
			this.sampleGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picHelpSample)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sampleList)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
