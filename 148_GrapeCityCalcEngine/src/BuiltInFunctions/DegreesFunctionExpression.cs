/*
 * Converts one argument from radians to degrees by reading it as a number and storing the
 * context's Degrees result through the context-aware setter.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class DegreesFunctionExpression : OneArgumentFunctionExpression
    {
        public DegreesFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
            double a = operand.GetNumber(context, true);
            result.SetValue(context, context.Degrees(a));
        }
    }
}
