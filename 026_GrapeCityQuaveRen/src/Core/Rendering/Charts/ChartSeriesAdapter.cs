/*
 * Adapts a page-report model chart series to the IChartSeries rendering interface. Type remaps
 * Area, Bar and DotPlot series by their plot type, and ValueAxis finds the chart's value axis by
 * name and caches it.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
#pragma warning disable CS1591
    internal class ChartSeriesAdapter : IChartSeries
    {
        private readonly IChart _chart;
        private readonly GrapeCity.QuaveRen.PageReportModel.ChartSeries _chartSeries;
        private IAxis _valueAxis;

        public ChartSeriesAdapter(IChart chart, GrapeCity.QuaveRen.PageReportModel.ChartSeries chartSeries)
        {
            _chart = chart;
            _chartSeries = chartSeries;
        }

        public ChartType Type
        {
            get
            {
                switch (_chartSeries.Type)
                {
                    case GrapeCity.QuaveRen.PageReportModel.ChartType.Area:
                    case GrapeCity.QuaveRen.PageReportModel.ChartType.Bar:
                    case GrapeCity.QuaveRen.PageReportModel.ChartType.DotPlot:
                        // Only these three model types consult PlotType: Line plots become Line
                        // charts and Point plots become DotPlot charts.
                        switch (_chartSeries.PlotType)
                        {
                            case GrapeCity.QuaveRen.PageReportModel.ChartSeriesPlotType.Line:
                                return ChartType.Line;
                            case GrapeCity.QuaveRen.PageReportModel.ChartSeriesPlotType.Point:
                                return ChartType.DotPlot;
                        }
                        break;
                }
                // Other types, and these three with any other plot type, are cast directly, so
                // this relies on the model and rendering ChartType enums sharing numeric values.
                return (ChartType)_chartSeries.Type;
            }
        }

        public ChartSubtype Subtype => (ChartSubtype)_chartSeries.Subtype;

        /// <summary>
        /// Keeps the first axis whose Name equals ValueAxisName. A null result is not stored, so
        /// the search is repeated on every access while no axis matches.
        /// </summary>
        public IAxis ValueAxis => _valueAxis ?? (_valueAxis = _chart.ChartValueAxes.FirstOrDefault(IsSeriesValueAxis));

        private bool IsSeriesValueAxis(IAxis x)
        {
            return x.Name == _chartSeries.ValueAxisName;
        }
    }
#pragma warning restore
}
