/*
 * Lets every argument except the first be reduced to a single cell, and never wraps any argument
 * for single-cell evaluation.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class GroupByFunctionExpression : MultiArgumentsFunctionExpression
    {
        public GroupByFunctionExpression(Function function, Expression[] args) 
            : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
            => expressionIndex != 0;

        internal sealed override bool ShouldWrapBySingleFunction(int expressionIndex)
            => false; // GROUPBY doesn't support spill feature.
    }
}
