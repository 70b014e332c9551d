/*
 * Edits the action of the first data point of the series selected in the owning series list. The
 * editor is rebound whenever the list raises SelectedChartSeriesChanged. With no series selected,
 * the editor shows a fresh blank action.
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
	/// <summary>
	/// This page corresponds to the DataSeriesAction page
	/// </summary>
	internal class ChartDataSeriesValuesActionPage : ChartPageBase
	{
		private  ActionEditor _actionEditor;
		private ChartSeriesListPage _ownerList;
		private  ChildPanelHeadingLabel _headingLabel;

		public ChartDataSeriesValuesActionPage(ChartDesigner chartDesigner, ChartSeriesListPage ownerList)
			: base(chartDesigner, "SeriesValues_Panel")
		{
			_ownerList = ownerList;
			this.InitializeComponent();
			this.UpdateUI() ;
		}

		/// <summary>
		/// A placeholder action wrapped for the chart gives the editor something to show before
		/// UpdateUI binds a real data point. The handler subscription ties this page's content to
		/// the owner list's selection.
		/// </summary>
		private  void InitializeComponent()
		{
			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			PageReportModel.Action action = new PageReportModel.Action();
			DesignAction	designAction = new DesignAction(this.Chart, action);
			 _actionEditor= new ActionEditor(ServiceProvider,designAction,false);

			using (new SuspendLayoutTransaction(this,true))
			{
				Controls.Clear();

				_headingLabel.Text = ChartDataSmartPanel.ChartSeriesValuesNavigationHeader;
				this.Controls.Add(_headingLabel);
				Controls.Add(_actionEditor);

				_ownerList.SelectedChartSeriesChanged
					+= new EventHandler(OnSelectedChartSeriesChanged);
			}
		}


		private void OnSelectedChartSeriesChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// If a series is selected but has no usable first data point, the editor keeps whatever it
		/// showed before.
		/// </summary>
		private void UpdateUI()
		{
			if (_ownerList.SelectedChartSeries == null)
			{
				_actionEditor.SetAction(new DesignAction(this.Chart, new PageReportModel.Action()));
				return;
			}

			if (this.IsSelectedChartSeriesValid == false)
			{
				return;
			}
			
				DesignDataPoint dataPoint =
					_ownerList.SelectedChartSeries.DataPoints[0];
				// Wraps the existing Action of the first data point, so edits apply to that data
				// point.
				DesignAction designAction = new DesignAction(this.Chart.Site, dataPoint,
					dataPoint.Action);
				_actionEditor.SetAction(designAction);
				
		}


		private bool IsSelectedChartSeriesValid
		{
			get
			{
				// True only when a series is selected, its DataPoints list exists, has at least
				// one entry and the first entry is non-null.
				return(_ownerList.SelectedChartSeries != null && 
					_ownerList.SelectedChartSeries.DataPoints != null && 
					_ownerList.SelectedChartSeries.DataPoints.Count > 0 && 
					_ownerList.SelectedChartSeries.DataPoints[0] != null);
			}
		}

		public override Guid UserContext
		{
			get
			{
				return SmartPanelHelpConstants.ChartDataSeriesGroupsSPDataOutputContext;
			}
		}
	}
}
