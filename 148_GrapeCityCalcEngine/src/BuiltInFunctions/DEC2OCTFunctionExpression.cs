/*
 * Evaluates DEC2OCT. It reads an optional places count that defaults to 1, reads the number and
 * range-checks both. It formats the number in base 8 through the context's shared StringBuilder
 * and rejects non-negative results longer than an explicit places value. Unlike the base-2 and
 * base-16 variants, it clears the context error only when a places argument is present.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal class DEC2OCTFunctionExpression : MultiArgumentsFunctionExpression
    {
        public DEC2OCTFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            int i;
            // Places counts only when a second argument exists and its expression type is nonzero.
            bool hasPlaces = (ExpressionCount == 2) && (_arguments[1]._exprType != 0);
            if (hasPlaces)
            {
                context.SetErrorDirect(CalcError.None);
                i = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
            }
            else
            {
                i = 1;
            }
            long f = context.CastToLong(context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context));

            if (context.Error == CalcError.None)
            {
                // The accepted range is −536870912..536870911, with places in 1..10. For example,
                // places 11 gives #NUM!.
                if ((f < -536870912) || (536870911 < f) || (i < 1 || 10 < i))
                {
                    context.Error = CalcError.Number;
                    return;
                }
                string tmp = CalcHelper.LongToString(context._stringBuilder, f, 8, i);
                context._stringBuilder.Length = 0;
                // This applies only to non-negative input with explicit places. For example, 8
                // formats to two octal digits, so with places 1 it gives #NUM!.
                if ((0 <= f) && (i < tmp.Length) && hasPlaces)
                {
                    context.Error = CalcError.Number;
                    return;
                }
                result.SetValue(context, tmp);
            }
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return FunctionIsSingleCellAllowable(context, expressionIndex, firstArgResultIndex);
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return FunctionShouldWrapBySingleFunction(expressionIndex);
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return FunctionIsAppliedImplicitIntersection(expressionIndex);
        }
    }
}
