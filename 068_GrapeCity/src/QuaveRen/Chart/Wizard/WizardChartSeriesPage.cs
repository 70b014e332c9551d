/*
 * Lets the user pick one series of the wizard's preview graph and edit its name, chart type, data
 * bindings and point values. Setting WizardForm binds the collection editor to the graph's series
 * and selects the first one. Each selection change loads that series' config into the type combo
 * and the binding combos, then either fills the point grid at once or marks it stale until the tab
 * changes. Grid edits go through pointDataTable, whose ColumnChanged and RowDeleting handlers
 * write back into the series' Points, using a hidden NN column as the point index. The point tab
 * is disabled while the series has X or Y value members set.
 */
namespace GrapeCity.QuaveRen.Chart.Wizard
{
	using GrapeCity.QuaveRen.Chart.Designer;
	using System;
	using System.Data;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Chart.Graphics;
	using GrapeCity.QuaveRen.Chart.Globalization;
	/// <summary>
	/// Page for series customization
	/// </summary>
	internal partial class WizardChartSeriesPage: UserControl, IWizardPage
	{
        #region Static Data
        /// <summary>
        /// Width in pixels of the numeric X column and of every Y column; the string X column of
        /// non-XY series uses 80 instead.
        /// </summary>
        private const int DEFAULT_COLUMN_WIDTH = 40;
        #endregion 

        #region private memebers
        /// <summary>
        /// Chart type that the binding combos were last filled for; it starts as -1 cast to
        /// ChartType, so the first selected series normally triggers a fill.
        /// </summary>
        private ChartType membersChartType = (ChartType)(-1);

		// Refernece to the form/view, that host the page
		private WizardForm wizardForm;
		/// <summary>
		/// Series selected in the collection editor; when it is null, pnlSeries and the point grid
		/// are disabled.
		/// </summary>
		private Series currentSeries;
		/// <summary>
		/// Config of currentSeries; it sets the number of grid columns and is passed to every
		/// FormBindingPanel call.
		/// </summary>
		private ChartTypeConfig seriesConfig;
		/// <summary>
		/// Chart type whose compatible types are in cboSeriesChartType, so OnEnter can skip
		/// rebuilding the list.
		/// </summary>
		private WizardChartType lastChartType = (WizardChartType)(-1);
		/// <summary>
		/// Backing table of the point grid, created once and rebuilt in place by displayPointsData
		/// so its event handlers stay attached.
		/// </summary>
		private System.Data.DataTable pointDataTable;
		/// <summary>
		/// Colors cycled by getNextColor for the Line property of each new series.
		/// </summary>
		private Color[] colorMap = new Color[] 
		{
			Color.Red,
			Color.Blue,
			Color.Green,
			Color.Yellow
		};
		/// <summary>
		/// Starts at -1 so the first getNextColor call moves to index 0 and returns Red.
		/// </summary>
		private int currentColorIdx = -1;
		/// <summary>
		/// True when the grid no longer matches currentSeries; the next tab change rebuilds it.
		/// </summary>
		private bool isPointDataDisplayDelayed;
		/// <summary>
		/// The five binding rows (panel, label, combo), hidden in the constructor and handed to the
		/// FormBindingPanel helpers as one array.
		/// </summary>
		private GrapeCity.QuaveRen.VisualStudio.Internal.FormBindingPanel.BindingPanel[] bindPanels;
		/// <summary>
		/// True while collectionEditor_SelectionChange sets the type combo, so
		/// cboSeriesChartType_SelectedIndexChanged does not apply that type back to the series.
		/// </summary>
		private bool isSelectionChanging;
        #endregion


