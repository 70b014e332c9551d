/*
 * Evaluates TANH on one argument read as a number, storing the context's Tanh result for that
 * value in the cell result.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class TanhFunctionExpression : OneArgumentFunctionExpression
    {
        public TanhFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
            double a = operand.GetNumber(context, true);
            result.SetValue(context.Tanh(a));
        }
    }
}
