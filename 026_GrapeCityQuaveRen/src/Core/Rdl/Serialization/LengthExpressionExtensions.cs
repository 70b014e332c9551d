using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    // Expression normalization for json --> pbil.
    internal static class LengthExpressionExtensions
    {
        // Length expression could be defined in the report with spaces within, e.g. " 3pt ".
        // Remove spaces, otherwise the summ of "100% + 3pt" will be incorrectly evaluated.
        public static ExpressionInfo NormalizeLengthExpression(this ExpressionInfo ei)
        {
            // Only non-empty, non-inherited constants are rewritten, so " 3pt " becomes "3pt";
            // expressions and inherited values pass through unchanged.
            if (ei != null && !ei.IsEmptyString && !ei.IsInheritedValue() && ei.IsConstant) { return ExpressionInfo.Parse(ei.ToString().Replace(" ", "")); }
            return ei;
        }
    }
}
