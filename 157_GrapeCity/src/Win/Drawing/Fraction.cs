/*
 * Represents a rational number as an int numerator and denominator, and gives it the arithmetic,
 * comparison and conversion operators of a number. Arithmetic operators build a new Fraction by
 * cross-multiplying and do not reduce the result. The ~ operator reduces a copy through Simplify
 * and a Euclidean greatest common divisor. Comparisons reduce both sides, divide them and compare
 * the quotient's numerator with its denominator. Conversions from double and float go through
 * decimal, scale the fractional digits by powers of ten and reduce the result, while conversions
 * to double and float simply divide.
 */
namespace GrapeCity.Win.Drawing
{
    internal struct Fraction
    {
        /// <summary>
        /// Both parts are stored exactly as given, and nothing keeps the pair reduced, so 2/4 and
        /// 1/2 stay different states until ~ or Simplify is applied.
        /// </summary>
        private int _Numerator;
        private int _Denominator;

        /// <summary>
        /// 自分を初期化します。 
        ///  
        /// </summary>
        /// <param name="Numerator">分子。</param>
        /// <param name="Denominator">分母。</param>
        public Fraction(int Numerator, int Denominator)
        {
            _Numerator = Numerator;
            _Denominator = Denominator;
        }

        /// <summary>
        /// 自分を初期化します。 
        ///  
        /// </summary>
        /// <param name="Integer">整数。</param>
        public Fraction(int Integer)
        {
            _Numerator = Integer;
            // A whole number n is stored as n/1, so 3 becomes 3/1.
            _Denominator = 1;
        }

        /// <summary>
        /// 分子を取得または設定します。 
        ///  
        /// </summary>
        public int Numerator
        {
            get
            {
                return _Numerator;
            }
            set
            {
                _Numerator = value;
            }
        }

        /// <summary>
        /// 分母を取得または設定します。 
        ///  
        /// </summary>
        public int Denominator
        {
            get
            {
                return _Denominator;
            }
            set
            {
                _Denominator = value;
            }
        }

        /// <summary>
        /// 単項算術反転演算。 
        ///  
        /// </summary>
        /// <param name="operand">オペランド。</param>
        /// <returns>新しい Fraction。</returns>
        public static Fraction operator -(Fraction operand)
        {
            // Only the numerator's sign flips, so 3/4 becomes -3/4, and a negative denominator
            // stays as it is.
            return new Fraction(-operand.Numerator, operand.Denominator);
        }

        /// <summary>
        /// 加算。 
        ///  
        /// </summary>
        /// <param name="left">左辺。</param>
        /// <param name="right">右辺。</param>
        /// <returns>新しい Fraction。</returns>
        public static Fraction operator +(Fraction left, Fraction right)
        {
            // Cross-multiplies over the product of the denominators without reducing: 1/2 + 1/3
            // gives (1*3 + 1*2)/(2*3) = 5/6, while 1/2 + 1/2 gives 4/4 rather than 1/1.
            return new Fraction(left.Numerator * right.Denominator + right.Numerator * left.Denominator, left.Denominator * right.Denominator);
        }

        /// <summary>
        /// 減算。 
        ///  
        /// </summary>
        /// <param name="left">左辺。</param>
        /// <param name="right">右辺。</param>
        /// <returns>新しい Fraction。</returns>
        public static Fraction operator -(Fraction left, Fraction right)
        {
            // Works like addition with the second product subtracted: 1/2 - 1/3 gives (3 - 2)/6 =
            // 1/6.
            return new Fraction(left.Numerator * right.Denominator - right.Numerator * left.Denominator, left.Denominator * right.Denominator);
        }

        /// <summary>
        /// 乗算。 
        ///  
        /// </summary>
        /// <param name="left">左辺。</param>
        /// <param name="right">右辺。</param>
        /// <returns>新しい Fraction。</returns>
        public static Fraction operator *(Fraction left, Fraction right)
        {
            // Multiplies numerators and denominators separately, so 2/3 * 3/4 gives 6/12, left
            // unreduced.
            return new Fraction(left.Numerator * right.Numerator, left.Denominator * right.Denominator);
        }
        /// <summary>
        /// The int scales only the numerator: 3 * 1/4 gives 3/4.
        /// </summary>
        public static Fraction operator *(int left, Fraction right)
        {
            return new Fraction(left * right.Numerator, right.Denominator);
        }

