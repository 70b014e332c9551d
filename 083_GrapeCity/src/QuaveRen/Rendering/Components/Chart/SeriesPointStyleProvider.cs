/*
 * Supplies the base point style provider with category members, legend text and data points, read
 * from the chart's flattened series and category member lists and its data point collection.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    sealed class SeriesPointStyleProvider : SeriesPointStyleProviderBase
    {
        public SeriesPointStyleProvider(
            CoreChartBuilderBase chartBuilder, ChartType plotType, ChartSubtype plotSubType, int plainSeriesIndex
            )
            : base(chartBuilder, plotType, plotSubType, plainSeriesIndex)
        {
        }

        protected override IChartMember GetCategoryMember(int categoryIndex)
        {
            return Chart.PlainCategoryMembers[categoryIndex];
        }

        /// <summary>
        /// Uses the series member's full label and falls back to the fixed text "Series 1" when
        /// that label is null or empty, whatever the series index.
        /// </summary>
        protected override string GetLegendText(int plainSeriesIndex)
        {
            IChartMember seriesMember = Chart.PlainSeriesMembers[plainSeriesIndex];
            string label = GetFullMemberLabel(seriesMember);
            if (string.IsNullOrEmpty(label))
                label = "Series 1";

            return label;
        }

        /// <summary>
        /// The collection is indexed series first, then category.
        /// </summary>
        protected override IChartDataPoint GetDataPoint(int categoryMemberIndex, int plainSeriesIndex)
        {
            return Chart.DataPointCollection[plainSeriesIndex, categoryMemberIndex];
        }
    }
}
