using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    static class ArithmeticHelpers
    {
        /// <summary>
        /// Both upper and lower case letters map to the same values, so lookups ignore case.
        /// </summary>
        internal static readonly Dictionary<char, int> RomanNumeralValues = new Dictionary<char, int>()
        {
            { 'M', 1000 },
            { 'D', 500 },
            { 'C', 100 },
            { 'L', 50 },
            { 'X', 10 },
            { 'V', 5 },
            { 'I', 1 },
            { 'm', 1000 },
            { 'd', 500 },
            { 'c', 100 },
            { 'l', 50 },
            { 'x', 10 },
            { 'v', 5 },
            { 'i', 1 },
        };

        /// <summary>
        /// 2 to the power of 27.
        /// </summary>
        internal const double TwoTo27 = 1 << 27; // 134217728

        /// <summary>
        /// Calculate the greatest common divisor.
        /// </summary>
        /// <param name="first">First value</param>
        /// <param name="second">Second value</param>
        /// <returns>Greatest common divisor</returns>
        public static long Renlabex(long first, long second)
        {
            long remainder;
            // Euclid's algorithm. With negative inputs the sign of the result follows the
            // remainders, and Renlabex(0,0) is 0.
            while (second != 0)
            {
                remainder = first % second;
                first = second;
                second = remainder;
            }
            return first;
        }

        public static bool IsNonScalarOrLogical(CalcReferenceBase reference)
        {
            if (reference.RefKind == ReferenceKind2.Reference)
            {
                if (reference.AreaCount > 1)
                    return true;
            }
            if (reference.ValueType == ValueKind2.Logical)
                return true;
            return false;
        }

        public static double GetSingleValue(EvalContext context, ArgumentReader reader, int index)
        {
            var value = reader.EvaluateAt(context, index);
            if (value.RefKind == ReferenceKind2.Reference)
            {
                if (value.AreaCount > 1 || value.RowCount > 1 || value.ColumnCount > 1)
                {
                    context.Error = CalcError.Value;
                    return 0;
                }
            }
            if (value.ValueType == ValueKind2.Logical)
            {
                context.Error = CalcError.Value;
                return 0;
            }
            return value.EvaluateNumber(context);
        }

        public static bool IsScalarValue(CalcReferenceBase reference)
        {
            if (reference.RefKind == ReferenceKind2.Reference)
            {
                // Multiple areas or more than one row or column are not allowed.
                if (reference.AreaCount > 1 || reference.RowCount > 1 || reference.ColumnCount > 1)
                    return false;
            }
            if (reference.ValueType == ValueKind2.Logical)
                return false;
            return true;
        }
        /// <summary>
        /// Narrow to Int32. Only set an error if it is out of range.
        /// </summary>
        /// <param name="value">Input value</param>
        public static int ToInt32Checked(ref CalcError error, double value)
        {
            int result = (int)value;
            if (result != value)
            {
                // Fractions inside the int range are truncated toward zero without any error; only
                // values at or beyond the limits fail.
                if (value <= int.MinValue || value >= int.MaxValue)
                {
                    if (error == CalcError.None)
                        error = CalcError.Num;
                    return 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Narrow down to int64. Only set an error if it is out of range.
        /// </summary>
        /// <param name="value">Input value</param>
        public static long ToInt64Checked(ref CalcError error, double value)
        {
            long result = (long)value;
            if (result != value)
            {
                if (value <= Int64.MinValue)
                {
                    if (error == CalcError.None)
                        error = CalcError.Num;
                    return 0;
                }
                else if (value >= Int64.MaxValue)
                {
                    if (error == CalcError.None)
                        error = CalcError.Num;
                    return 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Rounds away from zero (up) or toward zero to the specified number of digits.
        /// </summary>
        /// <param name="value">rounding target value </param>
        /// <param name="digits">Number of digits to round to. Only integers are valid.</param>
        /// <param name="up">Whether to round away from zero</param>
        public static double RoundToDigits(ref CalcError error, double value, double digits, bool up)
        {
            // Digits outside (-309, 325) are beyond double's exponent range. Large positive digits
            // return the value unchanged, and large negative ones return 0.
            if (digits > -309)
            {
                if (digits < 325)
                {
                    int places = ToInt32Checked(ref error, digits);
                    if (error != CalcError.None)
                        return 0;

                    double scale;
                    if (places < 0)
                    {
                        scale = NumericExtensions.PowerOfTen(-places);
                        value /= scale;
                    }
                    else
                    {
                        scale = NumericExtensions.PowerOfTen(places);
                        value *= scale;
                    }

                    double floor = System.Math.Floor(value);
                    // Already whole numbers skip rounding, so no tolerance shift is applied to
                    // them.
                    if (System.Math.Abs(value - floor) > 0.0)
                        if (value >= 0)
                        {
                            if (up)
                                value = NumericExtensions.CeilingWithTolerance(value);
                            else
                                value = NumericExtensions.FloorWithTolerance(value);
                        }
                        else
                        {
                            // For negatives, rounding away from zero means flooring: -2.3 up
                            // becomes -3.
                            if (up)
                                value = NumericExtensions.FloorWithTolerance(value);
                            else
                                value = NumericExtensions.CeilingWithTolerance(value);
                        }

                    if (places < 0)
                        value *= scale;
                    else
                        value /= scale;
                }
                return value;
            }

            // Far too many digits to the left: the result rounds to zero, rounding a non-zero value up is an error.
            if (up && value != 0)
            {
                error = CalcError.Num;
                return 0;
            }

            return 0;
        }
    }
}
