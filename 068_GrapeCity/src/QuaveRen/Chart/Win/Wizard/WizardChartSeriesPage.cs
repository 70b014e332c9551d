/*
 * Lets the user pick a series of the preview chart and edit its name, chart type, field bindings
 * and point values. Setting WizardForm connects the collection editor to the preview chart's
 * Series and selects the first entry. Each selection change loads that series into the detail
 * controls and the five binding rows, then rebuilds the point grid at once or on the next tab
 * change. Grid edits flow back into the series through the DataTable's ColumnChanged and
 * RowDeleting events, and a hidden Index column links each row to its point position. The
 * isSelectionChanging flag keeps the chart-type combo from reapplying a type while a selection is
 * being loaded.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using GrapeCity.QuaveRen.Chart.Win.Designer;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Support;
using Line = GrapeCity.QuaveRen.Chart.Graphics.Line;
using MsLineStyle = GrapeCity.QuaveRen.Chart.Graphics.LineStyle;

namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
	internal class WizardChartSeriesPage : System.Windows.Forms.UserControl, IWizardAware
	{
		/// <summary>
		/// Pixel width for numeric grid columns; the string X column of non-XY types uses 80
		/// instead.
		/// </summary>
		private const int DEFAULT_COLUMN_WIDTH = 40;
		private TabControlEx tabControl1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private FlatTextBox textBoxSeriesName;
		private System.Windows.Forms.Label labelSeriesName;
		private System.Windows.Forms.TabPage tabPageCommon;
		private System.Windows.Forms.TabPage tabPagePointData;
		private System.Windows.Forms.DataGridView dataGridPointData;
		private ToolTip toolTip1;
		private YaPanel panelDataBinding;
		private Label labelVerticalGap2;
		private YaPanel pnlDataSource;
		private WizardDataSourceEdit dsEdit;
		private System.Windows.Forms.Panel pnlFill;
		private System.Windows.Forms.Panel pnlSeries;
		private YaPanel pnlSeriesCollection;
		private YaPanel pnlSeriesDetail;
		private System.Windows.Forms.Label lblSeriesChartType;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox cboSeriesChartType;
		private System.Windows.Forms.Label lblVSep;
		private GrapeCity.QuaveRen.Chart.Win.Designer.CollectionEditor seriesColEdit;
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
		/// Series being edited; null while the collection editor has no selection.
		/// </summary>
		private Series currentSeries;
		/// <summary>
		/// ChartConfig of currentSeries, refreshed whenever the series or its type changes.
		/// </summary>
		private ChartTypeConfig seriesConfig;
		/// <summary>
		/// Backing table of the point grid; displayPointsData rebuilds its columns, and its events
		/// write edits into currentSeries.
		/// </summary>
		private DataTable pointDataTable;
		/// <summary>
		/// True when the grid must be rebuilt on the next tab change instead of now.
		/// </summary>
		private bool isPointDataDisplayDelayed;
		private DataBindingHelper.SeriesRow[] bindPanels;
		/// <summary>
		/// Set while a selection is loaded, so that setting the combo's selection does not apply a
		/// chart type back to the series.
		/// </summary>
		private bool isSelectionChanging;
		/// <summary>
		/// Chart type the binding combos were last filled for, cast from -1 as a "none yet" marker.
		/// </summary>
		private ChartType membersChartType = (ChartType) (-1);

		private Color[] colorMap = new Color[] {
			Color.Red, 
			Color.Blue, 
			Color.Green, 
			Color.Yellow
		};

		/// <summary>
		/// Index of the last color handed out; -1 makes the first call return index 0.
		/// </summary>
		private int currentColorIdx = -1;
		/// <summary>
		/// Wizard chart type the type combo was last filled for; populateChartTypeCombo skips
		/// refilling while it matches.
		/// </summary>
		private WizardChartType lastChartType = (WizardChartType) (-1);

		public WizardChartSeriesPage()
		{
			InitializeComponent();
			LocalizeComponent();

			// Each row groups a panel, label and field combo; DataBindingHelper labels and fills
			// them from the series config, so all start hidden.
			bindPanels = new DataBindingHelper.SeriesRow[] {
				new DataBindingHelper.SeriesRow(panelBind1, labelBindValue1, comboBoxBind1),
				new DataBindingHelper.SeriesRow(panelBind2, labelBindValue2, comboBoxBind2),
				new DataBindingHelper.SeriesRow(panelBind3, labelBindValue3, comboBoxBind3),
				new DataBindingHelper.SeriesRow(panelBind4, labelBindValue4, comboBoxBind4),
				new DataBindingHelper.SeriesRow(panelBind5, labelBindValue5, comboBoxBind5)
			};
			foreach (DataBindingHelper.SeriesRow bind in bindPanels)
				bind.RowPanel.Visible = false;

			// prepare datagrid datasouce
			pointDataTable = new DataTable( "PointData");
			// ColumnChanged writes each edited cell into the matching point, and RowDeleting
			// removes that point from the series.
			pointDataTable.ColumnChanged += new DataColumnChangeEventHandler(PointData_OnColumnChanged);
			pointDataTable.RowDeleting += new DataRowChangeEventHandler(PointData_OnRowDeleted);

			// Stays disabled until the collection editor reports a selection.
			tabControl1.Enabled = false;
		}

		private void LocalizeComponent()
		{
			pnlSeriesCollection.Text = strings.bbpc;
			labelBindValue1.Text = strings.bbot;			
			labelBindValue2.Text = strings.bbou;			
			labelBindValue3.Text = strings.bbov;						
			labelBindValue4.Text = strings.bbow;						
			labelBindValue5.Text = strings.bbox;			
			panelDataBinding.Text = strings.bbpa;			
			labelSeriesName.Text = strings.bboy;			
			lblSeriesChartType.Text = strings.bboz;

			pnlSeriesDetail.Text = strings.bbpd;
			pnlDataSource.Text = strings.bbpb;
			tabPageCommon.Text = strings.bbpe;
			tabPagePointData.Text = strings.bbpf;

			toolTip1.SetToolTip( cboSeriesChartType, strings.bbos);
			toolTip1.SetToolTip( textBoxSeriesName, strings.bbpg);
		}

		/// <summary>
		/// Clean up any resources being used.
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardChartSeriesPage));
			this.tabControl1 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.TabControlEx();
			this.tabPageCommon = new System.Windows.Forms.TabPage();
			this.pnlFill = new System.Windows.Forms.Panel();
			this.pnlSeriesCollection = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.seriesColEdit = new GrapeCity.QuaveRen.Chart.Win.Designer.CollectionEditor();
			this.lblVSep = new System.Windows.Forms.Label();
			this.pnlSeries = new System.Windows.Forms.Panel();
			this.panelDataBinding = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.panelDataBindContainer = new System.Windows.Forms.Panel();
			this.panelBind1 = new System.Windows.Forms.Panel();
			this.comboBoxBind1 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.labelBindValue1 = new System.Windows.Forms.Label();
			this.panelBind4 = new System.Windows.Forms.Panel();
			this.comboBoxBind4 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.labelBindValue4 = new System.Windows.Forms.Label();
			this.panelBind3 = new System.Windows.Forms.Panel();
			this.comboBoxBind3 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.labelBindValue3 = new System.Windows.Forms.Label();
			this.panelBind2 = new System.Windows.Forms.Panel();
			this.comboBoxBind2 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.labelBindValue2 = new System.Windows.Forms.Label();
			this.panelBind5 = new System.Windows.Forms.Panel();
			this.comboBoxBind5 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.labelBindValue5 = new System.Windows.Forms.Label();
			this.lblSplit1 = new System.Windows.Forms.Label();
			this.pnlSeriesDetail = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.cboSeriesChartType = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.textBoxSeriesName = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
			this.labelSeriesName = new System.Windows.Forms.Label();
			this.lblSeriesChartType = new System.Windows.Forms.Label();
			this.labelVerticalGap2 = new System.Windows.Forms.Label();
			this.lblSplit2 = new System.Windows.Forms.Label();
			this.pnlDataSource = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.dsEdit = new GrapeCity.QuaveRen.Chart.Win.Wizard.WizardDataSourceEdit();
			this.tabPagePointData = new System.Windows.Forms.TabPage();
			this.dataGridPointData = new System.Windows.Forms.DataGridView();
			this.toolTip1 = new System.Windows.Forms.ToolTip( this.components);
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
			((System.ComponentModel.ISupportInitialize)(this.dataGridPointData)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.ActiveFrameColor = System.Drawing.Color.AliceBlue;
			this.tabControl1.Controls.Add(this.tabPageCommon);
			this.tabControl1.Controls.Add(this.tabPagePointData);
			resources.ApplyResources(this.tabControl1, "tabControl1");
			this.tabControl1.InactiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(165)))), ((int)(((byte)(224)))));
			this.tabControl1.InactiveFrameColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(225)))), ((int)(((byte)(252)))));
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.OutlineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.TextColor = System.Drawing.Color.Black;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			// 
			// tabPageCommon
			// 
			resources.ApplyResources(this.tabPageCommon, "tabPageCommon");
			this.tabPageCommon.BackColor = System.Drawing.Color.AliceBlue;
			this.tabPageCommon.Controls.Add(this.pnlFill);
			this.tabPageCommon.Controls.Add(this.labelVerticalGap2);
			this.tabPageCommon.Controls.Add(this.lblSplit2);
			this.tabPageCommon.Controls.Add(this.pnlDataSource);
			this.tabPageCommon.Name = "tabPageCommon";
			// 
			// pnlFill
			// 
			this.pnlFill.Controls.Add(this.pnlSeriesCollection);
			this.pnlFill.Controls.Add(this.lblVSep);
			this.pnlFill.Controls.Add(this.pnlSeries);
			resources.ApplyResources(this.pnlFill, "pnlFill");
			this.pnlFill.Name = "pnlFill";
			// 
			// pnlSeriesCollection
			// 
			this.pnlSeriesCollection.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.pnlSeriesCollection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlSeriesCollection.BorderWidth = 1;
			this.pnlSeriesCollection.Controls.Add(this.seriesColEdit);
			resources.ApplyResources(this.pnlSeriesCollection, "pnlSeriesCollection");
			this.pnlSeriesCollection.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.pnlSeriesCollection.Expandable = false;
			this.pnlSeriesCollection.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.pnlSeriesCollection.Name = "pnlSeriesCollection";
			this.pnlSeriesCollection.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Normal;
			this.pnlSeriesCollection.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.pnlSeriesCollection.TabStop = false;
			this.pnlSeriesCollection.TitleColor = System.Drawing.Color.White;
			this.pnlSeriesCollection.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// seriesColEdit
			// 
			this.seriesColEdit.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.seriesColEdit, "seriesColEdit");
			this.seriesColEdit.ItemList = null;
			this.seriesColEdit.Name = "seriesColEdit";
			this.seriesColEdit.SelectedItem = null;
			this.seriesColEdit.ItemAdd += new GrapeCity.QuaveRen.Chart.Win.Designer.CollectionEditor.ItemAddEvent(this.collectionEditor_OnItemAddEvent);
			this.seriesColEdit.SelectionChange += new GrapeCity.QuaveRen.Chart.Win.Designer.CollectionEditor.SelectionChangeEvent(this.collectionEditor_SelectionChange);
			// 
			// lblVSep
			// 
			resources.ApplyResources(this.lblVSep, "lblVSep");
			this.lblVSep.Name = "lblVSep";
			// 
			// pnlSeries
			// 
			this.pnlSeries.Controls.Add(this.panelDataBinding);
			this.pnlSeries.Controls.Add(this.lblSplit1);
			this.pnlSeries.Controls.Add(this.pnlSeriesDetail);
			resources.ApplyResources(this.pnlSeries, "pnlSeries");
			this.pnlSeries.Name = "pnlSeries";
			// 
			// panelDataBinding
			// 
			this.panelDataBinding.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelDataBinding.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelDataBinding.BorderWidth = 1;
			this.panelDataBinding.Controls.Add(this.panelDataBindContainer);
			resources.ApplyResources(this.panelDataBinding, "panelDataBinding");
			this.panelDataBinding.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.panelDataBinding.Expandable = false;
			this.panelDataBinding.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelDataBinding.Name = "panelDataBinding";
			this.panelDataBinding.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Normal;
			this.panelDataBinding.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelDataBinding.TabStop = false;
			this.panelDataBinding.TitleColor = System.Drawing.Color.White;
			this.panelDataBinding.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// panelDataBindContainer
			// 
			resources.ApplyResources(this.panelDataBindContainer, "panelDataBindContainer");
			this.panelDataBindContainer.Controls.Add(this.panelBind1);
			this.panelDataBindContainer.Controls.Add(this.panelBind4);
			this.panelDataBindContainer.Controls.Add(this.panelBind3);
			this.panelDataBindContainer.Controls.Add(this.panelBind2);
			this.panelDataBindContainer.Controls.Add(this.panelBind5);
			this.panelDataBindContainer.Name = "panelDataBindContainer";
			// 
			// panelBind1
			// 
			resources.ApplyResources(this.panelBind1, "panelBind1");
			this.panelBind1.Controls.Add(this.comboBoxBind1);
			this.panelBind1.Controls.Add(this.labelBindValue1);
			this.panelBind1.Name = "panelBind1";
			// 
			// comboBoxBind1
			// 
			resources.ApplyResources(this.comboBoxBind1, "comboBoxBind1");
			this.comboBoxBind1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBind1.Name = "comboBoxBind1";
			this.comboBoxBind1.Validated += new System.EventHandler(this.comboBoxBind_Validated);
			// 
			// labelBindValue1
			// 
			resources.ApplyResources(this.labelBindValue1, "labelBindValue1");
			this.labelBindValue1.Name = "labelBindValue1";
			// 
			// panelBind4
			// 
			resources.ApplyResources(this.panelBind4, "panelBind4");
			this.panelBind4.Controls.Add(this.comboBoxBind4);
			this.panelBind4.Controls.Add(this.labelBindValue4);
			this.panelBind4.Name = "panelBind4";
			// 
			// comboBoxBind4
			// 
			resources.ApplyResources(this.comboBoxBind4, "comboBoxBind4");
			this.comboBoxBind4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBind4.Name = "comboBoxBind4";
			this.comboBoxBind4.Validated += new System.EventHandler(this.comboBoxBind_Validated);
			// 
			// labelBindValue4
			// 
			resources.ApplyResources(this.labelBindValue4, "labelBindValue4");
			this.labelBindValue4.Name = "labelBindValue4";
			// 
			// panelBind3
			// 
			resources.ApplyResources(this.panelBind3, "panelBind3");
			this.panelBind3.Controls.Add(this.comboBoxBind3);
			this.panelBind3.Controls.Add(this.labelBindValue3);
			this.panelBind3.Name = "panelBind3";
			// 
			// comboBoxBind3
			// 
			resources.ApplyResources(this.comboBoxBind3, "comboBoxBind3");
			this.comboBoxBind3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBind3.Name = "comboBoxBind3";
			this.comboBoxBind3.Validated += new System.EventHandler(this.comboBoxBind_Validated);
			// 
			// labelBindValue3
			// 
			resources.ApplyResources(this.labelBindValue3, "labelBindValue3");
			this.labelBindValue3.Name = "labelBindValue3";
			// 
			// panelBind2
			// 
			resources.ApplyResources(this.panelBind2, "panelBind2");
			this.panelBind2.Controls.Add(this.comboBoxBind2);
			this.panelBind2.Controls.Add(this.labelBindValue2);
			this.panelBind2.Name = "panelBind2";
			// 
			// comboBoxBind2
			// 
			resources.ApplyResources(this.comboBoxBind2, "comboBoxBind2");
			this.comboBoxBind2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBind2.Name = "comboBoxBind2";
			this.comboBoxBind2.Validated += new System.EventHandler(this.comboBoxBind_Validated);
			// 
			// labelBindValue2
			// 
			resources.ApplyResources(this.labelBindValue2, "labelBindValue2");
			this.labelBindValue2.Name = "labelBindValue2";
			// 
			// panelBind5
			// 
			resources.ApplyResources(this.panelBind5, "panelBind5");
			this.panelBind5.Controls.Add(this.comboBoxBind5);
			this.panelBind5.Controls.Add(this.labelBindValue5);
			this.panelBind5.Name = "panelBind5";
			// 
			// comboBoxBind5
			// 
			resources.ApplyResources(this.comboBoxBind5, "comboBoxBind5");
			this.comboBoxBind5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBind5.Name = "comboBoxBind5";
			this.comboBoxBind5.Validated += new System.EventHandler(this.comboBoxBind_Validated);
			// 
			// labelBindValue5
			// 
			resources.ApplyResources(this.labelBindValue5, "labelBindValue5");
			this.labelBindValue5.Name = "labelBindValue5";
			// 
			// lblSplit1
			// 
			resources.ApplyResources(this.lblSplit1, "lblSplit1");
			this.lblSplit1.Name = "lblSplit1";
			// 
			// pnlSeriesDetail
			// 
			this.pnlSeriesDetail.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.pnlSeriesDetail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlSeriesDetail.BorderWidth = 1;
			this.pnlSeriesDetail.Controls.Add(this.cboSeriesChartType);
			this.pnlSeriesDetail.Controls.Add(this.textBoxSeriesName);
			this.pnlSeriesDetail.Controls.Add(this.labelSeriesName);
			this.pnlSeriesDetail.Controls.Add(this.lblSeriesChartType);
			resources.ApplyResources(this.pnlSeriesDetail, "pnlSeriesDetail");
			this.pnlSeriesDetail.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.pnlSeriesDetail.Expandable = false;
			this.pnlSeriesDetail.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.pnlSeriesDetail.Name = "pnlSeriesDetail";
			this.pnlSeriesDetail.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Normal;
			this.pnlSeriesDetail.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.pnlSeriesDetail.TabStop = false;
			this.pnlSeriesDetail.TitleColor = System.Drawing.Color.White;
			this.pnlSeriesDetail.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// cboSeriesChartType
			// 
			resources.ApplyResources(this.cboSeriesChartType, "cboSeriesChartType");
			this.cboSeriesChartType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSeriesChartType.Name = "cboSeriesChartType";
			this.toolTip1.SetToolTip(this.cboSeriesChartType, resources.GetString("cboSeriesChartType.ToolTip"));
			this.cboSeriesChartType.SelectedIndexChanged += new System.EventHandler(this.cboSeriesChartType_SelectedIndexChanged);
			// 
			// textBoxSeriesName
			// 
			resources.ApplyResources(this.textBoxSeriesName, "textBoxSeriesName");
			this.textBoxSeriesName.Name = "textBoxSeriesName";
			this.toolTip1.SetToolTip(this.textBoxSeriesName, resources.GetString("textBoxSeriesName.ToolTip"));
			this.textBoxSeriesName.Validated += new System.EventHandler(this.textBoxSeriesName_Validated);
			// 
			// labelSeriesName
			// 
			resources.ApplyResources(this.labelSeriesName, "labelSeriesName");
			this.labelSeriesName.Name = "labelSeriesName";
			// 
			// lblSeriesChartType
			// 
			resources.ApplyResources(this.lblSeriesChartType, "lblSeriesChartType");
			this.lblSeriesChartType.Name = "lblSeriesChartType";
			// 
			// labelVerticalGap2
			// 
			resources.ApplyResources(this.labelVerticalGap2, "labelVerticalGap2");
			this.labelVerticalGap2.Name = "labelVerticalGap2";
			// 
			// lblSplit2
			// 
			resources.ApplyResources(this.lblSplit2, "lblSplit2");
			this.lblSplit2.Name = "lblSplit2";
			// 
			// pnlDataSource
			// 
			this.pnlDataSource.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.pnlDataSource.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlDataSource.BorderWidth = 1;
			this.pnlDataSource.Controls.Add(this.dsEdit);
			resources.ApplyResources(this.pnlDataSource, "pnlDataSource");
			this.pnlDataSource.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.pnlDataSource.Expandable = false;
			this.pnlDataSource.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.pnlDataSource.Name = "pnlDataSource";
			this.pnlDataSource.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Normal;
			this.pnlDataSource.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.pnlDataSource.TabStop = false;
			this.pnlDataSource.TitleColor = System.Drawing.Color.White;
			this.pnlDataSource.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// dsEdit
			// 
			resources.ApplyResources(this.dsEdit, "dsEdit");
			this.dsEdit.Name = "dsEdit";
			this.dsEdit.Load += new System.EventHandler(this.dsEdit_Load);
			// 
			// tabPagePointData
			// 
			this.tabPagePointData.BackColor = System.Drawing.Color.AliceBlue;
			this.tabPagePointData.Controls.Add(this.dataGridPointData);
			resources.ApplyResources(this.tabPagePointData, "tabPagePointData");
			this.tabPagePointData.Name = "tabPagePointData";
			// 
			// dataGridPointData
			// 
			resources.ApplyResources(this.dataGridPointData, "dataGridPointData");
			this.dataGridPointData.BackgroundColor = System.Drawing.Color.AliceBlue;
			this.dataGridPointData.Name = "dataGridPointData";
			this.dataGridPointData.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridPointData_DataError);
			// 
			// WizardChartSeriesPage
			// 
			this.Controls.Add(this.tabControl1);
			resources.ApplyResources(this, "$this");
			this.Name = "ChartSeriesPage";
			this.tabControl1.ResumeLayout(false);
			this.tabPageCommon.ResumeLayout(false);
			this.pnlFill.ResumeLayout(false);
			this.pnlSeriesCollection.ResumeLayout(false);
			this.pnlSeries.ResumeLayout(false);
			this.panelDataBinding.ResumeLayout(false);
			this.panelDataBindContainer.ResumeLayout(false);
			this.panelBind1.ResumeLayout(false);
			this.panelBind4.ResumeLayout(false);
			this.panelBind3.ResumeLayout(false);
			this.panelBind2.ResumeLayout(false);
			this.panelBind5.ResumeLayout(false);
			this.pnlSeriesDetail.ResumeLayout(false);
			this.pnlSeriesDetail.PerformLayout();
			this.pnlDataSource.ResumeLayout(false);
			this.tabPagePointData.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridPointData)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Must be set before the page is entered, because OnEnter reads wizardForm.
		/// </summary>
		public WizardForm WizardForm
		{
			set
			{
				this.wizardForm = value;
				
				dsEdit.WizardForm = value;
				this.seriesColEdit.ItemList = ( wizardForm.PreviewControl).Series;
				this.populateChartTypeCombo( wizardForm.CurrentChartTypeDesc);

				if ( this.seriesColEdit.ItemCount > 0)
				{
					// Clearing first means the first series is assigned anew, so the detail panels
					// are loaded for it.
					this.seriesColEdit.SelectedItem = null;
					this.seriesColEdit.SelectedItem = this.seriesColEdit.ItemList[0];
				}
			}
		}

		/// <summary>
		/// Refills the field combos from the new data source for the current series' config.
		/// </summary>
		public void OnDatasourceChanged()
		{
			if ( currentSeries != null && seriesConfig != null)
			{
				DataBindingHelper.PopulateFieldComboBoxes( wizardForm.PreviewControl, seriesConfig, bindPanels);
			}
		}

		/// <summary>
		/// Column layout is XValue (double for XY types, string otherwise), then YValue, YValue.2
		/// and so on, one per value member, then a hidden Index. For example RequiredSeriesCount 3
		/// with IsXY gives XValue, YValue, YValue.2, Index.
		/// </summary>
		private void displayPointsData()
		{
			// point data page
			pointDataTable.Clear();
			pointDataTable.Columns.Clear();
			dataGridPointData.Columns.Clear();
			// Only the columns added below are shown.
			dataGridPointData.AutoGenerateColumns = false;
			// A disabled page or grid gets an empty table bound and nothing else.
			if ( !tabPagePointData.Enabled || !dataGridPointData.Enabled)
			{
				dataGridPointData.DataSource = pointDataTable;
				return;
			}

			// For XY types RequiredSeriesCount includes the X member, so one is taken off.
			int valueMemberCount = seriesConfig.RequiredSeriesCount - ( seriesConfig.IsXY ? 1 : 0);			
			
			try
			{
				DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
				// add x value
				if ( seriesConfig.IsXY)
				{
					pointDataTable.Columns.Add( "XValue", typeof (double));
					column.Width = DEFAULT_COLUMN_WIDTH;
					column.HeaderText =  String.Format( strings.bblb);
					column.DataPropertyName = "XValue";
				}
				else
				{
					pointDataTable.Columns.Add( "XValue", typeof (string));
					column.Width = 80;
					column.HeaderText =  String.Format( strings.bblc);
					column.DataPropertyName = "XValue";
				}
				dataGridPointData.Columns.Add( column);

				// add y values
				for ( int i = 0; i < valueMemberCount; i++)
				{	
					string name = "";

					name = "YValue";
					if ( i > 0)
						name += "." + ( i + 1).ToString();

					pointDataTable.Columns.Add( name, typeof (double));
					column = new DataGridViewTextBoxColumn();
					column.Width = DEFAULT_COLUMN_WIDTH;
					column.HeaderText =  name;
					column.DataPropertyName = name;
					dataGridPointData.Columns.Add( column);
				}

				// add hidden idx column
				pointDataTable.Columns.Add( "Index", typeof (int)).ReadOnly = false;
				column = new DataGridViewTextBoxColumn();
				column.Visible = false;
				column.DataPropertyName = "Index";
				column.ReadOnly = true;
				dataGridPointData.Columns.Add( column);

				// fill point data
				for ( int i = 0; i < currentSeries.Points.Count; i++)
				{
					// Slot 0 is X, slots 1 to valueMemberCount are Y, the last is Index; Y values
					// beyond the column count are dropped and missing ones stay null.
					object[] row = new object[valueMemberCount + 2];
					DataPoint pt = currentSeries.Points[i];
					if ( seriesConfig.IsXY)
					{
						try
						{
							// A failed conversion leaves the X cell empty.
							row[0] = Convert.ToDouble( pt.XValue);
						}
						catch 
						{
							// XValue is not set
							row[0] = null;
						}
					}
					else
					{
						row[0] = Convert.ToString( pt.XValue);
					}

					for ( int j = 0; j < pt.YValues.Length && j < valueMemberCount; j++)
					{
						row[j+1] = pt.YValues[j];
					}

					row[row.Length - 1] = i; // index of point of series
					pointDataTable.Rows.Add( row);
				}

				dataGridPointData.DataSource = pointDataTable;
			}
			catch
			{
				// Any failure leaves an empty table bound to the grid.
				pointDataTable.Clear();
				pointDataTable.Columns.Clear();
				dataGridPointData.DataSource = pointDataTable;
			}
		}		
		
		/// <summary>
		/// Offers every chart type with the same category-axis, axes and 3D flags as the given
		/// type.
		/// </summary>
		private void populateChartTypeCombo( ChartTypeInfo typeDesc)
		{
			if ( this.lastChartType == typeDesc.WizardType)
				return;

			this.cboSeriesChartType.Items.Clear();
			foreach ( ChartTypeInfo desc in ChartTypeInfo.GetByFlags( typeDesc.HasCategoryAxis, typeDesc.HasAxes, typeDesc.Is3D))
				this.cboSeriesChartType.Items.Add( desc);

			this.lastChartType = typeDesc.WizardType;
		}

		/// <summary>
		/// The wizard's chart type may have changed on another page, so the combo is checked again
		/// on each entry.
		/// </summary>
		protected override void OnEnter( EventArgs e)
		{
			base.OnEnter (e);
			populateChartTypeCombo( wizardForm.CurrentChartTypeDesc);
		}

		/// <summary>
		/// Column 0 maps to XValue and column k, from 1 to the Y count, to Y value k-1. A new grid
		/// row appends a DataPoint and stores its position; setting Index raises this event again,
		/// and that call returns at the column check.
		/// </summary>
		protected void PointData_OnColumnChanged(object sender, DataColumnChangeEventArgs args)
		{
			int index = pointDataTable.Columns.IndexOf( args.Column);
			if ( args.Row[ "Index"] is DBNull)
			{
				int idx = currentSeries.Points.Add( new DataPoint());
				args.Row["Index"] = idx;				
			}

			int columnSeriesCount = seriesConfig.RequiredSeriesCount - ( seriesConfig.IsXY ? 1 : 0);
			// The Index column, and anything past the Y columns, maps to no point data.
			if ( (index > columnSeriesCount))
				return;

			int seriesIdx = ( int)args.Row[ "Index"];
			DataPoint pt = currentSeries.Points[seriesIdx];
			double value = 0;
			try
			{
				// Unboxing fails for DBNull or a non-double value, which leaves 0.
				value = ( double)args.ProposedValue;
			}
			catch 
			{
			}
			
			if ( index == 0)
			{					
				if ( seriesConfig.IsXY)
					pt.XValue = value;
				else 
					pt.XValue = Convert.ToString( args.ProposedValue);
			}
			else
			{
				// Grows the array to fit the edited column: a point with one Y value and YValue.2
				// edited gets length 2, with newValues[1] set.
				double[] newValues = new double[ Math.Max( pt.YValues.Length, index)];
				for ( int i = 0; i < pt.YValues.Length;i++)
				{
					newValues[i] = pt.YValues[i];
				}
				newValues[ index - 1] = value;
				pt.YValues = new DoubleArray( newValues);
			}
		}

		/// <summary>
		/// Removes the point at the row's Index, then shifts later rows down, so deleting Index 2
		/// of five turns 3 and 4 into 2 and 3. Those Index writes end early in
		/// PointData_OnColumnChanged. Any exception is swallowed.
		/// </summary>
		private void PointData_OnRowDeleted( object sender, DataRowChangeEventArgs args)
		{
			try
			{
				int deletedIndex = ( int)args.Row["Index"];
				currentSeries.Points.Remove( currentSeries.Points[deletedIndex]);
				// adjust index columns
				System.Data.DataRow[] rows = pointDataTable.Select( "Index > " + deletedIndex.ToString(), "");
				foreach ( System.Data.DataRow row in rows)
				{
					row["Index"] = ( int)row["Index"] - 1;
				}
			}
			catch 
			{
			}
		}

		private void collectionEditor_SelectionChange( object newSelection)
		{
			Series newSeries = newSelection as Series;

			currentSeries = newSeries;

			this.tabControl1.Enabled = true;
			this.pnlSeries.Enabled = this.dataGridPointData.Enabled = currentSeries != null;

			// With no selection, the series panel and grid are disabled and the grid rebuild waits
			// for the next tab change.
			if ( currentSeries == null)
			{
				seriesConfig = null;
				isPointDataDisplayDelayed = true;
				return;
			}
			
			isSelectionChanging = true;
			this.tabPageCommon.SuspendLayout();

			seriesConfig = currentSeries.ChartConfig;
			textBoxSeriesName.Text = currentSeries.Name;
			
			ChartTypeInfo seriesType = ChartTypeInfo.FromSeries(currentSeries);
			// A type the combo does not offer leaves the combo with no selection.
			if (cboSeriesChartType.Items.Contains(seriesType))
			{
				cboSeriesChartType.SelectedItem = seriesType;
			}
			else
			{
				cboSeriesChartType.SelectedIndex = -1;	
			}

			// The binding combos are refilled only when the type differs from the one they were
			// filled for; labels are set on every selection.
			if ( this.membersChartType != currentSeries.Type)
			{
				DataBindingHelper.PopulateFieldComboBoxes( wizardForm.PreviewControl, seriesConfig, this.bindPanels);
				this.membersChartType = currentSeries.Type;
			}
			DataBindingHelper.ConfigureSeriesLabels( seriesConfig, currentSeries, this.bindPanels);
						
			updateDataPointsPageState();			

			// The grid is built only while its tab is showing.
			if ( tabControl1.SelectedTab == this.tabPagePointData)
				displayPointsData();
			else
				isPointDataDisplayDelayed = true;

			this.tabPageCommon.ResumeLayout( true);

			isSelectionChanging = false;
		}

		/// <summary>
		/// The flag is cleared after any tab change, so each deferred rebuild happens once.
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if ( isPointDataDisplayDelayed)
				displayPointsData();
			isPointDataDisplayDelayed = false;
		}
		
		private void updateDataPointsPageState()
		{
            // The point tab is disabled while ValueMemberX or ValueMembersY is set on the series.
            bool disablePointData = !string.IsNullOrEmpty(currentSeries.ValueMemberX) || !string.IsNullOrEmpty(currentSeries.ValueMembersY);

            if (disablePointData && tabPagePointData.Enabled)
            {
                // Leaves the point tab before it is disabled.
                if (tabControl1.SelectedTab == tabPagePointData)
                    tabControl1.SelectedTab = tabPageCommon;

                pointDataTable.Clear();
                pointDataTable.Columns.Clear();
                dataGridPointData.DataSource = pointDataTable;
                tabPagePointData.Enabled = false;
                tabControl1.Invalidate();
            }
            else if (!disablePointData && !tabPagePointData.Enabled)
            {
                // A re-enabled tab gets its grid rebuilt on the next tab change.
                isPointDataDisplayDelayed = true;
                tabPagePointData.Enabled = true;
                tabControl1.Invalidate();
            }
        }

		private void textBoxSeriesName_Validated(object sender, System.EventArgs e)
		{
			// Writes the name and refreshes the editor entry only when the text differs.
			if ( currentSeries.Name != textBoxSeriesName.Text)
			{
				currentSeries.Name = textBoxSeriesName.Text;
				this.seriesColEdit.UpdateItemName( this.currentSeries);
			}
		}

		/// <summary>
		/// All five bind combos share this handler, which saves every row's selection at once.
		/// </summary>
		private void comboBoxBind_Validated(object sender, System.EventArgs e)
		{
			if ( this.currentSeries != null)
			{
				DataBindingHelper.SaveValueMembers( this.currentSeries, this.seriesConfig, this.bindPanels);
			}
		}

		/// <summary>
		/// Cycles Red, Blue, Green, Yellow and wraps, so five calls return index 0, 1, 2, 3, 0.
		/// </summary>
		Color getNextColor()
		{
			currentColorIdx = ( ++currentColorIdx) % colorMap.Length;
			return colorMap[currentColorIdx];
		}

		/// <summary>
		/// Builds each series the collection editor adds, with a unique name based on "Series", the
		/// chart's first chart area and legend, and the wizard's current chart type. The preview
		/// chart needs at least one chart area and one legend.
		/// </summary>
		private void collectionEditor_OnItemAddEvent( out object newItem)
		{
			SharpGraph chart = wizardForm.PreviewControl;
			Series newSeries = new Series();
			newSeries.Name = UiHelpers.GetUniqueItemName("Series", this.seriesColEdit);
			newSeries.Visible = true;
			newSeries.ChartArea = chart.ChartAreas[0];
			newSeries.Legend = chart.Legends[0];
			newSeries.Backdrop = null;
			ChartTypeInfo chartTypeDesc = wizardForm.CurrentChartTypeDesc;
			chartTypeDesc.ApplyTo( newSeries);
			// Only doughnut types take the chart's palette; all others use no palette.
			newSeries.ColorPalette = newSeries.Type == ChartType.Doughnut ||
				newSeries.Type == ChartType.Doughnut3D ? chart.ColorPalette : ColorPalette.None;

			// A property keyed Line gets the next cycle color, solid style and weight 2; any other
			// Line-typed property gets black at weight 1.
			KeyValuePair[] props = newSeries.ChartConfig.PropertiesTypes;
			for ( int i = 0; i < props.Length; i++)
			{
				KeyValuePair prop = props[i];				
				if ( prop.Key == CustomPropertyType.Line.ToString())
				{
					Line lineStyle = new Line();
					lineStyle.Color = getNextColor();
					lineStyle.Style = MsLineStyle.Solid;
					lineStyle.Weight = 2;
					newSeries.Properties[prop.Key] = lineStyle;
				}
				else if ( prop.Value == typeof( Line))
				{
					Line line = new Line();
					line.Color = Color.Black;
					line.Weight = 1;
					newSeries.Properties[prop.Key] = line;
				}
			}
			newItem = newSeries;
		}

		/// <summary>
		/// A FormatException shows a warning; any other exception is rethrown.
		/// </summary>
		private void dataGridPointData_DataError(object sender, DataGridViewDataErrorEventArgs anError)
		{
			string message = "";
				
			if ( anError.Exception is FormatException)
				message = String.Format(strings.bbgg);

			if ( !String.IsNullOrEmpty( message))
				MessageBox.Show( message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			else
				throw anError.Exception;
		}

		/// <summary>
		/// Applies the chosen type to the current series, then refreshes the config, binding
		/// combos, labels and grid.
		/// </summary>
		private void cboSeriesChartType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (isSelectionChanging)
				return;

			int idx = cboSeriesChartType.SelectedIndex;
			if (idx >= 0)
			{
				ChartTypeInfo seriesDesc = (ChartTypeInfo)cboSeriesChartType.SelectedItem;
				seriesDesc.ApplyTo(currentSeries);
				seriesConfig = currentSeries.ChartConfig;			
				DataBindingHelper.PopulateFieldComboBoxes( wizardForm.PreviewControl, seriesConfig, this.bindPanels);
				this.membersChartType = currentSeries.Type;
				DataBindingHelper.ConfigureSeriesLabels( seriesConfig, currentSeries, this.bindPanels);

				if ( tabControl1.SelectedTab == this.tabPagePointData)
					displayPointsData();
				else
					isPointDataDisplayDelayed = true;
			}
		}

		private void dsEdit_Load(object sender, System.EventArgs e)
		{

		}
	}
}
