namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// Bitwise AND of two non-negative integers of at most 48 bits.
    /// </summary>
    internal sealed class BITANDFunctionExpression : TwoArgumentsFunctionExpression
    {
        public BITANDFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            if (BitOrFunctionExpression.TryRead(context, operand1, operand2, out long number1, out long number2))
                result.SetValue((double)(number1 & number2));
        }
    }

    /// <summary>
    /// Bitwise OR of two non-negative integers of at most 48 bits.
    /// </summary>
    internal sealed class BitOrFunctionExpression : TwoArgumentsFunctionExpression
    {
        public BitOrFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            if (TryRead(context, operand1, operand2, out long number1, out long number2))
                result.SetValue((double)(number1 | number2));
        }

        internal static bool TryRead(EvaluationContext context, Value operand1, Value operand2, out long number1, out long number2)
        {
            double value1 = operand1.GetNumber(context, true);
            double value2 = operand2.GetNumber(context, true);
            number1 = number2 = 0;
            if (context.Error != CalcError.None)
                return false;
            if (value1 < 0 || value1 > 0xFFFFFFFFFFFF || value2 < 0 || value2 > 0xFFFFFFFFFFFF)
            {
                context.Error = CalcError.Number;
                return false;
            }
            number1 = context.CastToLongLossless(value1);
            number2 = context.CastToLongLossless(value2);
            return context.Error == CalcError.None;
        }
    }

    /// <summary>
    /// Shifts a non-negative integer of at most 48 bits left by a positive count or right by a
    /// negative one; the result must stay within 48 bits.
    /// </summary>
    internal sealed class BitLShiftFunctionExpression : TwoArgumentsFunctionExpression
    {
        public BitLShiftFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            var number = context.CastToLongLossless(operand1.GetNumber(context, true));
            var shift = context.CastToInt(operand2.GetNumber(context, true));
            if (context.Error != CalcError.None)
                return;
            if (number < 0 || number > 0xFFFFFFFFFFFF || shift > 53 || shift < -53)
            {
                context.Error = CalcError.Number;
                return;
            }
            long shifted = shift >= 0 ? number << shift : number >> -shift;
            if (shifted > 0xFFFFFFFFFFFF)
            {
                context.Error = CalcError.Number;
                return;
            }
            result.SetValue((double)shifted);
        }
    }
}
