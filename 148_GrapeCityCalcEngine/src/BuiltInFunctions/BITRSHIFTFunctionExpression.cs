/*
 * Shifts a non-negative whole number right by a positive shift count or left by a negative one.
 * The result is a double, and input out of range sets #NUM!.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class BITRSHIFTFunctionExpression : TwoArgumentsFunctionExpression
    {
        public BITRSHIFTFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            var number = context.CastToLongLossless(operand1.GetNumber(context, true));
            var shift = context.CastToInt(operand2.GetNumber(context, true));
            // The number and the result both stay within 0..0xFFFFFFFFFFFF, and the shift stays
            // within -53..53.
            if (number < 0 || number > 0xFFFFFFFFFFFF || 53 < shift || shift < -53)
            {
                context.Error = CalcError.Number;
                return;
            }
            if (0 <= shift)
                result.SetValue((double)(number >> shift));
            else if (number <= (0xFFFFFFFFFFFF >> -shift))
                result.SetValue((double)(number << -shift));
            else
                context.Error = CalcError.Number;
        }
    }
}