		/// <summary>
		/// Default public constructor
		/// </summary>
		public WizardChartSeriesPage()
		{
			// The controls must exist before LocalizeComponent overwrites the texts that
			// InitializeComponent loaded from resources.
			InitializeComponent();
			LocalizeComponent();
			this.bindPanels = new GrapeCity.QuaveRen.VisualStudio.Internal.FormBindingPanel.BindingPanel[] {
																									   new GrapeCity.QuaveRen.VisualStudio.Internal.FormBindingPanel.BindingPanel(this.panelBind1, this.labelBindValue1, this.comboBoxBind1),
																									   new GrapeCity.QuaveRen.VisualStudio.Internal.FormBindingPanel.BindingPanel(this.panelBind2, this.labelBindValue2, this.comboBoxBind2),
																									   new GrapeCity.QuaveRen.VisualStudio.Internal.FormBindingPanel.BindingPanel(this.panelBind3, this.labelBindValue3, this.comboBoxBind3),
																									   new GrapeCity.QuaveRen.VisualStudio.Internal.FormBindingPanel.BindingPanel(this.panelBind4, this.labelBindValue4, this.comboBoxBind4),
																									   new GrapeCity.QuaveRen.VisualStudio.Internal.FormBindingPanel.BindingPanel(this.panelBind5, this.labelBindValue5, this.comboBoxBind5)};
			foreach (GrapeCity.QuaveRen.VisualStudio.Internal.FormBindingPanel.BindingPanel panel in this.bindPanels)
				panel.PanelCtl.Visible = false;

			// The handlers are attached once here, so every edit in the grid is written back to
			// currentSeries.
			this.pointDataTable = new System.Data.DataTable("PointData");
			this.pointDataTable.ColumnChanged += new System.Data.DataColumnChangeEventHandler(this.PointData_OnColumnChanged);
			// RowDeleting fires before the row is removed, so the handler can still read its NN
			// value.
			this.pointDataTable.RowDeleting += new System.Data.DataRowChangeEventHandler(this.PointData_OnRowDeleted);
			// Tabs stay disabled until the first selection change enables them.
			this.tabControl1.Enabled = false;
		}

		/// <summary>
		/// Replaces the resource texts and tooltips with strings from the Globalization resources.
		/// </summary>
		private void LocalizeComponent()
		{
			this.pnlSeriesCollection.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.WizardChartSeriesPage_pnlSeriesCollectionText;
			this.labelBindValue1.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.WizardChartSeriesPage_labelBindValue1Text;
			this.labelBindValue2.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.WizardChartSeriesPage_labelBindValue2Text;
			this.labelBindValue3.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.WizardChartSeriesPage_labelBindValue3Text;
			this.labelBindValue4.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.WizardChartSeriesPage_labelBindValue4Text;
			this.labelBindValue5.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.WizardChartSeriesPage_labelBindValue5Text;
			this.panelDataBinding.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.WizardChartSeriesPage_panelDataBindingText;
			this.labelSeriesName.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.WizardChartSeriesPage_labelSeriesNameText;
			this.lblSeriesChartType.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.WizardChartSeriesPage_lblSeriesChartTypeText;
			this.pnlSeriesDetail.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.WizardChartSeriesPage_pnlSeriesDetailText;
			this.pnlDataSource.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.WizardChartSeriesPage_pnlDataSourceText;
			this.tabPageCommon.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.WizardChartSeriesPage_tabPageCommonText;
			this.tabPagePointData.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.WizardChartSeriesPage_tabPagePointDataText;
			this.toolTip1.SetToolTip(this.cboSeriesChartType, GrapeCity.QuaveRen.Chart.Globalization.strings.WizardChartSeriesPage_cboSeriesChartTypeToolTip);
			this.toolTip1.SetToolTip(this.textBoxSeriesName, GrapeCity.QuaveRen.Chart.Globalization.strings.WizardChartSeriesPage_textBoxSeriesNameToolTip);
		}

		/// <summary>
		/// Sets reference to the parent form
		/// </summary>
		public WizardForm WizardForm
		{
			// The order matters: dsEdit gets the form, the editor gets graph.Series, and the type
			// combo is filled before a series is selected. Selecting null first means the
			// assignment of item 0 always differs from the current selection.
			set
			{
				this.wizardForm = value;
				SharpGraph graph = this.wizardForm.PreviewControl;
				this.dsEdit.WizardForm = value;
				this.seriesColEdit.ItemList = graph.Series;
				this.populateChartTypeCombo(this.wizardForm.CurrentChartTypeDesc);
				if (this.seriesColEdit.ItemCount > 0)
				{
					this.seriesColEdit.SelectedItem = null;
					this.seriesColEdit.SelectedItem = this.seriesColEdit.ItemList[0];
				}
			}
		}

		/// <summary>
		/// Refills the binding combos from the new data source; nothing happens while no series is
		/// selected.
		/// </summary>
		public void OnDatasourceChanged()
		{
			if (this.currentSeries != null && this.seriesConfig != null)
				GrapeCity.QuaveRen.VisualStudio.Internal.FormBindingPanel.PopulateDataMembers(this.wizardForm.PreviewControl, this.seriesConfig, this.bindPanels);
		}

