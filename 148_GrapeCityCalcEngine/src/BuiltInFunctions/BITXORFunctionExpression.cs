/*
 * Computes the bitwise XOR of two numbers after checking that both lie in 0..0xFFFFFFFFFFFF, and
 * sets #NUM! otherwise.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class BITXORFunctionExpression : TwoArgumentsFunctionExpression
    {
        public BITXORFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            var number1 = operand1.GetNumber(context, true);
            var number2 = operand2.GetNumber(context, true);
            // The range check runs on the doubles, so the cast to long only sees values within the
            // bound.
            if (number1 < 0 || 0xFFFFFFFFFFFF < number1 || 0xFFFFFFFFFFFF < number2 || number2 < 0)
            {
                context.Error = CalcError.Number;
                return;
            }
            result.SetValue((double)(context.CastToLongLossless(number1) ^ context.CastToLongLossless(number2)));
        }
    }
}
