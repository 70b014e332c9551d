/*
 * Takes the square root of one argument with System.Math.Sqrt. A negative value sets the Number
 * error and returns without a result, while zero passes the check and yields 0.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class SqrtFunctionExpression : OneArgumentFunctionExpression
    {
        public SqrtFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            var valueNb = operand.GetNumber(context);
            if (valueNb < 0)
            {
                context.Error = CalcError.Number;
                return;
            }
            result.SetValue(context, System.Math.Sqrt(valueNb));
        }
    }
}
