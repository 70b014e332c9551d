/*
 * Adapts a report model chart series to the rendering IChartSeries interface, reading type and
 * subtype from the wrapped series and the value axis from the owning chart.
 */
using System;
using System.Linq;

using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart
{
    // Wraps PageReportModel.ChartSeries
    internal class ChartSeries : IChartSeries
    {
        private readonly IChart _chart;
        private readonly PageReportModel.ChartSeries _chartSeries;

        private IAxis _valueAxis;

        public ChartSeries(IChart chart, PageReportModel.ChartSeries chartSeries)
        {
            _chart = chart;
            _chartSeries = chartSeries;
        }

        public ChartType Type
        {
            get
            {
                // Column, Bar and DotPlot series plotted as lines or points report Line or
                // Scatter; every other case casts the model enum by its numeric value, so the two
                // enums must keep matching values.
                switch (_chartSeries.Type)
                {
                    case PageReportModel.ChartType.Column:
                    case PageReportModel.ChartType.Bar:
                    case PageReportModel.ChartType.DotPlot:
                        switch (_chartSeries.PlotType)
                        {
                            case PageReportModel.ChartSeriesPlotType.Line:
                                return ChartType.Line;
                            case PageReportModel.ChartSeriesPlotType.Point:
                                return ChartType.Scatter;
                        }
                        break;
                }
                return (ChartType)_chartSeries.Type;
            }
        }

        public ChartSubtype Subtype => (ChartSubtype)_chartSeries.Subtype;

        /// <summary>
        /// The axis is looked up by name on first read and cached; when no axis matches, null is
        /// not cached and the search runs again on the next read.
        /// </summary>
        public IAxis ValueAxis => _valueAxis ?? (_valueAxis = _chart.ChartValueAxes.FirstOrDefault(x => x.Name == _chartSeries.ValueAxisName));
    }
}
