using System;
using System.Globalization;

#nullable enable
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents a floating-point exponential. Not intended for public use.
    /// </summary>
    internal class DecimalNumber
    {
        /// <summary>
        /// Represents an exponential zero.
        /// </summary>
        public static readonly DecimalNumber Zero = new(0.0, 1);

        /// <summary>
        /// Position of the dot, counted in digits from the first digit.
        /// </summary>
        private readonly int dotPosition;

        /// <summary>
        /// sign is -1, 0 or 1, and 0 only when every digit is zero.
        /// </summary>
        private readonly int sign;
        /// <summary>
        /// Always 15 significant decimal digits, most significant first, with the first digit at
        /// 10^exponent.
        /// </summary>
        private readonly byte[] digits;
        private readonly int exponent;

        /// <summary>
        /// Shares the digits array without copying it. Callers must not change an array that
        /// another instance holds.
        /// </summary>
        protected DecimalNumber(int dotPosition, int sign, int exponent, byte[] digits)
        {
            this.dotPosition = dotPosition;
            this.sign = sign;
            this.exponent = exponent;
            this.digits = digits;
        }

        protected DecimalNumber(double value, int dotPosition)
        {
            // "E14" gives d.dddddddddddddddE+ddd, which has 15 digits and a three-digit exponent.
            // Index 1 after the optional '-' is the '.', so it is skipped.
            string str = value.ToString("E14");
            int num = value < 0.0 ? 1 : 0;
            this.digits = new byte[15]
            {
                (byte) ((uint) str[num] - 48U),
                (byte) ((uint) str[num + 1 + 1] - 48U),
                (byte) ((uint) str[num + 2 + 1] - 48U),
                (byte) ((uint) str[num + 3 + 1] - 48U),
                (byte) ((uint) str[num + 4 + 1] - 48U),
                (byte) ((uint) str[num + 5 + 1] - 48U),
                (byte) ((uint) str[num + 6 + 1] - 48U),
                (byte) ((uint) str[num + 7 + 1] - 48U),
                (byte) ((uint) str[num + 8 + 1] - 48U),
                (byte) ((uint) str[num + 9 + 1] - 48U),
                (byte) ((uint) str[num + 10 + 1] - 48U),
                (byte) ((uint) str[num + 11 + 1] - 48U),
                (byte) ((uint) str[num + 12 + 1] - 48U),
                (byte) ((uint) str[num + 13 + 1] - 48U),
                (byte) ((uint) str[num + 14 + 1] - 48U)
            };
            // The exponent sign sits 17 characters past the first digit, that is after "d." plus
            // 14 digits and the 'E'.
            this.exponent = DecimalNumber.ParseExponent(str, num + 17);
            // Negative input always gets sign -1. Otherwise the sign is 0 only when all digits are
            // zero.
            this.sign = DecimalNumber.GetSign(this.digits, num != 0);
            this.dotPosition = dotPosition;
        }

        private static int GetSign(byte[] digits, bool negative)
        {
            if (negative)
                return -1;
            foreach (byte num in digits)
            {
                if (num != (byte) 0)
                    return 1;
            }

            return 0;
        }

        private static int ParseExponent(string text, int index)
        {
            bool flag = text[index] == '-';
            // Reads exactly three exponent digits, which "E14" always writes. For "E-005" this
            // gives -5.
            int num = ((int) text[index + 1] - 48) * 100 + ((int) text[index + 2] - 48) * 10 + ((int) text[index + 3] - 48);
            if (flag)
                num = -num;
            return num;
        }

        /// <summary>
        /// Creates an instance of exponential number bound by certain maximum precision.
        /// </summary>
        /// <param name="value">The source number.</param>
        public static DecimalNumber FromDouble(double value)
        {
            // A dot position of 1 places the dot after the first significant digit.
            return new DecimalNumber(value, 1);
        }

        /// <summary>
        /// Returns a readonly copy of a given instance of exponential number,
        /// with the magnitude increased by one.
        /// </summary>
        /// <param name="value">The source number.</param>
        /// <returns>Readonly copy of a number.</returns>
        public static DecimalNumber FromDoubleWithNextPlace(double value)
        {
            DecimalNumber number = DecimalNumber.FromDouble(value);
            // Places the dot after the digit for 10^0. For 123.4, the exponent is 2, so the dot
            // position is 3 and the integer digits are 1, 2, 3.
            return number.WithLastPlace(number.exponent + 1);
        }

        /// <summary>
        /// Returns an instance of a number, rounded to a given power
        /// (increased by one).
        /// </summary>
        /// <returns>Rounded number.</returns>
        public DecimalNumber IncrementLastPlace()
        {
            return this.WithLastPlace(this.exponent + 1);
        }

        /// <summary>
        /// Returns an instance of a number, rounded to the first significant digit.
        /// </summary>
        /// <returns>Rounded number.</returns>
        public DecimalNumber WithUnitLastPlace()
        {
            return this.WithLastPlace(1);
        }

        /// <summary>
        /// Gets a value indicating whether this number represents zero.
        /// </summary>
        public bool IsZero => this.sign == 0;

        /// <summary>
        /// Gets a value indicating whether this number is negative.
        /// </summary>
        public bool IsNegative => this.sign == -1;

        /// <summary>
        /// Gets a value indicating whether this number is not negative.
        /// </summary>
        public bool IsNonNegative => this.sign > -1;

        /// <summary>
        /// Decomposes the integral part of a number to its constituent digits.
        /// </summary>
        /// <returns>Array of decomposed digits.</returns>
        public DigitSlice IntegerDigits
        {
            get
            {
                if (this.IsZero)
                    return DigitSlice.Empty;
                // The integer digits are the first dotPosition digits. A dot position below zero
                // gives an empty slice, and one above 15 pads with trailing zeros.
                if (this.dotPosition <= 15)
                    return new DigitSlice(this.digits, 0, Math.Max(0, this.dotPosition));
                var slice = new DigitSlice(this.digits);
                slice.SetTrailingPadding(this.dotPosition - 15);
                return slice;
            }
        }

        /// <summary>
        /// Decomposes the fractional part of a number to its constituent digits.
        /// </summary>
        /// <returns>Array of decomposed digits.</returns>
        public DigitSlice FractionDigits
        {
            get
            {
                if (this.IsZero)
                    return DigitSlice.Empty;
                // When the dot is left of the first digit, leading zeros fill the gap. For
                // dotPosition -2 and digits 5, the fraction reads 005.
                if (this.dotPosition < 0)
                {
                    int count = this.DigitCount;
                    int num = -this.dotPosition;
                    var slice = new DigitSlice(this.digits, 0, count);
                    slice.SetLeadingPadding(num);
                    return slice;
                }
                // The fraction starts at the dot and has its trailing zeros trimmed. When
                // dotPosition >= 15 it is empty.
                int num1 = Math.Min(15, this.dotPosition);
                int number = 15 - num1;
                int count1 = this.CountWithoutTrailingZeros(number);
                return new DigitSlice(this.digits, num1, count1);
            }
        }

        /// <summary>
        /// Returns an instance of a number, rounded to a given number of significant digits.
        /// </summary>
        /// <param name="count">The number of digits to round to.</param>
        /// <returns>Rounded number.</returns>
        public DecimalNumber RoundToSignificantDigits(int count)
        {
            return DecimalRounding.RoundToSignificant(this, count);
        }

        /// <summary>
        /// Gets the number of digits up to the last non-zero digit.
        /// </summary>
        public int DigitCount
        {
            get
            {
                // 0 only when all digits are zero.
                for (int index = this.digits.Length - 1; index >= 0; --index)
                {
                    if (this.digits[index] != (byte) 0)
                        return index + 1;
                }

                return 0;
            }
        }

        private int CountWithoutTrailingZeros(int count)
        {
            int num1 = 0;
            // Counts trailing zeros within the last count digits only, so the result stays between
            // 0 and count.
            for (int index = this.digits.Length - 1; index >= 15 - count; --index)
            {
                if (this.digits[index] != (byte) 0)
                    break;
                ++num1;
            }

            return count - num1;
        }

        /// <summary>
        /// Returns an instance of a number, rounded to a given digit position.
        /// </summary>
        /// <param name="decimals">The digit position to round to, starting from the comma.</param>
        /// <returns>Rounded number.</returns>
        public DecimalNumber RoundToDecimals(int decimals)
        {
            return DecimalRounding.RoundToDecimals(this, decimals);
        }

        /// <summary>
        /// Gets the magnitude of the last digit before the dot position.
        /// </summary>
        public int PlaceCount => this.exponent - this.dotPosition + 1;

        /// <summary>
        /// Returns a copy of a number with the power and the dot position increased by a
        /// specified amount.
        /// </summary>
        /// <param name="amount">The amount to increase the power by.</param>
        /// <returns>The magnitude increased number copy.</returns>
        public DecimalNumber ShiftExponents(int amount)
        {
            // Moving the dot and the exponent together leaves the digit string unchanged and
            // scales the value by 10^amount.
            return new DecimalNumber(this.dotPosition + amount, this.sign, this.exponent + amount, this.digits);
        }

        /// <summary>
        /// Returns a copy of a number with the position of the dot changed
        /// to a specified value.
        /// </summary>
        /// <param name="dotPosition">The amount to set the dot position to.</param>
        /// <returns>Changed position number copy.</returns>
        public DecimalNumber WithLastPlace(int dotPosition)
        {
            return new DecimalNumber(dotPosition, this.sign, this.exponent, this.digits);
        }

        /// <summary>
        /// Returns a copy of a number with a non-negative sign.
        /// </summary>
        public DecimalNumber Abs()
        {
            return new DecimalNumber(this.dotPosition, Math.Abs(this.sign), this.exponent, this.digits);
        }

        /// <summary>
        /// Converts the exponential instance to its closest double-precision
        /// floating point equivalent.
        /// </summary>
        /// <returns>The double-precision floating point that is closest to
        /// the exponential instance.</returns>
        public double ToDouble()
        {
            return DecimalRounding.ToDoubleFromDigits(this.digits, this.exponent, this.IsNegative);
        }

        /// <summary>
        /// Converts the exponential instance to its closest double-precision
        /// floating point equivalent, in a string form.
        /// </summary>
        /// <returns>The double-precision floating point that is closest to
        /// the exponential instance, as a string.</returns>
        public override string ToString()
        {
            return this.ToDouble().ToString((IFormatProvider) CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Adjusts the precision of the exponential number, optionally rounding it.
        /// </summary>
        internal class DecimalRounding
        {
            /// <summary>
            /// Creates an instance of exponential number rounded to the dot position.
            /// </summary>
            /// <param name="number">The exponential number to round.</param>
            /// <param name="decimals">The number of digits after the comma to round to. Can be negative.</param>
            /// <returns>Rounded number instance.</returns>
            public static DecimalNumber RoundToDecimals(DecimalNumber number, int decimals)
            {
                // The digit for 10^-decimals is the last one kept. For 123.456 with decimals 1,
                // count = 2 + 1 + 1 = 4, so the result is 123.5.
                return DecimalRounding.Round(number, number.exponent + 1 + decimals, true);
            }

            /// <summary>
            /// Creates a rounded instance of an exponential number, bound by a given number
            /// of digits. Does not increase the current exponent.
            /// </summary>
            /// <param name="number">The exponential number to round.</param>
            /// <param name="count">The number of digits to round to. Can be negative.</param>
            /// <returns>Rounded number instance.</returns>
            public static DecimalNumber RoundToSignificant(DecimalNumber number, int count)
            {
                return DecimalRounding.Round(number, count, false);
            }

            /// <summary>
            /// Creates an instance of exponential number rounded to a given number of digits.
            /// </summary>
            /// <param name="number">The exponential number to round.</param>
            /// <param name="count">The number of digits to round to.</param>
            /// <param name="moveDot">Whether to place the dot after the units digit when the number is rounded up.</param>
            /// <returns>Rounded number instance.</returns>
            private static DecimalNumber Round(DecimalNumber number, int count, bool moveDot)
            {
                int lastIndex = count - 1;
                // With count 15 or more all 15 digits stay, so no rounding is needed.
                if (lastIndex >= 14)
                    return number;
                if (count < 0)
                    return DecimalNumber.Zero;
                byte[] digits = number.digits;
                var numArray = new byte[15];
                if (count > 0)
                    Array.Copy(digits, numArray, count);
                int exponent = number.exponent;
                int dotPosition;
                // Rounds half up on the first digit dropped. With count 0, a dropped digit of 5 or
                // more gives 1 at the next higher power.
                if ((int) digits[count] >= 5)
                {
                    exponent = DecimalRounding.RoundUp(lastIndex, numArray, exponent);
                    // When the number carries into a new digit, the dot can move so the integer
                    // part grows. For 9.96 rounded to one decimal, the result is 10.0.
                    dotPosition = !moveDot ? number.dotPosition : exponent + 1;
                }
                else
                {
                    // A number rounded to no digits that does not round up becomes zero.
                    if (count == 0)
                        return DecimalNumber.Zero;
                    dotPosition = number.dotPosition;
                }

                return new DecimalNumber(dotPosition, number.sign, exponent, numArray);
            }

            /// <summary>
            /// Rounds up the specified range of digits.
            /// </summary>
            /// <param name="lastIndex">The highest digit number to involve.</param>
            /// <param name="digits">A list containing digits to round up.</param>
            /// <param name="exponent">The magnitude of the highest digit in the list.</param>
            /// <returns>The new magnitude of the highest digit in the list.</returns>
            private static int RoundUp(int lastIndex, byte[] digits, int exponent)
            {
                // Adds one at lastIndex and carries leftward. If every digit was 9 they all become
                // 0, the first becomes 1 and the exponent rises.
                for (int index = lastIndex; index >= 0; --index)
                {
                    byte num = digits[index];
                    if (num < (byte) 9)
                    {
                        digits[index] = (byte) ((uint) num + 1U);
                        return exponent;
                    }

                    digits[index] = (byte) 0;
                }

                digits[0] = (byte) 1;
                return exponent + 1;
            }

            /// <summary>
            /// Converts an exponential number given with its separated digits to a double-precision
            /// floating point number.
            /// </summary>
            /// <param name="digits">Digits that form exponential number.</param>
            /// <param name="exponent">Exponential itself.</param>
            /// <param name="negative">Whether the number is negative.</param>
            /// <returns>Double-precision floating point number.</returns>
            public static double ToDoubleFromDigits(byte[] digits, int exponent, bool negative)
            {
                // Builds "d.dddddddddddddddE<exp>" with the invariant culture. 21 characters fit
                // 15 digits, the dot, the 'E' and an exponent of up to four characters.
                var chArray = new char[21];
                chArray[0] = (char) ((int) digits[0] + 48);
                chArray[1] = '.';
                for (int index = 1; index < 15; ++index)
                    chArray[index + 1] = (char) ((int) digits[index] + 48);
                chArray[16] = 'E';
                string str = exponent.ToString(CultureInfo.InvariantCulture);
                for (int index = 17; index < chArray.Length; ++index)
                {
                    int index1 = index - 17;
                    if (index1 < str.Length)
                        chArray[index] = str[index1];
                    else
                        break;
                }

                double num = double.Parse(new string(chArray), CultureInfo.InvariantCulture);
                if (negative)
                    num = -num;
                return num;
            }
        }

        /// <summary>
        /// Represents a slice of digits, optionally padded with zeros.
        /// </summary>
        public struct DigitSlice
        {
            /// <summary>
            /// The empty slice has length 0 and no padding, so PaddedLength is 0.
            /// </summary>
            public static readonly DigitSlice Empty = new(Array.Empty<byte>());
            private readonly byte[] digits;
            private readonly int length;
            private readonly int offset;
            private int padding;
            private int paddingSide;

            /// <summary>
            /// Gets the size of the slice, including the padding.
            /// </summary>
            public int PaddedLength => this.length + this.padding;

            /// <summary>
            /// Adds a specified number of zeroes at the beginning
            /// of the slice.
            /// </summary>
            /// <param name="count">The number of zeros to add.</param>
            public void SetLeadingPadding(int count)
            {
                this.paddingSide = -1;
                this.padding = count;
            }

            /// <summary>
            /// Adds a specified number of zeroes at the end
            /// of the slice.
            /// </summary>
            /// <param name="count">The number of zeros to add.</param>
            public void SetTrailingPadding(int count)
            {
                this.paddingSide = 1;
                this.padding = count;
            }

            /// <summary>
            /// Gets a digit at the desired position.
            /// </summary>
            /// <param name="index">The position to retrieve.</param>
            public byte this[int index]
            {
                get
                {
                    if (this.paddingSide != 0)
                    {
                        // With leading padding, the first padding indexes read as 0. With trailing
                        // padding, indexes at or past length read as 0.
                        if (this.paddingSide < 0)
                        {
                            index -= this.padding;
                            if (index < 0)
                                return 0;
                        }
                        else if (index >= this.length)
                            return 0;
                    }

                    // There is no bounds check against length, so indexes beyond the padded length
                    // read the backing array or throw.
                    return this.digits[index + this.offset];
                }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="DigitSlice"/> structure.
            /// </summary>
            /// <param name="digits">The array of digits to span.</param>
            public DigitSlice(byte[] digits)
                : this()
            {
                this.digits = digits;
                this.length = digits.Length;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="DigitSlice"/> structure.
            /// </summary>
            /// <param name="digits">The array of digits to span.</param>
            /// <param name="offset">The starting position to span.</param>
            /// <param name="length">The number of digits to span.</param>
            public DigitSlice(byte[] digits, int offset, int length)
                : this()
            {
                this.digits = digits;
                this.offset = offset;
                this.length = length;
            }
        }
    }
}
