/*
 * Holds a chart title or message: its caption, alignment, position and style. It is centered by
 * default, with an empty caption and 8pt text.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal class ChartTitle
    {
        public ExpressionInfo TextAlign = ExpressionInfo.FromString("Center");
        public ExpressionInfo Position = ExpressionInfo.FromString("Center");
        public ExpressionInfo Caption = ExpressionInfo.EmptyString;
        public Style Style = new Style();
        public ChartTitle()
        {
            Style.FontSize = ExpressionInfo.Parse("8pt");
        }
    }
}
