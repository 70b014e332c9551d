/*
 * Supplies the concrete factories that CoreChartBuilderBase calls to obtain per-chart data, label
 * and point style providers. Each override builds a new object bound to the chart and the indexes
 * or format it is given; only the data point label provider also receives the chart data.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using ChartItems = GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    internal class CoreChartBuilder : CoreChartBuilderBase
    {
        /// <summary>
        /// Passes the same chart object as both of the base constructor's first two arguments.
        /// </summary>
        public CoreChartBuilder(IChart chart, IChartData chartData)
            : base(chart, chart, chartData)
        {
        }

        protected override ISeriesDataProvider CreateAxisXDataProvider() => new AxisXDataProvider(Chart);

        protected override ISeriesDataProvider CreateSeriesDataProvider(int seriesIndex, int valueIndex)
            => new SeriesDataProvider(Chart, seriesIndex, valueIndex);

        protected override ChartItems.IDataPointNameProvider CreateDataPointLabelProvider(int plainSeriesIndex, int dataValueIndexY)
            => new DataPointLabelProvider(Chart, ChartData, plainSeriesIndex, dataValueIndexY);

        protected override ChartItems.ILabelProvider CreateCategoryLabelProvider(string labelFormat)
            => new CategoryLabelProvider(Chart, labelFormat);
        /// <summary>
        /// Unlike the other factories, this one hands the builder itself, not the chart, to the new
        /// provider.
        /// </summary>
        protected override SeriesPointStyleProviderBase CreateSeriesPointStyleProvider(ChartType plotType, ChartSubtype plotSubType, int plainSeriesIndex)
            => new SeriesPointStyleProvider(this, plotType, plotSubType, plainSeriesIndex);
    }
}