        public static Fraction operator *(Fraction left, int right)
        {
            return new Fraction(left.Numerator * right, left.Denominator);
        }

        /// <summary>
        /// 除算。 
        ///  
        /// </summary>
        /// <param name="left">左辺。</param>
        /// <param name="right">右辺。</param>
        /// <returns>新しい Fraction。</returns>
        public static Fraction operator /(Fraction left, Fraction right)
        {
            // Multiplies by the flipped right side: 1/2 / 3/4 gives (1*4)/(2*3) = 4/6. No integer
            // division happens, so a right side with numerator 0 yields a denominator of 0 rather
            // than an exception.
            return new Fraction(left.Numerator * right.Denominator, left.Denominator * right.Numerator);
        }

        public static Fraction operator /(int left, Fraction right)
        {
            // The int multiplies the right side's denominator, which becomes the new numerator: 2
            // / (3/4) gives 8/3.
            return new Fraction(left * right.Denominator, right.Numerator);
        }

        public static Fraction operator /(Fraction left, int right)
        {
            // The int multiplies only the denominator: (3/4) / 2 gives 3/8.
            return new Fraction(left.Numerator, left.Denominator * right);
        }


        /// <summary>
        /// 単項の約分演算。分子と分母を最大公約数で割ります。
        /// </summary>
        public static Fraction operator ~(Fraction value)
        {
            // value is a copy of the caller's struct, so Simplify changes only this copy and the
            // operand itself stays unreduced.
            value.Simplify();
            return value;
        }

        private static Fraction CompareQuotient(Fraction left, Fraction right)
        {
            Fraction l = ~left;
            Fraction r = ~right;
            // Flipping both signs keeps the value but moves the minus sign to the numerator, so
            // -1/-2 becomes 1/2.
            if (l.Denominator < 0) l = new Fraction(-l.Numerator, -l.Denominator);
            if (r.Denominator < 0) r = new Fraction(-r.Numerator, -r.Denominator);
            return l / r;
        }

        // 比較演算子
        public static bool operator >(Fraction left, Fraction right)
        { Fraction newOperand = CompareQuotient(left, right); return newOperand.Numerator > newOperand.Denominator; }
        /// <summary>
        /// Each comparison reduces both sides, divides them, and compares the quotient's numerator
        /// with its denominator. For example, 3/4 &gt; 1/2 gives 6/4, and 6 &gt; 4. Both sides are
        /// given positive denominators first, so the test keeps its meaning for negative values.
        /// </summary>
        public static bool operator >=(Fraction left, Fraction right)
        { Fraction newOperand = CompareQuotient(left, right); return newOperand.Numerator >= newOperand.Denominator; }
        public static bool operator <(Fraction left, Fraction right)
        { Fraction newOperand = CompareQuotient(left, right); return newOperand.Numerator < newOperand.Denominator; }
        public static bool operator <=(Fraction left, Fraction right)
        { Fraction newOperand = CompareQuotient(left, right); return newOperand.Numerator <= newOperand.Denominator; }
        /// <summary>
        /// Equality reduces both sides and checks that their quotient is one: 2/4 == 1/2 reduces to
        /// 1/2 / 1/2 = 2/2, and 2 equals 2. Unlike the ordering operators, this does not normalize
        /// the signs.
        /// </summary>
        public static bool operator ==(Fraction left, Fraction right)
        { Fraction newOperand = ~left / ~right; return newOperand.Numerator == newOperand.Denominator; }
        public static bool operator !=(Fraction left, Fraction right)
        { Fraction newOperand = ~left / ~right; return newOperand.Numerator != newOperand.Denominator; }


        /// <summary>
        /// double へのキャスト。 
        ///  
        /// </summary>
        /// <param name="value">値。 </param>
        /// <returns>新しい Double。 </returns>
        public static implicit operator double(Fraction value)
        {
            // Converts by floating division, so 1/3 becomes about 0.3333 and the exact value is
            // lost.
            return (double)value.Numerator / (double)value.Denominator;
        }

