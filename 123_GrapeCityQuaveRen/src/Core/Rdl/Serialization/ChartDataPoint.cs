/*
 * Holds one chart data point: its values, tooltip, label, action, style, marker, output mode and
 * legend entry.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ChartDataPoint
    {
        /// <summary>
        /// Unlike the nested objects below, the values start null until assigned.
        /// </summary>
        public ChartDataPointValues ChartDataPointValues;
        public ExpressionInfo ToolTip = ExpressionInfo.EmptyString;
        public string DataElementName;

        public ChartDataLabel ChartDataLabel = new ChartDataLabel();

        public Action Action = new Action();

        public Style Style = new Style();

        public ChartMarker Marker = new ChartMarker();

        public DataElementOutput DataElementOutput = DataElementOutput.Output;

        public ChartLegendItem ChartItemInLegend = new ChartLegendItem();

        public ChartDataPoint()
        {
            // The constructor gives the border color an empty-string default on the point's new
            // Style.
            Style.BorderColor.Default = ExpressionInfo.FromString(string.Empty);
        }
    }
}
