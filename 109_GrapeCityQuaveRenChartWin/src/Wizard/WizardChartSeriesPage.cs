/*
 * Lets the user edit the series of the wizard's preview chart: add series, rename them, change
 * their chart type, bind their values to data-source members and type in point values by hand.
 * Assigning WizardForm points the collection editor at the preview chart's series and selects the
 * first one. Each selection change loads that series into the name box, the chart-type combo, the
 * five binding panels (through BindingHelper) and the point grid. The grid is backed by
 * pointDataTable, whose ColumnChanged and RowDeleting handlers write each edit straight back into
 * currentSeries.Points. A hidden PointIndex column links each row to its point. Rebuilding the
 * grid is put off until its tab is shown.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Designer;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
	internal class WizardChartSeriesPage : System.Windows.Forms.UserControl, IWizardPage
	{
		public WizardChartSeriesPage()
		{			
			InitializeComponent();

			this.Font = DefaultFontFactory.DefaultWinFormsFont;

			LocalizeComponent();

			// Array order follows LocalizeComponent: X value, Y values, size, color, label text.
			// BindingHelper reads and writes the panels by this order.
			bindPanels = new BindingHelper.BindingPanel[] {
																 new BindingHelper.BindingPanel(this.panelBind1,this.labelBindValue1,this.comboBoxBind1),
																 new BindingHelper.BindingPanel(this.panelBind2,this.labelBindValue2,this.comboBoxBind2),
																 new BindingHelper.BindingPanel(this.panelBind3,this.labelBindValue3,this.comboBoxBind3),
																 new BindingHelper.BindingPanel(this.panelBind4,this.labelBindValue4,this.comboBoxBind4),
																 new BindingHelper.BindingPanel(this.panelBind5,this.labelBindValue5,this.comboBoxBind5),
															 };

			// This class only hides the panels, so their visibility is left to BindingHelper.
			foreach ( BindingHelper.BindingPanel bp in bindPanels )		
				bp.panel.Visible = false;
			

			// The table is created once and reused for every series. displayPointsData only clears
			// its rows and columns, so these handlers stay attached for the life of the page.
			pointDataTable = new DataTable( "PointDataTable" );
			pointDataTable.ColumnChanged += new DataColumnChangeEventHandler( this.PointData_OnColumnChanged );
			pointDataTable.RowDeleting += new DataRowChangeEventHandler( this.PointData_OnRowDeleted );

			// Stays disabled until the first selection change, which enables it.
			tabControl1.Enabled = false;
		}
		
		private void LocalizeComponent()
		{
			pnlSeriesCollection.Text = strings.elSeriesCollection;
			labelBindValue1.Text = strings.elX_Value;
			labelBindValue2.Text = strings.elYValues;
			labelBindValue3.Text = strings.elSizeMember;
			labelBindValue4.Text = strings.elColor;
			labelBindValue5.Text = strings.elLabelText;
			panelDataBinding.Text = strings.elDataBinding;
			labelSeriesName.Text = strings.elSeriesName;
			lblSeriesChartType.Text = strings.elChartTypeSeries;
			pnlSeriesDetail.Text = strings.elSeriesProperties;
			pnlDataSource.Text = strings.elDataSourceBinding;
			tabPageCommon.Text = strings.elCommon;
			tabPagePointData.Text = strings.elPointData;
			toolTip1.SetToolTip( cboSeriesChartType, strings.elToolTipForChartTypeComboBox );
			toolTip1.SetToolTip(textBoxSeriesName, strings.TooltipToNameTheChartSeries);
		}
		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager( typeof( WizardChartSeriesPage ) );
			this.tabControl1 = new TabControlEx();
			this.tabPageCommon = new TabPage();
			this.pnlFill = new Panel();
			this.pnlSeriesCollection = new YaPanel();
			this.seriesColEdit = new CollectionEditor();
			this.lblVSep = new Label();
			this.pnlSeries = new Panel();
			this.panelDataBinding = new YaPanel();
			this.panelDataBindContainer = new Panel();
			this.panelBind1 = new Panel();
			this.comboBoxBind1 = new FlatComboBox();
			this.labelBindValue1 = new Label();
			this.panelBind4 = new Panel();
			this.comboBoxBind4 = new FlatComboBox();
			this.labelBindValue4 = new Label();
			this.panelBind3 = new Panel();
			this.comboBoxBind3 = new FlatComboBox();
			this.labelBindValue3 = new Label();
			this.panelBind2 = new Panel();
			this.comboBoxBind2 = new FlatComboBox();
			this.labelBindValue2 = new Label();
			this.panelBind5 = new Panel();
			this.comboBoxBind5 = new FlatComboBox();
			this.labelBindValue5 = new Label();
			this.lblSplit1 = new Label();
			this.pnlSeriesDetail = new YaPanel();
			this.cboSeriesChartType = new FlatComboBox();
			this.textBoxSeriesName = new FlatTextBox();
			this.labelSeriesName = new System.Windows.Forms.Label();
			this.lblSeriesChartType = new Label();
			this.labelVerticalGap2 = new Label();
			this.lblSplit2 = new Label();
			this.pnlDataSource = new YaPanel();
			this.dsEdit = new WizardDataSourceEdit();
			this.tabPagePointData = new TabPage();
			this.dataGridPointData = new DataGridView();
			this.toolTip1 = new ToolTip( this.components );
			this.tabControl1.SuspendLayout();
			this.tabPageCommon.SuspendLayout();
			this.pnlFill.SuspendLayout();
			this.pnlSeriesCollection.SuspendLayout();
			this.pnlSeries.SuspendLayout();
			this.panelDataBinding.SuspendLayout();
			this.panelDataBindContainer.SuspendLayout();
			this.panelBind1.SuspendLayout();
			this.panelBind4.SuspendLayout();
			this.panelBind3.SuspendLayout();
			this.panelBind2.SuspendLayout();
			this.panelBind5.SuspendLayout();
			this.pnlSeriesDetail.SuspendLayout();
			this.pnlDataSource.SuspendLayout();
			this.tabPagePointData.SuspendLayout();
			( (System.ComponentModel.ISupportInitialize)( this.dataGridPointData ) ).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.ActiveFrameColor = Color.AliceBlue;
			this.tabControl1.Controls.Add( this.tabPageCommon );
			this.tabControl1.Controls.Add( this.tabPagePointData );
			resources.ApplyResources( this.tabControl1, "tabControl1" );
			this.tabControl1.InactiveColor = Color.FromArgb( ( (int)( ( (byte)( 125 ) ) ) ), ( (int)( ( (byte)( 165 ) ) ) ), ( (int)( ( (byte)( 224 ) ) ) ) );
			this.tabControl1.InactiveFrameColor = Color.FromArgb( ( (int)( ( (byte)( 202 ) ) ) ), ( (int)( ( (byte)( 225 ) ) ) ), ( (int)( ( (byte)( 252 ) ) ) ) );
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.OutlineColor = Color.FromArgb( 0, 45, 150 );
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.TabFont = new Font( "Tahoma", 8F );
			this.tabControl1.TextColor = Color.Black;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler( this.tabControl1_SelectedIndexChanged );
			// 
			// tabPageCommon
			// 
			resources.ApplyResources( this.tabPageCommon, "tabPageCommon" );
			this.tabPageCommon.BackColor = Color.AliceBlue;
			this.tabPageCommon.Controls.Add( this.pnlFill );
			this.tabPageCommon.Controls.Add( this.labelVerticalGap2 );
			this.tabPageCommon.Controls.Add( this.lblSplit2 );
			this.tabPageCommon.Controls.Add( this.pnlDataSource );
			this.tabPageCommon.Name = "tabPageCommon";
			// 
			// pnlFill
			// 
			this.pnlFill.Controls.Add( this.pnlSeriesCollection );
			this.pnlFill.Controls.Add( this.lblVSep );
			this.pnlFill.Controls.Add( this.pnlSeries );
			resources.ApplyResources( this.pnlFill, "pnlFill" );
			this.pnlFill.Name = "pnlFill";
			// 
			// pnlSeriesCollection
			// 
			this.pnlSeriesCollection.BorderColor = Color.FromArgb( 89, 135, 214 );
			this.pnlSeriesCollection.BorderStyle = BorderStyle.FixedSingle;
			this.pnlSeriesCollection.BorderWidth = 1;
			this.pnlSeriesCollection.Controls.Add( this.seriesColEdit );
			resources.ApplyResources( this.pnlSeriesCollection, "pnlSeriesCollection" );
			this.pnlSeriesCollection.EndColor = Color.FromArgb( 3, 56, 147 );
			this.pnlSeriesCollection.Expandable = false;
			this.pnlSeriesCollection.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.pnlSeriesCollection.Name = "pnlSeriesCollection";
			this.pnlSeriesCollection.PanelState = PanelState.Expanded;
			this.pnlSeriesCollection.StartColor = Color.FromArgb( 89, 135, 214 );
			this.pnlSeriesCollection.TabStop = false;
			this.pnlSeriesCollection.TitleColor = Color.White;
			this.pnlSeriesCollection.TitleFont = new Font( "Tahoma", 8F );
			// 
			// seriesColEdit
			// 
			this.seriesColEdit.BackColor = SystemColors.Control;
			resources.ApplyResources( this.seriesColEdit, "seriesColEdit" );
			this.seriesColEdit.ItemList = null;
			this.seriesColEdit.Name = "seriesColEdit";
			this.seriesColEdit.SelectedItem = null;
			this.seriesColEdit.ItemAdd += new CollectionEditor.ItemAddEvent( this.collectionEditor_OnItemAddEvent );
			this.seriesColEdit.SelectionChange += new CollectionEditor.SelectionChangeEvent( this.collectionEditor_SelectionChange );
			// 
			// lblVSep
			// 
			resources.ApplyResources( this.lblVSep, "lblVSep" );
			this.lblVSep.Name = "lblVSep";
			// 
			// pnlSeries
			// 
			this.pnlSeries.Controls.Add( this.panelDataBinding );
			this.pnlSeries.Controls.Add( this.lblSplit1 );
			this.pnlSeries.Controls.Add( this.pnlSeriesDetail );
			resources.ApplyResources( this.pnlSeries, "pnlSeries" );
			this.pnlSeries.Name = "pnlSeries";
			// 
			// panelDataBinding
			// 
			this.panelDataBinding.BorderColor = Color.FromArgb( 89, 135, 214 );
			this.panelDataBinding.BorderStyle = BorderStyle.FixedSingle;
			this.panelDataBinding.BorderWidth = 1;
			this.panelDataBinding.Controls.Add( this.panelDataBindContainer );
			resources.ApplyResources( this.panelDataBinding, "panelDataBinding" );
			this.panelDataBinding.EndColor = Color.FromArgb( 3, 56, 147 );
			this.panelDataBinding.Expandable = false;
			this.panelDataBinding.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelDataBinding.Name = "panelDataBinding";
			this.panelDataBinding.PanelState = PanelState.Expanded;
			this.panelDataBinding.StartColor = Color.FromArgb( 89, 135, 214 );
			this.panelDataBinding.TabStop = false;
			this.panelDataBinding.TitleColor = Color.White;
			this.panelDataBinding.TitleFont = new Font( "Tahoma", 8F );
			// 
			// panelDataBindContainer
			// 
			resources.ApplyResources( this.panelDataBindContainer, "panelDataBindContainer" );
			this.panelDataBindContainer.Controls.Add( this.panelBind1 );
			this.panelDataBindContainer.Controls.Add( this.panelBind4 );
			this.panelDataBindContainer.Controls.Add( this.panelBind3 );
			this.panelDataBindContainer.Controls.Add( this.panelBind2 );
			this.panelDataBindContainer.Controls.Add( this.panelBind5 );
			this.panelDataBindContainer.Name = "panelDataBindContainer";
			// 
			// panelBind1
			// 
			this.panelBind1.Controls.Add( this.comboBoxBind1 );
			this.panelBind1.Controls.Add( this.labelBindValue1 );
			resources.ApplyResources( this.panelBind1, "panelBind1" );
			this.panelBind1.Name = "panelBind1";
			// 
			// comboBoxBind1
			// 
			this.comboBoxBind1.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources( this.comboBoxBind1, "comboBoxBind1" );
			this.comboBoxBind1.Name = "comboBoxBind1";
			this.comboBoxBind1.Validated += new EventHandler( this.comboBoxBind_Validated );
			// 
			// labelBindValue1
			// 
			resources.ApplyResources( this.labelBindValue1, "labelBindValue1" );
			this.labelBindValue1.Name = "labelBindValue1";
			// 
			// panelBind4
			// 
			this.panelBind4.Controls.Add( this.comboBoxBind4 );
			this.panelBind4.Controls.Add( this.labelBindValue4 );
			resources.ApplyResources( this.panelBind4, "panelBind4" );
			this.panelBind4.Name = "panelBind4";
			// 
			// comboBoxBind4
			// 
			this.comboBoxBind4.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources( this.comboBoxBind4, "comboBoxBind4" );
			this.comboBoxBind4.Name = "comboBoxBind4";
			this.comboBoxBind4.Validated += new EventHandler( this.comboBoxBind_Validated );
			// 
			// labelBindValue4
			// 
			resources.ApplyResources( this.labelBindValue4, "labelBindValue4" );
			this.labelBindValue4.Name = "labelBindValue4";
			// 
			// panelBind3
			// 
			this.panelBind3.Controls.Add( this.comboBoxBind3 );
			this.panelBind3.Controls.Add( this.labelBindValue3 );
			resources.ApplyResources( this.panelBind3, "panelBind3" );
			this.panelBind3.Name = "panelBind3";
			// 
			// comboBoxBind3
			// 
			this.comboBoxBind3.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources( this.comboBoxBind3, "comboBoxBind3" );
			this.comboBoxBind3.Name = "comboBoxBind3";
			this.comboBoxBind3.Validated += new EventHandler( this.comboBoxBind_Validated );
			// 
			// labelBindValue3
			// 
			resources.ApplyResources( this.labelBindValue3, "labelBindValue3" );
			this.labelBindValue3.Name = "labelBindValue3";
			// 
			// panelBind2
			// 
			this.panelBind2.Controls.Add( this.comboBoxBind2 );
			this.panelBind2.Controls.Add( this.labelBindValue2 );
			resources.ApplyResources( this.panelBind2, "panelBind2" );
			this.panelBind2.Name = "panelBind2";
			// 
			// comboBoxBind2
			// 
			this.comboBoxBind2.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources( this.comboBoxBind2, "comboBoxBind2" );
			this.comboBoxBind2.Name = "comboBoxBind2";
			this.comboBoxBind2.Validated += new EventHandler( this.comboBoxBind_Validated );
			// 
			// labelBindValue2
			// 
			resources.ApplyResources( this.labelBindValue2, "labelBindValue2" );
			this.labelBindValue2.Name = "labelBindValue2";
			// 
			// panelBind5
			// 
			this.panelBind5.Controls.Add( this.comboBoxBind5 );
			this.panelBind5.Controls.Add( this.labelBindValue5 );
			resources.ApplyResources( this.panelBind5, "panelBind5" );
			this.panelBind5.Name = "panelBind5";
			// 
			// comboBoxBind5
			// 
			this.comboBoxBind5.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources( this.comboBoxBind5, "comboBoxBind5" );
			this.comboBoxBind5.Name = "comboBoxBind5";
			this.comboBoxBind5.Validated += new EventHandler( this.comboBoxBind_Validated );
			// 
			// labelBindValue5
			// 
			resources.ApplyResources( this.labelBindValue5, "labelBindValue5" );
			this.labelBindValue5.Name = "labelBindValue5";
			// 
			// lblSplit1
			// 
			resources.ApplyResources( this.lblSplit1, "lblSplit1" );
			this.lblSplit1.Name = "lblSplit1";
			// 
			// pnlSeriesDetail
			// 
			this.pnlSeriesDetail.BorderColor = Color.FromArgb( 89, 135, 214 );
			this.pnlSeriesDetail.BorderStyle = BorderStyle.FixedSingle;
			this.pnlSeriesDetail.BorderWidth = 1;
			this.pnlSeriesDetail.Controls.Add( this.cboSeriesChartType );
			this.pnlSeriesDetail.Controls.Add( this.textBoxSeriesName );
			this.pnlSeriesDetail.Controls.Add( this.labelSeriesName );
			this.pnlSeriesDetail.Controls.Add( this.lblSeriesChartType );
			resources.ApplyResources( this.pnlSeriesDetail, "pnlSeriesDetail" );
			this.pnlSeriesDetail.EndColor = Color.FromArgb( 3, 56, 147 );
			this.pnlSeriesDetail.Expandable = false;
			this.pnlSeriesDetail.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.pnlSeriesDetail.Name = "pnlSeriesDetail";
			this.pnlSeriesDetail.PanelState = PanelState.Expanded;
			this.pnlSeriesDetail.StartColor = Color.FromArgb( 89, 135, 214 );
			this.pnlSeriesDetail.TabStop = false;
			this.pnlSeriesDetail.TitleColor = Color.White;
			this.pnlSeriesDetail.TitleFont = new Font( "Tahoma", 8F );
			// 
			// cboSeriesChartType
			// 
			this.cboSeriesChartType.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources( this.cboSeriesChartType, "cboSeriesChartType" );
			this.cboSeriesChartType.Name = "cboSeriesChartType";
			this.toolTip1.SetToolTip( this.cboSeriesChartType, resources.GetString( "cboSeriesChartType.ToolTip" ) );
			this.cboSeriesChartType.SelectedIndexChanged += new EventHandler( this.cboSeriesChartType_SelectedIndexChanged );
			// 
			// textBoxSeriesName
			// 
			resources.ApplyResources( this.textBoxSeriesName, "textBoxSeriesName" );
			this.textBoxSeriesName.Name = "textBoxSeriesName";
			this.toolTip1.SetToolTip( this.textBoxSeriesName, resources.GetString( "textBoxSeriesName.ToolTip" ) );
			this.textBoxSeriesName.Validating += new CancelEventHandler( this.textBoxSeriesName_Validating );
			// 
			// labelSeriesName
			// 
			resources.ApplyResources( this.labelSeriesName, "labelSeriesName" );
			this.labelSeriesName.Name = "labelSeriesName";
			// 
			// lblSeriesChartType
			// 
			resources.ApplyResources( this.lblSeriesChartType, "lblSeriesChartType" );
			this.lblSeriesChartType.Name = "lblSeriesChartType";
			// 
			// labelVerticalGap2
			// 
			resources.ApplyResources( this.labelVerticalGap2, "labelVerticalGap2" );
			this.labelVerticalGap2.Name = "labelVerticalGap2";
			// 
			// lblSplit2
			// 
			resources.ApplyResources( this.lblSplit2, "lblSplit2" );
			this.lblSplit2.Name = "lblSplit2";
			// 
			// pnlDataSource
			// 
			this.pnlDataSource.BorderColor = Color.FromArgb( 89, 135, 214 );
			this.pnlDataSource.BorderStyle = BorderStyle.FixedSingle;
			this.pnlDataSource.BorderWidth = 1;
			this.pnlDataSource.Controls.Add( this.dsEdit );
			resources.ApplyResources( this.pnlDataSource, "pnlDataSource" );
			this.pnlDataSource.EndColor = Color.FromArgb( 3, 56, 147 );
			this.pnlDataSource.Expandable = false;
			this.pnlDataSource.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.pnlDataSource.Name = "pnlDataSource";
			this.pnlDataSource.PanelState = PanelState.Expanded;
			this.pnlDataSource.StartColor = Color.FromArgb( 89, 135, 214 );
			this.pnlDataSource.TabStop = false;
			this.pnlDataSource.TitleColor = Color.White;
			this.pnlDataSource.TitleFont = new Font( "Tahoma", 8F );
			// 
			// dsEdit
			// 
			resources.ApplyResources( this.dsEdit, "dsEdit" );
			this.dsEdit.Name = "dsEdit";
			this.dsEdit.Load += new EventHandler( this.dsEdit_Load );
			// 
			// tabPagePointData
			// 
			this.tabPagePointData.BackColor = Color.AliceBlue;
			this.tabPagePointData.Controls.Add( this.dataGridPointData );
			resources.ApplyResources( this.tabPagePointData, "tabPagePointData" );
			this.tabPagePointData.Name = "tabPagePointData";
			// 
			// dataGridPointData
			// 
			this.dataGridPointData.BackgroundColor = Color.AliceBlue;
			resources.ApplyResources( this.dataGridPointData, "dataGridPointData" );
			this.dataGridPointData.Name = "dataGridPointData";
			this.dataGridPointData.DataError += new DataGridViewDataErrorEventHandler( this.dataGridPointData_DataError );
			// 
			// WizardChartSeriesPage
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add( this.tabControl1 );
			this.Name = "WizardChartSeriesPage";
			this.tabControl1.ResumeLayout( false );
			this.tabPageCommon.ResumeLayout( false );
			this.pnlFill.ResumeLayout( false );
			this.pnlSeriesCollection.ResumeLayout( false );
			this.pnlSeries.ResumeLayout( false );
			this.panelDataBinding.ResumeLayout( false );
			this.panelDataBindContainer.ResumeLayout( false );
			this.panelBind1.ResumeLayout( false );
			this.panelBind4.ResumeLayout( false );
			this.panelBind3.ResumeLayout( false );
			this.panelBind2.ResumeLayout( false );
			this.panelBind5.ResumeLayout( false );
			this.pnlSeriesDetail.ResumeLayout( false );
			this.pnlSeriesDetail.PerformLayout();
			this.pnlDataSource.ResumeLayout( false );
			this.tabPagePointData.ResumeLayout( false );
			( (System.ComponentModel.ISupportInitialize)( this.dataGridPointData ) ).EndInit();
			this.ResumeLayout( false );
		}
		#endregion

		/// <summary>
		/// The order matters. The combo has to be filled before the first selection, because the
		/// selection handler checks whether the series' descriptor is among its items.
		/// </summary>
		public WizardForm WizardForm
		{
			set
			{
				wizardForm = value;
				seriesColEdit.ItemList = wizardForm.PreviewControl.Series;
				dsEdit.WizardForm = value;
				populateChartTypeCombo( wizardForm.CurrentChartTypeDesc );

				if ( seriesColEdit.ItemCount > 0 )
				{
					// Clearing the selection first makes the assignment of item 0 a real change of
					// selection, so the page is reloaded even when item 0 was already selected.
					seriesColEdit.SelectedItem = null;
					seriesColEdit.SelectedItem = seriesColEdit.ItemList[0];
				}
			}
		}

		public void OnDatasourceChanged()
		{
			// With no series selected there is no config to load member lists for, so a
			// data-source change is ignored until a selection is made.
			if ( currentSeries != null && seriesConfig != null )
				BindingHelper.loadSeriesDataMembers( wizardForm.PreviewControl, seriesConfig, bindPanels );
		}
		
		/// <summary>
		/// Used for the numeric columns; a text X column gets 80 instead.
		/// </summary>
		private const int DEFAULT_COLUMN_WIDTH = 40;

		private void displayPointsData()
		{
			pointDataTable.Clear();
			pointDataTable.Columns.Clear();
			dataGridPointData.Columns.Clear();
			dataGridPointData.AutoGenerateColumns = false;

			if ( !tabPagePointData.Enabled || !dataGridPointData.Enabled )
			{
				dataGridPointData.DataSource = pointDataTable;
				return;
			}

			// For example, with RequiredSeriesCount 3 on an XY type, yCount is 2. The table then
			// has XValue (Double), two Y columns and PointIndex.
			int yCount = seriesConfig.RequiredSeriesCount - ( seriesConfig.IsXY ? 1 : 0 );
			try
			{
				DataGridViewColumn col = new DataGridViewTextBoxColumn();
				// XY types keep X as a number; other types treat X as a category string.
				if ( seriesConfig.IsXY )
				{
					pointDataTable.Columns.Add( "XValue", typeof( Double ) );
					col.Width = DEFAULT_COLUMN_WIDTH;
					col.HeaderText = String.Format( strings.cds1YValueCaption);
					col.DataPropertyName = "XValue";
				}
				else
				{
					pointDataTable.Columns.Add( "XValue", typeof( String ) );
					col.Width = 80;
					col.HeaderText = String.Format( strings.elXValueTitle );
					col.DataPropertyName = "XValue";
				}
				dataGridPointData.Columns.Add( col );

				string yName;
				for ( int i = 0; i < yCount; i++ )
				{
					yName = string.Empty;
					yName = "YValue";
					// i = 0 gives "YValue", and i = 1 gives "YValue. 2".
					if (i > 0)
						yName += ". " + (i + 1).ToString();
					pointDataTable.Columns.Add( yName, typeof( Double ) );

					col = new DataGridViewTextBoxColumn();
					col.Width = DEFAULT_COLUMN_WIDTH;
					col.HeaderText = yName;
					col.DataPropertyName = yName;
					dataGridPointData.Columns.Add( col );
				}

				// The table column stays writable because the add and delete handlers rewrite it.
				// The grid column is hidden and read-only, so the user never edits it.
				pointDataTable.Columns.Add( "PointIndex", typeof( Int32 ) ).ReadOnly = false;
				col = new DataGridViewTextBoxColumn();
				col.Visible = false; col.DataPropertyName = "PointIndex"; col.ReadOnly = true; dataGridPointData.Columns.Add( col );

				//display points
				for ( int i = 0; i < currentSeries.Points.Count; i++ )
				{
					// Layout is slot 0 for X, slots 1..yCount for Y and the last slot for the
					// point's index in the series.
					object[] rowValues = new object[yCount + 2];
					DataPoint dp = currentSeries.Points[i];

					if ( seriesConfig.IsXY )
					{
						try
						{
							rowValues[0] = Convert.ToDouble( dp.XValue );
						}
						catch
						{
							// An X value that cannot be converted to a number leaves the cell
							// empty instead of aborting the load.
							rowValues[0] = null;
						}
					}
					else
						rowValues[0] = Convert.ToString( dp.XValue );

					// Extra Y values beyond yCount are not shown. Missing ones stay null, which
					// shows as an empty cell.
					for ( int col2 = 0; col2 < dp.YValues.Length && col2 < yCount; col2++ )
						rowValues[1 + col2] = dp.YValues[col2];

					rowValues[yCount + 1] = i;

					pointDataTable.Rows.Add( rowValues );
				}
				dataGridPointData.DataSource = pointDataTable;
			}
			catch
			{
				// On any failure, both the grid and the table end up with no columns.
				pointDataTable.Clear();
				pointDataTable.Columns.Clear();
				dataGridPointData.DataSource = pointDataTable;
			}
		}

		/// <summary>
		/// -1 matches no real type, so the first call always fills the combo.
		/// </summary>
		private WizardChartType lastChartType = (WizardChartType)( -1 );

		private void populateChartTypeCombo( ChartDescriptor typeDesc )
		{
			// The combo is rebuilt only when the wizard's chart type has changed since the last
			// fill.
			if ( lastChartType == typeDesc.WizardType )
				return;

			cboSeriesChartType.Items.Clear();
			foreach ( ChartDescriptor wst in ChartDescriptor.FilterDescriptors( typeDesc.IsAvailable, typeDesc.IsNonDoughnut, typeDesc.IsRecommended ) )
				cboSeriesChartType.Items.Add( wst );

			lastChartType = typeDesc.WizardType;
		}

		protected override void OnEnter( EventArgs e )
		{
			base.OnEnter (e);
	
			// Entering the page refreshes the combo, so a chart-type change made elsewhere in the
			// wizard takes effect here.
			populateChartTypeCombo( wizardForm.CurrentChartTypeDesc );
		}

		/// <summary>
		/// Runs after each cell change. Setting PointIndex below fires this handler again, but that
		/// nested call ends at the column check, because PointIndex sits at yCount + 1.
		/// </summary>
		protected void PointData_OnColumnChanged( object sender, DataColumnChangeEventArgs args )
		{
			int colIndex = pointDataTable.Columns.IndexOf( args.Column );
			int yCount = seriesConfig.RequiredSeriesCount - ( seriesConfig.IsXY ? 1 : 0 );

			//(row-added)
            if (args.Row[Literals.PointIndex] is DBNull) 
			{
				//(row-added)
				args.Row[Literals.PointIndex] = currentSeries.Points.Add( new DataPoint( yCount ) );
			}

			// Columns past the last Y column, meaning PointIndex, carry no point data.
			if ( colIndex > yCount )
				return;

			//column#0 -> X Value
			int ptIndex = (int)args.Row[Literals.PointIndex];
			DataPoint point = currentSeries.Points[ptIndex];
			
			// A cell that is cleared (DBNull) or not a double fails the cast and is written as 0.
			double value = 0;
			if (args.ProposedValue != null)
			{
				try
				{
					value = (double)args.ProposedValue;
				}
				catch
				{}
			}
			
			if ( colIndex == 0 )
			{
				if ( seriesConfig.IsXY )
					point.XValue = value;
				else
					point.XValue = args.ProposedValue as string;
				return;
			}

				
			// The array only grows. For example, a point with one Y value whose third Y cell is
			// edited (colIndex 3) gets {old, 0, value}.
			double[] yValues = new double[Math.Max( point.YValues.Length, colIndex )];
			for ( int i = 0; i < point.YValues.Length; i++ )
				yValues[i] = point.YValues[i];
			
			yValues[colIndex - 1] = value;

			point.YValues = new DoubleArray(yValues);
		}

		/// <summary>
		/// Removing a point shifts every later point down by one. The rows selected by the filter
		/// built from PointIndexWhere and the deleted index get their PointIndex decremented to
		/// stay aligned. Each decrement passes through the column handler and returns at its column
		/// check. Any exception is swallowed.
		/// </summary>
		private void PointData_OnRowDeleted( object sender, DataRowChangeEventArgs args )
		{
			try
			{
				int ptIndex = (int)args.Row[Literals.PointIndex];
				DataPoint deletedPoint = currentSeries.Points[ptIndex];

				currentSeries.Points.Remove( deletedPoint );

				DataRow[] rows = pointDataTable.Select( Literals.PointIndexWhere + ptIndex.ToString(), Literals.PointIndex );

				foreach ( DataRow row in rows )
					row[Literals.PointIndex] = (int)row[Literals.PointIndex] - 1;
			}
			catch{}
		}

		private void collectionEditor_SelectionChange( object newSelection )
		{
			currentSeries = newSelection as Series;

			this.tabControl1.Enabled = true;
			// A null selection leaves the tabs usable but the series panel and grid disabled.
			this.pnlSeries.Enabled = ( currentSeries != null );
			this.dataGridPointData.Enabled = ( currentSeries != null );

			if ( currentSeries == null )
			{
				this.seriesConfig = null;
				// The grid is rebuilt when a tab change next happens.
				this.isPointDataDisplayDelayed = true;
				return;
			}

			// Suppresses cboSeriesChartType_SelectedIndexChanged while the combo is set from code,
			// so showing a series does not reapply its own type.
			isSelectionChanging = true;
			this.tabPageCommon.SuspendLayout();
			this.seriesConfig = currentSeries.ChartConfig;

			//series name text
			textBoxSeriesName.Text = currentSeries.Name;

			//series chart type
			ChartDescriptor chartType = ChartDescriptor.FindBySeries( currentSeries );

			if ( cboSeriesChartType.Items.Contains( chartType ) )
				cboSeriesChartType.SelectedItem = chartType;
			else
				cboSeriesChartType.SelectedIndex = -1;

			//update datamembers list only if series chart type has changed
			if ( membersChartType != currentSeries.Type )
			{
				BindingHelper.loadSeriesDataMembers( wizardForm.PreviewControl, seriesConfig, bindPanels );
				membersChartType = currentSeries.Type;
			}

			//select second,third,etc DataMembers ( Y values)
			BindingHelper.getSeriesDataMembers( seriesConfig, currentSeries, bindPanels );

			//tab data points
			updateDataPointsPageState();
			// Builds the grid now only if its tab is visible; otherwise the build is deferred.
			if ( tabControl1.SelectedTab == tabPagePointData )
				displayPointsData();
			else
				isPointDataDisplayDelayed = true;


			this.tabPageCommon.ResumeLayout( true );

			isSelectionChanging = false;
		}

		private void tabControl1_SelectedIndexChanged( object sender, System.EventArgs e )
		{
			if ( isPointDataDisplayDelayed )
			{
				// The flag is cleared only after the rebuild. Switching tabs while nothing is
				// pending does nothing.
				displayPointsData();
				isPointDataDisplayDelayed = false;
			}
		}

		private void updateDataPointsPageState()
		{
			bool noValueMemberX = String.IsNullOrEmpty( currentSeries.ValueMemberX );
			bool noValueMembersY = String.IsNullOrEmpty( currentSeries.ValueMembersY );
			// Despite its name, this is true when either X or Y is bound to a data member. In that
			// case manual points are not offered. For example, ValueMemberX "A" with no Y members
			// disables the tab.
			bool noDataPoints = !( noValueMemberX && noValueMembersY );


			// Acts only on changes of state. Disabling moves the user off the tab and empties the
			// grid; enabling defers the rebuild.
			if ( noDataPoints && this.tabPagePointData.Enabled )
			{
				if ( this.tabControl1.SelectedTab == this.tabPagePointData )
					this.tabControl1.SelectedTab = this.tabPageCommon;

				this.pointDataTable.Clear();
				this.pointDataTable.Columns.Clear();
				this.dataGridPointData.DataSource = pointDataTable;
				this.tabPagePointData.Enabled = false;
				tabControl1.Invalidate();
			}
			else if ( !noDataPoints && !this.tabPagePointData.Enabled )
			{
				isPointDataDisplayDelayed = true;
				this.tabPagePointData.Enabled = true;
				tabControl1.Invalidate();
			}
		}

		//
		// Change series name
		//
		private void textBoxSeriesName_Validating( object sender, CancelEventArgs e )
		{
			try
			{
				if ( currentSeries.Name == textBoxSeriesName.Text )
					return;
				currentSeries.Name = textBoxSeriesName.Text;
				seriesColEdit.UpdateItemName( currentSeries );

			}
			catch ( Exception exp )
			{
				// Cancelling keeps focus in the name box until a name the series accepts is typed.
				e.Cancel = true;

				// Walks up the parents to the nearest Form, whose text becomes the message box
				// caption. If no Form is found, the caption is empty.
				Control topLevel = this;
				while ( !( topLevel is Form ) && topLevel != null )
				{
					topLevel = topLevel.Parent;
				}

				MessageBox.Show( this, exp.Message, topLevel != null ? topLevel.Text : String.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		//
		// Update DataMemmbers
		//
		private void comboBoxBind_Validated( object sender, System.EventArgs e )
		{
			// Writes all five panels back to the series after any binding combo loses focus.
			if ( currentSeries != null )
				BindingHelper.setSeriesDataMembers( currentSeries, seriesConfig, bindPanels );
		}

		private Color[] colorMap = new Color[4] { Color.Red, Color.Blue, Color.Green, Color.Yellow };
		private int currentColorIdx = -1;
		private Color getNextColor()
		{
			// Cycles through the map: the first call gives Red, then Blue, Green and Yellow, then
			// Red again.
			if ( ++currentColorIdx >= colorMap.Length )
				currentColorIdx = 0;
			return colorMap[currentColorIdx];
		}

		//
		// Add new series
		//
		private void collectionEditor_OnItemAddEvent( out object newItem )
		{
			// The new series is attached to the chart's first legend and first chart area, so both
			// collections need at least one item. Its type comes from the wizard's current chart
			// type.
			SharpGraph scart = wizardForm.PreviewControl;
			Series s = new Series();
			s.Name = ChartUtilities.ResolveItemName( strings.otSeriesPrefix, seriesColEdit );
			s.Visible = true;
			s.Legend = scart.Legends[0];
			s.ChartArea = scart.ChartAreas[0];
            s.Backdrop = null;

			ChartDescriptor typeDesc = wizardForm.CurrentChartTypeDesc;
			typeDesc.ApplyToSeries( s );

			s.ColorPalette = s.Type == ChartType.Candlestick || s.Type == ChartType.OpenHighLowClose ? scart.ColorPalette : ColorPalette.Elegant;
			KeyValuePair[] props = s.ChartConfig.PropertiesTypes;
			//Added default properties for series
			for ( int i = 0; i < props.Length; i++ )
			{
				// Line-type properties get a solid, width-2 line in the next cycled color. The
				// continue keeps the generic branch below from replacing it with a black line.
				if ( props[i].Key == CustomPropertyType.LineType.ToString() )
				{
					Graphics.Line propLine = new Graphics.Line();
					propLine.Color = getNextColor();
					propLine.Style = Graphics.LineStyle.Solid;
					propLine.Weight = 2;
					s.Properties[props[i].Key] = propLine;
					continue;
				}
				// Every other property typed as a line gets a black, width-1 line.
				if ( props[i].Value == typeof( Graphics.Line ) )
				{
					Graphics.Line propLine = new Graphics.Line();
					propLine.Color = Color.Black;
					propLine.Weight = 1;
					s.Properties[props[i].Key] = propLine;
				}
			
			}
			newItem = s;
		}

		private void dataGridPointData_DataError( object sender, DataGridViewDataErrorEventArgs anError )
		{
			string msg = "";
			// Only format errors get a warning. Any other grid data error is rethrown.
			if ( anError.Exception is System.FormatException )
				msg = string.Format(strings.TooltipForInvalidValue);
			
			if(!string.IsNullOrEmpty(msg))
				MessageBox.Show( msg, "QuaveRen", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			else
				throw anError.Exception;
		}

		private void cboSeriesChartType_SelectedIndexChanged( object sender, EventArgs e )
		{
			if ( isSelectionChanging )
				return;

			// An index of -1 (nothing selected) leaves the series unchanged.
			if ( cboSeriesChartType.SelectedIndex >= 0 )
			{
				ChartDescriptor typeDesc = (ChartDescriptor)cboSeriesChartType.SelectedItem;
				typeDesc.ApplyToSeries( currentSeries );

				// Applying the type can change the config, so the member lists are reloaded and
				// the cache is updated. Selecting this series again then skips the reload.
				seriesConfig = currentSeries.ChartConfig;
				BindingHelper.loadSeriesDataMembers( wizardForm.PreviewControl, seriesConfig, bindPanels );
				membersChartType = currentSeries.Type;
				BindingHelper.getSeriesDataMembers( seriesConfig, currentSeries, bindPanels );
			}
		}

		private void dsEdit_Load( object sender, EventArgs e )
		{
		}

		private TabControlEx tabControl1;
		private System.ComponentModel.IContainer components;
		private FlatTextBox textBoxSeriesName;
		private System.Windows.Forms.Label labelSeriesName;
		private System.Windows.Forms.TabPage tabPageCommon;
		private System.Windows.Forms.TabPage tabPagePointData;
		private System.Windows.Forms.ToolTip toolTip1;
		private YaPanel panelDataBinding;
		private System.Windows.Forms.Label labelVerticalGap2;
		private YaPanel pnlDataSource;
		private WizardDataSourceEdit dsEdit;
		private System.Windows.Forms.Panel pnlFill;
		private System.Windows.Forms.Panel pnlSeries;
		private YaPanel pnlSeriesCollection;
		private YaPanel pnlSeriesDetail;
		private System.Windows.Forms.Label lblSeriesChartType;
		private FlatComboBox cboSeriesChartType;
		private System.Windows.Forms.Label lblVSep;
		private CollectionEditor seriesColEdit;
		private System.Windows.Forms.Label lblSplit1;
		private System.Windows.Forms.Label lblSplit2;
		private System.Windows.Forms.Panel panelBind1;
		private FlatComboBox comboBoxBind1;
		private System.Windows.Forms.Label labelBindValue1;
		private System.Windows.Forms.Panel panelBind4;
		private FlatComboBox comboBoxBind4;
		private System.Windows.Forms.Label labelBindValue4;
		private System.Windows.Forms.Panel panelBind3;
		private FlatComboBox comboBoxBind3;
		private System.Windows.Forms.Label labelBindValue3;
		private System.Windows.Forms.Panel panelBind2;
		private FlatComboBox comboBoxBind2;
		private System.Windows.Forms.Label labelBindValue2;
		private System.Windows.Forms.Panel panelBind5;
		private FlatComboBox comboBoxBind5;
		private System.Windows.Forms.Label labelBindValue5;
		private System.Windows.Forms.Panel panelDataBindContainer;

		private WizardForm wizardForm;

		/// <summary>
		/// Null when nothing is selected. All handlers that write to the series rely on it being
		/// set.
		/// </summary>
		private Series currentSeries;

		/// <summary>
		/// Always taken from currentSeries.ChartConfig; it is reset to null together with the
		/// series.
		/// </summary>
		private ChartTypeConfig seriesConfig;

		private System.Data.DataTable pointDataTable;
		private System.Windows.Forms.DataGridView dataGridPointData;
		/// <summary>
		/// Set when the grid is out of date and its rebuild waits for the next tab change.
		/// </summary>
		private bool isPointDataDisplayDelayed;

		private BindingHelper.BindingPanel[] bindPanels;
		private bool isSelectionChanging;
		/// <summary>
		/// -1 matches no real type, so the first selection always loads the member lists.
		/// </summary>
		private ChartType membersChartType = (ChartType)-1;
	}
}
