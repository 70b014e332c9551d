/*
 * Shows an element name and output editor for the first data point of the series selected in the
 * owning series list. The editor is rebound on each SelectedChartSeriesChanged.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;
using DesignerActionUI = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartDataSeriesValuesDataOutputPage : ChartPageBase
	{
		private ChildPanelHeadingLabel _headingLabel;
		private ChartSeriesListPage _ownerList;
		private ElementNameAndOutputEditor _outputEditor;

		public ChartDataSeriesValuesDataOutputPage(ChartDesigner chartDesigner, ChartSeriesListPage ownerList)
			: base(chartDesigner, "DataOutput_Panel")
		{
			_ownerList = ownerList;
			this.InitializeComponent();
			this.UpdateUI();
		}

		/// <summary>
		/// A new, unattached DataPoint gives the editor a display target until a real series is
		/// selected.
		/// </summary>
		private void InitializeComponent()
		{
			//For Display purpose only
			var dataPoint =
				new PageReportModel.DataPoint();
			_outputEditor = new ElementNameAndOutputEditor(ServiceProvider, dataPoint, false, false);

			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				_headingLabel.Text = ChartDataSmartPanel.DataOutput;
				Controls.Add(_headingLabel);
				Controls.Add(_outputEditor);

				_ownerList.SelectedChartSeriesChanged
					+= new EventHandler(OnSelectedChartSeriesChanged);
			}
		}

		private void OnSelectedChartSeriesChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// With no selection, a blank DataPoint is bound. With a selected series but no usable
		/// first data point, the current binding stays.
		/// </summary>
		private void UpdateUI()
		{
			if (_ownerList.SelectedChartSeries == null)
			{
				_outputEditor.RebindComponent(new PageReportModel.DataPoint());
				return;
			}
			if (IsSelectedChartSeriesValid)
			{
				_outputEditor.RebindComponent(_ownerList.SelectedChartSeries.DataPoints[0]);
			}
		}

		private bool IsSelectedChartSeriesValid
		{
			get
			{
				// Same check as on the action page: series, DataPoints list, at least one point
				// and a non-null first point.
				return (_ownerList.SelectedChartSeries != null &&
					_ownerList.SelectedChartSeries.DataPoints != null && 
					_ownerList.SelectedChartSeries.DataPoints.Count > 0 && 
					_ownerList.SelectedChartSeries.DataPoints[0] != null);
			}
		}

		public override Guid UserContext
		{
			get
			{
				return SmartPanelHelpConstants.ChartDataValuesSPDataOutputContext;
			}
		}
	}
}
