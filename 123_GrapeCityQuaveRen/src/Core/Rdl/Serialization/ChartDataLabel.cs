/*
 * Holds a data label's position, visibility, rotation, style, value and tooltip.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ChartDataLabel
    {
        public ExpressionInfo Position;

        /// <summary>
        /// Labels start hidden because Visible is parsed from false. Value and Tooltip start as
        /// empty expressions.
        /// </summary>
        public ExpressionInfo Visible = ExpressionInfo.Parse("false");

        public ExpressionInfo Rotation;

        public Style Style = new Style();

        public ExpressionInfo Value = ExpressionInfo.EmptyString;

        public ExpressionInfo Tooltip = ExpressionInfo.EmptyString;
    }
}
