/*
 * Reports whether a chart's Type is Pie, Pyramid, Funnel or Doughnut; any other type gives false.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine;


namespace GrapeCity.QuaveRen.Rendering.Tools
{
	public static class PageReportModelExtensions
	{
		public static bool IsOneFigureChart(this PageReportModel.Chart Chart)
		{
			return Chart.Type == ChartType.Pie ||
				Chart.Type == ChartType.Pyramid ||
				Chart.Type == ChartType.Funnel ||
				Chart.Type == ChartType.Doughnut;
		}
	}
}