		/// <summary>
		/// Populates the point data page
		/// </summary>
		private void displayPointsData()
		{
			// Table rows, table columns and grid columns are all dropped. AutoGenerateColumns is
			// off, so only the columns built below appear.
			this.pointDataTable.Clear();
			this.pointDataTable.Columns.Clear();
			this.dataGridPointData.Columns.Clear();
			this.dataGridPointData.AutoGenerateColumns = false;
			// A disabled tab or grid is left bound to the empty table.
			if (!this.tabPagePointData.Enabled || !this.dataGridPointData.Enabled)
			{
				this.dataGridPointData.DataSource = this.pointDataTable;
				return;
			}
			// Build a grid using the ChartTypeConfig and series.
			int yCount = this.seriesConfig.RequiredSeriesCount;
			// For XY configs one of RequiredSeriesCount's values is X; for example 3 with IsXY
			// leaves two Y columns.
			if (this.seriesConfig.IsXY)
				yCount--;

			try
			{
				System.Windows.Forms.DataGridViewTextBoxColumn col = new System.Windows.Forms.DataGridViewTextBoxColumn();
				// XY series get a double X column; other series get a wider string column for
				// category names.
				if (this.seriesConfig.IsXY)
				{
					this.pointDataTable.Columns.Add("X", typeof(double));
					col.Width = DEFAULT_COLUMN_WIDTH;
					col.HeaderText = GrapeCity.QuaveRen.Chart.Globalization.SR.GetString("String_ValueX");
					col.DataPropertyName = "X";
				}
				else
				{
					this.pointDataTable.Columns.Add("X", typeof(string));
					col.Width = 80;
					col.HeaderText = GrapeCity.QuaveRen.Chart.Globalization.SR.GetString("String_ValueXName");
					col.DataPropertyName = "X";
				}
				this.dataGridPointData.Columns.Add(col);

				// Y columns are named "Y", "Y 2", "Y 3" and so on, and the same name is used as
				// table column and DataPropertyName.
				for (int i = 0; i < yCount; i++)
				{
					string yColName = string.Empty;
					yColName = "Y";
					if (i > 0)
						yColName = yColName + " " + ((i + 1).ToString());

					this.pointDataTable.Columns.Add(yColName, typeof(double));

					col = new System.Windows.Forms.DataGridViewTextBoxColumn();
					col.Width = DEFAULT_COLUMN_WIDTH;
					col.HeaderText = yColName;
					col.DataPropertyName = yColName;
					this.dataGridPointData.Columns.Add(col);
				}
				// The DataTable shows point index. 
				this.pointDataTable.Columns.Add("NN", typeof(int)).ReadOnly = false;
				// Hidden column bound to NN, the index of the row's point in currentSeries.Points,
				// which the PointData handlers use to find the point.
				col = new System.Windows.Forms.DataGridViewTextBoxColumn();
				col.Visible = false;
				col.DataPropertyName = "NN";
				col.ReadOnly = true; // Do not allow manual update(side effects)
				this.dataGridPointData.Columns.Add(col);

				// Now create the rows
				for (int i = 0; i < this.currentSeries.Points.Count; i++)
				{
					// One slot for X, one for each Y and one for NN; with yCount 2 the row is [X,
					// Y, Y 2, NN].
					object[] values = new object[yCount + 2];
					DataPoint dp = this.currentSeries.Points[i];
					// We can fit the X-Y string to double. This code doesn't convert date strings.
					// Also, time may be represented as a double value(probably, OA time).
					if (this.seriesConfig.IsXY)
					{
						try
						{
							// An X value that cannot be converted to double leaves the cell empty.
							values[0] = Convert.ToDouble(dp.XValue);
						}
						catch
						{
							values[0] = null;
						}
					}
					else
					{
						values[0] = Convert.ToString(dp.XValue);
					}
					// Copy Y
					for (int j = 0; j < dp.YValues.Length && j < yCount; j++)
						values[j + 1] = dp.YValues[j];
					// Copy index
					values[yCount + 1] = i;
					this.pointDataTable.Rows.Add(values);
				}
				this.dataGridPointData.DataSource = this.pointDataTable;
			}
			catch
			{
				// On any failure the grid shows an empty table rather than a half-built one.
				this.pointDataTable.Clear();
				this.pointDataTable.Columns.Clear();
				this.dataGridPointData.DataSource = this.pointDataTable;
			}
		}

