/*
 * Turns doubles into text using the evaluation context's decimal separator, and reads the engine's
 * primitive and reference values back as boxed objects. AppendFormattedDouble first builds a
 * rounded integer digit string with the private AppendNumber helpers, which write digits backwards
 * and then call Reverse. It then trims that string and places it either in fixed notation or in E
 * notation. The GetValue overloads dispatch on the concrete value type, resolving references
 * through a temporary value that they allocate from the context and always release. LcgRandom is a
 * seedable generator that must receive SetSeed before any call to NextDouble.
 */
using System;
using System.Text;
namespace GrapeCity.CalcEngine
{
#pragma warning disable
    /// <summary>
    /// Extension helpers that the attribute hides from editor completion lists.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public static class Extensions
    {
        /// <summary>
        /// Writes value with at most precision significant digits. It uses fixed notation when the
        /// integer part fits in maxNumberDigits and fewer than decimalDigits digits follow the
        /// point; otherwise it uses E notation with a two-digit minimum exponent.
        /// </summary>
        internal static void AppendFormattedDouble(this StringBuilder sb, EvaluationContext context, double value, int precision, int maxNumberDigits, int decimalDigits)
        {
            // Under IEEE 754 the upper 32 bits hold the sign, the exponent and the top of the
            // mantissa, so a zero high word covers +0 and the tiniest subnormals, which print as
            // "0".
            ulong bits = (ulong)BitConverter.DoubleToInt64Bits(value);
            uint hi = (uint)(bits >> 32);
            if (hi == 0) 
            {
                sb.Append('0');
                return;
            }
            // The sign bit is cleared from hi and from value, so the code after this works on a
            // positive magnitude only.
            if ((hi & 0x80000000u) != 0)
            {
                hi &= 0x7FFFFFFFu;
                value = -value;
                sb.Append('-');
            }
            int exponent = MathOptimizer.GetExponent(hi, ref value);
            // The exponent is the power of ten printed after 'E', so scaling by 10^(precision -
            // exponent - 1) leaves precision digits before rounding: 1234.5 with exponent 3 and
            // precision 15 is shifted by 11.
            MathOptimizer.MultiplyBy10Exp(ref value, precision - (exponent - -1));
            long iValue = (long)(value + 0.5);
            // We now have an integer with "count" digits in iValue.
            int start = sb.Length;
            AppendNumber(sb, iValue);
            // Rounding can carry into one extra digit. For example, precision 3 and 9.996 give
            // 999.6, which rounds to 1000; this is cut to "100" and the exponent becomes 1.
            if (precision == sb.Length - start - 1) {
                // When the string representation is at the precision defined limit, 
                // we will need to increase the exponent.
                sb.Length--;
                exponent++;
            }

            // decimalPoint counts the digits that come before the separator, so 0.000123 (exponent
            // -4) gives -3.
            int decimalPoint = exponent + 1;
            // Trailing zeros are dropped only while they lie after the decimal point, or always
            // when E notation will be used. For 1200 at precision 15, the digits shrink to "1200"
            // and then stop.
            while (precision > decimalPoint || decimalPoint >= maxNumberDigits + 1)
            {
                // Trim trailing zeros.
                if (sb[start + precision - 1] != '0')
                {
                    break;
                }
                precision--;
            }
            // Set the number of digits.
            sb.Length = start + precision;

            int decimalDigitCount = precision - decimalPoint;
            // Worked case: 0.000123 with decimalDigits 10 has the digits "123" and decimalPoint
            // -3, so decimalDigitCount is 6 and fixed notation yields "0" + separator + "000123".
            if (decimalPoint <= maxNumberDigits && decimalDigitCount < decimalDigits)
            {
                // We need to insert the decimal somewhere in the middle of
                // the string of digits we just created.
                if (decimalPoint <= 0) {
                    // We have something like: 6.311 x 10-7
                    // We need to turn this into: 0.0000006311
                    sb.Insert(start, new char[] { '0', context.GetFormulaEngine()._decimalSeparator });
                    start += 2;
                    if (decimalPoint < 0) {
                        decimalPoint = -decimalPoint;
                        sb.Insert(start, "0", decimalPoint);
                        start += decimalPoint;
                    }
                }
                else {
                    // Digits such as "12345" with decimalPoint 3 become "123.45", with the
                    // context's separator in place of the dot.
                    if (decimalDigitCount > 0) {
                        sb.Insert(sb.Length - decimalDigitCount, context.GetFormulaEngine()._decimalSeparator);
                    }
                    else if (decimalPoint > precision) {
                        sb.Append('0', decimalPoint - precision);
                    }
                }
            }
            else
            {
                // The separator goes after the first digit only when more digits follow, giving
                // "1.5E+20" but "3E-05".
                if (precision > 1) {
                    sb.Insert(start + 1, context.GetFormulaEngine()._decimalSeparator);
                }
                sb.Append('E');
                sb.Append(exponent >= 0 ? '+' : '-');
                if (exponent < 0) {
                    // Negating int.MinValue would overflow, so the code substitutes int.MaxValue.
                    exponent = exponent > int.MinValue ? -exponent : int.MaxValue;
                }
                if (exponent < 10) {
                    sb.Append('0');
                }
                AppendNumber(sb, exponent);
            }
        }

        /// <summary>
        /// Division by ten in long arithmetic peels off the digits until the remainder fits an int,
        /// and the cheaper int loop finishes the rest. All digits are written least significant
        /// first and are then reversed in place.
        /// </summary>
        private static void AppendNumber(StringBuilder sb, long iValue) {
            if (iValue < 0) {
                sb.Append('-');
                iValue = -iValue;
            }
            int start = sb.Length;
            while (iValue > Int32.MaxValue) {
                long div = iValue;
                iValue /= 10;
                int digit = (int)(div - iValue * 10);
                sb.Append((char)(digit + '0'));
            }
            AppendReversedDigits(sb, (int)iValue);
            Reverse(sb, start, sb.Length - start);
        }

        /// <summary>
        /// Appends the decimal digits of a non-negative iValue in reverse order, so 507 appends
        /// "705". The caller must reverse the range afterwards.
        /// </summary>
        private static void AppendReversedDigits(StringBuilder sb, int iValue) {
            while (iValue >= 10) {
                int div = iValue;
                iValue /= 10;
                int digit = div - iValue * 10;
                sb.Append((char)(digit + '0'));
            }
            sb.Append((char)(iValue + '0'));
        }

        /// <summary>
        /// Swaps characters from both ends toward the middle over the range [index, index +
        /// length); a length of 0 or 1 leaves the range untouched.
        /// </summary>
        internal static void Reverse(this StringBuilder sb, int index, int length) {
            int lastIndex = index + length - 1;
            while (index < lastIndex) {
                char c = sb[lastIndex];
                sb[lastIndex--] = sb[index];
                sb[index++] = c;
            }
        }

        private static void AppendNumber(StringBuilder sb, int iValue) {
            if (iValue < 0) {
                sb.Append('-');
                iValue = -iValue;
            }
            int start = sb.Length;
            AppendReversedDigits(sb, iValue);
            Reverse(sb, start, sb.Length - start);
        }

        /// <summary>
        /// Fills cellValue in place. Value and PrimitiveValue write themselves directly, and any
        /// other implementation goes through the boxed GetCellValue result.
        /// </summary>
        public static void GetValue(this IReadonlyPrimitiveValue value, IEvaluationContext context, ref CellValue cellValue, bool directValue = false)
        {
            switch (value)
            {
                case Value v:
                    v.AssignValue((EvaluationContext)context, ref cellValue, true, !directValue);
                    break;
                case PrimitiveValue v:
                    v.AssignValue((EvaluationContext)context, ref cellValue);
                    break;
                default:
                    cellValue.SetValue(value.GetCellValue(context), directValue);
                    break;
            }
        }

        /// <summary>
        /// Returns the value as a boxed object. An empty cell gives the context's empty-cell
        /// result, or 0.0 when context is null.
        /// </summary>
        public static object GetValue(this IReadonlyPrimitiveValue value, IEvaluationContext context = null, bool directValue = false)
        {
            switch (value)
            {
                case PrimitiveValue v:
                    switch (v._valueType)
                    {
                        case ValueType.Empty: 
                            return context != null ? ((EvaluationContext)context)._emptyCellEvaluatedValue : 0d; 
                        case ValueType.Error: 
                            return v._error; 
                        case ValueType.Logical: 
                            return v._boolean; 
                        case ValueType.Text: 
                            return v._text; 
                        case ValueType.Number: 
                            return v._number; 
                        case ValueType.DateTime: 
                            return v._date; 
                        case ValueType.TimeSpan: 
                            return v._timeSpan; 
                        case ValueType.ValuesArray: 
                        case ValueType.Reference: 
                        case ValueType.AdjustableReference: 
                            // Arrays and references can only be resolved against a context, so
                            // without one the result is CalcError.Value.
                            if (context == null) {
                                return CalcError.Value;
                            }
                            var ctx = (EvaluationContext)context;
                            var tmpValue = ctx.AllocValue();
                            ((Value)value).CopyTo(tmpValue, false);
                            tmpValue.ReadValueFromNonPrimitive(ctx, directValue);
                            object resVal;
                            // A failure during resolution is reported through ctx._calcError
                            // rather than through tmpValue. The error takes precedence, and it is
                            // cleared so that it does not carry into later evaluations on the same
                            // context.
                            if (ctx._calcError != CalcError.None) {
                                resVal = ctx._calcError;
                                ctx._calcError = CalcError.None;
                            }
                            else {
                                switch (tmpValue._valueType)
                                {
                                    case ValueType.Empty: 
                                        resVal = ctx._emptyCellEvaluatedValue; 
                                        break; 
                                    case ValueType.Error: 
                                        resVal = tmpValue._error; 
                                        break; 
                                    case ValueType.Logical: 
                                        resVal = tmpValue._boolean; 
                                        break; 
                                    case ValueType.Text: 
                                        resVal = tmpValue._text; 
                                        break; 
                                    case ValueType.Number: 
                                        resVal = tmpValue._number; 
                                        break; 
                                    case ValueType.DateTime: 
                                        resVal = tmpValue._date; 
                                        break; 
                                    case ValueType.TimeSpan: 
                                        resVal = tmpValue._timeSpan; 
                                        break; 
                                    case ValueType.Object: 
                                        resVal = tmpValue._obj; 
                                        break; 
                                    case ValueType.Delegate: 
                                        resVal = tmpValue._delegate; 
                                        break; 
                                    default: 
                                        resVal = CalcError.Value;
                                        break;
                                }
                            }
                            // Every path through this case reaches DeallocValue, which releases
                            // the value taken by AllocValue above.
                            ctx.DeallocValue();
                            return resVal;
                        case ValueType.Object: 
                            return v._obj; 
                        case ValueType.Delegate: 
                            return v._delegate; 
                        default: 
                            return CalcError.Value; 
                    }
                default:
                    return value.GetCellValue(context);
            }
        }

        /// <summary>
        /// Boxes the result of the interface getter that matches ValueType, passing true to each
        /// getter. Unknown kinds give CalcError.Value.
        /// </summary>
        private static object GetCellValue(this IReadonlyPrimitiveValue value, IEvaluationContext context = null)
        {
            switch (value.ValueType)
            {
                case PrimitiveValueType.Empty: 
                    return context != null ? ((EvaluationContext)context)._emptyCellEvaluatedValue : 0d; 
                case PrimitiveValueType.Error: 
                    return value.GetError(context); 
                case PrimitiveValueType.Logical: 
                    return value.GetLogical(context, true); 
                case PrimitiveValueType.Text: 
                    return value.GetText(context, true); 
                case PrimitiveValueType.Number: 
                    return value.GetNumber(context, true); 
                case PrimitiveValueType.DateTime: 
                    return value.GetDate(context, true); 
                case PrimitiveValueType.TimeSpan: 
                    return value.GetTime(context, true); 
                case PrimitiveValueType.Object: 
                    return value.GetObject(context, true); 
                default: 
                    return CalcError.Value; 
            }
        }
    }
#pragma warning restore
}

