/*
 * Extension methods that give doubles JavaScript-style toFixed and toString formatting. toFixed
 * and the single-argument toString use the invariant culture, so the decimal separator is always a
 * period.
 */
using System;

namespace GrapeCity.DataVisualization.TypeScript
{
    public static class NumberExtension
    {
        /// <summary>
        /// Rounds half away from zero first, so the format string only pads. For example, 1.25 with
        /// 1 digit builds "0.0", rounds to 1.3 and returns "1.3". Null digits means 0 and format
        /// "0", so 2.5 gives "3".
        /// </summary>
        public static string toFixed(this double num, double? digits = null)
        {
            if (!digits.HasValue)
            {
                digits = 0;
            }

            int c = Convert.ToInt32(digits);

            var digits_format = ((c == 0) ? "0" : "0.") + new string('0', c);
            double rounded = System.Math.Round(num, c, MidpointRounding.AwayFromZero);
            return (rounded.ToString(digits_format, System.Globalization.CultureInfo.InvariantCulture));
        }

        public static string toString(this double num)
        {
            return num.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A null value throws ArgumentNullException instead of returning a string.
        /// </summary>
        public static string toString(this double? num)
        {
            if (!num.HasValue)
            {
                throw new ArgumentNullException();
            }

            return toString(num.Value);
        }

        /// <summary>
        /// NaN returns "NaN". Other bases truncate to long and go through Convert.ToString, which
        /// accepts only bases 2, 8, 10 and 16, e.g. 10.7 in base 2 gives "1010".
        /// </summary>
        public static string toString(this double num, int toBase = 10)
        {
            if (double.IsNaN(num))
            {
                return "NaN";
            }

            if (toBase != 16)
            {
                return Convert.ToString((long)num, toBase);
            }

            return toString(num);
        }
    }
}
