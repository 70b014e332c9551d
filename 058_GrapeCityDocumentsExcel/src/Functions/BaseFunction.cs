/*
 * Formats a non-negative whole number as text in a radix from 2 to 36 for BASE, padding it with
 * zeros on the left to a minimum length. Each argument is truncated toward zero by a cast. Values
 * out of range set the Num error and return empty text. Repeated division produces the digits
 * lowest first, and they are then reversed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class BaseFunction : TextFunction
    {
        public BaseFunction()
            : base(new string[] { "BASE" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, 0.0, false, false) });
        }

        public override string EvaluateText(EvalContext context, ArgumentReader arguments)
        {
            double numberValue = arguments.GetNumberAt(context, 0);
            double radixValue = arguments.GetNumberAt(context, 1);
            double minLengthValue = arguments.GetNumberAt(context, 2);
            long number = (long)numberValue;
            int radix = (int)radixValue;
            int minLength = (int)minLengthValue;
            // 2^53 is the point above which doubles no longer represent every integer exactly. A
            // radix of 36 or less lets each digit fit 0-9 followed by A-Z.
            if (number < 0 || number >= Math.Pow(2.0, 53.0) || radix < 2 || radix > 36 || minLength < 0 || minLength >= 256)
            {
                context.Error = CalcError.Num;
                return string.Empty;
            }

            if (number == 0)
            {
                return number.ToString().PadLeft(minLength, '0');
            }

            var digits = new System.Collections.Generic.List<long>();
            char letterBase = 'A';
            while (number != 0)
            {
                // A remainder of 10 or more maps to a letter counted from 'A', and a smaller one
                // maps to '0' + r (48 is '0'). For example, 255 in radix 16 gives remainders 15
                // and 15, which is "FF".
                long remainder = number % radix;
                number /= radix;
                if (remainder > 9)
                {
                    digits.Add((char)(letterBase + remainder - 10));
                }
                else
                {
                    digits.Add((char)(remainder + 48));
                }
            }

            // The reversal is needed because division yields the least significant digit first.
            digits.Reverse();
            var stringBuilder = new StringBuilder();
            for (int i = 0; i < digits.Count; i++)
            {
                stringBuilder.Append(((char)digits[i]).ToString());
            }

            // For example, BASE(5, 2, 8) builds "101" and pads it to "00000101".
            return (stringBuilder.Length < minLength) ? stringBuilder.ToString().PadLeft(minLength, '0') : stringBuilder.ToString();
        }
    }
}
