/*
 * Rewrites a constant length expression by removing every space from its text and parsing the
 * result again; null, empty-string, inherited-value and non-constant expressions are returned
 * unchanged.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using System;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class LengthExpressionExtensions
    {

        public static ExpressionInfo NormalizeLengthExpression(this ExpressionInfo ei)
        {
            if ((ei != null) && !(ei.IsEmptyString) && !ei.IsInheritedValue() && ei.IsConstant)
            {
                var str = ei.ToString().Replace(" ", "");
                return ExpressionInfo.Parse(str);
            }
            return ei;
        }
    }
}
