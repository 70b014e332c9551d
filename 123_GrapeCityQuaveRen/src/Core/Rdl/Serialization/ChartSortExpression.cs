/*
 * Holds one chart member sort key: a value expression and a sort direction.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ChartSortExpression
    {
        public ExpressionInfo Value = ExpressionInfo.EmptyString;

        public SortByDirection Direction;
    }
}
