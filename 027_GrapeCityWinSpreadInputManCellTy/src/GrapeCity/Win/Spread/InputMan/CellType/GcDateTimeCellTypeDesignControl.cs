/*
 * Hosts a tabbed editor for a date-time cell type. The constructor stores a clone of the given
 * cell type, and every settings page it creates edits that clone, which the CellType property
 * hands back. Only the general page is built up front; each other tab gets its page the first time
 * it is selected. ScaleControl records the last scaling factor so pages built later can be scaled
 * to match the ones already shown.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// セルタイプエディタで使用するコントロールを提供するクラスです。
	/// </summary>
	[ToolboxItem(false)]
	public class GcDateTimeCellTypeDesignControl : UserControl, IPluginCellTypeSettingControl
	{
		/// <summary>
		/// Holds the result of Clone() rather than the constructor argument; every page edits this
		/// object and CellType returns it.
		/// </summary>
		private GcDateTimeCellType _gcDateCellType = null;

		/// <summary>
		/// <see cref="GcDateTimeCellTypeDesignControl"/>
		/// クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="gcDateCellType">
		/// 編集対象のセルタイプ
		/// </param>
		public GcDateTimeCellTypeDesignControl( GcDateTimeCellType gcDateCellType )
		{
			InitializeComponent();
			// The pages are given this clone, not the caller's cell type.
			_gcDateCellType = gcDateCellType.Clone() as GcDateTimeCellType;
			this.Dock = DockStyle.Fill;
			// Replaces the designer's English tab captions with resource strings looked up by key.
			this.generalPage.Text = GrapeCity.Win.Spread.InputMan.CellType.Design.SR.GetString( "DateGeneralPage.Text" );
			this.fieldsPage.Text = GrapeCity.Win.Spread.InputMan.CellType.Design.SR.GetString( "DateFieldsPage.Text" );
			this.displayFieldsPage.Text = GrapeCity.Win.Spread.InputMan.CellType.Design.SR.GetString( "DateDisplayFieldsPage.Text" );
			this.sideButtonPage.Text = GrapeCity.Win.Spread.InputMan.CellType.Design.SR.GetString( "DateSideButtonPage.Text" );
			this.dropDownPage.Text = GrapeCity.Win.Spread.InputMan.CellType.Design.SR.GetString( "DateSpinDropDownPage.Text" );
			this.dropDownCalenedarPage.Text = GrapeCity.Win.Spread.InputMan.CellType.Design.SR.GetString( "DateCalendarPage.Text" );
			// Pages other than General are not created here but on demand in this handler.
			this.tabControl.SelectedIndexChanged += new EventHandler( this.tabControl_SelectedIndexChanged );
			Control ctrl = new DateCellTypeGeneralPage() { EditComponent = _gcDateCellType };
			// scaleFactor is whatever ScaleControl last recorded, or 1,1 if it has not run yet.
			ctrl.Scale( this.scaleFactor );
			this.generalPage.Controls.Add( ctrl );
		}

		protected override void OnSizeChanged( System.EventArgs e )
		{
			base.OnSizeChanged( e );
		}

		private void tabControl_SelectedIndexChanged( object sender, EventArgs e )
		{
			TabPage tabPage = this.tabControl.SelectedTab;

			// A tab that already holds a page was built on an earlier visit; returning keeps that
			// page and its edits and avoids adding a second one.
			if ( tabPage.Controls.Count > 0 )
			{
				return;
			}

			if ( tabPage == this.fieldsPage )
			{
				Control ctrl = new DateCellTypeFieldsPage() { EditComponent = _gcDateCellType };
				// A page added after this control was scaled would miss that scaling, so it is
				// scaled by the recorded factor; with AutoScaleDimensions of 96 and a 144 DPI
				// display the factor is 1.5, so a page laid out 600 wide becomes 900.
				ctrl.Scale( this.scaleFactor );
				this.fieldsPage.Controls.Add( ctrl );
				return;
			}
			if ( tabPage == this.displayFieldsPage )
			{
				Control ctrl = new DateCellTypeDisplayFieldsPage() { EditComponent = _gcDateCellType };
				ctrl.Scale( this.scaleFactor );
				this.displayFieldsPage.Controls.Add( ctrl );
				return;
			}
			if ( tabPage == this.sideButtonPage )
			{
				Control ctrl = new DateCellTypeSideButtonPage() { EditComponent = _gcDateCellType };
				ctrl.Scale( this.scaleFactor );
				this.sideButtonPage.Controls.Add( ctrl );
				return;
			}
			if ( tabPage == this.dropDownPage )
			{

				Control ctrl = new DateCellTypeSpinDropDownPage() { EditComponent = _gcDateCellType };
				ctrl.Scale( this.scaleFactor );
				this.dropDownPage.Controls.Add( ctrl );
				return;
			}
			if ( tabPage == this.dropDownCalenedarPage )
			{

				// Unlike the other pages, the calendar page edits the cell type's DropDownCalendar
				// object rather than the cell type itself.
				Control ctrl = new DateCellTypeCalendarPage() { EditComponent = _gcDateCellType.DropDownCalendar };
				ctrl.Scale( this.scaleFactor );
				this.dropDownCalenedarPage.Controls.Add( ctrl );
			}
		}

		#region IPluginCellTypeSettingControl メンバ

		/// <summary>
		/// セルタイプを返します。
		/// </summary>
		public FarPoint.Win.Spread.CellType.BaseCellType CellType
		{
			// Returns the clone that all pages have been editing, so changes made on any page show
			// up here.
			get { return _gcDateCellType; }
		}

		#endregion

		/// <summary>
		/// 使用されているリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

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
			this.displayFieldsPage = new System.Windows.Forms.TabPage();
			this.dropDownPage = new System.Windows.Forms.TabPage();
			this.sideButtonPage = new System.Windows.Forms.TabPage();
			this.dropDownCalenedarPage = new System.Windows.Forms.TabPage();
			this.tabControl.SuspendLayout();
			this.SuspendLayout();
			//
			// tabControl
			// 
			this.tabControl.Controls.Add( this.generalPage );
			this.tabControl.Controls.Add( this.fieldsPage );
			this.tabControl.Controls.Add( this.displayFieldsPage );
			this.tabControl.Controls.Add( this.dropDownPage );
			this.tabControl.Controls.Add( this.sideButtonPage );
			this.tabControl.Controls.Add( this.dropDownCalenedarPage );
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point( 0, 0 );
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size( 625, 537 );
			this.tabControl.TabIndex = 0;
			// 
			// generalPage
			// 
			this.generalPage.Location = new System.Drawing.Point( 4, 22 );
			this.generalPage.Name = "generalPage";
			this.generalPage.Padding = new System.Windows.Forms.Padding( 3 );
			this.generalPage.Size = new System.Drawing.Size( 617, 511 );
			this.generalPage.TabIndex = 0;
			this.generalPage.Text = "General";
			this.generalPage.UseVisualStyleBackColor = true;
			// 
			// fieldsPage
			// 
			this.fieldsPage.Location = new System.Drawing.Point( 4, 22 );
			this.fieldsPage.Name = "fieldsPage";
			this.fieldsPage.Padding = new System.Windows.Forms.Padding( 3 );
			this.fieldsPage.Size = new System.Drawing.Size( 617, 511 );
			this.fieldsPage.TabIndex = 1;
			this.fieldsPage.Text = "Fields";
			this.fieldsPage.UseVisualStyleBackColor = true;
			// 
			// displayFieldsPage
			// 
			this.displayFieldsPage.Location = new System.Drawing.Point( 4, 22 );
			this.displayFieldsPage.Name = "displayFieldsPage";
			this.displayFieldsPage.Padding = new System.Windows.Forms.Padding( 3 );
			this.displayFieldsPage.Size = new System.Drawing.Size( 617, 511 );
			this.displayFieldsPage.TabIndex = 2;
			this.displayFieldsPage.Text = "DisplayFields";
			this.displayFieldsPage.UseVisualStyleBackColor = true;
			//
			// dropDownPage
			// 
			this.dropDownPage.Location = new System.Drawing.Point( 4, 22 );
			this.dropDownPage.Name = "dropDownPage";
			this.dropDownPage.Padding = new System.Windows.Forms.Padding( 3 );
			this.dropDownPage.Size = new System.Drawing.Size( 617, 511 );
			this.dropDownPage.TabIndex = 3;
			this.dropDownPage.Text = "DropDown";
			this.dropDownPage.UseVisualStyleBackColor = true;
			// 
			// sideButtonPage
			// 
			this.sideButtonPage.Location = new System.Drawing.Point( 4, 22 );
			this.sideButtonPage.Name = "sideButtonPage";
			this.sideButtonPage.Padding = new System.Windows.Forms.Padding( 3 );
			this.sideButtonPage.Size = new System.Drawing.Size( 617, 511 );
			this.sideButtonPage.TabIndex = 4;
			this.sideButtonPage.Text = "SideButton";
			this.sideButtonPage.UseVisualStyleBackColor = true;
			// 
			// dropDownCalenedarPage
			// 
			this.dropDownCalenedarPage.Location = new System.Drawing.Point( 4, 22 );
			this.dropDownCalenedarPage.Name = "dropDownCalenedarPage";
			this.dropDownCalenedarPage.Padding = new System.Windows.Forms.Padding( 3 );
			this.dropDownCalenedarPage.Size = new System.Drawing.Size( 617, 511 );
			this.dropDownCalenedarPage.TabIndex = 5;
			this.dropDownCalenedarPage.Text = "DropDownCalendar";
			this.dropDownCalenedarPage.UseVisualStyleBackColor = true;

			//
			// GcDateTimeCellTypeDesignControl
			// 
			this.Font = new System.Drawing.Font( this.Font.FontFamily.Name, this.Font.Size );
			this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add( this.tabControl );
			this.Name = "GcDateTimeCellTypeDesignControl";
			this.Size = new System.Drawing.Size( 625, 537 );
			this.tabControl.ResumeLayout( false );
			this.ResumeLayout( false );
		}
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage generalPage;
		private System.Windows.Forms.TabPage fieldsPage;
		private System.Windows.Forms.TabPage displayFieldsPage;
		private System.Windows.Forms.TabPage dropDownPage;
		private System.Windows.Forms.TabPage sideButtonPage;
		private System.Windows.Forms.TabPage dropDownCalenedarPage;
		/// <summary>
		/// Last factor passed to ScaleControl; it starts at 1,1, so a page created before any
		/// scaling keeps its design size.
		/// </summary>
		private System.Drawing.SizeF scaleFactor = new System.Drawing.SizeF( 1.0F, 1.0F );

		protected override void ScaleControl( System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified )
		{
			// Stores the factor for pages that the tab handler creates later; the base call then
			// scales this control and the pages already added.
			scaleFactor = factor;

			base.ScaleControl( factor, specified );
		}
	}
}
