/*
 * Reads base and exponent as numbers and stores the context's Power of them only when neither read
 * set context.Error; otherwise the error stays on the context and result is not set.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class PowerFunctionExpression : TwoArgumentsFunctionExpression
    {
        public PowerFunctionExpression(Function function, Expression[] args)
          : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            double number = operand1.GetNumber(context);
            double num2 = operand2.GetNumber(context);
            if (context.Error == CalcError.None)
            {
                result.SetValue(context, context.Power(number, num2));
            }
        }
    }
}
