/*
 * Defines only argument rules: every argument but the first may be evaluated as a single cell, and
 * no argument is wrapped by the single function.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class PivotByFunctionExpression : MultiArgumentsFunctionExpression
    {
        public PivotByFunctionExpression(Function function, Expression[] args) : base(function, args) { }
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => expressionIndex != 0;
        internal sealed override bool ShouldWrapBySingleFunction(int expressionIndex) => false;
    }
}
