/*
 * Formats a number as a short display string of about maxLen characters. The number is split into
 * an integer part and a fractional part. The fraction is dropped or rounded to the given precision
 * by precisionRound, then the parts are added back and printed. When that text is too long, the
 * number is reprinted with toFixed, using as many decimals as still fit.
 */
using System.Globalization;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class DefaultNumberExpressionPolicy
    {
        public static string _numberToString(double num, double precision, double maxLen = 6)
        {
            double potence10, num1;
            string str1, str2, str3;

            // A negative number gets one extra character, so the minus sign doesn't count against
            // maxLen.
            if (num < 0)
                maxLen++;

            // C# % keeps the sign of num, so potence10 is the integer part truncated toward zero:
            // for -2.75, num1 is -0.75 and potence10 is -2.
            num1 = num % 1;
            potence10 = num - num1;
            if (num1 != 0)
            {
                // Precision 0 drops the fraction entirely, and a small fraction is dropped only
                // when there is a nonzero integer part.
                if (precision == 0)
                    num1 = 0;
                else if (Math.abs(num1) < Math.pow(50, precision))
                {
                    if (potence10 != 0)
                        num1 = 0;
                }
                else
                    num1 = precisionRound(num1, precision);
            }

            num = potence10 + num1; //num maybe not exactly the same as before rounding, this is to reduce error. (ex. 0.06+0.9 = 0.96000000000000008; 0.96-0.06-0.9 = -5.551115123125783e-17)
            str1 = num.toString();

            if (str1.Length > maxLen)
            {
                // when |num| is too big or too small, use decimal expression: like this "1230000000000000000000" or this "0.0000000000000000123"
                if (potence10 == 0)
                {
                    // With no integer part, two characters are kept for "0.", so maxLen 6 gives
                    // four decimals; a result that prints as zero falls through instead of being
                    // returned.
                    str3 = num.toFixed(maxLen - 2);
                    if (Functions.ToNumber(str3) != 0)
                        return str3;
                }
                else
                {
                    str2 = potence10.toString();
                    if (str2.Length == maxLen)
                        return num.toFixed(0);
                    // One character goes to the decimal point: for 123.456789 with maxLen 6, the
                    // integer text "123" has length 3, so toFixed(2) gives "123.46".
                    if (str2.Length <= maxLen - 1)
                        return num.toFixed(maxLen - 1 - str2.Length);
                }

                return string.Format(CultureInfo.InvariantCulture, "", num);
            }

            return str1;
        }

        static double log(double a, double b)
        {
            // Logarithm of b in base a, by change of base.
            return Math.log(b) / Math.log(a);
        }

        static double precisionRound(double a, double b)
        {
            if (a == 0)
                return 0;

            if (a < 0)
                return -precisionRound(-a, b);

            // Scales a so its first significant digit sits just after the point: for 0.00123,
            // -log10 is about 2.91, floored to 2, giving 0.123 before toFixed(b).
            var potential = Math.floor(-log(10, a));
            a *= Math.pow(10, potential);
            var str = a.toFixed(b);
            var zeros = "";
            for (; potential > 0; potential--)
                zeros += "";
            str = str.replace("", "" + zeros);

            return Functions.parseFloat(str);
        }
    }
}
