/*
 * Hosts the settings pages for a combo-box cell type in ten tabs and edits a clone of the cell
 * type passed in. General is built in the constructor, and each of the other nine pages is built
 * the first time its tab is selected. All pages share the clone as EditComponent, and CellType
 * returns that clone. The Items and Columns pages are disabled when the clone is bound or its list
 * columns are locked. ScaleControl stores the current scale factor for pages built later.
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
	public class GcComboBoxCellTypeDesignControl : System.Windows.Forms.UserControl, IPluginCellTypeSettingControl
	{
		/// <summary>
		/// The one object every page edits; null if Clone returns something that is not a
		/// GcComboBoxCellType, because the cast uses as.
		/// </summary>
		private GcComboBoxCellType _gcComboBoxCellType;

		#region フィールド
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region コントロール
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage generalPage;
		private System.Windows.Forms.TabPage formatPage;
		private System.Windows.Forms.TabPage dropDownPage;
		private System.Windows.Forms.TabPage itemsPage;
		private System.Windows.Forms.TabPage itemTemplatesPage;
		private System.Windows.Forms.TabPage columnsPage;
		private TabPage sideButtonPage;
        private TabPage autoCompletePage;
		private TabPage gridLinesPage;
		private TabPage defaultColumnPage;
		#endregion

		/// <summary>
		/// Stays 1,1 until ScaleControl stores the factor WinForms applies for DPI auto-scaling;
		/// every page built after that is scaled by the stored value.
		/// </summary>
		private System.Drawing.SizeF scaleFactor = new SizeF(1.0f, 1.0f);

		#region ユーザコントロールのコンストラクタ
        /// <summary>
		/// ユーザコントロールのコンストラクタ
		/// </summary>
		public GcComboBoxCellTypeDesignControl(GcComboBoxCellType gcTextBoxCellType)
		{
			// この呼び出しはデザイナで必要です。
			InitializeComponent();

			// All pages change the clone, not the argument, and CellType returns the clone.
			this._gcComboBoxCellType = gcTextBoxCellType.Clone()
				as GcComboBoxCellType;
			// Fills the area of the dialog that hosts it.
			this.Dock = DockStyle.Fill;

			// General ページ
			this.generalPage.Text = InputMan.CellType.Design.SR.GetString("ComboBoxGeneralPage.Text");
			// TextFormat ページ
			this.formatPage.Text = InputMan.CellType.Design.SR.GetString("ComboBoxFormatPage.Text");
			// SideButton ページ
			this.sideButtonPage.Text = InputMan.CellType.Design.SR.GetString("ComboBoxSideButtonPage.Text");
			// DropDown ページ
			this.dropDownPage.Text = InputMan.CellType.Design.SR.GetString("ComboBoxDropDownPage.Text");
			// AutoComplete ページ
			this.autoCompletePage.Text = InputMan.CellType.Design.SR.GetString("ComboBoxAutoCompletePage.Text");
			// Items ページ
			this.itemsPage.Text = InputMan.CellType.Design.SR.GetString("ComboBoxItemsPage.Text");
			// ItemTemplate ページ
			this.itemTemplatesPage.Text = InputMan.CellType.Design.SR.GetString("ComboBoxItemTemplatesPage.Text");
			// Columns ページ
			this.columnsPage.Text = InputMan.CellType.Design.SR.GetString("ComboBoxColumnsPage.Text");
			// Grid Lines ページ
			this.gridLinesPage.Text = InputMan.CellType.Design.SR.GetString("ComboBoxListGridLinesPage.Text");
			// Default Column ページ
			this.defaultColumnPage.Text = InputMan.CellType.Design.SR.GetString("ComboBoxListDefaultColumnPage.Text");

			#region Event
			// タブ選択時
			this.tabControl.SelectedIndexChanged
				+= new System.EventHandler(tabControl_SelectedIndexChanged);
			#endregion

			// 初期ページ(General ページ) //
			InputMan.CellType.Design.ComboBoxCellTypeGeneralPage generalComponent
				= new InputMan.CellType.Design.ComboBoxCellTypeGeneralPage();
			generalComponent.EditComponent
				= this._gcComboBoxCellType;
			// Scaled with the factor stored so far, which is 1,1 if ScaleControl has not run yet.
			generalComponent.Scale(scaleFactor);
			this.generalPage.Controls.Add(generalComponent);
		}
		#endregion


		#region タブ選択時
		/// <summary>
		/// タブ選択時
		/// </summary>
		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			TabPage selectedTabPage = this.tabControl.SelectedTab;

			// Any tab that already holds a control was built earlier, with General built by the
			// constructor, so selecting it again changes nothing. Only the first selection of a
			// tab reaches the branches below.
			if (selectedTabPage.Controls.Count > 0)
				return;

			// Format ページ //
			if (selectedTabPage == this.formatPage)
			{
				// Each branch follows one pattern: create the page, give it the shared clone,
				// scale it by the stored factor, then add it to the tab.
				InputMan.CellType.Design.ComboBoxCellTypeFormatPage formatComponent
					= new InputMan.CellType.Design.ComboBoxCellTypeFormatPage();
				formatComponent.EditComponent = this._gcComboBoxCellType;
				formatComponent.Scale(scaleFactor);
				this.formatPage.Controls.Add(formatComponent);
			}
			// Items ページ
			else if (selectedTabPage == this.itemsPage)
			{
				InputMan.CellType.Design.ComboBoxCellTypeItemsPage itemsComponent
				 = new InputMan.CellType.Design.ComboBoxCellTypeItemsPage();
				itemsComponent.EditComponent = this._gcComboBoxCellType;
				itemsComponent.Scale(scaleFactor);
				this.itemsPage.Controls.Add(itemsComponent);

				// Checked once, when the page is first built: if IsBinding is true, the whole
				// Items tab is disabled, including the new page. A later change to IsBinding does
				// not re-enable or disable the tab, because later selections return early.
				if (this._gcComboBoxCellType.IsBinding == true)
					this.itemsPage.Enabled = false;
				else
					this.itemsPage.Enabled = true;
			}
			// ItemTemplate ページ
			else if (selectedTabPage == this.itemTemplatesPage)
			{
				InputMan.CellType.Design.ComboBoxCellTypeItemTemplatesPage itemTemplatesComponent
				 = new InputMan.CellType.Design.ComboBoxCellTypeItemTemplatesPage();
				itemTemplatesComponent.EditComponent = this._gcComboBoxCellType;
				itemTemplatesComponent.Scale(scaleFactor);
				this.itemTemplatesPage.Controls.Add(itemTemplatesComponent);
			}
			// Columns ページ
			else if (selectedTabPage == this.columnsPage)
			{
				InputMan.CellType.Design.ComboBoxCellTypeColumnsPage columnsComponent
				 = new InputMan.CellType.Design.ComboBoxCellTypeColumnsPage();
				columnsComponent.EditComponent = this._gcComboBoxCellType;
				columnsComponent.Scale(scaleFactor);
				this.columnsPage.Controls.Add(columnsComponent);

				// Same one-time rule as Items: locked list columns disable the Columns tab, and
				// the state set here stays for the life of this control.
				if (this._gcComboBoxCellType.ListColumns.IsLocked == true)
					this.columnsPage.Enabled = false;
				else
					this.columnsPage.Enabled = true;
			}
			// SideButton ページ
			else if (selectedTabPage == this.sideButtonPage)
			{
				InputMan.CellType.Design.ComboBoxCellTypeSideButtonPage sideButtonComponent
					= new InputMan.CellType.Design.ComboBoxCellTypeSideButtonPage();
				sideButtonComponent.EditComponent = this._gcComboBoxCellType;
				sideButtonComponent.Scale(scaleFactor);
				this.sideButtonPage.Controls.Add(sideButtonComponent);
			}
			// DropDown ページ
			else if (selectedTabPage == this.dropDownPage)
			{
				InputMan.CellType.Design.ComboBoxCellTypeDropDownPage dropDownComponent
					= new InputMan.CellType.Design.ComboBoxCellTypeDropDownPage();
				dropDownComponent.EditComponent = this._gcComboBoxCellType;
				dropDownComponent.Scale(scaleFactor);
				this.dropDownPage.Controls.Add(dropDownComponent);
			}
			// AutoComplete ページ
			else if (selectedTabPage == this.autoCompletePage)
			{
				InputMan.CellType.Design.ComboBoxCellTypeAutoCompletePage autoCompleteComponent
					= new InputMan.CellType.Design.ComboBoxCellTypeAutoCompletePage();
				autoCompleteComponent.EditComponent = this._gcComboBoxCellType;
				autoCompleteComponent.Scale(scaleFactor);
				this.autoCompletePage.Controls.Add(autoCompleteComponent);
			}
			// Grid Lines ページ
			else if (selectedTabPage == this.gridLinesPage)
			{
				InputMan.CellType.Design.ComboBoxCellTypeGridLinesPage gridLinesComponent
					= new InputMan.CellType.Design.ComboBoxCellTypeGridLinesPage();
				gridLinesComponent.EditComponent = this._gcComboBoxCellType;
				gridLinesComponent.Scale(scaleFactor);
				this.gridLinesPage.Controls.Add(gridLinesComponent);
			}
			// Default Column ページ
			else if (selectedTabPage == this.defaultColumnPage)
			{
				// Every tab except General has a branch; General never gets here because its page
				// exists from the constructor.
				InputMan.CellType.Design.ComboBoxCellTypeListDefaultColumnPage defaultColumnComponent
					= new InputMan.CellType.Design.ComboBoxCellTypeListDefaultColumnPage();
				defaultColumnComponent.EditComponent = this._gcComboBoxCellType;
				defaultColumnComponent.Scale(scaleFactor);
				this.defaultColumnPage.Controls.Add(defaultColumnComponent);
			}
		}
		#endregion

		#region Cell
		/// <summary>
		/// Cell
		/// </summary>
		public FarPoint.Win.Spread.CellType.BaseCellType CellType
		{
			get
			{
				// Exposed as BaseCellType; holds the changes made on every page that has been
				// opened.
				return _gcComboBoxCellType;
			}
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
			// Saved before the base call scales the existing children, since pages added later are
			// not yet children and must be scaled by hand with this value.
			scaleFactor = factor;
			base.ScaleControl(factor, specified);
		}

		#region 変数を使用しているすべてのリソースをクリーンアップします。
		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			// components is disposed only on an explicit Dispose; the tab control and its pages
			// are disposed by the base as child controls.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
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
			this.formatPage = new System.Windows.Forms.TabPage();
			this.dropDownPage = new System.Windows.Forms.TabPage();
			this.itemsPage = new System.Windows.Forms.TabPage();
			this.itemTemplatesPage = new System.Windows.Forms.TabPage();
			this.columnsPage = new System.Windows.Forms.TabPage();
			this.sideButtonPage = new System.Windows.Forms.TabPage();
			this.autoCompletePage = new System.Windows.Forms.TabPage();
			this.gridLinesPage = new System.Windows.Forms.TabPage();
			this.defaultColumnPage = new System.Windows.Forms.TabPage();
			this.tabControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.generalPage);
			this.tabControl.Controls.Add(this.formatPage);
			this.tabControl.Controls.Add(this.dropDownPage);
			this.tabControl.Controls.Add(this.itemsPage);
			this.tabControl.Controls.Add(this.itemTemplatesPage);
			this.tabControl.Controls.Add(this.columnsPage);
			this.tabControl.Controls.Add(this.defaultColumnPage);
			this.tabControl.Controls.Add(this.gridLinesPage);
			this.tabControl.Controls.Add(this.sideButtonPage);
			this.tabControl.Controls.Add(this.autoCompletePage);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(625, 537);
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
			// formatPage
			// 
			this.formatPage.Location = new System.Drawing.Point(4, 22);
			this.formatPage.Name = "formatPage";
			this.formatPage.Padding = new System.Windows.Forms.Padding(3);
			this.formatPage.Size = new System.Drawing.Size(617, 463);
			this.formatPage.TabIndex = 2;
			this.formatPage.Text = "Format";
			this.formatPage.UseVisualStyleBackColor = true;
			// 
			// dropDownPage
			// 
			this.dropDownPage.Location = new System.Drawing.Point(4, 22);
			this.dropDownPage.Name = "dropDownPage";
			this.dropDownPage.Padding = new System.Windows.Forms.Padding(3);
			this.dropDownPage.Size = new System.Drawing.Size(617, 463);
			this.dropDownPage.TabIndex = 3;
			this.dropDownPage.Text = "DropDown";
			this.dropDownPage.UseVisualStyleBackColor = true;
			// 
			// itemsPage
			// 
			this.itemsPage.Location = new System.Drawing.Point(4, 22);
			this.itemsPage.Name = "itemsPage";
			this.itemsPage.Padding = new System.Windows.Forms.Padding(3);
			this.itemsPage.Size = new System.Drawing.Size(617, 463);
			this.itemsPage.TabIndex = 5;
			this.itemsPage.Text = "Items";
			this.itemsPage.UseVisualStyleBackColor = true;
			// 
			// itemTemplatesPage
			// 
			this.itemTemplatesPage.Location = new System.Drawing.Point(4, 22);
			this.itemTemplatesPage.Name = "itemTemplatesPage";
			this.itemTemplatesPage.Padding = new System.Windows.Forms.Padding(3);
			this.itemTemplatesPage.Size = new System.Drawing.Size(617, 463);
			this.itemTemplatesPage.TabIndex = 5;
			this.itemTemplatesPage.Text = "Items";
			this.itemTemplatesPage.UseVisualStyleBackColor = true;
			// 
			// columnsPage
			// 
			this.columnsPage.Location = new System.Drawing.Point(4, 22);
			this.columnsPage.Name = "columnsPage";
			this.columnsPage.Padding = new System.Windows.Forms.Padding(3);
			this.columnsPage.Size = new System.Drawing.Size(617, 463);
			this.columnsPage.TabIndex = 5;
			this.columnsPage.Text = "Columns";
			this.columnsPage.UseVisualStyleBackColor = true;
			// 
			// sideButtonPage
			// 
			this.sideButtonPage.Location = new System.Drawing.Point(4, 22);
			this.sideButtonPage.Name = "sideButtonPage";
			this.sideButtonPage.Padding = new System.Windows.Forms.Padding(3);
			this.sideButtonPage.Size = new System.Drawing.Size(617, 463);
			this.sideButtonPage.TabIndex = 5;
			this.sideButtonPage.Text = "SideButton";
			this.sideButtonPage.UseVisualStyleBackColor = true;
			// 
			// autoCompletePage
			// 
			this.autoCompletePage.Location = new System.Drawing.Point(4, 22);
			this.autoCompletePage.Name = "autoCompletePage";
			this.autoCompletePage.Padding = new System.Windows.Forms.Padding(3);
			this.autoCompletePage.Size = new System.Drawing.Size(617, 463);
			this.autoCompletePage.TabIndex = 6;
			this.autoCompletePage.Text = "AutoComplete";
			this.autoCompletePage.UseVisualStyleBackColor = true;
			// 
			// gridLinesPage
			// 
			this.gridLinesPage.Location = new System.Drawing.Point(4, 22);
			this.gridLinesPage.Name = "gridLinesPage";
			this.gridLinesPage.Padding = new System.Windows.Forms.Padding(3);
			this.gridLinesPage.Size = new System.Drawing.Size(617, 463);
			this.gridLinesPage.TabIndex = 6;
			this.gridLinesPage.Text = "GridLines";
			this.gridLinesPage.UseVisualStyleBackColor = true;
			// 
			// defaultColumnPage
			// 
			this.defaultColumnPage.Location = new System.Drawing.Point(4, 22);
			this.defaultColumnPage.Name = "defaultColumnPage";
			this.defaultColumnPage.Padding = new System.Windows.Forms.Padding(3);
			this.defaultColumnPage.Size = new System.Drawing.Size(617, 463);
			this.defaultColumnPage.TabIndex = 6;
			this.defaultColumnPage.Text = "DefaultListColumn";
			this.defaultColumnPage.UseVisualStyleBackColor = true;
			// 
			// フォントサイズを調整
			// 
			this.Font = new System.Drawing.Font(this.Font.FontFamily.Name, this.Font.Size);
			// 
			// GcTextBoxCellTypeDesignControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.tabControl);
			this.Name = "GcTextBoxCellTypeDesignControl";
			this.Size = new System.Drawing.Size(625, 537);
			this.tabControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
