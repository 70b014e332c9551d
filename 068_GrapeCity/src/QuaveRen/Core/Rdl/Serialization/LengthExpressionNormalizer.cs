/*
 * Removes every space from a constant length expression by reparsing its text, and leaves null,
 * empty, inherited or non-constant expressions unchanged.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class LengthExpressionNormalizer
    {
        public static ExpressionInfo NormalizeLengthExpression(this ExpressionInfo ei)
        {
            if (ei == null || ei.IsEmptyString || ei.IsInheritedValue() || ei.IsConstant == false)
                return ei;

            // For example, a constant whose text is "1 in" is reparsed as "1in".
            return ExpressionInfo.Parse(ei.ToString().Replace(" ", ""));
        }
    }
}
