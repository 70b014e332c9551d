/*
 * Computes ISNA. The result is TRUE when the context or the operand holds #N/A, and FALSE for any
 * other value or error. The error is cleared afterwards so the boolean is returned. Single-cell
 * evaluation and argument wrapping follow the spilled-array and implicit-intersection rules used
 * by the other IS functions here.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class IsNAFunctionExpression : OneArgumentFunctionExpression
    {
        public IsNAFunctionExpression(Function function, Expression[] args)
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
            var error = operand.GetError(context);
            // The context error is checked as well as the operand's own error.
            result.SetValue(context.Error == CalcError.NotAvailable || error == CalcError.NotAvailable);
            context.SetErrorDirect(CalcError.None);
        }
    }
}
