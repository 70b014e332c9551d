/*
 * Double-valued fraction whose operators combine the terms with the same cross-multiplication
 * formulas as the int version, never reducing and never checking for zero. Simplify turns each
 * term into an exact int fraction through Fraction<int>, divides the two and stores the reduced
 * result back as doubles, so decimal terms become whole numbers.
 */
namespace C1.Framework.Mathematics
{
	internal struct Fraction
	{
		private double numerator;

		private double denominator;

		public Fraction(double numerator, double denominator)
		{
			this.numerator = numerator;
			this.denominator = denominator;
		}

		public double Numerator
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

		public double Denominator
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

		public static Fraction operator -(Fraction operand)
		{
			// Only the numerator changes sign; the denominator is kept as is.
			return new Fraction(-operand.Numerator, operand.Denominator);
		}

		public static Fraction operator +(Fraction left, Fraction right)
		{
			return new Fraction(left.Numerator * right.Denominator + right.Numerator * left.Denominator, left.Denominator * right.Denominator);
		}

		public static Fraction operator -(Fraction left, Fraction right)
		{
			return new Fraction(left.Numerator * right.Denominator - right.Numerator * left.Denominator, left.Denominator * right.Denominator);
		}

		public static Fraction operator *(Fraction left, Fraction right)
		{
			return new Fraction(left.Numerator * right.Numerator, left.Denominator * right.Denominator);
		}

		public static Fraction operator *(double left, Fraction right)
		{
			return new Fraction(left * right.Numerator, right.Denominator);
		}

		public static Fraction operator *(Fraction left, double right)
		{
			return new Fraction(left.Numerator * right, left.Denominator);
		}

		public static Fraction operator /(Fraction left, Fraction right)
		{
			return new Fraction(left.Numerator * right.Denominator, left.Denominator * right.Numerator);
		}

		public static Fraction operator /(double left, Fraction right)
		{
			return new Fraction(left * right.Denominator, right.Numerator);
		}

		public static Fraction operator /(Fraction left, double right)
		{
			return new Fraction(left.Numerator, left.Denominator * right);
		}

		public static Fraction operator !(Fraction value)
		{
			value.Simplify();
			return value;
		}

		public static implicit operator double(Fraction value)
		{
			// Plain IEEE division, so a zero denominator gives infinity or NaN.
			return value.Numerator / value.Denominator;
		}

		public static implicit operator Fraction(double value)
		{
			// Any double becomes value/1, which lets plain numbers mix freely with the fraction
			// operators.
			return new Fraction(value, 1.0);
		}

		public static Fraction Reverse(Fraction value)
		{
			// Swaps the terms; a zero numerator becomes a zero denominator.
			return new Fraction(value.Denominator, value.Numerator);
		}

		public void Simplify()
		{
			// Example: numerator 0.5 and denominator 1.5 become 1/2 and 3/2, dividing them gives
			// 2/6, and that reduces to 1/3. Both terms pass through the double-to-Fraction<int>
			// conversion, so terms outside int range throw and digits past the ninth decimal are
			// lost.
			Fraction<int> fraction = !(!(Fraction<int>)numerator / !(Fraction<int>)denominator);
			numerator = fraction.Numerator;
			denominator = fraction.Denominator;
		}
	}
}
