/*
 * Computes ISERR. The result is TRUE when either the context or the operand carries an error other
 * than #N/A; for example, #DIV/0! gives TRUE and #N/A gives FALSE. The error is then cleared so
 * the boolean is what gets returned. Single-cell evaluation and argument wrapping follow the
 * spilled-array and implicit-intersection rules.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class IsErrFunctionExpression : OneArgumentFunctionExpression
    {
        public IsErrFunctionExpression(Function function, Expression[] args)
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
            // The context error is checked alongside the operand's own error.
            var error = operand.GetError(context);
            result.SetValue(
                (context.Error != CalcError.None && context.Error != CalcError.NotAvailable)
                || (error != CalcError.None && error != CalcError.NotAvailable));
            context.SetErrorDirect(CalcError.None);
        }
    }
}
