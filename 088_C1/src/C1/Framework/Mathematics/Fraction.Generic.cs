/*
 * Exact rational arithmetic over a generic component type, worked out only for int. Each operator
 * checks typeof(T) == typeof(int), unboxes the terms through object, computes with int and boxes
 * the result back. Any other T throws NotImplementedException. Arithmetic operators return
 * unreduced terms, and Simplify, or the ! operator on a copy, divides both terms by their greatest
 * common divisor from Math. The explicit conversion from double builds an integer fraction from
 * the decimal digits, and the double-based Fraction relies on it to simplify itself.
 */
using System;

namespace C1.Framework.Mathematics
{
	internal struct Fraction<T>
	{
		private T numerator;

		private T denominator;

		/// <summary>
		/// Stores both terms as given, with no reduction, no sign normalisation and no zero check
		/// on the denominator.
		/// </summary>
		public Fraction(T numerator, T denominator)
		{
			this.numerator = numerator;
			this.denominator = denominator;
		}

		/// <summary>
		/// Whole-number form n/1, and only an int T gets a denominator.
		/// </summary>
		public Fraction(T numerator)
		{
			this.numerator = numerator;
			if (typeof(T) == typeof(int))
			{
				denominator = (T)(object)1;
				return;
			}
			throw new NotImplementedException();
		}

		public T Numerator
		{
			get
			{
				return numerator;
			}
			set
			{
				numerator = value;
			}
		}

		public T Denominator
		{
			get
			{
				return denominator;
			}
			set
			{
				denominator = value;
			}
		}

		public static Fraction<T> operator -(Fraction<T> operand)
		{
			if (typeof(T) == typeof(int))
			{
				// Negation moves the sign into the numerator and keeps the denominator.
				return new Fraction<T>((T)(object)(0 - (int)(object)operand.Numerator), operand.Denominator);
			}
			throw new NotImplementedException();
		}

		public static Fraction<T> operator +(Fraction<T> left, Fraction<T> right)
		{
			if (typeof(T) == typeof(int))
			{
				int num = (int)(object)left.Numerator;
				int num2 = (int)(object)left.Denominator;
				int num3 = (int)(object)right.Numerator;
				int num4 = (int)(object)right.Denominator;
				// Cross-multiplies over the product of the denominators without reducing, so 1/2 +
				// 1/3 gives (1*3 + 1*2)/(2*3) = 5/6, while 1/2 + 1/2 gives 4/4.
				return new Fraction<T>((T)(object)(num * num4 + num3 * num2), (T)(object)(num2 * num4));
			}
			throw new NotImplementedException();
		}

		public static Fraction<T> operator -(Fraction<T> left, Fraction<T> right)
		{
			if (typeof(T) == typeof(int))
			{
				int num = (int)(object)left.Numerator;
				int num2 = (int)(object)left.Denominator;
				int num3 = (int)(object)right.Numerator;
				int num4 = (int)(object)right.Denominator;
				return new Fraction<T>((T)(object)(num * num4 - num3 * num2), (T)(object)(num2 * num4));
			}
			throw new NotImplementedException();
		}

		public static Fraction<T> operator *(Fraction<T> left, Fraction<T> right)
		{
			if (typeof(T) == typeof(int))
			{
				int num = (int)(object)left.Numerator;
				int num2 = (int)(object)left.Denominator;
				int num3 = (int)(object)right.Numerator;
				int num4 = (int)(object)right.Denominator;
				return new Fraction<T>((T)(object)(num * num3), (T)(object)(num2 * num4));
			}
			throw new NotImplementedException();
		}

		public static Fraction<T> operator *(T left, Fraction<T> right)
		{
			if (typeof(T) == typeof(int))
			{
				int num = (int)(object)left;
				int num2 = (int)(object)right.Numerator;
				return new Fraction<T>((T)(object)(num * num2), right.Denominator);
			}
			throw new NotImplementedException();
		}

		public static Fraction<T> operator *(Fraction<T> left, T right)
		{
			if (typeof(T) == typeof(int))
			{
				int num = (int)(object)left.Numerator;
				int num2 = (int)(object)right;
				return new Fraction<T>((T)(object)(num * num2), left.Denominator);
			}
			throw new NotImplementedException();
		}

		public static Fraction<T> operator /(Fraction<T> left, Fraction<T> right)
		{
			if (typeof(T) == typeof(int))
			{
				int num = (int)(object)left.Numerator;
				int num2 = (int)(object)left.Denominator;
				int num3 = (int)(object)right.Numerator;
				int num4 = (int)(object)right.Denominator;
				// Multiplies by the reciprocal, so (1/2) / (3/4) gives (1*4)/(2*3) = 4/6. A zero
				// numerator on the right produces a zero denominator here rather than an
				// exception.
				return new Fraction<T>((T)(object)(num * num4), (T)(object)(num2 * num3));
			}
			throw new NotImplementedException();
		}