		/// <summary>
		/// Populate chart type combo
		/// </summary>
		private void populateChartTypeCombo(GrapeCity.QuaveRen.VisualStudio.Internal.WizardChartTypeDescriptor typeDesc)
		{
			// Rebuilding is skipped when the combo already lists the types for this chart type.
			if (lastChartType == typeDesc.Type)
				return;

			cboSeriesChartType.Items.Clear();
			// Only descriptors with the same category axis, axis requirement and 3D flag as the
			// given type are listed.
			foreach( WizardChartTypeDescriptor desc in 
				WizardChartTypeDescriptor.GetTypes(typeDesc.CatgAxis, typeDesc.IsAxisRequired, typeDesc.Is3D))
			{
				cboSeriesChartType.Items.Add(desc);
			}
			lastChartType = typeDesc.Type;
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter (e);

			// The type list follows wizardForm.CurrentChartTypeDesc each time the page is entered.
			this.populateChartTypeCombo( this.wizardForm.CurrentChartTypeDesc );
		}

		// Calls when data in the grid has been changed.
		protected void PointData_OnColumnChanged(object sender, System.Data.DataColumnChangeEventArgs args)
		{
			// Column index: 0 is X, 1 to yCount are the Y columns, and the last one is NN.
			int xy = this.pointDataTable.Columns.IndexOf(args.Column);
			// A row added in the grid has no NN yet, so a new point is appended and the returned
			// index is stored. Setting NN raises this event again, and that call returns at the
			// check below.
			if (args.Row["NN"] is System.DBNull)
			{
				args.Row["NN"] = this.currentSeries.Points.Add(new DataPoint());;
			}
			// This skips the NN column itself; with yCount 2, NN sits at index 3, which is greater
			// than 2.
			if (xy > this.seriesConfig.RequiredSeriesCount - (this.seriesConfig.IsXY?1:0))
			{
				return;
			}
			int nn = (int)args.Row["NN"];
			DataPoint point = this.currentSeries.Points[nn];
			double value = 0;
			try
			{
				// If the cast fails, for example on DBNull after a cell is cleared, value stays 0.
				value = (double)args.ProposedValue;
			}
			catch
			{
			}

			// X is written as a double for XY series and as text otherwise.
			if (xy == 0)
			{
				if (this.seriesConfig.IsXY)
					point.XValue = value;
				else point.XValue = Convert.ToString(args.ProposedValue);
			}
			else
			{
				// The Y array grows when the edited column is past its end; a point with one value
				// edited in "Y 2" gets a two-slot array with the new value at index 1.
				double[] values = new double[Math.Max(point.YValues.Length, xy)];
				for (int i=0; i<point.YValues.Length; i++)
					values[i] = point.YValues[i];
				values[xy-1] = value;
				point.YValues = new DoubleArray(values);
			}
		}

		// Calls when any row is deleted
		private void PointData_OnRowDeleted(object sender, System.Data.DataRowChangeEventArgs args)
		{
			try
			{
				// NN can still be read here because RowDeleting runs before the row is removed.
				int nn = (int)args.Row["NN"];
				// Rebase the NN index
				if (this.currentSeries.Points.Count > nn)
				{
					// After the point is removed, every row with a higher NN is lowered by one so
					// NN stays equal to the point index; deleting NN 1 from 0..3 turns rows 2 and
					// 3 into 1 and 2.
					this.currentSeries.Points.Remove(this.currentSeries.Points[nn]);
					DataRow[] rows = this.pointDataTable.Select("NN > "+nn.ToString(), "NN asc");
					foreach (DataRow row in rows)
						row["NN"] = ((int)row["NN"]) - 1;
				}
			}
			catch
			{
				// Here we cannot do anything, because we should return the permission to clear record.
			}
		}


