/*
 * Fills in the factory methods of the base chart builder, so that each axis, series, label and
 * point-style provider it asks for is built over this builder's chart, with chart data and series
 * or value indexes where needed.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	internal class CoreChartBuilder : CoreChartBuilderBase
	{
		/// <summary>
		/// The same chart object is passed to both of the first two base parameters.
		/// </summary>
		public CoreChartBuilder(IChart chart, IChartData chartData, IDrawingCanvas canvas) : base(chart, chart, chartData, canvas)
		{
		}

		protected override ISeriesDataProvider CreateAxisXDataProvider()
		{
			return new AxisXDataProvider(Chart);
		}

		protected override ISeriesDataProvider CreateSeriesDataProvider(int seriesIndex, int valueIndex)
		{
			return new SeriesDataProvider(Chart, seriesIndex, valueIndex);
		}

		protected override IDataPointNameProvider CreateDataPointLabelProvider(int plainSeriesIndex, int dataValueIndexY)
		{
			return new DataPointLabelProvider(Chart, ChartData, plainSeriesIndex, dataValueIndexY);
		}

		protected override ILabelProvider CreateCategoryLabelProvider(string labelFormat)
		{
			return new CategoryLabelProvider(Chart, labelFormat);
		}

		protected override SeriesPointStyleProviderBase CreateSeriesPointStyleProvider(ChartType plotType, ChartSubtype plotSubType, int plainSeriesIndex)
		{
			// Receives this builder instead of the chart, unlike the other providers.
			return new SeriesPointStyleProvider(this, plotType, plotSubType, plainSeriesIndex);
		}
	}
}
