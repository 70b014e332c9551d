/*
 * Truncates a number toward zero to a given number of decimal places for TRUNC, where negative
 * digits truncate to the left of the decimal point. It scales by a power of ten, removes the
 * fraction by flooring positive values and ceiling negative ones, then scales back. Digits of -309
 * or less return 0, and digits of 325 or more return the number unchanged.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class TruncFunction : NumberFunction
    {
        public TruncFunction() : base(new string[] { "TRUNC" })
        {
            FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, 0.0, false, false) });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            double number = arguments.GetNumberAt(context, 0);
            double digits = arguments.GetNumberAt(context, 1);

            if (digits <= -309)
            {
                return 0;
            }

            if (digits < 325)
            {
                // The digit count is truncated to an int for the exponent, so digits 1.9 uses
                // 10^1.
                double factor = NumericExtensions.PowerOfTen(Math.Abs((int)digits));
                number = ((digits < 0d) ? (number / factor) : (number * factor));
                // For example, TRUNC(-123.456, 1) goes -1234.56 → -1234 → -123.4, and TRUNC(1234,
                // -2) goes 12.34 → 12 → 1200.
                number = ((number < 0d) ? ((double)NumericExtensions.CeilingWithTolerance(number)) : ((double)NumericExtensions.FloorWithTolerance(number)));
                number = ((digits < 0d) ? (number * factor) : (number / factor));
                return number;
            }

            return number;
        }
    }
}
