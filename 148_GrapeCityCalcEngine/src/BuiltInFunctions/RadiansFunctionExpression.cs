/*
 * Converts one argument from degrees to radians by reading it as a number and storing the
 * context's Radians result for that value.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class RadiansFunctionExpression : OneArgumentFunctionExpression
    {
        public RadiansFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
            double a = operand.GetNumber(context, true);
            result.SetValue(context.Radians(a));
        }
    }
}
