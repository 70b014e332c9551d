/*
 * Hosts the settings pages for a char-mask cell type in a tab control and edits a clone of the
 * cell type passed in. The General page is built in the constructor, while the Fields and Format
 * pages are built the first time their tab is selected. Every page receives the same clone as
 * EditComponent, so changes from all tabs land on one object, which CellType returns. ScaleControl
 * keeps the latest scale factor so that pages created later are scaled like the existing controls.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using System.Drawing;
using FarPoint.Win.Spread.CellType;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	[ToolboxItem(false)]
	public class GcCharMaskCellTypeDesignControl : System.Windows.Forms.UserControl, IPluginCellTypeSettingControl
	{
		/// <summary>
		/// Shared by every page; stays null if Clone returns something that is not a
		/// GcCharMaskCellType, since the cast uses as.
		/// </summary>
		private GcCharMaskCellType _gcCharMaskCellType;

		#region フィールド
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region コントロール
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage generalPage;
		private System.Windows.Forms.TabPage fieldsPage;
		private System.Windows.Forms.TabPage formatPage;
		#endregion

		/// <summary>
		/// Stays 1,1 until ScaleControl runs. With DPI auto-scaling from a 96 DPI design, a 144 DPI
		/// screen gives 1.5,1.5, and the lazily built pages then receive that factor.
		/// </summary>
		private System.Drawing.SizeF scaleFactor = new SizeF(1.0f, 1.0f);

		#region マスクの設定 ユーザコントロールのコンストラクタ
		/// <summary>
		/// マスクの設定 ユーザコントロールのコンストラクタ
		/// </summary>
		public GcCharMaskCellTypeDesignControl(GcCharMaskCellType gcCharMaskCellType)
		{
			// この呼び出しはデザイナで必要です。
			InitializeComponent();

			this._gcCharMaskCellType = gcCharMaskCellType.Clone()
				as GcCharMaskCellType;
			this.Dock = DockStyle.Fill;

			// General ページ
			this.generalPage.Text = InputMan.CellType.Design.SR.GetString("CharMaskGeneralPage.Text");
			// Fields ページ
			this.fieldsPage.Text = InputMan.CellType.Design.SR.GetString("CharMaskCharBoxesPage.Text");
			// Format ページ
			this.formatPage.Text = InputMan.CellType.Design.SR.GetString("CharMaskFormatPage.Text");

			#region Event
			// タブ選択時
			this.tabControl.SelectedIndexChanged
				+= new System.EventHandler(tabControl_SelectedIndexChanged);
			#endregion

			// 初期ページ(General ページ) //
			InputMan.CellType.Design.CharMaskCellTypeGeneralPage generalComponent
				= new InputMan.CellType.Design.CharMaskCellTypeGeneralPage();
			generalComponent.EditComponent
				= this._gcCharMaskCellType;
			// Uses whatever factor ScaleControl has stored so far.
			generalComponent.Scale(scaleFactor);
			this.generalPage.Controls.Add(generalComponent);
		}
		#endregion

		#region レイアウト OnSizeChanged イベントを手間します
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
		}
		#endregion

		#region タブ選択時
		/// <summary>
		/// タブ選択時
		/// </summary>
		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			TabPage selectedTabPage = this.tabControl.SelectedTab;

			// A page that already has a control was built earlier (General in the constructor), so
			// revisiting a tab keeps the existing page instead of adding a second one.
			if (selectedTabPage.Controls.Count > 0)
				return;

			// Fields ページ //
			if (selectedTabPage == this.fieldsPage)
			{
				InputMan.CellType.Design.CharMaskCellTypeCharBoxesPage fieldsComponent
					= new InputMan.CellType.Design.CharMaskCellTypeCharBoxesPage();
				fieldsComponent.EditComponent = this._gcCharMaskCellType;
				fieldsComponent.Scale(scaleFactor);
				this.fieldsPage.Controls.Add(fieldsComponent);
			}
			// Format ページ //
			else if (selectedTabPage == this.formatPage)
			{
				InputMan.CellType.Design.CharMaskCellTypeFormatPage formatComponent
					= new InputMan.CellType.Design.CharMaskCellTypeFormatPage();
				formatComponent.EditComponent = this._gcCharMaskCellType;
				formatComponent.Scale(scaleFactor);
				this.formatPage.Controls.Add(formatComponent);
			}
		}
		#endregion

		#region 変数を使用しているすべてのリソースをクリーンアップします。
		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Cell
		/// <summary>
		/// Cell
		/// </summary>
		public FarPoint.Win.Spread.CellType.BaseCellType CellType
		{
			// Returns the clone carrying the edits from every page, not the instance passed to the
			// constructor.
			get
			{
				return _gcCharMaskCellType;
			}
		}
		#endregion


		#region コンポーネント デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl = new System.Windows.Forms.TabControl();
			this.generalPage = new System.Windows.Forms.TabPage();
			this.fieldsPage = new System.Windows.Forms.TabPage();
			this.formatPage = new System.Windows.Forms.TabPage();
			this.tabControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.generalPage);
			this.tabControl.Controls.Add(this.formatPage);
			this.tabControl.Controls.Add(this.fieldsPage);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(590, 537);
			this.tabControl.TabIndex = 0;
			// 
			// generalPage
			// 
			this.generalPage.Location = new System.Drawing.Point(4, 22);
			this.generalPage.Name = "generalPage";
			this.generalPage.Padding = new System.Windows.Forms.Padding(3);
			this.generalPage.Size = new System.Drawing.Size(617, 511);
			this.generalPage.TabIndex = 0;
			this.generalPage.Text = "General";
			this.generalPage.UseVisualStyleBackColor = true;
			// 
			// fieldsPage
			// 
			this.fieldsPage.Location = new System.Drawing.Point(4, 22);
			this.fieldsPage.Name = "fieldsPage";
			this.fieldsPage.Padding = new System.Windows.Forms.Padding(3);
			this.fieldsPage.Size = new System.Drawing.Size(617, 511);
			this.fieldsPage.TabIndex = 1;
			this.fieldsPage.Text = "Fields";
			this.fieldsPage.UseVisualStyleBackColor = true;
			// 
			// formatPage
			// 
			this.formatPage.Location = new System.Drawing.Point(4, 22);
			this.formatPage.Name = "formatPage";
			this.formatPage.Padding = new System.Windows.Forms.Padding(3);
			this.formatPage.Size = new System.Drawing.Size(617, 511);
			this.formatPage.TabIndex = 4;
			this.formatPage.Text = "Format";
			this.formatPage.UseVisualStyleBackColor = true;
			// 
			// フォントサイズを調整
			// 
			this.Font = new System.Drawing.Font(this.Font.FontFamily.Name, this.Font.Size);
			// 
			// GcMaskCellTypeDesignControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.tabControl);
			this.Name = "GcMaskCellTypeDesignControl";
			this.Size = new System.Drawing.Size(625, 537);
			this.tabControl.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Scales control by values specified in factor. Called when the scaling properties AutoScaling
		/// is set to true.
		/// </summary>
		/// <param name="factor"></param>
		/// <param name="specified"></param>
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			// Stored before the base call scales the existing children; pages created later are
			// not children yet, so they need this factor passed to Scale themselves.
			scaleFactor = factor;
			base.ScaleControl(factor, specified);
		}
	}
}
