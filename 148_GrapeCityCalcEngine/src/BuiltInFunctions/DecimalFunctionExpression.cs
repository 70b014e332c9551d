/*
 * Evaluates DECIMAL by parsing the text operand in the radix given by the second operand. That
 * radix is truncated to an int.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class DecimalFunctionExpression : TwoArgumentsFunctionExpression
    {
        public DecimalFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            string text = operand1.GetText(context, true);
            int radix = context.CastToInt(operand2.GetNumber(context, true));

            // A radix outside 2..36, or text that does not parse in that radix, gives #NUM!.
            if (radix >= 2 && radix <= 36 && CalcHelper.TryConvertToNumber(text, radix, out double ret))
            {
                result.SetValue(context, ret);
            }
            else
            {
                context.Error = CalcError.Number;
            }
        }
    }
}
