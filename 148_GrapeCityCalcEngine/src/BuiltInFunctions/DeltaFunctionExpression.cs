/*
 * Evaluates DELTA. It reads one or two numbers, where the second defaults to 0, and returns 1 when
 * MathOptimizer.ApproxEqual considers them equal and 0 otherwise. The argument-handling overrides
 * delegate to the base class's shared Function helpers.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class DeltaFunctionExpression : MultiArgumentsFunctionExpression
    {
        public DeltaFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex,
            ref CellValue result, bool rebuild)
        {
            double operand2;
            double ret;
            // The context error is cleared only before reading the optional second argument. With
            // a single argument it is compared against 0.
            if (_arguments.Length == 2)
            {
                context.SetErrorDirect(CalcError.None);
                operand2 = context
                    .GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context);
            }
            else
            {
                operand2 = 0;
            }
            double operand1 =
                context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context);
            // Comparison goes through ApproxEqual rather than ==. For example, DELTA(5) gives 0
            // and DELTA(5, 5) gives 1.
            ret = MathOptimizer.ApproxEqual(operand1, operand2) ? 1 : 0;
            result.SetValue(ret);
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
