/*
 * Sums each of the two arguments with context.Sum and divides the first total by the second, so
 * totals 30 and 120 give 0.25; a second total of 0 gives a divide-by-zero error. It overrides the
 * whole-argument EvaluateAsMultiCells and refuses single-cell evaluation and single-function
 * wrapping, so each sum receives its argument as evaluated.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class PercentOfFunctionExpression : MultiArgumentsFunctionExpression
    {
        public PercentOfFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => false;

        internal sealed override bool ShouldWrapBySingleFunction(int expressionIndex) => false;

        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            Value value = context.GetValue(startIndex);
            double num = context.Sum(value);
            Value value2 = context.GetValue(startIndex + 1);
            double num2 = context.Sum(value2);
            if (num2 == 0.0)
            {
                context.Error = CalcError.DivideByZero;
            }
            else
            {
                result.SetValue(context, num / num2);
            }
        }
    }
}
