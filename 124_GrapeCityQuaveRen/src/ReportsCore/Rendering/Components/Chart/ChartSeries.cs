/*
 * Wraps a report model series for the rendering layer, translating its chart type and resolving
 * its value axis against the owning chart's value axes by name.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart
{
	internal class ChartSeries : IChartSeries
	{
		private readonly Extensibility.Rendering.Components.Chart.IChart _chart;
		private readonly PageReportModel.ChartSeries _chartSeries;
		private Extensibility.Rendering.Components.Chart.IAxis _valueAxis;

		public ChartSeries(Extensibility.Rendering.Components.Chart.IChart chart, PageReportModel.ChartSeries chartSeries)
		{
			_chart = chart;
			_chartSeries = chartSeries;
		}

		public Extensibility.Rendering.Components.Chart.ChartType Type
		{
			get
			{
				switch (_chartSeries.Type)
				{
					case PageReportModel.ChartType.Point:
					case PageReportModel.ChartType.Figure:
						// Point and figure series with a line or dot plot type render as line or
						// dot-plot charts; any other plot type falls through to the model's own
						// type.
						switch (_chartSeries.PlotType)
						{
							case PageReportModel.ChartSeriesPlotType.Line:
								return Extensibility.Rendering.Components.Chart.ChartType.Line;

							case PageReportModel.ChartSeriesPlotType.Dot:
								return Extensibility.Rendering.Components.Chart.ChartType.DotPlot;
						}
						break;
				}
				return _chartSeries.Type;
			}
		}

		public Extensibility.Rendering.Components.Chart.ChartSubtype Subtype => _chartSeries.Subtype;

		/// <summary>
		/// The axis is found once and cached; when no axis name matches, the null result is not
		/// cached and the search runs again on the next read.
		/// </summary>
		public Extensibility.Rendering.Components.Chart.IAxis ValueAxis => _valueAxis ?? (_valueAxis = _chart.ChartValueAxes.FirstOrDefault(x => x.Name == _chartSeries.ValueAxisName));
	}
}
