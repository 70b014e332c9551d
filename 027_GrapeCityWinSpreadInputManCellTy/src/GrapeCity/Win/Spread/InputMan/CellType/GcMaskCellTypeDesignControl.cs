/*
 * Provides the tabbed editor for a mask cell type, built the same way as the date-time one. The
 * constructor keeps a clone of the given cell type and creates the general page at once. The
 * fields, side button and spin pages are created the first time their tab is selected. All pages
 * share the clone, which CellType returns, and each page built later is scaled by the factor
 * ScaleControl last recorded.
 */
using System;
using System.ComponentModel;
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
	public class GcMaskCellTypeDesignControl : UserControl, IPluginCellTypeSettingControl
	{
		/// <summary>
		/// Result of Clone() on the constructor argument; all pages edit this object.
		/// </summary>
		private GcMaskCellType _gcMaskCellType = null;

		/// <summary>
		/// <see cref="GcMaskCellTypeDesignControl"/>
		/// クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="gcMaskCellType">
		/// 編集対象のセルタイプ
		/// </param>
		public GcMaskCellTypeDesignControl( GcMaskCellType gcMaskCellType )
		{
			InitializeComponent();
			// The pages receive this clone rather than the cell type the caller passed in.
			_gcMaskCellType = gcMaskCellType.Clone() as GcMaskCellType;
			this.Dock = DockStyle.Fill;

			this.generalPage.Text = GrapeCity.Win.Spread.InputMan.CellType.Design.SR.GetString( "MaskGeneralPage.Text" );
			this.fieldsPage.Text = GrapeCity.Win.Spread.InputMan.CellType.Design.SR.GetString( "MaskFieldsPage.Text" );
			this.sideButtonPage.Text = GrapeCity.Win.Spread.InputMan.CellType.Design.SR.GetString( "MaskSideButtonPage.Text" );
			this.spinPage.Text = GrapeCity.Win.Spread.InputMan.CellType.Design.SR.GetString( "MaskSpinPage.Text" );

			// The remaining pages are built in this handler on first selection, not here.
			this.tabControl.SelectedIndexChanged += new EventHandler( this.tabControl_SelectedIndexChanged );
			Control ctrl = new MaskCellTypeGeneralPage() { EditComponent = _gcMaskCellType };
			// Scaled by the recorded factor, which is still 1,1 unless ScaleControl has already
			// run.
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

			// A non-empty tab already has its page from an earlier visit, so nothing is rebuilt
			// and edits made there are kept.
			if ( tabPage.Controls.Count > 0 )
			{
				return;
			}

			if ( tabPage == this.fieldsPage )
			{
				Control ctrl = new MaskCellTypeFieldsPage() { EditComponent = _gcMaskCellType };
				// Scaling brings a page created after this control was scaled in line with the
				// rest; for example, a factor of 1.25 turns a 400-pixel-wide page into 500.
				ctrl.Scale( this.scaleFactor );
				this.fieldsPage.Controls.Add( ctrl );
				return;
			}
			if ( tabPage == this.sideButtonPage )
			{
				Control ctrl = new MaskCellTypeSideButtonPage() { EditComponent = _gcMaskCellType };
				ctrl.Scale( this.scaleFactor );
				this.sideButtonPage.Controls.Add( ctrl );
				return;
			}
			if ( tabPage == this.spinPage )
			{
				Control ctrl = new MaskCellTypeSpinPage() { EditComponent = _gcMaskCellType };
				ctrl.Scale( this.scaleFactor );
				this.spinPage.Controls.Add( ctrl );
				return;
			}
		}

		#region IPluginCellTypeSettingControl メンバ

		/// <summary>
		/// セルタイプを返します。
		/// </summary>
		public FarPoint.Win.Spread.CellType.BaseCellType CellType
		{
			// Hands back the shared clone with whatever changes the pages have made.
			get { return _gcMaskCellType; }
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
			this.sideButtonPage = new System.Windows.Forms.TabPage();
			this.spinPage = new System.Windows.Forms.TabPage();
			this.tabControl.SuspendLayout();
			this.SuspendLayout();
			//
			// tabControl
			// 
			this.tabControl.Controls.Add( this.generalPage );
			this.tabControl.Controls.Add( this.fieldsPage );
			this.tabControl.Controls.Add( this.sideButtonPage );
			this.tabControl.Controls.Add( this.spinPage );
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
			// spinPage
			// 
			this.spinPage.Location = new System.Drawing.Point( 4, 22 );
			this.spinPage.Name = "spinPage";
			this.spinPage.Padding = new System.Windows.Forms.Padding( 3 );
			this.spinPage.Size = new System.Drawing.Size( 617, 511 );
			this.spinPage.TabIndex = 4;
			this.spinPage.Text = "Spin";
			this.spinPage.UseVisualStyleBackColor = true;
			
			//
			// GcMaskCellTypeDesignControl
			// 
			this.Font = new System.Drawing.Font( this.Font.FontFamily.Name, this.Font.Size );
			this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add( this.tabControl );
			this.Name = "GcMaskCellTypeDesignControl";
			this.Size = new System.Drawing.Size( 625, 537 );
			this.tabControl.ResumeLayout( false );
			this.ResumeLayout( false );
		}
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage generalPage;
		private System.Windows.Forms.TabPage fieldsPage;
		private System.Windows.Forms.TabPage sideButtonPage;
		private System.Windows.Forms.TabPage spinPage;
		/// <summary>
		/// Defaults to 1,1, meaning no scaling until ScaleControl supplies a factor.
		/// </summary>
		private System.Drawing.SizeF scaleFactor = new System.Drawing.SizeF( 1.0F, 1.0F );

		protected override void ScaleControl( System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified )
		{
			// Kept so that pages built later in the tab handler can be scaled by the same factor.
			scaleFactor = factor;

			base.ScaleControl( factor, specified );
		}
	}
}
