/*
 * Supplies the concrete data, label and style providers that ChartLayoutBuilder requests through
 * its factory methods, each built around the chart given to the constructor.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Image;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class ChartProviders : ChartLayoutBuilder
    {
        /// <summary>
        /// The same chart object fills both of the base constructor's first two parameters.
        /// </summary>
        public ChartProviders(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart chart, ChartDataBase chartData, IDrawingCanvas canvas) : base(chart, chart, chartData, canvas)
        {
            
        }

        protected override SeriesValues CreateAxisXDataProvider()
        {
            return new CategoryData(this.Chart);
        }

        /// <summary>
        /// Returns a new provider on every call; nothing is cached here, so each series and value
        /// index pair gets its own instance.
        /// </summary>
        protected override SeriesValues CreateSeriesDataProvider(int seriesIndex, int valueIndex)
        {
            return new SeriesPointData(this.Chart, seriesIndex, valueIndex);
        }

        protected override DataPointLabelProviderBase CreateDataPointLabelProvider(int plainSeriesIndex, int dataValueIndexY)
        {
            return new PointLabelProvider(this.Chart, ChartDataSource, plainSeriesIndex, dataValueIndexY);
        }

        protected override AxisLabelProvider CreateCategoryLabelProvider(string labelFormat)
        {
            return new CategoryLabelProvider(this.Chart, labelFormat);
        }

        /// <summary>
        /// Passes the builder itself, not just the chart, so the returned provider holds a
        /// reference to this builder.
        /// </summary>
        protected override SeriesPointStyleProvider CreateSeriesPointStyleProvider(ChartType plotType, ChartSubtype plotSubType, int plainSeriesIndex)
        {
            return new PlainSeriesChart(this, plotType, plotSubType, plainSeriesIndex);
        }
    }
}