namespace GrapeCity.CalcEngine
{
    internal sealed class LcgRandom
    {
        /// <summary>
        /// Advances two separate three-value histories, one reduced modulo int.MaxValue and one
        /// modulo 2145483479. It returns their folded difference, which lies in the range [0,
        /// int.MaxValue).
        /// </summary>
        public int InternalSample()
        {
            int v2 = (int)((_inext2 * 8.536793580331228e-5));
            int v4 = (int)((_inextp2 * 2.5150905432595576e-4));
            int v6 = (int)((_inext1 * 2.9480262963945638e-5));
            int v8 = (int)((_inextp * 4.013002126891127e-5));

            // Each term follows the same pattern: a quotient from a fixed factor, then a
            // multiply-subtract. ComputeHash lifts a negative result back up by the modulus.
            v2 = ComputeHash(183326 * (_inext2 - v2 * 11714) - v2 * 2883, int.MaxValue);
            v4 = ComputeHash(539608 * (_inextp2 - v4 * 3976) - v4 * 2071, 2145483479);
            v6 = ComputeHash(63308 * (_inext1 - v6 * 33921) - v6 * 12979, int.MaxValue);
            v8 = ComputeHash(86098 * (_inextp - v8 * 24919) - v8 * 7417, 2145483479);

            // The histories shift by one slot, the oldest value is dropped, and the newest values
            // are written into _inext and _inextp on the return line.
            _inext2 = _inext1;
            _inextp2 = _inextp1;
            _inext1 = _inext;
            _inextp1 = _inextp;

            // Unseeded, all six fields are zero, and then every term and every sample comes out as
            // 0.
            return ComputeHash((_inext = ComputeHash((v6 - v2), int.MaxValue)) - (_inextp = ComputeHash((v8 - v4), 2145483479)), int.MaxValue);
        }