		// When selection changes, we should update the panel with the new series.
		private void collectionEditor_SelectionChange(object newSelection) 
		{
			// A selection that is not a Series counts as none: the series panel and the grid are
			// disabled, the config is cleared and the grid is marked stale.
			this.currentSeries = newSelection as Series;
			this.tabControl1.Enabled = true;
			this.pnlSeries.Enabled = this.currentSeries != null;
			this.dataGridPointData.Enabled = this.currentSeries != null;
			if (this.currentSeries == null)
			{
				this.seriesConfig = null;
				this.isPointDataDisplayDelayed = true;
				return;
			}
			this.isSelectionChanging = true;
			this.tabPageCommon.SuspendLayout();
			this.seriesConfig = this.currentSeries.ChartConfig;
			this.textBoxSeriesName.Text = this.currentSeries.Name;

			// We can't create a new instance here because we should populate CustomProperties array.
			GrapeCity.QuaveRen.VisualStudio.Internal.WizardChartTypeDescriptor desc = GrapeCity.QuaveRen.VisualStudio.Internal.WizardChartTypeDescriptor.IdentifySeriesChartTypeDesc(this.currentSeries);
			// The combo keeps a descriptor only if an equal one is listed; otherwise it is left
			// with no selection.
			if (this.cboSeriesChartType.Items.Contains(desc))
				this.cboSeriesChartType.SelectedItem = desc;
			else this.cboSeriesChartType.SelectedIndex = -1;
			// The binding combos are refilled only when the series type differs from the type they
			// were last filled for.
			if (this.membersChartType != this.currentSeries.Type)
			{
				GrapeCity.QuaveRen.VisualStudio.Internal.FormBindingPanel.PopulateDataMembers(this.wizardForm.PreviewControl, this.seriesConfig, this.bindPanels);
				this.membersChartType = this.currentSeries.Type;
			}
			GrapeCity.QuaveRen.VisualStudio.Internal.FormBindingPanel.DisplayBindingData(this.seriesConfig, this.currentSeries, this.bindPanels);
			// This must run before displayPointsData, which shows an empty grid when the tab has
			// just been disabled.
			this.updateDataPointsPageState();
			// The grid is built now only if its tab is showing; otherwise it is deferred to the
			// next tab change.
			if (this.tabControl1.SelectedTab == this.tabPagePointData)
				this.displayPointsData();
			else
				this.isPointDataDisplayDelayed = true;

			this.tabPageCommon.ResumeLayout(true);
			this.isSelectionChanging = false;

		}

		private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Builds the deferred grid when the user switches tabs, then clears the flag.
			if (this.isPointDataDisplayDelayed == true)
			{
				this.displayPointsData();
				this.isPointDataDisplayDelayed = false;
			}
		}

		private void updateDataPointsPageState()
		{
			bool allowAdd;
			// Manual points are allowed only when the series has neither an X member nor Y
			// members; a non-empty ValueMemberX alone disables them.
			if (this.currentSeries.ValueMemberX != string.Empty &&
				this.currentSeries.ValueMemberX != null)
				allowAdd = false;
			else allowAdd = this.currentSeries.ValueMembersY == string.Empty ||
				this.currentSeries.ValueMembersY == null;
			// Disabling moves the user off the point tab, empties the grid and invalidates the
			// control so the tab headers redraw.
			if (!allowAdd && this.tabPagePointData.Enabled == true)
			{
				if (this.tabControl1.SelectedTab == this.tabPagePointData)
					this.tabControl1.SelectedTab = this.tabPageCommon;
				this.pointDataTable.Clear();
				this.pointDataTable.Columns.Clear();
				this.dataGridPointData.DataSource = this.pointDataTable;
				this.tabPagePointData.Enabled = false;
				this.tabControl1.Invalidate();
			}
			else if (allowAdd && this.tabPagePointData.Enabled == false)
			{
				// When the tab is enabled again, the grid is marked stale so it is built on the
				// next tab change.
				this.isPointDataDisplayDelayed = true;
				this.tabPagePointData.Enabled = true;
				this.tabControl1.Invalidate();
			}
		}

		private void textBoxSeriesName_Validated(object sender, EventArgs e)
		{
			// A changed name is copied to the series, and its entry in the collection editor is
			// refreshed.
			if (this.currentSeries.Name != this.textBoxSeriesName.Text)
			{
				this.currentSeries.Name = this.textBoxSeriesName.Text;
				this.seriesColEdit.UpdateItemName(this.currentSeries);
			}
		}

		private void comboBoxBind_Validated(object sender, EventArgs e)
		{
			// Writes the current combo selections into the series' bindings.
			if (this.currentSeries != null)
				GrapeCity.QuaveRen.VisualStudio.Internal.FormBindingPanel.ApplyBindingData(this.currentSeries, this.seriesConfig, this.bindPanels);
		}

