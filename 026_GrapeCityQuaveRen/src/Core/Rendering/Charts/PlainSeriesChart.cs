using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Represents a series for plain chart data that will be translated into objects for this series.
    /// </summary>
    internal sealed class PlainSeriesChart : SeriesPointStyleProvider
    {
        public PlainSeriesChart(ChartLayoutBuilder chartBuilder, ChartType plotType, ChartSubtype plotSubType, int plainSeriesIndex)
            : base(chartBuilder, plotType, plotSubType, plainSeriesIndex)
        {
        }

        protected override IChartMember GetCategoryMember(int categoryIndex)
        {
            // The category index is used as is, so it must lie within PlainCategoryMembers.
            return Chart.PlainCategoryMembers[categoryIndex];
        }

        protected override string GetLegendText(int plainSeriesIndex)
        {
            // The legend text comes from the series member's label. A null or empty label falls
            // back to a name numbered by the series index, e.g. "Series 2" for index 1.
            var memberName = BuildCategoryLabel(Chart.PlainSeriesMembers[plainSeriesIndex]);
            return string.IsNullOrEmpty(memberName) ? "Series " + (plainSeriesIndex + 1) : memberName;
        }

        protected override IChartDataPoint GetDataPoint(int categoryMemberIndex, int plainSeriesIndex)
        {
            // The collection is indexed by series first, then by category, which is the reverse of
            // this method's parameter order.
            return Chart.DataPointCollection[plainSeriesIndex, categoryMemberIndex];
        }
    }
}