        public double NextDouble()
        {
            // C# evaluates left to right, so the first sample is scaled up as the high part and
            // the second sample is added beneath it.
            return (InternalSample() * 2.147483647e+9 + InternalSample()) * 2.168404346990480e-19;
        }

        public void SetSeed(int seed)
        {
            // Clearing the sign bit and setting the low bit keeps the seed non-negative and odd,
            // so seeds 0 and 1 produce the same state.
            seed = (seed & int.MaxValue) | 1;
            
            // The six calls must stay in this order, because each one advances seed and the next
            // one starts from that updated value.
            _inext = ComputeNextHash(ref seed, int.MaxValue);
            _inext1 = ComputeNextHash(ref seed, int.MaxValue);
            _inext2 = ComputeNextHash(ref seed, int.MaxValue);

            _inextp = ComputeNextHash(ref seed, 2145483479);
            _inextp1 = ComputeNextHash(ref seed, 2145483479);
            _inextp2 = ComputeNextHash(ref seed, 2145483479);
        }

        private static int ComputeHash(int number1, int number2)
        {
            // The expression number1 >> 31 is all ones only for a negative number, so the result
            // adds number2 exactly then: ComputeHash(-5, int.MaxValue) is int.MaxValue - 5 and
            // ComputeHash(7, m) is 7.
            return number1 + ((number1 >> 31) & number2);
        }

        private static int ComputeNextHash(ref int seed, int prime)
        {
            // The product wraps in unchecked arithmetic and the mask keeps 31 bits. For example,
            // seed 1 becomes 69069, and 69069 % int.MaxValue is 69069.
            return (seed = 69069 * seed & int.MaxValue) % prime;
        }

        /// <summary>
        /// _inext, _inext1 and _inext2 hold the int.MaxValue stream from newest to oldest, and the
        /// three _inextp fields hold the 2145483479 stream in the same order.
        /// </summary>
        private int _inext;
        private int _inextp;
        private int _inext1;
        private int _inext2;
        private int _inextp1;
        private int _inextp2;
    }
}
