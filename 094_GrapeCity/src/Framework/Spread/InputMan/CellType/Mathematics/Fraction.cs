using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Mathematics
{
    /// <summary>
    /// An exact ratio of two integers, used to turn page units and scales into the window and
    /// viewport extents of a device context without rounding.
    /// </summary>
    internal struct Fraction<T> where T : struct, IConvertible
    {
        private long _numerator;
        private long _denominator;

        public Fraction(T numerator, T denominator)
        {
            _numerator = Convert.ToInt64(numerator);
            _denominator = Convert.ToInt64(denominator);
            if (_denominator == 0)
                throw new DivideByZeroException("The denominator of a fraction cannot be zero.");
        }

        private Fraction(long numerator, long denominator)
        {
            _numerator = numerator;
            _denominator = denominator;
        }

        public T Numerator => (T)Convert.ChangeType(_numerator, typeof(T));

        public T Denominator => (T)Convert.ChangeType(_denominator, typeof(T));

        /// <summary>Divides numerator and denominator by their greatest common divisor; the sign goes to the numerator.</summary>
        public void Simplify()
        {
            long a = System.Math.Abs(_numerator), b = System.Math.Abs(_denominator);
            while (b != 0)
            {
                long t = a % b;
                a = b;
                b = t;
            }
            if (a > 1)
            {
                _numerator /= a;
                _denominator /= a;
            }
            if (_denominator < 0)
            {
                _numerator = -_numerator;
                _denominator = -_denominator;
            }
        }

        public static Fraction<T> operator *(Fraction<T> left, Fraction<T> right)
        {
            return new Fraction<T>(left._numerator * right._numerator, left._denominator * right._denominator);
        }

        public static explicit operator float(Fraction<T> value)
        {
            return (float)value._numerator / value._denominator;
        }

        public static explicit operator Fraction<T>(int value)
        {
            return new Fraction<T>(value, 1);
        }

        /// <summary>A decimal value as a fraction over a power of ten (up to six decimals), simplified.</summary>
        public static explicit operator Fraction<T>(float value)
        {
            long denominator = 1;
            double scaled = value;
            while (System.Math.Abs(scaled - System.Math.Round(scaled)) > 1e-6 && denominator < 1000000)
            {
                scaled *= 10;
                denominator *= 10;
            }
            Fraction<T> result = new Fraction<T>((long)System.Math.Round(scaled), denominator);
            result.Simplify();
            return result;
        }
    }

    /// <summary>How many inches one unit of a measure is, as exact fractions.</summary>
    internal static class MeasureConversionTable
    {
        /// <summary>1 mm = 5/127 in.</summary>
        public static readonly Fraction<int> InchPerMillimeter = new Fraction<int>(5, 127);

        /// <summary>1 document unit = 1/300 in.</summary>
        public static readonly Fraction<int> InchPerDocument = new Fraction<int>(1, 300);

        /// <summary>1 point = 1/72 in.</summary>
        public static readonly Fraction<int> InchPerPoint = new Fraction<int>(1, 72);
    }
}
