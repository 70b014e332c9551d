/*
 * Hosts a ChartSeriesValuesEditControl filling the page. It is fed the selected series and its
 * static member from the owning series list, both at construction and on each
 * SelectedChartSeriesChanged.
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
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartDataSeriesValuesEditPage : ChartPageBase
	{
		private ChartSeriesValuesEditControl seriesValuesEditControl;
		private ChartSeriesListPage _ownerList;

		public ChartDataSeriesValuesEditPage(ChartDesigner chartDesigner, ChartSeriesListPage ownerList) 
			: base(chartDesigner, "Edit_Panel")
		{
			_ownerList = ownerList;
			InitializeComponent();
			// The static member is assigned before the series, the same order the change handler
			// uses.
			seriesValuesEditControl.CurrentDesignStaticMember = _ownerList.SelectedSeriesStaticMember;
			seriesValuesEditControl.CurrentSeries = _ownerList.SelectedChartSeries;
		}

		private void InitializeComponent()
		{
			this.seriesValuesEditControl = new ChartSeriesValuesEditControl(this.ChartDesigner);
			seriesValuesEditControl.Dock = DockStyle.Fill;
			Controls.Add(seriesValuesEditControl);
			_ownerList.SelectedChartSeriesChanged += new EventHandler(OnSelectedChartSeriesChanged);
		}

		private void OnSelectedChartSeriesChanged(object sender, EventArgs e)
		{
			// Casting to object compares references without any overloaded equality operator. The
			// control is reassigned only when a different series is selected.
			if ((object)this.seriesValuesEditControl.CurrentSeries != (object)_ownerList.SelectedChartSeries)
			{
				this.seriesValuesEditControl.CurrentDesignStaticMember = _ownerList.SelectedSeriesStaticMember;
				this.seriesValuesEditControl.CurrentSeries = _ownerList.SelectedChartSeries;
			}
		}

		public override Guid UserContext
		{
			get
			{
				return SmartPanelHelpConstants.ChartDataSPValuesContext;
			}
		}

		protected override void OnIsActiveChanged()
		{
			base.OnIsActiveChanged();
			//When the controls are inactive, we don't refresh.
			//Now if the series changes or the registry changes we need refresh call
			if (this.IsActive)
			{
				// Refreshes the edit control only when the page becomes active.
				seriesValuesEditControl.RefreshUIControls();
			}
		}
	}
}
