/*
 * Converts a Roman numeral to its integer value for ARABIC, ignoring letter case and accepting one
 * leading minus sign. The scan runs from the rightmost character to the left and groups runs of
 * the same letter. A run is added when its letter value is at least the largest value seen so far.
 * A smaller run is held as a pending amount to subtract. Empty or blank text returns 0, while text
 * longer than 255 characters or a lone minus sign sets the Value error.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class ArabicFunction : NumberFunction
    {
        public ArabicFunction() : base(new string[]
        {
            "ARABIC"
        })
        {
            this.FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            string text = arguments.GetTextAt(context, 0);
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }

            text = text.Trim();
            if (text.Length == 0)
            {
                return 0;
            }

            if (text.Length > 255)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            int total = 0;
            bool negative = text[0] == '-';
            if (negative)
            {
                text = text.Substring(1);
                if (text.Length == 0)
                {
                    context.Error = CalcError.Value;
                    return 0;
                }
            }

            int index = text.Length - 1;
            int pending = 0;
            int groupValue = 0;
            int unit = 0;
            int lastUnit = -1;
            do
            {
                int groupEnd = index;
                // OR-ing with the space character (0x20) turns ASCII capitals into lowercase, so
                // 'X' and 'x' reach the same case label.
                char letter = (char)(text[index] | ' ');
                int previous;
                // Moves index left past every repeat of the current letter, so groupEnd - index is
                // the run length; for example, "III" gives 3.
                do
                {
                    previous = index - 1;
                    index = previous;
                } while (previous >= 0 && (text[index] | ' ') == letter);
                switch (letter)
                {
                    case 'i':
                        groupValue = groupEnd - index;
                        unit = 1;
                        break;
                    case 'v':
                        groupValue = (groupEnd - index) * 5;
                        unit = 5;
                        break;
                    case 'x':
                        groupValue = (groupEnd - index) * 10;
                        unit = 10;
                        break;
                    case 'l':
                        groupValue = (groupEnd - index) * 50;
                        unit = 50;
                        break;
                    case 'c':
                        groupValue = (groupEnd - index) * 100;
                        unit = 100;
                        break;
                    case 'd':
                        groupValue = (groupEnd - index) * 500;
                        unit = 500;
                        break;
                    case 'm':
                        groupValue = (groupEnd - index) * 1000;
                        unit = 1000;
                        break;
                    // An unrecognised character sets the Value error, but the scan still continues
                    // to the left end.
                    default:
                        context.Error = CalcError.Value;
                        break;
                }

                if (unit >= lastUnit)
                {
                    total += groupValue - pending;
                    lastUnit = unit;
                    pending = 0;
                }
                else
                {
                    pending += groupValue;
                }
            } while (index >= 0);
            // Smaller runs left pending at the far left are subtracted here; for example, "IV"
            // gives 5 - 1 = 4.
            if (pending != 0)
            {
                total -= pending;
            }

            if (negative)
            {
                total = -total;
            }

            return total;
        }
    }
}
