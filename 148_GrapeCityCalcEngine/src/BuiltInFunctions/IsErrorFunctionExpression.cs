/*
 * Computes ISERROR. Any error on the operand, #N/A included, gives TRUE and clears the context
 * error, while no error gives FALSE. Single-cell evaluation is allowed when spilled arrays are
 * enabled or a single-cell formula is being calculated. The argument is wrapped only when implicit
 * intersection already applies to it.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class IsErrorFunctionExpression : OneArgumentFunctionExpression
    {
        public IsErrorFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return (context._enableSpilledArray || context._isCalculatingSingleCellFormula);
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return Expression.IsAppliedImplicitIntersection(GetExpression(expressionIndex));
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return Expression.IsAppliedImplicitIntersection(GetExpression(expressionIndex));
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            // Unlike ISERR, only the operand's error is examined, not the context error.
            var error = operand.GetError(context);
            switch (error)
            {
                case CalcError.None:
                    result.SetValue(false);
                    break;
                default:
                    result.SetValue(true);
                    context.SetErrorDirect(CalcError.None);
                    break;
            }
        }
    }
}