		public static Fraction<T> operator /(T left, Fraction<T> right)
		{
			if (typeof(T) == typeof(int))
			{
				int num = (int)(object)left;
				int num2 = (int)(object)right.Denominator;
				// Computes left times the reciprocal of right, so 2 / (3/4) gives 8/3.
				return new Fraction<T>((T)(object)(num * num2), right.Numerator);
			}
			throw new NotImplementedException();
		}

		public static Fraction<T> operator /(Fraction<T> left, T right)
		{
			if (typeof(T) == typeof(int))
			{
				int num = (int)(object)left.Denominator;
				int num2 = (int)(object)right;
				// Scales only the denominator, so (3/4) / 2 gives 3/8.
				return new Fraction<T>(left.Numerator, (T)(object)(num * num2));
			}
			throw new NotImplementedException();
		}

		/// <summary>
		/// The operand arrives by value, so this reduces a copy and leaves the caller's fraction
		/// unchanged: !(4/6) returns 2/3.
		/// </summary>
		public static Fraction<T> operator !(Fraction<T> value)
		{
			value.Simplify();
			return value;
		}

		public static implicit operator double(Fraction<T> value)
		{
			if (typeof(T) == typeof(int))
			{
				int num = (int)(object)value.Numerator;
				int num2 = (int)(object)value.Denominator;
				// The int denominator is widened to double, so a zero denominator yields infinity
				// or NaN instead of throwing.
				return (double)num / num2;
			}
			throw new NotImplementedException();
		}

		public static implicit operator float(Fraction<T> value)
		{
			if (typeof(T) == typeof(int))
			{
				int num = (int)(object)value.Numerator;
				int num2 = (int)(object)value.Denominator;
				return (float)num / num2;
			}
			throw new NotImplementedException();
		}

		public static explicit operator Fraction<T>(double value)
		{
			if (typeof(T) == typeof(int))
			{
				// A double outside decimal range, or NaN, makes this conversion throw
				// OverflowException. The integer part d is split off so that only the fractional
				// digits get scaled.
				decimal num = (decimal)value;
				decimal d = System.Math.Truncate(num);
				num -= d;
				int num2 = 0;
				// Each pass multiplies the fractional part by ten. The loop stops once the part is
				// whole or another power of ten would pass int.MaxValue, which allows at most nine
				// passes, so digits beyond the ninth decimal are dropped by the int cast.
				while (num != System.Math.Truncate(num) && System.Math.Pow(10.0, num2 + 1) <= int.MaxValue)
				{
					num *= new decimal(100, 0, 0, isNegative: false, 1);
					num2++;
				}
				// The denominator is 10 to the number of loop passes, matching the digits moved
				// into num; decimals beyond int range are truncated.
				Fraction<T> fraction = new Fraction<T>((T)(object)(int)num, (T)(object)(int)System.Math.Pow(10.0, num2));
				// Example: 2.75 gives 75/100, which reduces to 3/4, and adding 2/1 then gives
				// 11/4. For -1.5 the reduction yields 1/-2 and the final result is 3/-2, so the
				// sign can end up on the denominator.
				fraction.Simplify();
				// Reducing first keeps the cross products small. The decimal-to-int cast of the
				// integer part throws OverflowException beyond int range.
				fraction += new Fraction<T>((T)(object)(int)d);
				fraction.Simplify();
				return fraction;
			}
			throw new NotImplementedException();
		}

		public static explicit operator Fraction<T>(float value)
		{
			return (Fraction<T>)(double)value;
		}

		public static Fraction<T> Reverse(Fraction<T> value)
		{
			// Swaps the terms, so a zero numerator becomes a zero denominator.
			return new Fraction<T>(value.Denominator, value.Numerator);
		}

		public void Simplify()
		{
			if (typeof(T) == typeof(int))
			{
				int val = (int)(object)numerator;
				int val2 = (int)(object)denominator;
				// The divisor's sign follows C# remainder rules, so it can be negative and flip
				// the signs of both terms. 0/5 reduces to 0/1, while 0/0 has divisor 0 and the
				// division throws DivideByZeroException.
				int num = Math.CalculateGreatestCommonDivisor(val, val2);
				numerator = (T)(object)(val / num);
				denominator = (T)(object)(val2 / num);
				return;
			}
			throw new NotImplementedException();
		}
	}
}
