/*
 * A wizard page that edits the first legend of the wizard's preview chart. The WizardForm setter
 * binds the page to that legend and loads its fonts, header and footer text, visibility,
 * alignment, docking and grid layout into the controls. After that, each control's change handler
 * writes straight back to the legend. The setter must run before any user edit, because every
 * handler dereferences the bound legend. The three layout radio buttons decide which of the row
 * and column counts can be edited, and they reset both counts.
 */
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars;

using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
	internal class WizardLegendPage : System.Windows.Forms.UserControl, IWizardPage
	{
		#region Private Data Members

        /// Required designer variable.
        private System.ComponentModel.Container components = null;

		private CheckBox checkBoxDisplayLegend;
		private YaPanel panelSeriesCollection;
		private RadioButton rbStyleColumn;
		private RadioButton rbStyleRow;
		private RadioButton rbStyleTable;
		private FlatTextBox textBoxTitle;
		private FlatNumericUpDown nudRows;
		private FlatTextBox textBoxFooter;
		private FlatNumericUpDown nudColumns;
		private CheckBox checkBoxLegendInside;
		private Panel panelCommonProp;
		private ToolBarFont toolBarFontLabels;
		private ToolBarFont toolBarFontTitle;
		private ToolBarFont toolBarFontFooter;
		private System.Windows.Forms.Label labelGap1;
		private System.Windows.Forms.Label labelGap2;
		private Designer.Controls.FlatComboBox comboBoxPosition;
		private Designer.Controls.YaPanel yaPanelPosition;
		private Designer.Controls.YaPanel yaPanelGridLayout;
		private System.Windows.Forms.Label lblRows;
		private System.Windows.Forms.Label lblCols;
		private Designer.Controls.YaPanel pnlLabels;
		private System.Windows.Forms.Label lblFont;
		private System.Windows.Forms.Panel pnlLayout;
		/// <summary>
		/// The legend being edited. It stays null until the WizardForm setter assigns it.
		/// </summary>
		private Legend _legend;

		#endregion

		#region Constructors

		public WizardLegendPage()
		{
			InitializeComponent();
			this.Font = DefaultFontFactory.DefaultWinFormsFont;
			// Runs after InitializeComponent because resource keys come from the control Names
			// assigned there. lblCols and lblRows are named "label3" and "label4", so those are
			// the keys looked up for them.
			LocalizeComponent();

			comboBoxPosition.Items.Clear();
			// Lists the nine alignments row by row, top to bottom. Each is wrapped in an EnumItem
			// so the selection handler can cast its Value back to Alignment.
			foreach (Alignment alignment in new Alignment[]{
															   Alignment.TopRight, 
															   Alignment.TopCenter, 
															   Alignment.TopLeft, 
															   Alignment.MiddleRight, 
															   Alignment.Center, 
															   Alignment.MiddleLeft, 
															   Alignment.BottomRight, 
															   Alignment.BottomCenter,
															   Alignment.BottomLeft})
				comboBoxPosition.Items.Add(new ChartUtilities.EnumItem(alignment, typeof(Alignment)));
		}
	    
		#endregion

		#region Private Methods

		private void LocalizeComponent()
		{
			checkBoxDisplayLegend.Text = Globalization.strings.GetString(this.checkBoxDisplayLegend.Name);
			panelSeriesCollection.Text = Globalization.strings.GetString(this.panelSeriesCollection.Name);
			this.lblCols.Text = Globalization.strings.GetString(this.lblCols.Name);
			rbStyleRow.Text = Globalization.strings.GetString(this.rbStyleRow.Name);
			this.rbStyleTable.Text = Globalization.strings.GetString(this.rbStyleTable.Name);
			lblRows.Text = Globalization.strings.GetString(this.lblRows.Name);
			this.rbStyleColumn.Text = Globalization.strings.GetString(this.rbStyleColumn.Name);
			this.yaPanelGridLayout.Text = Globalization.strings.GetString(this.yaPanelGridLayout.Name);
			this.checkBoxLegendInside.Text = Globalization.strings.GetString(this.checkBoxLegendInside.Name);
			this.yaPanelPosition.Text = Globalization.strings.GetString(this.yaPanelPosition.Name);
			this.lblFont.Text = Globalization.strings.GetString(this.lblFont.Name);
			this.pnlLabels.Text = Globalization.strings.GetString(this.pnlLabels.Name);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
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
			this.yaPanelGridLayout = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.lblCols = new System.Windows.Forms.Label();
			this.rbStyleRow = new System.Windows.Forms.RadioButton();
			this.rbStyleTable = new System.Windows.Forms.RadioButton();
			this.lblRows = new System.Windows.Forms.Label();
			this.nudRows = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
			this.nudColumns = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
			this.rbStyleColumn = new System.Windows.Forms.RadioButton();
			this.yaPanelPosition = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.comboBoxPosition = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.checkBoxLegendInside = new System.Windows.Forms.CheckBox();
			this.panelSeriesCollection = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.toolBarFontTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont();
			this.textBoxTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
			this.toolBarFontFooter = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont();
			this.textBoxFooter = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
			this.pnlLabels = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.lblFont = new System.Windows.Forms.Label();
			this.toolBarFontLabels = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont();
			this.panelCommonProp.SuspendLayout();
			this.pnlLayout.SuspendLayout();
			this.yaPanelGridLayout.SuspendLayout();
			( (System.ComponentModel.ISupportInitialize)( this.nudRows ) ).BeginInit();
			( (System.ComponentModel.ISupportInitialize)( this.nudColumns ) ).BeginInit();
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
			this.yaPanelGridLayout.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.yaPanelGridLayout.StartColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 89 ) ) ) ), ( (int)( ( (byte)( 135 ) ) ) ), ( (int)( ( (byte)( 214 ) ) ) ) );
			this.yaPanelGridLayout.TabStop = false;
			this.yaPanelGridLayout.TitleColor = System.Drawing.Color.White;
			this.yaPanelGridLayout.TitleFont = DefaultFontFactory.GetDefaultWinFormsFont( 8F, System.Drawing.FontStyle.Regular );
			// 
			// lblCols
			// 
			this.lblCols.BackColor = System.Drawing.Color.Red;
			resources.ApplyResources( this.lblCols, "label3" );
			this.lblCols.Name = "label3";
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
			resources.ApplyResources( this.lblRows, "label4" );
			this.lblRows.Name = "label4";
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
			this.yaPanelPosition.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.yaPanelPosition.StartColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 89 ) ) ) ), ( (int)( ( (byte)( 135 ) ) ) ), ( (int)( ( (byte)( 214 ) ) ) ) );
			this.yaPanelPosition.TabStop = false;
			this.yaPanelPosition.TitleColor = System.Drawing.Color.White;
			this.yaPanelPosition.TitleFont = DefaultFontFactory.GetDefaultWinFormsFont( 8F, System.Drawing.FontStyle.Regular );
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
			this.panelSeriesCollection.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.panelSeriesCollection.StartColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 89 ) ) ) ), ( (int)( ( (byte)( 135 ) ) ) ), ( (int)( ( (byte)( 214 ) ) ) ) );
			this.panelSeriesCollection.TabStop = false;
			this.panelSeriesCollection.TitleColor = System.Drawing.Color.White;
			this.panelSeriesCollection.TitleFont = DefaultFontFactory.GetDefaultWinFormsFont( 8F, System.Drawing.FontStyle.Regular );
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
			this.pnlLabels.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.pnlLabels.StartColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 89 ) ) ) ), ( (int)( ( (byte)( 135 ) ) ) ), ( (int)( ( (byte)( 214 ) ) ) ) );
			this.pnlLabels.TabStop = false;
			this.pnlLabels.TitleColor = System.Drawing.Color.White;
			this.pnlLabels.TitleFont = DefaultFontFactory.GetDefaultWinFormsFont( 8F, System.Drawing.FontStyle.Regular );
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
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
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
			( (System.ComponentModel.ISupportInitialize)( this.nudRows ) ).EndInit();
			( (System.ComponentModel.ISupportInitialize)( this.nudColumns ) ).EndInit();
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
		#endregion

		#region IWizardPage Members

		public WizardForm WizardForm
		{
			set
			{
				// Assumes the preview chart has at least one legend.
				_legend = value.PreviewControl.Legends[0];
				this.toolBarFontLabels.InitFrom(_legend.LabelsFont);
				this.toolBarFontTitle.InitFrom(_legend.Header);
				this.toolBarFontFooter.InitFrom(_legend.Footer);
				// Setting these texts fires the TextChanged handlers. They write the same text
				// back and recompute the header and footer visibility from whether the text is
				// empty.
				this.textBoxTitle.Text = _legend.Header.Text;
				this.textBoxFooter.Text = _legend.Footer.Text;
				this.checkBoxDisplayLegend.Checked = _legend.Visible;	
				this.comboBoxPosition.SelectedItem = new ChartUtilities.EnumItem(_legend.Alignment, typeof(Alignment));
				// The handler is detached while loading DockInsideArea. Otherwise loading a docked
				// legend would run the handler and overwrite its MarginX and MarginY with 20.
				this.checkBoxLegendInside.CheckedChanged -= new System.EventHandler( this.checkBoxLegendInside_CheckedChanged );
				this.checkBoxLegendInside.Checked = _legend.DockInsideArea;
				this.checkBoxLegendInside.CheckedChanged += new System.EventHandler( this.checkBoxLegendInside_CheckedChanged );
				int rows = _legend.GridLayout.Rows;
				int columns = _legend.GridLayout.Columns;
				// Columns wins over Rows when both are non-zero, so a legend with both set opens
				// in column style. The radio handler resets the counts, so the loaded counts are
				// applied after it. Only when both are 0 is table style chosen.
				if(columns != 0)
					rbStyleColumn.Checked = true;
				else if(rows != 0)
					rbStyleRow.Checked = true;
				else
					rbStyleTable.Checked = true;
				// Setting Value outside Minimum..Maximum (at most 10 here) throws. Example: rows 3
				// and columns 2 gives column style, whose handler sets rows to 0 and columns to 1.
				// These lines then restore 3 and 2, and ValueChanged pushes them to the legend.
				this.nudRows.Value = rows;
				this.nudColumns.Value = columns;
			}
		}

		/// <summary>
		/// Nothing on this page depends on the data source.
		/// </summary>
		public void OnDatasourceChanged()
		{}
	
		#endregion

		private void checkBoxDisplayLegend_CheckedChanged(object sender, System.EventArgs e)
		{
			_legend.Visible = checkBoxDisplayLegend.Checked;
		}

		private void checkBoxLegendInside_CheckedChanged(object sender, System.EventArgs e)
		{
			_legend.DockInsideArea = checkBoxLegendInside.Checked;
			// Docking inside forces both margins to 20. Unchecking leaves the margins as they
			// were.
			if(_legend.DockInsideArea)
				_legend.MarginX = _legend.MarginY = 20;
		}

		private void comboBoxPosition_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ChartUtilities.EnumItem val = (ChartUtilities.EnumItem)comboBoxPosition.SelectedItem;
			_legend.Alignment = (Alignment)val.Value;
		}

		/// <summary>
		/// CheckedChanged fires when a button is cleared as well as when it is set, and none of
		/// these handlers look at Checked. Column style keeps at least one column and fixes rows at
		/// 0 with rows disabled.
		/// </summary>
		private void rbStyleColumn_CheckedChanged(object sender, System.EventArgs e)
		{
			// Minimums are changed before Values because a Value below Minimum throws. Raising the
			// column minimum to 1 also lifts a column count of 0 up to 1.
			nudColumns.Minimum = 1;
			nudRows.Minimum = 0;
			nudRows.Value = 0;
			nudColumns.Value = 1;
			nudColumns.Enabled = true;
			nudRows.Enabled = false;
			_legend.GridLayout.Rows = (int)nudRows.Value;
			_legend.GridLayout.Columns = (int)nudColumns.Value;
		}

		/// <summary>
		/// Row style mirrors column style: at least one row, and columns fixed at 0 and disabled.
		/// </summary>
		private void rbStyleRow_CheckedChanged(object sender, System.EventArgs e)
		{
			nudColumns.Minimum = 0;
			nudRows.Minimum = 1;
			nudColumns.Value = 0;
			nudRows.Value = 1;
			nudRows.Enabled = true;
			nudColumns.Enabled = false;
			_legend.GridLayout.Rows = (int)nudRows.Value;
			_legend.GridLayout.Columns = (int)nudColumns.Value;
		}

		/// <summary>
		/// Table style zeroes and enables both counts. It does not write to the legend itself, so
		/// the zeros reach it only through the ValueChanged handlers, which fire only if a value
		/// actually changes.
		/// </summary>
		private void rbStyleTable_CheckedChanged(object sender, System.EventArgs e)
		{
			nudColumns.Minimum = 0;
			nudRows.Minimum = 0;
			nudColumns.Value = nudRows.Value = 0;
			nudRows.Enabled = nudColumns.Enabled = true;
		}

		private void nudRows_ValueChanged(object sender, System.EventArgs e)
		{
			_legend.GridLayout.Rows = (int)nudRows.Value;
		}
		
		private void nudColumns_ValueChanged(object sender, System.EventArgs e)
		{
			_legend.GridLayout.Columns = (int)nudColumns.Value;
		}

		/// <summary>
		/// The header is shown only while its text is non-empty, so clearing the box hides it.
		/// </summary>
		private void textBoxTitle_TextChanged(object sender, System.EventArgs e)
		{
			_legend.Header.Text = ((TextBox)sender).Text;
            _legend.Header.Visible = _legend.Header.Text != string.Empty;
		}

		/// <summary>
		/// The footer follows the same rule as the header: it is hidden while its text is empty.
		/// </summary>
		private void textBoxFooter_TextChanged(object sender, System.EventArgs e)
		{
			_legend.Footer.Text = ((TextBox)sender).Text;
            _legend.Footer.Visible = _legend.Footer.Text != string.Empty;
		}
	}
}
