/*
 * Parses text as an integer in a radix from 2 to 36 for DECIMAL, using digits 0-9 followed by
 * letters in either case. Empty text returns 0, and text over 255 characters sets the Value error.
 * A leading minus, a bad radix, an out-of-range digit or overflow sets the Num error. A long
 * accumulator is multiplied by the radix before each digit is added.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class DecimalFunction : NumberFunction
    {
        public DecimalFunction() : base(new string[]
        {
            "DECIMAL"
        })
        {
            this.FixedArguments = new OperandList(new Operand[]
            {
                new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Number)
            });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            string text = arguments.GetTextAt(context, 0);
            double radixValue = arguments.GetNumberAt(context, 1);
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }

            if (text.Length > 255)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            if (text[0] == '-')
            {
                context.Error = CalcError.Num;
                return 0;
            }

            int radix = (int)radixValue;
            if (radix < 2 || radix > 36)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            long result = 0;
            int letterOffset = radix - 10 - 1;
            int lowerA = 97;
            int lowerZ = 122;
            int upperA = 65;
            int upperZ = 90;
            int maxLower = lowerA + letterOffset;
            int maxUpper = upperA + letterOffset;
            for (int i = 0; i < text.Length; i++)
            {
                // This check runs before the multiply. Past this bound, result*radix plus the
                // largest digit radix-1 could exceed long.MaxValue.
                if (result > (long.MaxValue - (radix - 1)) / radix)
                {
                    context.Error = CalcError.Num;
                    return 0;
                }

                result *= radix;
                char c = text[i];
                // OR-ing with 0x20 lowercases ASCII letters. Letters then subtract 87, so 'a' (97)
                // becomes 10. Anything below 'a' subtracts 48, so '0' becomes 0.
                int lowered = (int)(c | ' ');
                int digit = ((lowered - 97 >= 0) ? (lowered - 87) : (lowered - 48));
                // Rejects digits that are not below the radix; for example, 'g' maps to 16 and
                // fails in radix 16. Characters below '0' give a negative digit and also fail.
                if (digit < 0 || (double)digit >= radixValue)
                {
                    context.Error = CalcError.Num;
                    return 0;
                }

                // Applies only to a radix below 10. It rejects the character that spells the radix
                // itself, such as '8' in radix 8.
                if (radix < 10 && c == Convert.ToChar(radix.ToString()))
                {
                    context.Error = CalcError.Num;
                    return 0;
                }

                // maxLower and maxUpper cap letters at radix-11 positions past 'a' or 'A', so
                // radix 12 allows up to 'b'. For example, "FF" in radix 16 accumulates 15, then
                // 15*16 + 15 = 255.
                if (c >= lowerA && c <= lowerZ)
                {
                    if (c > maxLower)
                    {
                        context.Error = CalcError.Num;
                        return 0;
                    }

                    result += c - lowerA + 10;
                }
                else if (c >= upperA && c <= upperZ)
                {
                    if (c > maxUpper)
                    {
                        context.Error = CalcError.Num;
                        return 0;
                    }

                    result += c - upperA + 10;
                }
                else
                {
                    // Characters that are not letters add c - 48, which is their decimal digit
                    // value.
                    result += c - 48;
                }
            }

            return result;
        }
    }
}
