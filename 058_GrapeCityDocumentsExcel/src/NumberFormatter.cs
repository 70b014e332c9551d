/*
 * Converts doubles and ints into ASCII digit bytes using a per-thread 128-byte scratch buffer.
 * Both formatters fill that buffer from index 127 downward, so the text always ends at its last
 * slot. DoubleToBytes copies the filled tail into a new array, while IntToSpan returns a span over
 * the scratch buffer itself. Doubles beyond the 32-bit range, or with more than nine fractional
 * digits, go through the round-trip "r" ToString; all other values use hand-written digit loops.
 */
using System;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    internal static class NumberFormatter
    {
        /// <summary>
        /// ThreadStatic gives each thread its own buffer, which starts null on every thread; that
        /// is why both users allocate it lazily.
        /// </summary>
        [ThreadStatic]
        private static System.Byte[] buffer;

        public static System.Byte[] GetNumberBuffer()
        {
            if (buffer == null)
            {
                buffer = new System.Byte[128];
            }
            return buffer;
        }

        /// <summary>
        /// Returns a fresh array, so the caller may keep it after later calls on the same thread
        /// reuse the scratch buffer.
        /// </summary>
        public static System.Byte[] DoubleToBytes(System.Double value)
        {
            System.Byte[] digits = GetNumberBuffer();
            System.Byte[] result;
            System.Int32 pos = 127;
            System.Int32 integral, fraction;
            System.Boolean significant;
            System.Byte[] text;
            // These bounds keep the (int) cast below and Math.Abs on its result from overflowing;
            // larger magnitudes use round-trip formatting instead.
            if ((value < -2147483647d) || (value > 2147483646d))
            {
                text = System.Text.Encoding.UTF8.GetBytes(value.ToString("r", InvariantFormats.e).ToCharArray());
                result = new System.Byte[text.Length];
                System.Buffer.BlockCopy(text, 0, result, 0, text.Length);
                return result;
            }
            // The cast truncates toward zero, so -2.5 gives -2 and the fraction path later reads
            // 0.5 from the absolute difference.
            integral = (System.Int32)value;
            if (value == integral)
            {
                // if value fits in 32int, we use the fast itoa
                integral = System.Math.Abs(integral);
                while (integral >= 10)
                {
                    System.Int32 quotient = integral / 10;
                    System.Int32 remainder = integral - (quotient * 10);
                    digits[pos--] = (System.Byte)(remainder + '0');
                    integral = quotient;
                }
                // Digits come out least significant first and are written leftward; 42 puts '2' at
                // index 127 and '4' at 126.
                digits[pos--] = (System.Byte)(integral + '0');
                if (value < 0)
                {
                    digits[pos--] = (System.Byte)'-';
                }
                // pos sits one slot left of the first written byte, so 127 - pos is the length;
                // for -42, pos ends at 124 and three bytes are copied.
                result = new System.Byte[127 - pos];
                System.Buffer.BlockCopy(digits, pos + 1, result, 0, 127 - pos);
                return result;
            }
            // A value that changes when rounded to nine decimals has digits the nine-position
            // fraction loop below cannot print.
            if (System.Math.Round(value, 9) != value)
            {
                // We need around 15-16 precision, to achieve this,
                // there is no choice but to use CLR's Double.ToString()
                System.Byte[] roundTrip = System.Text.Encoding.UTF8.GetBytes(value.ToString("r", InvariantFormats.e).ToCharArray());
                result = new System.Byte[roundTrip.Length];
                System.Buffer.BlockCopy(roundTrip, 0, result, 0, roundTrip.Length);
                return result;
            }
            // For decimals that have <= 9 precision, a home-made algorithm is used.
            System.Int32 index;
            // Scales the fractional part to a nine-digit integer; 3.05 gives 50000000, which
            // stands for the nine digits 050000000.
            fraction = (System.Int32)System.Math.Round((System.Math.Abs(value - integral) * 1e9));
            significant = false;
            // Each pass fills one of nine fractional positions from the right: trailing zeros are
            // dropped until the first nonzero digit, and once fraction is used up the remaining
            // passes pad leading zeros. For 3.05, seven zeros are skipped, the eighth pass writes
            // '5' and the ninth writes '0', giving ".05".
            for (index = 0; index < 9; index++)
            {
                if (fraction >= 10)
                {
                    System.Int32 quotient = fraction / 10;
                    System.Int32 remainder = fraction - (quotient * 10);
                    if (significant == false)
                    {
                        if (remainder != 0)
                        {
                            significant = true;
                            digits[pos--] = (System.Byte)(remainder + '0');
                        }
                    }
                    else
                    {
                        digits[pos--] = (System.Byte)(remainder + '0');
                    }
                    fraction = quotient;
                }
                else if (fraction > 0)
                {
                    digits[pos--] = (System.Byte)(fraction + '0');
                    fraction = 0;
                }
                else
                {
                    digits[pos--] = (System.Byte)'0';
                }
            }
            digits[pos--] = (System.Byte)'.';
            integral = System.Math.Abs(integral);
            while (integral >= 10)
            {
                System.Int32 quotient = integral / 10;
                System.Int32 remainder = integral - (quotient * 10);
                digits[pos--] = (System.Byte)(remainder + '0');
                integral = quotient;
            }
            digits[pos--] = (System.Byte)(integral + '0');
            // The sign comes from value rather than integral, so -0.5, whose integral part is 0,
            // still prints as "-0.5".
            if (value < 0)
            {
                digits[pos--] = (System.Byte)'-';
            }
            result = new System.Byte[127 - pos];
            System.Buffer.BlockCopy(digits, pos + 1, result, 0, 127 - pos);
            return result;
        }

        /// <summary>
        /// The returned span aliases the thread's scratch buffer, so the next DoubleToBytes or
        /// IntToSpan call on the same thread overwrites it; 305 yields the bytes at indexes 125 to
        /// 127.
        /// </summary>
        public static System.Span<System.Byte> IntToSpan(System.Int32 value)
        {
            System.Byte[] digits;
            if (NumberFormatter.buffer == null)
            {
                NumberFormatter.buffer = new System.Byte[128];
            }
            digits = NumberFormatter.buffer;
            System.Int32 pos = 127;
            while (value >= 10)
            {
                System.Int32 quotient = value / 10;
                System.Int32 remainder = value - (quotient * 10);
                digits[pos--] = (System.Byte)(remainder + '0');
                value = quotient;
            }
            digits[pos--] = (System.Byte)(value + '0');
            return digits.AsSpan().Slice(pos + 1, 127 - pos);
        }

    }
}
