namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// BIN2DEC: a binary number of up to 10 digits, the 10th being the sign of a two's complement
    /// number, as a decimal number.
    /// </summary>
    internal class Bin2DecFunctionExpression : MultiArgumentsFunctionExpression
    {
        public Bin2DecFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            long value = ReadBinary(context, context.GetValue(startIndex));
            if (context.Error == CalcError.None)
                Write(context, value, ref result, startIndex);
        }

        protected virtual void Write(EvaluationContext context, long value, ref CellValue result, int startIndex)
        {
            result.SetValue((double)value);
        }

        /// <summary>
        /// Reads the binary text of a value; a number is read as its digits. #NUM! when it is no
        /// binary number of at most 10 digits.
        /// </summary>
        internal static long ReadBinary(EvaluationContext context, Value operand)
        {
            if (operand._valueType >= ValueType.ValuesArray)
                operand.ReadValueFromNonPrimitive(context);
            switch (operand._valueType)
            {
                case ValueType.Error:
                    context.Error = operand._error;
                    return 0;
                case ValueType.Logical:
                    context.Error = CalcError.Value;
                    return 0;
            }
            string text = operand.GetText(context, true);
            if (text.Length > 10)
            {
                context.Error = CalcError.Number;
                return 0;
            }
            long value = 0;
            foreach (char c in text)
            {
                if (c != '0' && c != '1')
                {
                    context.Error = CalcError.Number;
                    return 0;
                }
                value = (value << 1) | (long)(c - '0');
            }
            // A 10th digit of 1 is the sign: 1111111111 is -1.
            if (text.Length == 10 && text[0] == '1')
                value -= 1024;
            return value;
        }

        /// <summary>
        /// Writes value in radix, a negative value as the two's complement of totalDigits digits;
        /// places (when given) pads a non-negative value and must leave room for it.
        /// </summary>
        internal void WriteInRadix(EvaluationContext context, long value, int radix, int totalDigits, ref CellValue result, int startIndex)
        {
            int places = 0;
            bool hasPlaces = ExpressionCount == 2 && _arguments[1]._exprType != ExpressionTypes.Empty;
            if (hasPlaces)
            {
                places = context.CastToInt(context.GetValue(startIndex + 1).GetNumber(context, true));
                if (context.Error != CalcError.None)
                    return;
                if (places < 1 || places > 10)
                {
                    context.Error = CalcError.Number;
                    return;
                }
            }
            if (value < 0)
            {
                long modulus = 1;
                for (int i = 0; i < totalDigits; i++)
                    modulus *= radix;
                result.SetValue(CalcHelper.LongToString(context._stringBuilder, value + modulus, radix, 0));
                context._stringBuilder.Length = 0;
                return;
            }
            string text = CalcHelper.LongToString(context._stringBuilder, value, radix, places);
            context._stringBuilder.Length = 0;
            if (hasPlaces && text.Length > places)
            {
                context.Error = CalcError.Number;
                return;
            }
            result.SetValue(text);
        }
    }

    /// <summary>
    /// BIN2HEX(number, [places]).
    /// </summary>
    internal sealed class Bin2HexFunctionExpression : Bin2DecFunctionExpression
    {
        public Bin2HexFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void Write(EvaluationContext context, long value, ref CellValue result, int startIndex)
        {
            WriteInRadix(context, value, 16, 10, ref result, startIndex);
        }
    }

    /// <summary>
    /// BIN2OCT(number, [places]).
    /// </summary>
    internal sealed class Bin2OctFunctionExpression : Bin2DecFunctionExpression
    {
        public Bin2OctFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void Write(EvaluationContext context, long value, ref CellValue result, int startIndex)
        {
            WriteInRadix(context, value, 8, 10, ref result, startIndex);
        }
    }
}
