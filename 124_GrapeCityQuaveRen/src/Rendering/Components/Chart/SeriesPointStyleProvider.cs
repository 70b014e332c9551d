/*
 * Supplies the base style provider with the chart's category members, legend text and data points
 * for one flat series index. Points come from the chart's data point collection, so they are built
 * lazily there.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using IStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    internal sealed class SeriesPointStyleProvider : SeriesPointStyleProviderBase
    {
        public SeriesPointStyleProvider(CoreChartBuilderBase chartBuilder, ChartType plotType, ChartSubtype plotSubType, int plainSeriesIndex)
            : base(chartBuilder, plotType, plotSubType, plainSeriesIndex)
        {
        }

        protected override IChartMember GetCategoryMember(int categoryIndex)
        {
            return Chart.PlainCategoryMembers[categoryIndex];
        }

        protected override string GetLegendText(int plainSeriesIndex)
        {
            string aLabel = GetFullMemberLabel(Chart.PlainSeriesMembers[plainSeriesIndex]);

            // A series with no label still needs legend text, so an empty or null label falls back
            // to a name numbered by the series index.
            if (string.IsNullOrEmpty(aLabel))
                aLabel = "Series " + (plainSeriesIndex + 1);

            return aLabel;
        }

        protected override IChartDataPoint GetDataPoint(int categoryMemberIndex, int plainSeriesIndex)
        {
            // The arguments are reversed on purpose: the collection takes the series index first,
            // then the category index.
            return Chart.DataPointCollection[plainSeriesIndex, categoryMemberIndex];
        }
    }
}