        /// <summary>
        /// float へのキャスト。 
        ///  
        /// </summary>
        /// <param name="value">値。 </param>
        /// <returns>新しい Float。 </returns>
        public static implicit operator float(Fraction value)
        {
            return (float)value.Numerator / (float)value.Denominator;
        }
        /// <summary>
        /// Splits the value into an integer part and a fractional part. The fraction's digits are
        /// shifted left one decimal place at a time until no fraction remains, and the digits are
        /// then placed over the matching power of ten. For 2.75, Integer is 2, and the fraction
        /// 0.75 becomes 75 after two steps. Then 75/100 reduces to 3/4, and 3/4 + 2/1 gives 11/4.
        /// </summary>
        private static Fraction FromDecimal(decimal decimalValue)
        {
            decimal Integer = System.Math.Truncate(decimalValue);
            decimalValue -= Integer;
            int Power = 0;
            // The cap of nine places keeps 10^Power within int range. Any digits past the ninth
            // place are dropped when (int) truncates the decimal.
            while ((decimalValue != System.Math.Truncate(decimalValue)) && (Power < 9))
            {
                decimalValue *= 10.0M;
                Power += 1;
            }
            Fraction newFraction = ~new Fraction((int)decimalValue, (int)System.Math.Pow(10.0,Power));
            newFraction = ~(newFraction + new Fraction((int)Integer));
            return newFraction;
        }

        /// <summary>
        /// double へのキャスト。 
        ///  
        /// </summary>
        /// <param name="value">値。 </param>
        /// <returns>新しい Fraction。 </returns>
        public static explicit operator Fraction(double value)
        {
            // value を浮動小数点から10進に変換します。

            if (value > 0)
            {
                // 正の場合、丸めます。
                return FromDecimal((decimal)(value + double.Epsilon));
            }
            else if (value < 0)
            {
                // 負の場合、丸めます。
                return FromDecimal((decimal)(value - double.Epsilon));
            }
            // Zero maps to 0/1. NaN also reaches this line, because it fails both tests.
            return new Fraction(0);
        }

        /// <summary>
        /// float へのキャスト。 
        ///  
        /// </summary>
        /// <param name="value">値。 </param>
        /// <returns>新しい Fraction。 </returns>
        public static explicit operator Fraction(float value)
        {
            if (value > 0)
            {
                // Adds the smallest positive float toward the sign of value, then converts through
                // decimal. That cast keeps at most seven significant digits, so 0.1f reaches
                // FromDecimal as 0.1 and becomes 1/10.
                return FromDecimal((decimal)(value + float.Epsilon));
            }
            else if (value < 0)
            {
                return FromDecimal((decimal)(value - float.Epsilon));
            }
            return new Fraction(0);
        }

        /// <summary>
        /// int へのキャスト。 
        ///  
        /// </summary>
        /// <param name="value">値。 </param>
        /// <returns>新しい Fraction。 </returns>
        public static implicit operator Fraction(int value)
        {
            return new Fraction(value);
        }

        /// <summary>
        /// 左右の逆の Fraction を作り出します。
        /// </summary>
        /// <param name="a">Fraction。</param>
        /// <returns>逆数の Fraction。</returns>
        public static Fraction Reverse(Fraction a)
        {
            // Swaps the two parts: 3/4 becomes 4/3, and a zero numerator becomes a zero
            // denominator.
            return new Fraction(a.Denominator, a.Numerator);
        }
        public override bool Equals(object obj)
        {
            if(obj is Fraction){
                // Delegates to the == operator, so 2/4 equals 1/2 here as well.
                return (Fraction)this == (Fraction)obj;
            }
            // Any object of another type, or null, falls back to ValueType.Equals, which returns
            // false for it.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// Euclid's algorithm starts from the larger argument and keeps replacing the pair with the
        /// smaller value and the remainder until the remainder is zero. For 12 and 18, 18 % 12 = 6
        /// and 12 % 6 = 0, so 6 is returned. When b is 0 the loop never runs, so the result for 5
        /// and 0 is 5.
        /// </summary>
        private static int CalculateGreatestCommonDivisor(int a, int b)
        {
            int BigNumber, SmallNumber, Remainder;
            BigNumber = ((a >= b) ? a : b);
            SmallNumber = ((BigNumber == a) ? b : a);
            while (SmallNumber != 0)
            {
                Remainder = BigNumber % SmallNumber;
                BigNumber = SmallNumber;
                SmallNumber = Remainder;
            }
            return BigNumber;
        }

        /// <summary>
        /// Divides both parts in place by their greatest common divisor, so 6/8 becomes 3/4; the ~
        /// operator calls this on a copy.
        /// </summary>
        public void Simplify()
        {

            int GreatestCommonDivisor = CalculateGreatestCommonDivisor(_Numerator, _Denominator);
            _Numerator /= GreatestCommonDivisor;
            _Denominator /= GreatestCommonDivisor;
        }
    }

}
