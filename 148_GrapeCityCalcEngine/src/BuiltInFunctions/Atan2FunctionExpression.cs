/*
 * Reads two arguments as numbers and passes them to the context's Atan2 helper in argument order,
 * the first as x and the second as y, storing the returned value.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class Atan2FunctionExpression : TwoArgumentsFunctionExpression
    {
        public Atan2FunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            double x = operand1.GetNumber(context);
            double y = operand2.GetNumber(context);
            result.SetValue(context.Atan2(x, y));
        }
    }
}
