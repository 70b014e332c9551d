#pragma warning disable
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	partial class TextBoxGroupBoxUserControl
	{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定してください。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード

		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			GrapeCity.Win.Spread.InputMan.CellType.ListColumn listColumn1 = new GrapeCity.Win.Spread.InputMan.CellType.ListColumn();
			GrapeCity.Win.Spread.InputMan.CellType.ListColumn listColumn2 = new GrapeCity.Win.Spread.InputMan.CellType.ListColumn();
			this.sampleGroupBox = new System.Windows.Forms.GroupBox();
			this.picHelpSample = new System.Windows.Forms.PictureBox();
			this.sampleList = new GrapeCity.Win.Spread.InputMan.CellType.GcListBox();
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
			this.sampleGroupBox.Name = "TextBoxGroupBox";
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
			listColumn1.AutoWidth = true;
			listColumn1.Header.Text = "Pattern";
			listColumn2.Header.Text = "Description";
			this.sampleList.Columns.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.ListColumn[] {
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
            this.toolTipHelp.ToolTipTitle = " ";
			this.toolTipHelp.ToolTipIcon = System.Windows.Forms.ToolTipIcon.None;
			this.toolTipHelp.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
			// 
			// TextBoxGroupBoxUserControl
			// 
			this.Controls.Add(this.sampleGroupBox);
			this.Name = "TextBoxGroupBoxUserControl";
			this.Size = new System.Drawing.Size(380, 213);
			this.sampleGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picHelpSample)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sampleList)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
		/// <summary>
		/// サンプルを表示するグループボックスです。
		/// </summary>
		private System.Windows.Forms.GroupBox sampleGroupBox;
		/// <summary>
		/// サンプルを表示するリストボックスです。
		/// </summary>
		protected GrapeCity.Win.Spread.InputMan.CellType.GcListBox sampleList;
		/// <summary>
		/// サンプルリストに対するヘルプを表示するツールチップです。
		/// </summary>
		private System.Windows.Forms.ToolTip toolTipHelp;
		/// <summary>
		/// サンプルリストに対するヘルプを表示するピクチャボックスです。
		/// </summary>
		private System.Windows.Forms.PictureBox picHelpSample;
	}
}
