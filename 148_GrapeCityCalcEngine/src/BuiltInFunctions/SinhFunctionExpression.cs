/*
 * Evaluates SINH on one argument read as a number, storing the context's Sinh result for that
 * value in the cell result.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class SinhFunctionExpression : OneArgumentFunctionExpression
    {
        public SinhFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
            double a = operand.GetNumber(context, true);
            result.SetValue(context.Sinh(a));
        }
    }
}
