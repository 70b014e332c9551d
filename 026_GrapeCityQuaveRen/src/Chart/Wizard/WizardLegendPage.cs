/*
 * A wizard page that edits one chart legend: whether it shows, its title and footer text and
 * fonts, its alignment, docking inside the plot area, and the grid layout of its entries. The
 * WizardForm setter binds the page to the first legend of the preview chart and loads its values
 * into the controls. After that, each control's change handler writes straight back to that
 * legend. The three layout radio buttons set the row and column spinners' ranges and enabled
 * states, and the spinners' own handlers push the counts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Chart.Designer;
using GrapeCity.QuaveRen.Chart.Designer.UiUtil;
using GrapeCity.QuaveRen.Chart.Globalization;
using System.Reflection;

namespace GrapeCity.QuaveRen.Chart.Wizard
{
	[Obfuscation( Feature = "renaming", Exclude = true )]
	internal class WizardLegendPage : UserControl, IWizardPage
	{
		CheckBox checkBoxDisplayLegend;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		RadioButton rbStyleColumn;
		RadioButton rbStyleRow;
		RadioButton rbStyleTable;
		FlatNumericUpDown nudRows;
		FlatNumericUpDown nudColumns;
		CheckBox checkBoxLegendInside;
		private System.ComponentModel.Container components = null;
		private YaPanel panelSeriesCollection;
		private FlatTextBox textBoxTitle;
		private FlatTextBox textBoxFooter;
		private Panel panelCommonProp;
		private ToolBarFont toolBarFontLabels;
		private ToolBarFont toolBarFontTitle;
		private ToolBarFont toolBarFontFooter;
		private Label labelGap1;
		private Label labelGap2;
		private FlatComboBox comboBoxPosition;
		private YaPanel yaPanelPosition;
		private YaPanel yaPanelGridLayout;
		private Label lblRows;
		private Label lblCols;
		private YaPanel pnlLabels;
		private Label lblFont;
		private Panel pnlLayout;
		public WizardLegendPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Replaces the texts applied from resources in InitializeComponent with localized
			// strings, so it must run after that call.
			LocalizeComponent();
			comboBoxPosition.Items.Clear();
			// The nine alignments are listed row by row from top-left to bottom-right. The
			// WizardForm setter selects among them by building a fresh LocalizableListItem, so
			// selection relies on how that type compares items.
			foreach ( Alignment align in new object[] { Alignment.TopLeft, Alignment.Top, Alignment.TopRight, Alignment.Left, Alignment.Center, Alignment.Right, Alignment.BottomLeft, Alignment.Bottom, Alignment.BottomRight } )
			{
				comboBoxPosition.Items.Add( new LocalizableListItem( align, typeof( Alignment ) ) );
			}
		}

		private void LocalizeComponent()
		{
			this.checkBoxDisplayLegend.Text = strings.WizardLegendPage_checkBoxDisplayLegendText;
			this.lblCols.Text = strings.WizardLegendPage_lblColsText;
			this.rbStyleRow.Text = strings.WizardLegendPage_rbStyleRowText;
			this.rbStyleTable.Text = strings.WizardLegendPage_rbStyleTableText;
			this.lblRows.Text = strings.WizardLegendPage_lblRowsText;
			this.rbStyleColumn.Text = strings.WizardLegendPage_rbStyleColumnText;
			this.yaPanelGridLayout.Text = strings.WizardLegendPage_yaPanelGridLayoutText;
			this.checkBoxLegendInside.Text = strings.WizardLegendPage_checkBoxLegendInsideText;
			this.yaPanelPosition.Text = strings.WizardLegendPage_yaPanelPositionText;
			this.panelSeriesCollection.Text = strings.WizardLegendPage_panelSeriesCollectionText;
			this.lblFont.Text = strings.WizardLegendPage_lblFontText;
			this.pnlLabels.Text = strings.WizardLegendPage_pnlLabelsText;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( WizardLegendPage ) );
			this.checkBoxDisplayLegend = new System.Windows.Forms.CheckBox();
			this.panelCommonProp = new System.Windows.Forms.Panel();
			this.pnlLayout = new System.Windows.Forms.Panel();
			this.labelGap1 = new System.Windows.Forms.Label();
			this.labelGap2 = new System.Windows.Forms.Label();
			this.yaPanelGridLayout = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.lblCols = new System.Windows.Forms.Label();
			this.rbStyleRow = new System.Windows.Forms.RadioButton();
			this.rbStyleTable = new System.Windows.Forms.RadioButton();
			this.lblRows = new System.Windows.Forms.Label();
			this.nudRows = new GrapeCity.QuaveRen.Chart.Designer.FlatNumericUpDown();
			this.nudColumns = new GrapeCity.QuaveRen.Chart.Designer.FlatNumericUpDown();
			this.rbStyleColumn = new System.Windows.Forms.RadioButton();
			this.yaPanelPosition = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.comboBoxPosition = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.checkBoxLegendInside = new System.Windows.Forms.CheckBox();
			this.panelSeriesCollection = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.toolBarFontTitle = new GrapeCity.QuaveRen.Chart.Designer.ToolBarFont();
			this.textBoxTitle = new GrapeCity.QuaveRen.Chart.Designer.FlatTextBox();
			this.toolBarFontFooter = new GrapeCity.QuaveRen.Chart.Designer.ToolBarFont();
			this.textBoxFooter = new GrapeCity.QuaveRen.Chart.Designer.FlatTextBox();
			this.pnlLabels = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.lblFont = new System.Windows.Forms.Label();
			this.toolBarFontLabels = new GrapeCity.QuaveRen.Chart.Designer.ToolBarFont();
			this.panelCommonProp.SuspendLayout();
			this.pnlLayout.SuspendLayout();
			this.yaPanelGridLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudRows)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudColumns)).BeginInit();
			this.yaPanelPosition.SuspendLayout();
			this.panelSeriesCollection.SuspendLayout();
			this.pnlLabels.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkBoxDisplayLegend
			// 
			resources.ApplyResources( this.checkBoxDisplayLegend, "checkBoxDisplayLegend" );
			this.checkBoxDisplayLegend.Name = "checkBoxDisplayLegend";
			this.checkBoxDisplayLegend.CheckedChanged += new System.EventHandler( this.checkBoxDisplayLegend_CheckedChanged );
			// 
			// panelCommonProp
			// 
			resources.ApplyResources( this.panelCommonProp, "panelCommonProp" );
			this.panelCommonProp.BackColor = System.Drawing.Color.Transparent;
			this.panelCommonProp.Controls.Add( this.checkBoxDisplayLegend );
			this.panelCommonProp.Name = "panelCommonProp";
			// 
			// pnlLayout
			// 
			this.pnlLayout.Controls.Add( this.yaPanelGridLayout );
			this.pnlLayout.Controls.Add( this.yaPanelPosition );
			resources.ApplyResources( this.pnlLayout, "pnlLayout" );
			this.pnlLayout.Name = "pnlLayout";
			// 
			// labelGap1
			// 
			this.labelGap1.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources( this.labelGap1, "labelGap1" );
			this.labelGap1.Name = "labelGap1";
			// 
			// labelGap2
			// 
			this.labelGap2.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources( this.labelGap2, "labelGap2" );
			this.labelGap2.Name = "labelGap2";
			// 
			// yaPanelGridLayout
			// 
			resources.ApplyResources( this.yaPanelGridLayout, "yaPanelGridLayout" );
			this.yaPanelGridLayout.BackColor = System.Drawing.Color.AliceBlue;
			this.yaPanelGridLayout.BorderColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 89 ) ) ) ), ( (int)( ( (byte)( 135 ) ) ) ), ( (int)( ( (byte)( 214 ) ) ) ) );
			this.yaPanelGridLayout.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanelGridLayout.BorderWidth = 1;
			this.yaPanelGridLayout.Controls.Add( this.lblCols );
			this.yaPanelGridLayout.Controls.Add( this.rbStyleRow );
			this.yaPanelGridLayout.Controls.Add( this.rbStyleTable );
			this.yaPanelGridLayout.Controls.Add( this.lblRows );
			this.yaPanelGridLayout.Controls.Add( this.nudRows );
			this.yaPanelGridLayout.Controls.Add( this.nudColumns );
			this.yaPanelGridLayout.Controls.Add( this.rbStyleColumn );
			this.yaPanelGridLayout.EndColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 3 ) ) ) ), ( (int)( ( (byte)( 56 ) ) ) ), ( (int)( ( (byte)( 147 ) ) ) ) );
			this.yaPanelGridLayout.Expandable = false;
			this.yaPanelGridLayout.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanelGridLayout.Name = "yaPanelGridLayout";
			this.yaPanelGridLayout.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.yaPanelGridLayout.StartColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 89 ) ) ) ), ( (int)( ( (byte)( 135 ) ) ) ), ( (int)( ( (byte)( 214 ) ) ) ) );
			this.yaPanelGridLayout.TabStop = false;
			this.yaPanelGridLayout.TitleColor = System.Drawing.Color.White;
			this.yaPanelGridLayout.TitleFont = new System.Drawing.Font( "Tahoma", 8F );
			// 
			// lblCols
			// 
			this.lblCols.BackColor = System.Drawing.Color.Red;
			resources.ApplyResources( this.lblCols, "lblCols" );
			this.lblCols.Name = "lblCols";
			// 
			// rbStyleRow
			// 
			resources.ApplyResources( this.rbStyleRow, "rbStyleRow" );
			this.rbStyleRow.Name = "rbStyleRow";
			this.rbStyleRow.CheckedChanged += new System.EventHandler( this.rbStyleRow_CheckedChanged );
			// 
			// rbStyleTable
			// 
			resources.ApplyResources( this.rbStyleTable, "rbStyleTable" );
			this.rbStyleTable.Name = "rbStyleTable";
			this.rbStyleTable.CheckedChanged += new System.EventHandler( this.rbStyleTable_CheckedChanged );
			// 
			// lblRows
			// 
			this.lblRows.BackColor = System.Drawing.Color.Red;
			resources.ApplyResources( this.lblRows, "lblRows" );
			this.lblRows.Name = "lblRows";
			// 
			// nudRows
			// 
			this.nudRows.BackColor = System.Drawing.Color.Red;
			resources.ApplyResources( this.nudRows, "nudRows" );
			this.nudRows.Maximum = new decimal( new int[] {
            10,
            0,
            0,
            0} );
			this.nudRows.Name = "nudRows";
			this.nudRows.ValueChanged += new System.EventHandler( this.nudRows_ValueChanged );
			// 
			// nudColumns
			// 
			this.nudColumns.BackColor = System.Drawing.Color.Red;
			resources.ApplyResources( this.nudColumns, "nudColumns" );
			this.nudColumns.Maximum = new decimal( new int[] {
            10,
            0,
            0,
            0} );
			this.nudColumns.Name = "nudColumns";
			this.nudColumns.ValueChanged += new System.EventHandler( this.nudColumns_ValueChanged );
			// 
			// rbStyleColumn
			// 
			resources.ApplyResources( this.rbStyleColumn, "rbStyleColumn" );
			this.rbStyleColumn.Name = "rbStyleColumn";
			this.rbStyleColumn.CheckedChanged += new System.EventHandler( this.rbStyleColumn_CheckedChanged );
			// 
			// yaPanelPosition
			// 
			this.yaPanelPosition.BackColor = System.Drawing.Color.AliceBlue;
			this.yaPanelPosition.BorderColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 89 ) ) ) ), ( (int)( ( (byte)( 135 ) ) ) ), ( (int)( ( (byte)( 214 ) ) ) ) );
			this.yaPanelPosition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanelPosition.BorderWidth = 1;
			this.yaPanelPosition.Controls.Add( this.comboBoxPosition );
			this.yaPanelPosition.Controls.Add( this.checkBoxLegendInside );
			this.yaPanelPosition.EndColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 3 ) ) ) ), ( (int)( ( (byte)( 56 ) ) ) ), ( (int)( ( (byte)( 147 ) ) ) ) );
			this.yaPanelPosition.Expandable = false;
			this.yaPanelPosition.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			resources.ApplyResources( this.yaPanelPosition, "yaPanelPosition" );
			this.yaPanelPosition.Name = "yaPanelPosition";
			this.yaPanelPosition.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.yaPanelPosition.StartColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 89 ) ) ) ), ( (int)( ( (byte)( 135 ) ) ) ), ( (int)( ( (byte)( 214 ) ) ) ) );
			this.yaPanelPosition.TabStop = false;
			this.yaPanelPosition.TitleColor = System.Drawing.Color.White;
			this.yaPanelPosition.TitleFont = new System.Drawing.Font( "Tahoma", 8F );
			// 
			// comboBoxPosition
			// 
			resources.ApplyResources( this.comboBoxPosition, "comboBoxPosition" );
			this.comboBoxPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPosition.Name = "comboBoxPosition";
			this.comboBoxPosition.SelectedIndexChanged += new System.EventHandler( this.comboBoxPosition_SelectedIndexChanged );
			// 
			// checkBoxLegendInside
			// 
			resources.ApplyResources( this.checkBoxLegendInside, "checkBoxLegendInside" );
			this.checkBoxLegendInside.Name = "checkBoxLegendInside";
			this.checkBoxLegendInside.CheckedChanged += new System.EventHandler( this.checkBoxLegendInside_CheckedChanged );
			// 
			// panelSeriesCollection
			// 
			this.panelSeriesCollection.BackColor = System.Drawing.Color.AliceBlue;
			this.panelSeriesCollection.BorderColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 89 ) ) ) ), ( (int)( ( (byte)( 135 ) ) ) ), ( (int)( ( (byte)( 214 ) ) ) ) );
			this.panelSeriesCollection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelSeriesCollection.BorderWidth = 1;
			this.panelSeriesCollection.Controls.Add( this.toolBarFontTitle );
			this.panelSeriesCollection.Controls.Add( this.textBoxTitle );
			this.panelSeriesCollection.Controls.Add( this.toolBarFontFooter );
			this.panelSeriesCollection.Controls.Add( this.textBoxFooter );
			resources.ApplyResources( this.panelSeriesCollection, "panelSeriesCollection" );
			this.panelSeriesCollection.EndColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 3 ) ) ) ), ( (int)( ( (byte)( 56 ) ) ) ), ( (int)( ( (byte)( 147 ) ) ) ) );
			this.panelSeriesCollection.Expandable = true;
			this.panelSeriesCollection.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelSeriesCollection.Name = "panelSeriesCollection";
			this.panelSeriesCollection.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.panelSeriesCollection.StartColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 89 ) ) ) ), ( (int)( ( (byte)( 135 ) ) ) ), ( (int)( ( (byte)( 214 ) ) ) ) );
			this.panelSeriesCollection.TabStop = false;
			this.panelSeriesCollection.TitleColor = System.Drawing.Color.White;
			this.panelSeriesCollection.TitleFont = new System.Drawing.Font( "Tahoma", 8F );
			// 
			// toolBarFontTitle
			// 
			resources.ApplyResources( this.toolBarFontTitle, "toolBarFontTitle" );
			this.toolBarFontTitle.IsStyleAvailable = false;
			this.toolBarFontTitle.Name = "toolBarFontTitle";
			// 
			// textBoxTitle
			// 
			resources.ApplyResources( this.textBoxTitle, "textBoxTitle" );
			this.textBoxTitle.Name = "textBoxTitle";
			this.textBoxTitle.TextChanged += new System.EventHandler( this.textBoxTitle_TextChanged );
			// 
			// toolBarFontFooter
			// 
			resources.ApplyResources( this.toolBarFontFooter, "toolBarFontFooter" );
			this.toolBarFontFooter.IsStyleAvailable = false;
			this.toolBarFontFooter.Name = "toolBarFontFooter";
			// 
			// textBoxFooter
			// 
			resources.ApplyResources( this.textBoxFooter, "textBoxFooter" );
			this.textBoxFooter.Name = "textBoxFooter";
			this.textBoxFooter.TextChanged += new System.EventHandler( this.textBoxFooter_TextChanged );
			// 
			// pnlLabels
			// 
			this.pnlLabels.BackColor = System.Drawing.Color.AliceBlue;
			this.pnlLabels.BorderColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 89 ) ) ) ), ( (int)( ( (byte)( 135 ) ) ) ), ( (int)( ( (byte)( 214 ) ) ) ) );
			this.pnlLabels.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlLabels.BorderWidth = 1;
			this.pnlLabels.Controls.Add( this.lblFont );
			this.pnlLabels.Controls.Add( this.toolBarFontLabels );
			resources.ApplyResources( this.pnlLabels, "pnlLabels" );
			this.pnlLabels.EndColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 3 ) ) ) ), ( (int)( ( (byte)( 56 ) ) ) ), ( (int)( ( (byte)( 147 ) ) ) ) );
			this.pnlLabels.Expandable = true;
			this.pnlLabels.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.pnlLabels.Name = "pnlLabels";
			this.pnlLabels.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.pnlLabels.StartColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 89 ) ) ) ), ( (int)( ( (byte)( 135 ) ) ) ), ( (int)( ( (byte)( 214 ) ) ) ) );
			this.pnlLabels.TabStop = false;
			this.pnlLabels.TitleColor = System.Drawing.Color.White;
			this.pnlLabels.TitleFont = new System.Drawing.Font( "Tahoma", 8F );
			// 
			// lblFont
			// 
			resources.ApplyResources( this.lblFont, "lblFont" );
			this.lblFont.Name = "lblFont";
			// 
			// toolBarFontLabels
			// 
			resources.ApplyResources( this.toolBarFontLabels, "toolBarFontLabels" );
			this.toolBarFontLabels.IsStyleAvailable = false;
			this.toolBarFontLabels.Name = "toolBarFontLabels";
			// 
			// WizardLegendPage
			// 
			resources.ApplyResources( this, "$this" );
			this.Controls.Add( this.pnlLayout );
			this.Controls.Add( this.labelGap2 );
			this.Controls.Add( this.panelSeriesCollection );
			this.Controls.Add( this.labelGap1 );
			this.Controls.Add( this.pnlLabels );
			this.Controls.Add( this.panelCommonProp );
			this.Name = "WizardLegendPage";
			this.panelCommonProp.ResumeLayout( false );
			this.panelCommonProp.PerformLayout();
			this.pnlLayout.ResumeLayout( false );
			this.yaPanelGridLayout.ResumeLayout( false );
			this.yaPanelGridLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudRows)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudColumns)).EndInit();
			this.yaPanelPosition.ResumeLayout( false );
			this.yaPanelPosition.PerformLayout();
			this.panelSeriesCollection.ResumeLayout( false );
			this.panelSeriesCollection.PerformLayout();
			this.pnlLabels.ResumeLayout( false );
			this.pnlLabels.PerformLayout();
			this.ResumeLayout( false );
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Must be assigned before the user touches any control, because every handler dereferences
		/// _legend. Assumes the preview chart has at least one legend, and edits only the first.
		/// </summary>
		public WizardForm WizardForm
		{
			set
			{
				// _legend is set before any control is updated because each assignment below fires
				// its change handler, which writes the same value back to the legend.
				_legend = value.PreviewControl.Legends[0];
				toolBarFontLabels.InitFrom( _legend.LabelsFont );
				toolBarFontTitle.InitFrom( _legend.Header );
				toolBarFontFooter.InitFrom( _legend.Footer );
				textBoxTitle.Text = _legend.Header.Text;
				textBoxFooter.Text = _legend.Footer.Text;
				checkBoxDisplayLegend.Checked = _legend.Visible;
				comboBoxPosition.SelectedItem = new LocalizableListItem( _legend.Alignment, typeof( Alignment ) );
				// The handler is unhooked while loading so that loading a docked legend does not
				// overwrite its margins with 20, as a user change does.
				checkBoxLegendInside.CheckedChanged -= new System.EventHandler( this.checkBoxLegendInside_CheckedChanged );
				checkBoxLegendInside.Checked = _legend.DockInsideArea;
				checkBoxLegendInside.CheckedChanged += new System.EventHandler( this.checkBoxLegendInside_CheckedChanged );
				int rows = _legend.GridLayout.Rows;
				int columns = _legend.GridLayout.Columns;
				// A nonzero column count wins over rows, so a legend with both set opens in column
				// mode. Checking a style button runs its handler, which resets the counts, so the
				// loaded counts are applied after it.
				if ( columns != 0)
					rbStyleColumn.Checked = true;
				else if (rows != 0)
					rbStyleRow.Checked = true;
				else
					rbStyleTable.Checked = true;
				// Loaded counts must lie within the spinner range: Maximum is 10, and column or
				// row mode raises one Minimum to 1.
				nudRows.Value = rows;
				nudColumns.Value = columns;

			}
		}

		/// <summary>
		/// Has no effect on this page.
		/// </summary>
		public void OnDatasourceChanged()
		{
		}

		/// <summary>
		/// The legend being edited. It is null until WizardForm is set.
		/// </summary>
		Legend _legend;

		private void checkBoxDisplayLegend_CheckedChanged( object sender, System.EventArgs e )
		{
			_legend.Visible = checkBoxDisplayLegend.Checked;
		}

		private void checkBoxLegendInside_CheckedChanged( object sender, EventArgs e )
		{
			_legend.DockInsideArea = checkBoxLegendInside.Checked;
			// Docking inside gives the legend a margin of 20 on both axes. Unchecking leaves the
			// margins as they are.
			if ( _legend.DockInsideArea )
				_legend.MarginX = _legend.MarginY = 20;
		}

		private void comboBoxPosition_SelectedIndexChanged( object sender, EventArgs e )
		{
			LocalizableListItem item = (LocalizableListItem)comboBoxPosition.SelectedItem;
			_legend.Alignment = (Alignment)item.Item;
		}

		private void rbStyleColumn_CheckedChanged( object sender, EventArgs e )
		{
			// Each Minimum is changed before its Value. Lowering nudRows.Minimum to 0 lets rows
			// take 0. For example, switching from row mode (rows 1, columns 0) leaves the legend
			// at rows 0, columns 1.
			nudColumns.Minimum = 1;
			nudRows.Minimum = 0;
			nudRows.Value = 0;
			nudColumns.Value = 1;
			nudColumns.Enabled = true;
			nudRows.Enabled = false;
			_legend.GridLayout.Rows =(int)nudRows.Value;
			_legend.GridLayout.Columns = (int)nudColumns.Value;
		}

		private void rbStyleRow_CheckedChanged( object sender, EventArgs e )
		{
			// Mirror of column mode: one row, with the columns spinner at 0 and disabled.
			nudColumns.Minimum = 0;
			nudRows.Minimum = 1;
			nudColumns.Value = 0;
			nudRows.Value = 1;
			nudRows.Enabled = true;
			nudColumns.Enabled = false;
			_legend.GridLayout.Rows = (int)nudRows.Value;
			_legend.GridLayout.Columns = (int)nudColumns.Value;
		}

		private void rbStyleTable_CheckedChanged( object sender, EventArgs e )
		{
			// Both counts go to 0 and both spinners are enabled for free entry. Unlike the other
			// styles, this handler writes nothing to the legend itself. The zeroed counts reach it
			// only through the ValueChanged handlers, which fire when a value actually changes.
			nudColumns.Minimum = nudRows.Minimum = 0;
			nudRows.Value = nudColumns.Value = 0;
			nudRows.Enabled = nudColumns.Enabled = true;
		}

		private void nudRows_ValueChanged( object sender, EventArgs e )
		{
			// Writes on every spinner step, so the preview follows each change.
			_legend.GridLayout.Rows = (int)nudRows.Value;
		}

		private void nudColumns_ValueChanged( object sender, EventArgs e )
		{
			_legend.GridLayout.Columns = (int)nudColumns.Value;
		}

		private void textBoxTitle_TextChanged( object sender, EventArgs e )
		{
			Title t = _legend.Header;
			t.Text = ( sender as TextBox ).Text;
			// An empty title is hidden rather than drawn blank. Typing text shows it again.
			t.Visible = t.Text != String.Empty;
		}

		private void textBoxFooter_TextChanged( object sender, EventArgs e )
		{
			Title t = _legend.Footer;
			t.Text = ( sender as TextBox ).Text;
			// Same rule as the title: an empty footer is hidden.
			t.Visible = t.Text != String.Empty;
		}
	}
}
