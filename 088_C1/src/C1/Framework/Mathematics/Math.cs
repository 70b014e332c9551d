/*
 * Small integer and decimal helpers. They cover Euclid's greatest common divisor (used to reduce
 * fractions), a least common multiple built on it, conversions between relative and absolute
 * percentages, and rounding that sends halves away from zero.
 */
using System;

namespace C1.Framework.Mathematics
{
	internal static class Math
	{
		public static int CalculateGreatestCommonDivisor(int oneNumber, int anotherNumber)
		{
			// Euclid's algorithm starting from the larger argument. gcd(12, 18) runs 18 % 12 = 6
			// and 12 % 6 = 0, then returns 6; gcd(n, 0) returns n.
			int larger = ((oneNumber >= anotherNumber) ? oneNumber : anotherNumber);
			int smaller = ((larger == oneNumber) ? anotherNumber : oneNumber);
			while (smaller != 0)
			{
				int remainder = larger % smaller;
				larger = smaller;
				smaller = remainder;
			}
			return larger;
		}

		public static int CalculateLeaseCommonMultiple(int oneNumber, int anotherNumber)
		{
			// Example: lcm(4, 6) = 24 / 2 = 12. Two zero arguments give a zero divisor and throw
			// DivideByZeroException.
			return oneNumber * anotherNumber / CalculateGreatestCommonDivisor(oneNumber, anotherNumber);
		}

		public static double PercentageRelativeToAbsolute(double value)
		{
			if (value < -1.0)
			{
				throw new ArgumentException("Relative percentage must greater than or equal -1.0.", "value");
			}
			// Relative -1.0 maps to absolute 0.0, and 0.25 maps to 1.25.
			return value + 1.0;
		}

		public static double PercentageAbsoluteToRelative(double value)
		{
			if (value < -0.0)
			{
				// Only negative input is rejected. The result is relative, so 1.25 gives 0.25 and
				// 0.0 gives -1.0.
				throw new ArgumentException("Absolute percentage must greater than or equal 0.0.", "value");
			}
			return value - 1.0;
		}

		public static decimal Round(decimal value, int digits)
		{
			bool negative = value < 0m;
			if (negative)
			{
				value = decimal.Negate(value);
			}
			decimal d = default(decimal);
			if (digits > 0)
			{
				// For positive digits the integer part is split off and added back at the end, so
				// only the fraction gets scaled by powers of ten.
				d = decimal.Truncate(value);
				value -= d;
			}
			int scaleSteps = digits;
			while (scaleSteps != 0)
			{
				if (scaleSteps > 0)
				{
					value *= new decimal(10);
					scaleSteps--;
				}
				else if (scaleSteps < 0)
				{
					value /= new decimal(10);
					scaleSteps++;
				}
			}
			decimal d2 = decimal.Truncate(value);
			// Rounds the magnitude half up. With digits 2, -2.345 becomes 0.345, then 34.5, rounds
			// to 35, scales back to 0.35, gains 2 to give 2.35 and gets its sign back as -2.35.
			// With digits -2, 1234 scales to 12.34, rounds to 12 and returns 1200.
			if (value - d2 < new decimal(5, 0, 0, isNegative: false, 1))
			{
				value = d2;
			}
			else
			{
				value = d2 + decimal.One;
			}
			while (digits != 0)
			{
				if (digits > 0)
				{
					value /= new decimal(10);
					digits--;
				}
				else if (digits < 0)
				{
					value *= new decimal(10);
					digits++;
				}
			}
			if (d != decimal.Zero)
			{
				value += d;
			}
			if (negative)
			{
				value = decimal.Negate(value);
			}
			return value;
		}

		public static int Round(float paraNum)
		{
			if (paraNum > 0f)
			{
				// Adding 0.5 before the truncating cast rounds halves away from zero: 2.5 gives 3
				// and -2.5 gives -3.
				return (int)(paraNum + 0.5f);
			}
			return (int)(paraNum - 0.5f);
		}

		public static int Round(double paraNum)
		{
			if (paraNum > 0.0)
			{
				return (int)(paraNum + 0.5);
			}
			return (int)(paraNum - 0.5);
		}
	}
}
