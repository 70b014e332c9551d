/*
 * Evaluates DEC2HEX. It clears the context error, reads an optional places count that defaults to
 * 1, reads the number and range-checks both. It formats the number in base 16 through the
 * context's shared StringBuilder and rejects non-negative results longer than an explicit places
 * value. The argument-handling overrides delegate to the base class's shared Function helpers.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal class DEC2HEXFunctionExpression : MultiArgumentsFunctionExpression
    {
        public DEC2HEXFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            context.SetErrorDirect(CalcError.None);
            int i;
            // Places counts only when a second argument exists and its expression type is nonzero.
            // Otherwise it is 1.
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
                // The accepted range is −549755813888..549755813887, with places in 1..10. Any
                // value outside either range gives #NUM!.
                if ((f < -549755813888) || (549755813887 < f) || (i < 1 || 10 < i))
                {
                    context.Error = CalcError.Number;
                    return;
                }
                // The number is converted in radix 16, and the shared builder is emptied
                // afterwards so it can be reused.
                string tmp = CalcHelper.LongToString(context._stringBuilder, f, 16, i);
                context._stringBuilder.Length = 0;
                // This applies only to non-negative input with explicit places. For example, 255
                // formats to two hex digits, so with places 1 it gives #NUM!.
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
