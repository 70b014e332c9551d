/*
 * Holds one legend's title, maximum auto size, visibility, style, position and name.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ChartLegend
    {
        public ChartTitle Title;

        public ExpressionInfo MaxAutoSize;
        public ExpressionInfo Hidden = ExpressionInfo.Parse("false");
        public Style Style = new Style();
        public string Position = "Right";

        public string Name;

        public ChartLegend()
        {
            // Legend text defaults to 8pt, Hidden starts false and Position starts as Right.
            Style.FontSize = ExpressionInfo.FromString("8pt");
        }
    }
}
