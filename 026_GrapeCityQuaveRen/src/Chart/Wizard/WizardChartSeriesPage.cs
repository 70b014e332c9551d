/*
 * Runs a wizard page where the user picks a series of the preview chart, edits its name, chart
 * type and data-member bindings on the common tab, and edits its points in a grid on the
 * point-data tab. Setting WizardForm points the collection editor at the preview chart's series
 * and selects the first one. Each selection change loads that series into the controls through the
 * DataUtil helpers and the bindPanels array. The grid is backed by pointDataTable, whose hidden NN
 * column holds each row's index into the series' Points, so edits and deletions write straight
 * back to the DataPoint. Grid rebuilding waits behind isPointDataDisplayDelayed until a tab
 * change, and the point tab is disabled while the series binds X or Y value members.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Designer;
using GrapeCity.QuaveRen.Chart.Globalization;
using System.Reflection;

namespace GrapeCity.QuaveRen.Chart.Wizard
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal class WizardChartSeriesPage : System.Windows.Forms.UserControl, IWizardPage
	{
		/// <summary>
		/// Width used for numeric grid columns; the string X column of a non-XY series uses 80
		/// instead.
		/// </summary>
		private const int DEFAULT_COLUMN_WIDTH = 40;
		private GrapeCity.QuaveRen.Chart.Designer.TabControlEx tabControl1;
		private System.ComponentModel.IContainer components;
		private GrapeCity.QuaveRen.Chart.Designer.FlatTextBox textBoxSeriesName;

		private System.Windows.Forms.Label labelSeriesName;

		private System.Windows.Forms.TabPage tabPageCommon;
		private System.Windows.Forms.TabPage tabPagePointData;
		private WizardForm wizardForm;
		private System.Windows.Forms.DataGridView dataGridPointData;
		private System.Windows.Forms.ToolTip toolTip1;

		private GrapeCity.QuaveRen.Chart.Designer.YaPanel panelDataBinding;
		private System.Windows.Forms.Label labelVerticalGap2;
		private GrapeCity.QuaveRen.Chart.Designer.YaPanel pnlDataSource;
		private WizardDataSourceEdit dsEdit;
		private System.Windows.Forms.Panel pnlFill;
		private System.Windows.Forms.Panel pnlSeries;
		private GrapeCity.QuaveRen.Chart.Designer.YaPanel pnlSeriesCollection;
		private GrapeCity.QuaveRen.Chart.Designer.YaPanel pnlSeriesDetail;
		private System.Windows.Forms.Label lblSeriesChartType;
		private GrapeCity.QuaveRen.Chart.Designer.FlatComboBox cboSeriesChartType;
		private System.Windows.Forms.Label lblVSep;
		private GrapeCity.QuaveRen.Chart.Designer.CollectionEditor seriesColEdit;
		private System.Windows.Forms.Label lblSplit1;
		private System.Windows.Forms.Label lblSplit2;
		private System.Windows.Forms.Panel panelBind1;
		private GrapeCity.QuaveRen.Chart.Designer.FlatComboBox comboBoxBind1;
		private System.Windows.Forms.Label labelBindValue1;
		private System.Windows.Forms.Panel panelBind4;
		private GrapeCity.QuaveRen.Chart.Designer.FlatComboBox comboBoxBind4;
		private System.Windows.Forms.Label labelBindValue4;
		private System.Windows.Forms.Panel panelBind3;
		private GrapeCity.QuaveRen.Chart.Designer.FlatComboBox comboBoxBind3;
		private System.Windows.Forms.Label labelBindValue3;
		private System.Windows.Forms.Panel panelBind2;
		private GrapeCity.QuaveRen.Chart.Designer.FlatComboBox comboBoxBind2;
		private System.Windows.Forms.Label labelBindValue2;
		private System.Windows.Forms.Panel panelBind5;
		private GrapeCity.QuaveRen.Chart.Designer.FlatComboBox comboBoxBind5;
		private System.Windows.Forms.Label labelBindValue5;
		private System.Windows.Forms.Panel panelDataBindContainer;

		private Series currentSeries;
		/// <summary>
		/// Starts at -1 so the first selected series always fills the binding combos; afterwards
		/// they are refilled only when the series type differs from this value.
		/// </summary>
		private ChartType membersChartType = (ChartType)(-1);
		private ChartTypeConfig seriesConfig;
		private System.Data.DataTable pointDataTable;
		/// <summary>
		/// Starts at -1 so the first populateChartTypeCombo call always fills the combo.
		/// </summary>
		private WizardChartType lastChartType = (WizardChartType)(-1);
		/// <summary>
		/// Set when the grid is stale; the next tab change rebuilds it through displayPointsData
		/// and clears the flag.
		/// </summary>
		private bool isPointDataDisplayDelayed;

		/// <summary>
		/// Five label/combo slots in order 1 to 5, handed to the DataUtil helpers, which decide
		/// which slots a chart type shows and how they map to series members.
		/// </summary>
		private Designer.DataUtil.BindPanelData[] bindPanels;
		private Color[] colorMap = new Color[]
		{
			Color.Red,
			Color.Blue,
			Color.Green,
			Color.Yellow
		};
		/// <summary>
		/// Starts at -1 so the first getNextColor call returns colorMap[0].
		/// </summary>
		private int currentColorIdx = -1;
		/// <summary>
		/// True while collectionEditor_SelectionChange loads a series, so setting the chart type
		/// combo there does not reapply the type to the series.
		/// </summary>
		private bool isSelectionChanging = false;

		public WizardChartSeriesPage()
		{
			InitializeComponent();
			// Runs after InitializeComponent, so these texts replace the ones applied from
			// resources.
			LocalizeComponent();

			bindPanels = new Designer.DataUtil.BindPanelData[]
				{
					new Designer.DataUtil.BindPanelData(panelBind1, labelBindValue1, comboBoxBind1),
					new Designer.DataUtil.BindPanelData(panelBind2, labelBindValue2, comboBoxBind2),
					new Designer.DataUtil.BindPanelData(panelBind3, labelBindValue3, comboBoxBind3),
					new Designer.DataUtil.BindPanelData(panelBind4, labelBindValue4, comboBoxBind4),
					new Designer.DataUtil.BindPanelData(panelBind5, labelBindValue5, comboBoxBind5),
				};
			// hide all binding panel initially
			foreach (Designer.DataUtil.BindPanelData pd in bindPanels)
				pd.PanelCtl.Visible = false;

			pointDataTable = new System.Data.DataTable("PointData");
			// Edits and deletions in the grid's table are written back to currentSeries.Points
			// through these two handlers.
			pointDataTable.ColumnChanged += new DataColumnChangeEventHandler(this.PointData_OnColumnChanged);
			pointDataTable.RowDeleting += new DataRowChangeEventHandler(this.PointData_OnRowDeleted);
			// Stays disabled until the collection editor reports a first selection.
			tabControl1.Enabled = false;
		}

		private void LocalizeComponent()
		{
			pnlSeriesCollection.Text = strings.WizardChartSeriesPage_pnlSeriesCollectionText;
			labelBindValue1.Text = strings.WizardChartSeriesPage_labelBindValue1Text;
			labelBindValue2.Text = strings.WizardChartSeriesPage_labelBindValue2Text;
			labelBindValue3.Text = strings.WizardChartSeriesPage_labelBindValue3Text;
			labelBindValue4.Text = strings.WizardChartSeriesPage_labelBindValue4Text;
			labelBindValue5.Text = strings.WizardChartSeriesPage_labelBindValue5Text;
			panelDataBinding.Text = strings.WizardChartSeriesPage_panelDataBindingText;
			labelSeriesName.Text = strings.WizardChartSeriesPage_labelSeriesNameText;
			lblSeriesChartType.Text = strings.WizardChartSeriesPage_lblSeriesChartTypeText;
			pnlSeriesDetail.Text = strings.WizardChartSeriesPage_pnlSeriesDetailText;
			pnlDataSource.Text = strings.WizardChartSeriesPage_pnlDataSourceText;
			tabPageCommon.Text = strings.WizardChartSeriesPage_tabPageCommonText;
			tabPagePointData.Text = strings.WizardChartSeriesPage_tabPagePointDataText;

			toolTip1.SetToolTip(cboSeriesChartType, strings.WizardChartSeriesPage_cboSeriesChartTypeToolTip);
			toolTip1.SetToolTip(textBoxSeriesName, strings.WizardChartSeriesPage_textBoxSeriesNameToolTip);
		}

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
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardChartSeriesPage));
			this.tabControl1 = new GrapeCity.QuaveRen.Chart.Designer.TabControlEx();
			this.tabPageCommon = new System.Windows.Forms.TabPage();
			this.pnlFill = new System.Windows.Forms.Panel();
			this.pnlSeriesCollection = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.seriesColEdit = new GrapeCity.QuaveRen.Chart.Designer.CollectionEditor();
			this.lblVSep = new System.Windows.Forms.Label();
			this.pnlSeries = new System.Windows.Forms.Panel();
			this.panelDataBinding = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.panelDataBindContainer = new System.Windows.Forms.Panel();
			this.panelBind1 = new System.Windows.Forms.Panel();
			this.comboBoxBind1 = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.labelBindValue1 = new System.Windows.Forms.Label();
			this.panelBind4 = new System.Windows.Forms.Panel();
			this.comboBoxBind4 = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.labelBindValue4 = new System.Windows.Forms.Label();
			this.panelBind3 = new System.Windows.Forms.Panel();
			this.comboBoxBind3 = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.labelBindValue3 = new System.Windows.Forms.Label();
			this.panelBind2 = new System.Windows.Forms.Panel();
			this.comboBoxBind2 = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.labelBindValue2 = new System.Windows.Forms.Label();
			this.panelBind5 = new System.Windows.Forms.Panel();
			this.comboBoxBind5 = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.labelBindValue5 = new System.Windows.Forms.Label();
			this.lblSplit1 = new System.Windows.Forms.Label();
			this.pnlSeriesDetail = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.cboSeriesChartType = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.textBoxSeriesName = new GrapeCity.QuaveRen.Chart.Designer.FlatTextBox();
			this.labelSeriesName = new System.Windows.Forms.Label();
			this.lblSeriesChartType = new System.Windows.Forms.Label();
			this.labelVerticalGap2 = new System.Windows.Forms.Label();
			this.lblSplit2 = new System.Windows.Forms.Label();
			this.pnlDataSource = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.dsEdit = new GrapeCity.QuaveRen.Chart.Wizard.WizardDataSourceEdit();
			this.tabPagePointData = new System.Windows.Forms.TabPage();
			this.dataGridPointData = new System.Windows.Forms.DataGridView();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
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
			this.pnlSeriesCollection.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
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
			this.seriesColEdit.ItemAdd += new GrapeCity.QuaveRen.Chart.Designer.CollectionEditor.ItemAddEvent(this.collectionEditor_OnItemAddEvent);
			this.seriesColEdit.SelectionChange += new GrapeCity.QuaveRen.Chart.Designer.CollectionEditor.SelectionChangeEvent(this.collectionEditor_SelectionChange);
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
			this.panelDataBinding.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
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
			this.pnlSeriesDetail.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.pnlSeriesDetail.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.pnlSeriesDetail.TabStop = false;
			this.pnlSeriesDetail.TitleColor = System.Drawing.Color.White;
			this.pnlSeriesDetail.TitleFont = new System.Drawing.Font("Tahoma", 8F);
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
			this.pnlDataSource.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.pnlDataSource.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.pnlDataSource.TabStop = false;
			this.pnlDataSource.TitleColor = System.Drawing.Color.White;
			this.pnlDataSource.TitleFont = new System.Drawing.Font("Tahoma", 8F);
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
			this.Name = "WizardChartSeriesPage";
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

		#region property: WizardForm
		/// <summary>
		/// Must be set before the page is entered, because OnEnter, OnDatasourceChanged and the
		/// selection and add handlers all read wizardForm.
		/// </summary>
		public WizardForm WizardForm
		{
			set
			{
				wizardForm = value;
                SharpGraph previewControl = wizardForm.PreviewControl;
				dsEdit.WizardForm = value;
				seriesColEdit.ItemList = previewControl.Series;
				populateChartTypeCombo(wizardForm.CurrentChartTypeDesc);

				if (seriesColEdit.ItemCount > 0)
				{
					// Clearing the selection first makes selecting the first series a change from
					// null, so the page loads that series.
					seriesColEdit.SelectedItem = null;
					seriesColEdit.SelectedItem = seriesColEdit.ItemList[0];
				}
			}
		}
		#endregion

		/// <summary>
		/// Refills the binding combos from the new data source, but only while a series and its
		/// configuration are loaded.
		/// </summary>
		public void OnDatasourceChanged()
		{
			if (currentSeries != null && seriesConfig != null)
			{
				Designer.DataUtil.PopulateDataMembers(wizardForm.PreviewControl, seriesConfig, bindPanels);
			}
		}

		/// <summary>
		/// Rebuilds the grid's table from currentSeries: column 0 is X, columns 1 to yCount are Y
		/// values, and a hidden NN column holds the point index. It needs seriesConfig and
		/// currentSeries to be set when the page and grid are enabled.
		/// </summary>
		private void displayPointsData()
		{
			// cleanup
			pointDataTable.Clear();
			pointDataTable.Columns.Clear();
			dataGridPointData.Columns.Clear();
			dataGridPointData.AutoGenerateColumns = false;

			// A disabled page or grid gets an empty table, so no stale rows remain visible.
			if (!tabPagePointData.Enabled || !dataGridPointData.Enabled)
			{
				dataGridPointData.DataSource = pointDataTable;
				return;
			}

			// An XY series uses one of its required values for X. For example, RequiredSeriesCount
			// 2 gives 1 Y column when IsXY is set and 2 columns ("Y", "Y 2") when it is not.
			int yMemeberCount = seriesConfig.RequiredSeriesCount - (seriesConfig.IsXY ? 1 : 0);

			try
			{
				// create data table columns from series
				DataGridViewTextBoxColumn column;

				if (seriesConfig.IsXY)
				{
					pointDataTable.Columns.Add("X", typeof(double));
					column = new DataGridViewTextBoxColumn();
					column.Width = DEFAULT_COLUMN_WIDTH;
					column.HeaderText = SR.GetString("String_ValueX");
					column.DataPropertyName = "X";
				}
				else
				{
					pointDataTable.Columns.Add("X", typeof(string));
					column = new DataGridViewTextBoxColumn();
					column.Width = 80;
					column.HeaderText = SR.GetString("String_ValueXName");
					column.DataPropertyName = "X";
				}
				dataGridPointData.Columns.Add(column);

				for (int seriesIdx = 0; seriesIdx < yMemeberCount; seriesIdx++)
				{
					string header = String.Empty;
					header = "Y";
					if (seriesIdx > 0)
					{
						header += " " + (seriesIdx + 1).ToString();
					}
					pointDataTable.Columns.Add(header, typeof(double));
					column = new DataGridViewTextBoxColumn();
					column.Width = DEFAULT_COLUMN_WIDTH;
					column.HeaderText = header;
					column.DataPropertyName = header;
					dataGridPointData.Columns.Add(column);
				}
				// add the i-th column
				pointDataTable.Columns.Add("NN", typeof(int)).ReadOnly = false;
				// NN maps a row back to currentSeries.Points[NN]; the handlers below depend on it
				// being the last column.
				column = new DataGridViewTextBoxColumn();
				column.Visible = false;
				column.DataPropertyName = "NN";
				column.ReadOnly = true;
				dataGridPointData.Columns.Add(column);

				// populate the data
				for (int pointIdx = 0; pointIdx < currentSeries.Points.Count; pointIdx++)
				{
					// One slot for X, yMemeberCount slots for Y and one for NN.
					object[] rowData = new object[yMemeberCount + 2];
					DataPoint point = currentSeries.Points[pointIdx];
					//	x value
					if (seriesConfig.IsXY)
					{
						try
						{
							// An X value that cannot be converted to a double leaves the cell
							// empty.
							rowData[0] = Convert.ToDouble(point.XValue);
						}
						catch
						{
							rowData[0] = null;
						}
					}
					else
					{
						rowData[0] = Convert.ToString(point.XValue);
					}
					//	y values
					for (int seriesIdx = 0; seriesIdx < point.YValues.Length && seriesIdx < yMemeberCount; seriesIdx++)
					{
						rowData[seriesIdx + 1] = point.YValues[seriesIdx];
					}
					//	i
					rowData[yMemeberCount + 1] = pointIdx;
					pointDataTable.Rows.Add(rowData);
				}

				dataGridPointData.DataSource = pointDataTable;
			}
			catch
			{
				// fall back to empty datagrid
				pointDataTable.Clear();
				// Any failure while building leaves the grid bound to an empty table with no
				// columns.
				pointDataTable.Columns.Clear();
				dataGridPointData.DataSource = pointDataTable;
			}

		}

		/// <summary>
		/// Fills the chart type combo with the descriptors compatible with the wizard's current
		/// chart type (same category axis, axis requirement and 3D setting). It skips the work when
		/// the type has not changed since the last fill.
		/// </summary>
		private void populateChartTypeCombo(ChartTypeDesc typeDesc)
		{
			if (lastChartType == typeDesc.Type)
			{
				return;	//	chart type not changed on wizard's first page
			}

			cboSeriesChartType.Items.Clear();
			ChartTypeDesc[] types = ChartTypeDesc.GetTypes(typeDesc.CatgAxis, typeDesc.IsAxisRequired, typeDesc.Is3D);
			foreach (ChartTypeDesc desc in types)
			{
				cboSeriesChartType.Items.Add(desc);
			}

			lastChartType = typeDesc.Type;
		}


		#region protected methods
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			// Refreshes the combo on each entry in case the chart type changed on an earlier
			// wizard page; the guard makes repeated entries cheap.
			populateChartTypeCombo(wizardForm.CurrentChartTypeDesc);
		}

		/// <summary>
		/// Writes one edited cell back to its DataPoint. Column 0 sets XValue (as a double for XY
		/// series, otherwise as a string), and column k sets Y value k-1.
		/// </summary>
		protected void PointData_OnColumnChanged(Object sender, DataColumnChangeEventArgs args)
		{
			int columnIdx = pointDataTable.Columns.IndexOf(args.Column);
			// A row added in the grid has no NN yet; the first edit adds a new DataPoint and
			// stores what Points.Add returns as the row's index. That assignment raises this event
			// again for NN, which the column check below ignores.
			if ((args.Row["NN"] is DBNull))
			{
				// set row data
				args.Row["NN"] = currentSeries.Points.Add(new DataPoint());
			}

			int yCount = seriesConfig.RequiredSeriesCount - (seriesConfig.IsXY ? 1 : 0);
			// NN sits at index yCount + 1. For example, with IsXY and RequiredSeriesCount 3,
			// yCount is 2 and the columns are X=0, Y=1, Y 2=2, NN=3.
			if (columnIdx > yCount)	// ignore invisible column "NN"
				return;

			// now update the data
			int i = (int)(args.Row["NN"]);
			DataPoint pt = currentSeries.Points[i];
			//  X
			double val = 0d;
			// A proposed value that is not a boxed double, such as DBNull after clearing a cell,
			// leaves val at 0.
			try	{ val = (double)args.ProposedValue; }
			catch { }

			if (columnIdx == 0)
			{
				if (seriesConfig.IsXY)
					pt.XValue = val;
				else
					pt.XValue = Convert.ToString(args.ProposedValue);
			}
			else	//  Y
			{
				// Grows the Y array when needed. Editing column 3 on a point with one Y value
				// gives length 3; the new slot 1 stays 0 and slot 2 gets val.
				double[] ys = new double[Math.Max(pt.YValues.Length ,columnIdx)];
				for (int k = 0; k < pt.YValues.Length; k++)
				{
					ys[k] = (double)pt.YValues[k];
				}
				ys[columnIdx - 1] = val;
				pt.YValues = new DoubleArray(ys);
			}
		}

		/// <summary>
		/// Runs on RowDeleting: removes the row's point, then moves every later row's NN down by
		/// one so indexes stay aligned with Points. Deleting NN 2 of 5 turns rows 3 and 4 into 2
		/// and 3. Any exception here is ignored.
		/// </summary>
		private void PointData_OnRowDeleted(Object sender, DataRowChangeEventArgs args)
		{
			try
			{
				int i = (int)args.Row["NN"];
				DataPoint pt = currentSeries.Points[i];
				currentSeries.Points.Remove(pt);
				DataRow[] rows = pointDataTable.Select("NN > " + i.ToString(), "NN asc");
				foreach (DataRow row in rows)
				{
					// decrease index
					row["NN"] = ((int)row["NN"]) - 1;
				}
			}
			catch { }
		}
		#endregion

		#region eventhandlers
		/// <summary>
		/// Loads a newly selected series into the page. A null selection disables the series
		/// controls and the grid, drops seriesConfig and marks the grid for rebuilding.
		/// </summary>
		private void collectionEditor_SelectionChange(object newSelection)
		{
			currentSeries = newSelection as Series;

			tabControl1.Enabled = true;
			dataGridPointData.Enabled = pnlSeries.Enabled = (currentSeries != null);
			if (currentSeries == null)
			{
				seriesConfig = null;
				isPointDataDisplayDelayed = true;
				return;
			}
			isSelectionChanging = true;

			tabPageCommon.SuspendLayout();
			//	common props
			seriesConfig = currentSeries.ChartConfig;
			textBoxSeriesName.Text = currentSeries.Name;
			// If the series' type is not in the combo's current list, the combo shows no selection
			// instead.
			ChartTypeDesc seriesChartType = ChartTypeDesc.IdentifySeriesChartTypeDesc(currentSeries);

			if (cboSeriesChartType.Items.Contains(seriesChartType))
			{
				cboSeriesChartType.SelectedItem = seriesChartType;
			}
			else
			{
				cboSeriesChartType.SelectedIndex = -1;
			}
			// Skips refilling the binding combos when the new series has the same type as the last
			// one loaded.
			if (membersChartType != currentSeries.Type)
			{
				Designer.DataUtil.PopulateDataMembers(wizardForm.PreviewControl, seriesConfig, bindPanels);
				membersChartType = currentSeries.Type;
			}
			Designer.DataUtil.DisplayBindingData(seriesConfig, currentSeries, bindPanels);

			updateDataPointsPageState();
			// The grid is rebuilt now only if its tab is visible; otherwise the next tab change
			// rebuilds it.
			if (tabControl1.SelectedTab == tabPagePointData)
			{
				displayPointsData();
			}
			else
			{
				isPointDataDisplayDelayed = true;
			}
			tabPageCommon.ResumeLayout(true);
			isSelectionChanging = false;
		}

		/// <summary>
		/// Any tab change with the flag set rebuilds the grid, including a switch back to the
		/// common tab.
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (isPointDataDisplayDelayed)
			{
				displayPointsData();
				isPointDataDisplayDelayed = false;
			}
		}

		/// <summary>
		/// Disables the point tab while the series has a non-empty X or Y value member. &amp;&amp;
		/// binds tighter than ||, so either member alone is enough. It only acts when the desired
		/// state differs from the current one.
		/// </summary>
		private void updateDataPointsPageState()
		{
			bool disableDataPointPage =
				currentSeries.ValueMemberX != string.Empty && currentSeries.ValueMemberX != null ||
				currentSeries.ValueMembersY != string.Empty && currentSeries.ValueMembersY != null;

			if (disableDataPointPage && tabPagePointData.Enabled)
			{
				// Moves the selection off the point tab before disabling it.
				if (tabControl1.SelectedTab == tabPagePointData)
				{
					tabControl1.SelectedTab = tabPageCommon;
				}
				pointDataTable.Clear();
				pointDataTable.Columns.Clear();
				dataGridPointData.DataSource = pointDataTable;
				tabPagePointData.Enabled = false;
				tabControl1.Invalidate();
			}
			else if (!disableDataPointPage && !tabPagePointData.Enabled)
			{
				// Re-enabling marks the grid stale, so it is rebuilt on the next tab change.
				isPointDataDisplayDelayed = true;
				tabPagePointData.Enabled = true;
				tabControl1.Invalidate();
			}
		}

		private void textBoxSeriesName_Validated(object sender, System.EventArgs e)
		{
			// Updates the editor's displayed name only when the text actually differs.
			if (currentSeries.Name != textBoxSeriesName.Text)
			{
				// sync series name. there is no notification for this property change
				currentSeries.Name = textBoxSeriesName.Text;
				seriesColEdit.UpdateItemName(currentSeries);
			}
		}

		private void comboBoxBind_Validated(object sender, System.EventArgs e)
		{
			// Copies the selected bind combos into the series' value members whenever any combo
			// loses focus after validation.
			if (currentSeries != null)
				Designer.DataUtil.ApplyBindingData(currentSeries, seriesConfig, bindPanels);
		}

		#region "collection editor public members"
		/// <summary>
		/// Cycles through colorMap: calls 1 to 4 return red, blue, green and yellow, and the fifth
		/// call wraps back to red.
		/// </summary>
		private Color getNextColor()
		{
			if (++currentColorIdx >= colorMap.Length)
			{
				currentColorIdx = 0;
			}
			return colorMap[currentColorIdx];
		}

		/// <summary>
		/// Builds the series returned to the collection editor when the user adds one. It uses the
		/// first chart area and legend of the preview chart, so both collections must have at least
		/// one entry. The wizard's current chart type is applied before the palette and Line
		/// properties are set.
		/// </summary>
		private void collectionEditor_OnItemAddEvent(out object newItem)
		{
            SharpGraph previewControl = wizardForm.PreviewControl;
			// brand new, not referenced by any series.
			Series newSeries = new Series();
			newSeries.Name = UiUtil.GenerateUniqCollectionItemName("Series", seriesColEdit);
			newSeries.Visible = true;
			newSeries.ChartArea = previewControl.ChartAreas[0];
			newSeries.Legend = previewControl.Legends[0];
			newSeries.Backdrop = null;
			wizardForm.CurrentChartTypeDesc.ApplyToSeries(newSeries);
			//	color palette setting
			newSeries.ColorPalette = (newSeries.Type == ChartType.Doughnut || newSeries.Type == ChartType.Doughnut3D) ? previewControl.ColorPalette :
				ColorPalette.Default;
			// The property keyed by the Line custom property name gets the next cycling color, a
			// solid style and weight 2. Any other property whose type is Line gets a black line of
			// weight 1.
			foreach (KeyValuePair<string, Type> kvp in newSeries.ChartConfig.PropertiesTypes)
			{
				if (kvp.Key == CustomPropertyType.Line.ToString())
				{
					Line line = new Line();
					line.Color = this.getNextColor();
					line.Style = LineStyle.Solid;
					line.Weight = 2;
					newSeries.Properties[kvp.Key] = line;
				}
			    else if (kvp.Value == typeof(Line))
			    {
			        Line line = new Line();
			        line.Color = Color.Black;
			        line.Weight = 1;
			        newSeries.Properties[kvp.Key] = line;
			    }
			}

			newItem = newSeries;
		}
		#endregion

		#region Data Grid event handling

		/// <summary>
		/// Handles the data error.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="anError">An error.</param>
		private void dataGridPointData_DataError(object sender, DataGridViewDataErrorEventArgs anError)
		{
			string msg = "";
			// Only format errors get a message box; any other grid data exception is rethrown from
			// this handler.
			if (anError.Exception is FormatException)	//	invalid format
			{
				msg = SR.GetString("Error_InvalidValueFormat");
			}

			if (String.IsNullOrEmpty(msg))
			{
				throw anError.Exception;
			}

			MessageBox.Show(
				msg,
				"Error",
				MessageBoxButtons.OK,
				MessageBoxIcon.Exclamation);
		}

		private void cboSeriesChartType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignores combo changes made while a selection is being loaded.
			if (isSelectionChanging) return;
			//  chart type changed. 
			//	+ update current series
			//	+ update panel data's visibility
			if (cboSeriesChartType.SelectedIndex >= 0)
			{
				// Applying the new type changes currentSeries.ChartConfig, so seriesConfig, the
				// binding combos and membersChartType are all refreshed from it before the grid is
				// rebuilt or marked stale.
				ChartTypeDesc typeDesc = (ChartTypeDesc)cboSeriesChartType.SelectedItem;
				typeDesc.ApplyToSeries(currentSeries);
				seriesConfig = currentSeries.ChartConfig;
				Designer.DataUtil.PopulateDataMembers(wizardForm.PreviewControl, seriesConfig, bindPanels);
				membersChartType = currentSeries.Type;

				Designer.DataUtil.DisplayBindingData(seriesConfig, currentSeries, bindPanels);

				if (tabControl1.SelectedTab == tabPagePointData)
				{
					displayPointsData();
				}
				else
				{
					isPointDataDisplayDelayed = true;
				}
			}
		}



		#endregion

		private void dsEdit_Load(object sender, EventArgs e)
		{

		}
		#endregion
	}
}
