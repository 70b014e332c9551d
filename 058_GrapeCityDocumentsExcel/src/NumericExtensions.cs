/*
 * Provides numeric helpers: tolerant floor and ceiling, 15-digit rounding, powers of ten,
 * factorial, compound-growth powers, and parsing and formatting of complex numbers in a+bi text
 * form. FloorWithTolerance and CeilingWithTolerance both use IsApproximatelyEqual, so a value
 * within a relative 2^-48 of an integer snaps to it. ParseComplexCell and TryGetComplex send cell
 * text to ParseComplex, whose FormatException isn't caught here. FormatComplex writes results back
 * with the same i or j suffix. The only shared state is the powers-of-ten table, built once when
 * the type initialises.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    static class NumericExtensions
    {
        /// <summary>
        /// Holds exact values for exponents 0 to 16; PowerOfTen falls back to Math.Pow for any
        /// other exponent, including negative ones.
        /// </summary>
        static readonly Dictionary<int, double> powersOfTen = CreatePowersOfTen();

        public static bool IsApproximatelyEqual(this double value, double other)
        {
            if (value == other)
                return true;
            // The tolerance is |value| / 2^48, about 3.6e-15 of the value, so a zero value matches
            // only an exact zero. Example: 2.9999999999999996 and 3 differ by 4.4e-16, well under
            // 2.9999999999999996 / 2^48 ≈ 1.07e-14.
            return System.Math.Abs(value - other) < System.Math.Abs(value) / 0x1000000000000;
        }

        /// <summary>
        /// Returns the lowest integer that corresponds to the input. As equal values may or may not be rounded up, we handle this exception.
        /// </summary>
        public static double FloorWithTolerance(this double value)
        {
            // Lowest integer
            double floor = System.Math.Floor(value);

            // Exceptions for equality checks
            if (value.IsApproximatelyEqual(floor + 1))
                return floor + 1;
            // For example, 2.9999999999999996 floors to 2 but is approximately 3, so 3 is
            // returned.
            return floor;
        }

        public static double RoundTo15Digits(this double value)
        {
            if (Double.IsNaN(value) || Double.IsInfinity(value))
            {
                return value;
            }
            else
            {
                // Formatting with "G15" and parsing back keeps 15 significant digits, so 0.1 + 0.2
                // (0.30000000000000004) becomes 0.3. Both steps use the current culture, so the
                // text round-trips.
                return Convert.ToDouble(value.ToString("G15"));
            }
        }

        /// <summary>
        /// Returns the maximum integer that corresponds to the input. As they may or may not be equal and rounded down, we handle this exception.
        /// </summary>
        public static double CeilingWithTolerance(this double value)
        {
            // maximum integer
            double ceiling = System.Math.Ceiling(value);

            // Exceptions for equality checks
            if (value.IsApproximatelyEqual(ceiling - 1))
                return ceiling - 1;
            // For example, 3.0000000000000004 ceils to 4 but is approximately 3, so 3 is returned.
            return ceiling;
        }

        private static Dictionary<int, double> CreatePowersOfTen()
        {
            return new Dictionary<int, double>(17)
            {
                { 0, 1d },
                { 1, 10d },
                { 2, 100d },
                { 3, 1000d },
                { 4, 10000d },
                { 5, 100000d },
                { 6, 1000000d },
                { 7, 10000000d },
                { 8, 100000000d },
                { 9, 1000000000d },
                { 10, 10000000000d },
                { 11, 100000000000d },
                { 12, 1000000000000d },
                { 13, 10000000000000d },
                { 14, 100000000000000d },
                { 15, 1000000000000000d },
                { 16, 10000000000000000d },
            };
        }

        /// <summary>
        /// Calculate factorial.
        /// </summary>
        public static double Factorial(long n)
        {
            double x = 1;
            // Multiplies from n down to 2, so an n of 0, 1 or any negative number returns 1. From
            // n = 171 on, the product passes double's range and becomes infinity.
            for (long i = n; i > 1; i--)
                x *= i;
            return x;
        }

        /// <summary>
        /// Returns 10 raised to the given power.
        /// </summary>
        public static double PowerOfTen(int n)
        {
            double x;
            if (powersOfTen.TryGetValue(n, out x))
                return x;

            return System.Math.Pow(10, n);
        }

        public static double ComputePower(double rate, double exponent)
        {
            double x;
            // For |rate| ≤ 0.5, (1 + rate)^exponent is computed as exp(exponent · log(1 + rate))
            // using LogOnePlus, which keeps precision when rate is tiny and 1 + rate would round.
            if (System.Math.Abs(rate) > 0.5)
            {
                x = System.Math.Pow(1 + rate, exponent);
            }
            else
            {
                x = System.Math.Exp(exponent * LogOnePlus(rate));
            }

            // Non-finite results are replaced. Positive infinity becomes double.MaxValue, negative
            // infinity becomes double.MinValue, and NaN becomes double.Epsilon; NaN arises, for
            // example, from a base below zero with a fractional exponent.
            if (double.IsPositiveInfinity(x))
            {
                x = double.MaxValue;
            }
            else if (double.IsNegativeInfinity(x))
            {
                x = double.MinValue;
            }
            else if (double.IsNaN(x))
            {
                x = double.Epsilon;
            }

            return x;
        }

        public static double LogOnePlus(double value)
        {
            // (1 + value - 1 - value) is the rounding error made when forming 1 + value, and
            // dividing it by 1 + value gives the first-order correction to the log. Example: value
            // 1e-17 gives 1 + value = 1 and error -1e-17, so the result is 0 + 1e-17.
            return System.Math.Log(1 + value) - (1 + value - 1 - value) / (1 + value);
        }

        public static System.Numerics.Complex ParseComplexCell(CalcValue value, out string suffix, ref CalcError error, CalcSettings settings)
        {
            var result = new System.Numerics.Complex();
            // Defaults to "i"; text containing a 'j' anywhere switches the suffix, so results can
            // be written back in the same form.
            suffix = "i";
            if (value.Type == ValueKind2.Text)
            {
                var text = value.GetText(settings);
                result = ParseComplex(text);
                if (text.IndexOf('j') >= 0)
                    suffix = "j";
            }
            else if (value.Type == ValueKind2.Number)
            {
                result = new System.Numerics.Complex(value.NumberValue, 0);
            }
            else if (value.Type == ValueKind2.Logical)
            {
                // Logicals give Value, error cells pass on their own error, and other types such
                // as empty give Num. Each is set only when no error is set yet, and the result
                // stays 0.
                if (error == CalcError.None)
                    error = CalcError.Value;
            }
            else if (value.Type == ValueKind2.Error)
            {
                if (error == CalcError.None)
                    error = value.ErrorValue;
            }
            else
            {
                if (error == CalcError.None)
                    error = CalcError.Num;
            }
            return result;
        }

        /// <summary>
        /// Scans text of the form [sign]real[sign imaginary](i|j) by hand. split marks where the
        /// imaginary part starts, or where the real part ends if there is no imaginary part;
        /// imaginaryLength covers the imaginary part including its sign and unit.
        /// </summary>
        public static System.Numerics.Complex ParseComplex(string s)
        {
            double real = 0d, imaginary = 0d;
            bool hasRealDigits = false;
            bool hasImaginaryDigits = false;
            bool hasImaginaryUnit = false;
            int split = 0, imaginaryLength = 0;
            int pos = 0;

            if (s == null)
            {
                throw new ArgumentNullException("s");
            }
            if (s.Length == 0)
                throw new FormatException();

            // Parse real part
            if (pos < s.Length && (s[pos] == '+' || s[pos] == '-'))
                pos++;

            // Before the decimal point
            while (pos < s.Length && char.IsDigit(s[pos]))
            {
                pos++;
                hasRealDigits = true;
            }

            // Decimal point
            if (pos < s.Length && s[pos] == '.')
                pos++;

            // After the decimal point
            while (pos < s.Length && char.IsDigit(s[pos]))
            {
                pos++;
                hasRealDigits = true;
            }

            // Exponent part
            if (pos < s.Length)
            {
                if (s[pos] == 'E' || s[pos] == 'e')
                {
                    pos++;
                    // An exponent marker clears the digit flag, so "1e" with no exponent digits
                    // fails later.
                    hasRealDigits = false;

                    // Sign
                    if (pos < s.Length && (s[pos] == '+' || s[pos] == '-'))
                        pos++;

                    while (pos < s.Length && char.IsDigit(s[pos]))
                    {
                        pos++;
                        hasRealDigits = true;
                    }
                }
            }

            // Parsing the imaginary part
            if (pos < s.Length && (s[pos] == '+' || s[pos] == '-'))
            {
                // A sign after the real part starts the imaginary part. For "3+4i", split is 1,
                // pos ends at 4 and imaginaryLength is 3.
                split = pos;
                pos++;

                // Before the decimal point
                while (pos < s.Length && char.IsDigit(s[pos]))
                {
                    pos++;
                    hasImaginaryDigits = true;
                }

                // Decimal point
                if (pos < s.Length && s[pos] == '.')
                    pos++;

                // After the decimal point
                while (pos < s.Length && char.IsDigit(s[pos]))
                {
                    pos++;
                    hasImaginaryDigits = true;
                }

                // Exponent part
                if (pos < s.Length)
                {
                    if (s[pos] == 'E' || s[pos] == 'e')
                    {
                        pos++;
                        hasImaginaryDigits = false;

                        // Sign
                        if (pos < s.Length && (s[pos] == '+' || s[pos] == '-'))
                            pos++;

                        while (pos < s.Length && char.IsDigit(s[pos]))
                        {
                            pos++;
                            hasImaginaryDigits = true;
                        }
                    }
                }

                // i | j
                if (pos < s.Length)
                {
                    if (s[pos] == 'i' || s[pos] == 'j')
                    {
                        pos++;
                        hasImaginaryUnit = true;
                    }
                }
                imaginaryLength = pos - split;
            }
            // Imaginary number only
            else if (pos < s.Length && (s[pos] == 'i' || s[pos] == 'j'))
            {
                pos++;
                imaginaryLength = pos;
                // A lone term ending in i or j is purely imaginary. The digits just scanned become
                // the imaginary digits, and split stays 0, so "5i" has imaginaryLength 2 and
                // yields 5i.
                hasImaginaryDigits = hasRealDigits;
                hasImaginaryUnit = true;
                hasRealDigits = false;
            }
            else
            {
                // With no imaginary part, everything scanned is real, so "5" gives split 1.
                split = pos;
            }

            // Check if there are any remaining strings
            if (pos < s.Length)
                throw new FormatException();

            // Conversion of real part
            if (split > 0)
            {
                // split is 0 when there is no real part, so "i" skips this step. A real part
                // without digits, such as "+" alone, throws.
                if (hasRealDigits)
                    real = double.Parse(s.Substring(0, split), InvariantFormats.e);
                else
                    throw new FormatException();
            }

            // Converting imaginary
            if (imaginaryLength > 0)
            {
                if (!hasImaginaryUnit)
                    throw new FormatException();
                // Bare units are handled first: "i" (length 1) is 1, "+i" or "2+i" is 1, and "-i"
                // or "2-i" is -1. Otherwise the text from split up to the unit is parsed, such as
                // "+4" from "3+4i"; digits with no unit, as in "3+4", throw above.
                if (imaginaryLength == 1)
                    imaginary = 1d;
                else if (imaginaryLength == 2 && s[split] == '+')
                    imaginary = 1d;
                else if (imaginaryLength == 2 && s[split] == '-')
                    imaginary = -1d;
                else if (hasImaginaryDigits)
                    imaginary = System.Double.Parse(s.Substring(split, imaginaryLength - 1), InvariantFormats.e);
                else
                    throw new FormatException();
            }
            return new System.Numerics.Complex(real, imaginary);
        }

        public static string FormatComplex(double real, double imaginary, string suffix)
        {
            // Rounds both parts to 15 digits first, so float noise doesn't show: an imaginary part
            // of 0.9999999999999999 prints as a bare unit.
            real = real.RoundTo15Digits();
            imaginary = imaginary.RoundTo15Digits();

            var builder = new System.Text.StringBuilder();
            // The real part is omitted for a purely imaginary number, but written when both parts
            // are zero, so the result is "0" rather than empty.
            if (real != 0 || imaginary == 0)
            {
                // Real part
                builder.Append(real.ToString(InvariantFormats.e));
            }
            // Coefficients of ±1 are dropped, with -1 writing only "-". A positive imaginary part
            // after a real part gets "+", and negative coefficients carry their own minus from
            // ToString. Examples: (3, 4, "i") gives "3+4i", (3, -1) gives "3-i", (0, -2.5) gives
            // "-2.5i", and (0, 1) gives "i".
            if (imaginary == -1)
            {
                builder.Append("-");
            }
            else if (real != 0 && imaginary > 0)
            {
                builder.Append("+");
            }
            if (imaginary != -1 && imaginary != 0 && imaginary != 1)
            {
                builder.Append(imaginary.ToString(InvariantFormats.e));
            }
            if (imaginary != 0)
            {
                builder.Append(suffix);
            }
            return builder.ToString();
        }

        public static bool TryGetComplex(ref CalcError error, CalcReferenceBase reference, out System.Numerics.Complex result)
        {
            result = new System.Numerics.Complex(0, 0);

            // An error reference sets the error if none is set yet and returns false. Values other
            // than number, logical and text return false without touching the error.
            if (reference.ValueType == ValueKind2.Error)
            {
                if (error == CalcError.None)
                    error = reference.ErrorValue;
                return false;
            }

            CalcValue value = reference.GetValue();
            if (value.Type == ValueKind2.Number)
            {
                result = new System.Numerics.Complex(value.NumberValue, 0);
            }
            else if (value.Type == ValueKind2.Logical)
            {
                // Logicals count as 1 or 0, unlike ParseComplexCell, which rejects them with
                // Value.
                result = new System.Numerics.Complex(value.LogicalValue ? 1 : 0, 0);
            }
            else if (value.Type == ValueKind2.Text)
            {
                value.GetText(reference.Context);
                // Text goes through ParseComplex, so malformed text throws a FormatException
                // instead of returning false.
                result = ParseComplex(value.TextValue);
            }
            else
            {
                result = 0;
                return false;
            }
            return true;
        }

        public static bool TryGetDouble(ref CalcError error, CalcReferenceBase reference, out double result)
        {
            result = 0;
            // A null reference counts as 0 and succeeds.
            if (reference == null)
            {
                result = 0;
                return true;
            }

            if (reference.ValueType == ValueKind2.Error)
            {
                if (error == CalcError.None)
                    error = reference.ErrorValue;
                return false;
            }

            CalcValue value = reference.GetValue();
            if (value.Type == ValueKind2.Number)
            {
                result = value.NumberValue;
            }
            else if (value.Type == ValueKind2.Logical)
            {
                result = value.LogicalValue ? 1 : 0;
            }
            else if (value.Type == ValueKind2.Text)
            {
                // Text is parsed with the culture of the reference's owner, and the outcome of
                // that parse becomes the return value.
                var text = value.GetText(reference.Context);
                // Convert strings to numbers no matter what
                return ValueConversion.TryParseNumeric(ref error, text, out result, reference.Owner.Culture);
            }
            else
            {
                // Other value types, such as empty, return false with result 0 and no error set.
                result = 0;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Whether the value is smaller in magnitude than the smallest normal double.
        /// </summary>
        public static bool IsSubnormal(double value)
        {
            return System.Math.Abs(value) < 2.2251e-308;
        }
    }
}