		private Color getNextColor()
		{
			// Cycles through indexes 0 to 3 and then wraps, giving Red, Blue, Green, Yellow, Red.
			if (++this.currentColorIdx >= this.colorMap.Length)
				this.currentColorIdx = 0;
			return this.colorMap[this.currentColorIdx];
		}

		private void collectionEditor_OnItemAddEvent(out object newItem)
		{
			// Builds the series the collection editor asks for. It gets a unique name, the first
			// chart area and legend, and the wizard's current chart type; doughnut types take the
			// graph palette and all other types the default one.
			SharpGraph graph = this.wizardForm.PreviewControl;
			Series series = new Series();
			series.Name = GrapeCity.QuaveRen.VisualStudio.Internal.WizardUtility.GenerateUniqCollectionItemName("Series", this.seriesColEdit);
			series.Visible = true;
			series.ChartArea = graph.ChartAreas[0];
			series.Legend = graph.Legends[0];
			// Series.Backdrop should be linked to SharpGraph.Backdrop instance.
			// Backdrop instance will be overwritten at any time when new data is passed
			// into control, nd SharpGraph calls Clear method.
			series.Backdrop = null;
			GrapeCity.QuaveRen.VisualStudio.Internal.WizardChartTypeDescriptor typeDesc = this.wizardForm.CurrentChartTypeDesc;
			typeDesc.ApplyToSeries(series);
			series.ColorPalette = (series.Type == GrapeCity.QuaveRen.Chart.ChartType.Doughnut || series.Type == GrapeCity.QuaveRen.Chart.ChartType.Doughnut3D) ?
				graph.ColorPalette : GrapeCity.QuaveRen.Chart.Graphics.ColorPalette.Default;

			// Get line, color and other custom type instances from ChartTypeConfig and add them into
			// Series
			foreach (KeyValuePair custProp in series.ChartConfig.PropertiesTypes)
			{
				// A property named Line gets the next color, a solid style and weight 2; any other
				// property of type Line gets black with weight 1.
				if (custProp.Key == CustomPropertyType.Line.ToString())
				{
					Line line = new Line();
					line.Color = this.getNextColor();
					line.Style = LineStyle.Solid;
					line.Weight = 2;
					series.Properties[custProp.Key] = line;
				}
				else if (custProp.Value == typeof(Line))
				{
					Line line = new Line();
					line.Color = Color.Black;
					line.Weight = 1;
					series.Properties[custProp.Key] = line;
				}
			}
			// The collection editor receives the new series through this out parameter.
			newItem = series;
		}

		private void dataGridPointData_DataError(object sender, DataGridViewDataErrorEventArgs anError)
		{
			string errorMessage = "";
			//show warning only on exceptions caused by entering invalid value format
			if (anError.Exception is System.FormatException)
				errorMessage = SR.GetString("Error_InvalidValueFormat");
			//otherwise throw again
			if (!string.IsNullOrEmpty(errorMessage))
				System.Windows.Forms.MessageBox.Show(errorMessage, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
			else
				throw anError.Exception;
		}

		private void cboSeriesChartType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Changes made by the selection handler, and a cleared selection (-1), are ignored.
			if (this.isSelectionChanging)
				return;
			int i = this.cboSeriesChartType.SelectedIndex;
			if (i < 0)
				return;
			GrapeCity.QuaveRen.VisualStudio.Internal.WizardChartTypeDescriptor desc = (GrapeCity.QuaveRen.VisualStudio.Internal.WizardChartTypeDescriptor)this.cboSeriesChartType.SelectedItem;
			// A new type can need different data members, so the config and the binding combos are
			// refreshed. Updating membersChartType lets the next selection of this series skip a
			// second fill.
			desc.ApplyToSeries(this.currentSeries);
			this.seriesConfig = this.currentSeries.ChartConfig;
			GrapeCity.QuaveRen.VisualStudio.Internal.FormBindingPanel.PopulateDataMembers(this.wizardForm.PreviewControl, this.seriesConfig, this.bindPanels);
			this.membersChartType = this.currentSeries.Type;
			GrapeCity.QuaveRen.VisualStudio.Internal.FormBindingPanel.DisplayBindingData(this.seriesConfig, this.currentSeries, this.bindPanels);
		}

		private void dsEdit_Load(object sender, EventArgs e)
		{

		}
	}
}
