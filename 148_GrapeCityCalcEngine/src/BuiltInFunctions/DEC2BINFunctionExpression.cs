/*
 * Evaluates DEC2BIN. It clears the context error, reads an optional places count that defaults to
 * 1, reads the number and range-checks both. It formats the number in base 2 through the context's
 * shared StringBuilder and rejects non-negative results that exceed an explicit places value. The
 * three argument-handling overrides delegate to the base class's shared Function helpers.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal class DEC2BINFunctionExpression : MultiArgumentsFunctionExpression
    {
        public DEC2BINFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            // Clearing first means the error check below reflects only this call's argument reads.
            context.SetErrorDirect(CalcError.None);
            int i;
            // Places is used only when a second argument exists and its expression type is
            // nonzero.
            bool hasPlaces = (ExpressionCount == 2) && (_arguments[1]._exprType != 0);
            if (hasPlaces)
            {
                i = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
            }
            else
            {
                i = 1;
            }
            long f = context.CastToLong(context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context));

            if (context.Error == CalcError.None)
            {
                // The number must be in −512..511 and places in 1..10. For example, 512 gives
                // #NUM!.
                if ((f < -512) || (511 < f) || (i < 1 || 10 < i))
                {
                    context.Error = CalcError.Number;
                    return;
                }
                // The shared builder is reset right after use so that later calls start empty.
                string tmp = CalcHelper.LongToString(context._stringBuilder, f, 2, i);
                context._stringBuilder.Length = 0;
                // This check applies only to non-negative numbers with an explicit places value.
                // For example, 9 formats to four binary digits, so with places 3 it gives #NUM!.
                // Negative numbers skip this check.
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
