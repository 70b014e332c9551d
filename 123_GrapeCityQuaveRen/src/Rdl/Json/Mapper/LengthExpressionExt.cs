/*
 * Strips every space from constant length expressions, so a constant "1 in" is reparsed as "1in".
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
    internal static class LengthExpressionExt
	{
		public static ExpressionInfo NormalizeLengthExpression(this ExpressionInfo ei)
		{
			// Null, empty, inherited or non-constant expressions are returned unchanged.
			if (ei != null && !ei.IsEmptyString && !ei.IsInheritedValue() && ei.IsConstant)
				return ExpressionInfo.Parse(ei.ToString().Replace(" ", ""));
			return ei;
		}
	}
}
