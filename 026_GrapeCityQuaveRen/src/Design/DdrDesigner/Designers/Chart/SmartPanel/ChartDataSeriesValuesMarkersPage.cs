/*
 * Edits the marker type, the marker size and the secondary plot type of whichever series the
 * owning list page has selected. The page listens for the list's selection change and rebinds the
 * marker editors to the first data point's Marker, or to a new, unattached Marker when the series
 * has no points. Changes to the checkbox and radio buttons are written back to the series'
 * PlotType. A counter makes those handlers ignore events raised while the page is filling its own
 * controls. For DotPlot charts the marker type editor is never created.
 */
using System;
using System.ComponentModel.Design;

using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartDataSeriesValuesMarkersPage : ChartPageBase
	{
		#region FIELDS

		ChildPanelHeadingLabel _labelMarker;
		TypedValueEditor _markerSize;
		TypedValueEditor _markerType;

		CheckBoxEx _plotDataAsSecondary;
		RadioButtonEx _plotDataAsLine;
		RadioButtonEx _plotDataAsPoint;

		/// <summary>
		/// This is a nesting counter, not a flag. UpdateUI increments it around the refresh, so any
		/// CheckedChanged raised by that refresh is ignored by OnUIControlChangedCallback.
		/// </summary>
		int _supressUIUpdates;

		readonly ChartSeriesListPage _ownerList;

		#endregion
		#region CONSTRUCTION

		public ChartDataSeriesValuesMarkersPage(ChartDesigner chartDesigner, ChartSeriesListPage ownerList)
			: base(chartDesigner, "Markers_Panel")
		{
			_ownerList = ownerList;
			_supressUIUpdates = 0;
			InitializeComponent();
			UpdateUI();
		}

		void InitializeComponent()
		{
			using (SuspendLayoutTransaction.Create(this))
			{
				_labelMarker = new ChildPanelHeadingLabel(ServiceProvider);
				_labelMarker.Dock = System.Windows.Forms.DockStyle.Top;
				_labelMarker.TabIndex = 0;
				_labelMarker.Text = Resources.ChartDataSmartPanel.DataMarkers;

				if (Chart.Type != ChartType.DotPlot)
					_markerType = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.ChartDataSmartPanel.MarkerType, new Marker(), "Type");

				_markerSize = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.ChartDataSmartPanel.MarkerSize, new Marker(), "Size");

				_plotDataAsSecondary = new CheckBoxEx(ServiceProvider);
				_plotDataAsSecondary.Text = Resources.ChartDataSmartPanel.PlotDataAsSecondary;
				_plotDataAsSecondary.CheckedChanged += OnUIControlChangedCallback;

				_plotDataAsLine = new RadioButtonEx(ServiceProvider);
				_plotDataAsLine.Checked = true;
				_plotDataAsLine.Indentions = 1;
				_plotDataAsLine.Text = Resources.ChartDataSmartPanel.PlotDataAsLine;
				_plotDataAsLine.CheckedChanged += OnUIControlChangedCallback;

				_plotDataAsPoint = new RadioButtonEx(ServiceProvider);
				_plotDataAsPoint.Indentions = 1;
				_plotDataAsPoint.Text = Resources.ChartDataSmartPanel.PlotDataAsPoint;
				_plotDataAsPoint.CheckedChanged += OnUIControlChangedCallback;

				Controls.Add(_labelMarker);
				if (Chart.Type != ChartType.DotPlot)
					Controls.Add(_markerType);

				Controls.Add(_markerSize);
				Controls.Add(_plotDataAsSecondary);
				Controls.Add(_plotDataAsLine);
				Controls.Add(_plotDataAsPoint);

				ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));

				_ownerList.SelectedChartSeriesChanged += OnSelectedChartSeriesChanged;
			}
		}

		void OnUIControlChangedCallback(object sender, EventArgs e)
		{
			if (_supressUIUpdates > 0)
				return;

			if (_ownerList.SelectedChartSeries == null)
				return;

			// If the secondary box is unchecked, the result is Auto whatever the radios show. If
			// it is checked, the Line radio gives Line and anything else gives Point.
			var plotType = (_plotDataAsSecondary.Checked ? (_plotDataAsLine.Checked ? ChartSeriesPlotType.Line : ChartSeriesPlotType.Point) : ChartSeriesPlotType.Auto);

			if (plotType != _ownerList.SelectedChartSeries.PlotType)
			{
				_ownerList.SelectedChartSeries.PlotType = plotType;
				// This brings the checkbox and radio states back in line with the PlotType just
				// stored.
				UpdatePlotTypeControls();
			}
		}

		void UpdatePlotTypeControls()
		{
			if (_ownerList.SelectedChartSeries == null)
			{
				_plotDataAsSecondary.Checked = false;
				_plotDataAsLine.Enabled = false;
				_plotDataAsPoint.Enabled = false;

				return;
			}

			// If the series has no data points, the controls keep whatever state they already had.
			if (_ownerList.SelectedChartSeries.DataPoints != null && _ownerList.SelectedChartSeries.DataPoints.Count > 0)
			{
				_plotDataAsSecondary.Checked = _ownerList.SelectedChartSeries.PlotType != ChartSeriesPlotType.Auto;
				_plotDataAsLine.Enabled = _plotDataAsSecondary.Checked;
				_plotDataAsPoint.Enabled = _plotDataAsSecondary.Checked;

				if (_plotDataAsSecondary.Checked)
				{
					_plotDataAsLine.Checked = (ChartSeriesPlotType.Line == _ownerList.SelectedChartSeries.PlotType);
					_plotDataAsPoint.Checked = (ChartSeriesPlotType.Point == _ownerList.SelectedChartSeries.PlotType);
				}
			}
		}

		void OnSelectedChartSeriesChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		void UpdateUI()
		{
			_supressUIUpdates++;

			try
			{
				UpdatePlotTypeControls();

				if (_ownerList.SelectedChartSeries == null || _ownerList.SelectedChartSeries.DataPoints == null || _ownerList.SelectedChartSeries.DataPoints.Count == 0)
				{
					// _markerType is null for DotPlot charts, so every use of it repeats the
					// chart-type test.
					if (Chart.Type != ChartType.DotPlot)
						_markerType.ComponentProperty = ComponentProperty.Create(new Marker(), "Type");

					_markerSize.ComponentProperty = ComponentProperty.Create(new Marker(), "Size");
				}
				else if (_ownerList.SelectedChartSeries.DataPoints != null && _ownerList.SelectedChartSeries.DataPoints.Count > 0)
				{
					// Only the first data point's Marker is bound, so edits made here apply to
					// that point alone.
					DesignDataPoint dataPoint = _ownerList.SelectedChartSeries.DataPoints[0];

					if (Chart.Type != ChartType.DotPlot)
						_markerType.ComponentProperty = ComponentProperty.Create(dataPoint.Marker, "Type");

					_markerSize.ComponentProperty = ComponentProperty.Create(dataPoint.Marker, "Size");
				}
			}

			finally
			{
				_supressUIUpdates--;
			}
		}

		public override Guid UserContext
		{
			get { return SmartPanelHelpConstants.ChartDataValuesSPDataMarkersContext; }
		}
		#endregion
	}
}
