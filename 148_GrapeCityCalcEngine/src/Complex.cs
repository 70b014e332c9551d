/*
 * Represents a complex number with an optional i or j suffix for the calc engine. It parses text
 * into real and imaginary parts, formats values back through an evaluation context, and supplies
 * arithmetic and elementary functions. The operators merge suffixes with bitwise OR, so mixing i
 * and j yields Invalid, while the ref-based Add and Product helpers set a value error on the
 * context instead. Parsing goes through the private TryParse, which scans backwards for the suffix
 * and the sign between the parts and hands each part to ParseComponent. The trigonometric,
 * logarithmic and power functions are built from Log, Exp, Sqrt, the sin/cos/sinh/cosh primitives
 * and the division operator.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Mutable value type: its fields are public, and ToString and Log10 overwrite them in place,
    /// so a copy keeps its old values.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    internal struct Complex : IEquatable<Complex>
    {
        public double Real;
        public double Imaginary;
        /// <summary>
        /// Records which letter marks the imaginary part; Undefined means no suffix, and Add and
        /// Product then adopt the other operand's suffix.
        /// </summary>
        public ComplexTypes SuffixType;
        /// <summary>
        /// Built in the static constructor with an Undefined suffix, so == against them only
        /// matches values whose suffix is also Undefined.
        /// </summary>
        internal static Complex Zero;
        internal static Complex One;
        internal static Complex ImaginaryOne;
        static Complex()
        {
            Zero = new Complex(0, 0);
            One = new Complex(1, 0);
            ImaginaryOne = new Complex(0, 1);
        }
        public Complex(double real, double imaginary, ComplexTypes suffixType)
        {
            this.Real = real;
            this.Imaginary = imaginary;    
            this.SuffixType = suffixType;
        }
        public Complex(double real, double imaginary)
        {
            this.Real = real;
            this.Imaginary = imaginary;    
            this.SuffixType = ComplexTypes.Undefined;
        }
        /// <summary>
        /// Only the exact strings "i" and "j" are recognised; anything else, including null or an
        /// uppercase letter, gives Undefined.
        /// </summary>
        internal Complex(double real, double imaginary, string suffix)
        {
            this.Real = real;
            this.Imaginary = imaginary;
            switch(suffix)
            {
                case "i":
                    this.SuffixType = ComplexTypes.TypeI;
                    break;
                case "j":
                    this.SuffixType = ComplexTypes.TypeJ;
                    break;
                default:
                    this.SuffixType = ComplexTypes.Undefined;
                    break;
            }
        }
        /// <summary>
        /// Abs scales by the larger part, so Magnitude stays finite for parts near double.MaxValue;
        /// Phase comes from Atan2 and lies in -π..π.
        /// </summary>
        public double Magnitude => Abs(this);
        public double Phase => Math.Atan2(Imaginary,Real);
        /// <summary>
        /// Writes the spreadsheet form: the real part, a '+' only before a positive imaginary part,
        /// the imaginary coefficient with 1 left out and -1 shown as '-', then the suffix letter.
        /// </summary>
        public string ToString(EvaluationContext context)
        {
            var sb = context._stringBuilder;
            // Rounding through the context happens before the zero and unit tests, so a part that
            // rounds to 0 or ±1 prints in the short form, and the rounded values are stored back
            // into this instance.
            Real = context.ProcessNumber(Real);
            Imaginary = context.ProcessNumber(Imaginary);
            // Examples: (0,0) gives "0", (0,1) gives "i", (0,-1) gives "-i", and (3,-1) gives
            // "3-i".
            if (Real == 0)
            {
                if (Imaginary == 0) {
                    sb.Append('0');
                    goto end;
                } else if (Imaginary == -1)                
                    sb.Append('-');             
                else if (Imaginary != 1)                
                    sb.AppendFormattedDouble(context, Imaginary, 15, 21, 20);               
            }
            else
            {
                sb.AppendFormattedDouble(context, Real, 15, 21, 20);
                // A real-only value such as (3,0) prints as "3" with no suffix.
                if (Imaginary == 0)
                    goto end;
                if (Imaginary > 0)
                    sb.Append('+');
                if (Imaginary == -1)
                    sb.Append('-');
                else if (Imaginary != 1)
                    sb.AppendFormattedDouble(context, Imaginary, 15, 21, 20);
            }
            // Any suffix other than TypeJ, including Undefined and Invalid, prints as 'i'.
            sb.Append(SuffixType == ComplexTypes.TypeJ ? 'j' : 'i');

            end:
            var value = sb.ToString();
            // The builder belongs to the context, so it is emptied before returning; text left in
            // it on entry would appear at the front of the result.
            sb.Length = 0;
            return value;        
        }

        /// <summary>
        /// Multiplies in place into the first operand's fields. If one operand is i and the other
        /// is j, it sets CalcError.Value on the context and leaves the operand unchanged. Example:
        /// (1+2i)(3+4i) gives real 3-8 = -5 and imaginary 4+6 = 10.
        /// </summary>
        internal static void Product(ref double real1, ref double imag1, ref ComplexTypes suffix1, double real2, double imag2, ComplexTypes suffix2, EvaluationContext context)
        {
            if ((suffix1 == ComplexTypes.TypeI && suffix2 == ComplexTypes.TypeJ)
                || (suffix1 == ComplexTypes.TypeJ && suffix2 == ComplexTypes.TypeI))
            {
                context.Error = CalcError.Value;
                return;
            }

            // real1 is overwritten before the imaginary part is computed, so its original value is
            // kept here.
            double r1 = real1;
            double r1r2 = real1 * real2;
            double i1i2 = imag1 * imag2;
            real1 = r1r2 - i1i2;
            double r1i2 = r1 * imag2;
            double i1r2 = imag1 * real2;
            imag1 = r1i2 + i1r2;
            // An Undefined suffix takes the other operand's suffix, so real times i stays i.
            if (suffix1 == ComplexTypes.Undefined)
            {
                suffix1 = suffix2;
            }
        }
        /// <summary>
        /// Scales both parts by a real factor; the suffix is not touched.
        /// </summary>
        internal static void Product(ref double real1, ref double imag1, double number2)
        {
            real1 = real1 * number2;
            imag1 = imag1 * number2;
        }
        /// <summary>
        /// Adds in place into the first operand's fields. The i/j mismatch check and the way the
        /// suffix is adopted match Product.
        /// </summary>
        internal static void Add(ref double real1, ref double imag1, ref ComplexTypes suffix1, double real2, double imag2, ComplexTypes suffix2, EvaluationContext context)
        {
            if ((suffix1 == ComplexTypes.TypeI && suffix2 == ComplexTypes.TypeJ)
                || (suffix1 == ComplexTypes.TypeJ && suffix2 == ComplexTypes.TypeI))
            {
                context.Error = CalcError.Value;
                return;
            }
            real1 = real1 + real2;
            imag1 = imag1 + imag2;
            if (suffix1 == ComplexTypes.Undefined)
            {
                suffix1 = suffix2;
            }
        }

        /// <summary>
        /// Scans from the right: it skips trailing spaces, takes an i or j suffix, then walks left
        /// to the sign that starts the imaginary part. Trace "3+4i": the suffix is TypeI, the
        /// imaginary text is "4" and the real text is "3", giving 3+4i. Input "5" has no sign, so
        /// it becomes 5+0i. Input "-2i" becomes 0-2i. Input "3+i" has empty imaginary text, so the
        /// coefficient is 1. On failure all outputs are zeroed and the suffix is Invalid.
        /// </summary>
        private static bool TryParse(string s, CultureInfo culture, out double outReal, out double outImag, out ComplexTypes suffix, bool lotusCompatible, bool date1904)
        {
            int i = s.Length - 1;
            // An empty or all-space string never enters the main branch and fails.
            while (i >= 0 && (s[i] == ' '))
                i--;
            if (i >= 0)
            {
                char ch = s[i];
                if (ch == 'i')
                {
                    suffix = ComplexTypes.TypeI;
                    // A lone suffix letter means the unit imaginary, 0+1i or 0+1j.
                    if (i == 0)
                    {
                        outReal = 0.0;
                        outImag = 1.0;
                        return true;
                    }
                    ch = s[--i];
                }
                else if (ch == 'j')
                {
                    suffix = ComplexTypes.TypeJ;
                    if (i == 0)
                    {
                        outReal = 0.0;
                        outImag = 1.0;
                        return true;
                    }
                    ch = s[--i];
                }
                else
                {
                    suffix = ComplexTypes.Undefined;
                }
                // m marks the last character of the final component.
                int m = i;
                while ((ch != '+') && (ch != '-') && i > 0)
                    ch = s[--i];
                // mr0 is the sign (or index 0) where the final component starts; the loop below
                // only skips spaces to see whether anything lies before it.
                int mr0 = i;
                while ((i > 0) && (s[i - 1] == ' '))
                    i--;
                // Nothing before the final component: this is a single number, real if there is no
                // suffix, otherwise purely imaginary.
                if (i == 0)
                {
                    if (ParseComponent(s.Substring(mr0, m - mr0 + 1), culture, out outReal, lotusCompatible, date1904))
                    {
                        // A component whose magnitude reaches 1.34217728e8 is rejected, and here
                        // it falls through to fail.
                        if (!(Math.Abs(outReal) >= 1.34217728e8))
                        {
                            if (suffix != ComplexTypes.Undefined)
                            {
                                outImag = outReal;
                                outReal = 0.0;
                            }
                            else
                            {
                                outImag = 0.0;
                            }
                            return true;
                        }
                    }
                }
                else
                {
                    // Two components: ch is the sign before the imaginary part, and chLast is the
                    // character just left of that sign.
                    bool negative;
                    char chLast = s[--i];
                    // When a suffix is present, two adjacent signs combine: matching signs give
                    // positive and differing signs give negative, so "3--4i" yields 3+4i.
                    if (suffix != ComplexTypes.Undefined && ((chLast == '+') || (chLast == '-')))
                    {
                        negative = !(ch == chLast);
                        while ((i > 0) && ((ch = s[--i]) == ' '))
                        {
                            ;
                        }
                    }
                    else
                    {
                        negative = (ch == '-');
                        ch = chLast;
                    }
                    // Step past the sign; a zero count means the text was "+i" or "-i", so the
                    // coefficient is 1.
                    mr0++;
                    int mrCount = m - mr0 + 1;
                    if (mrCount == 0)
                    {
                        outImag = 1.0;
                    }
                    else if (!ParseComponent(s.Substring(mr0, mrCount), culture, out outImag, lotusCompatible, date1904))
                    {
                        goto fail;
                    }
                    if (Math.Abs(outImag) >= 1.34217728e8)
                        goto fail;
                    if (negative)
                        outImag = -outImag;
                    // The real component runs from the first non-space character up to i.
                    m = i;
                    i = 0;
                    while (((ch = s[i]) == ' ') && (i < m))
                        i++;
                    // A leading sign on the real part, possibly doubled, is handled like the
                    // imaginary sign and applied after parsing.
                    if ((ch == '+') || (ch == '-'))
                    {
                        chLast = s[++i];
                        if (chLast == '+' || chLast == '-')
                        {
                            negative = (chLast != ch);
                        }
                        else
                        {
                            negative = (ch == '-');
                        }
                    }
                    else
                    {
                        negative = false;
                    }
                    if (ParseComponent(s.Substring(i, m - i + 1), culture, out outReal, lotusCompatible, date1904) && !(Math.Abs(outReal) >= 1.34217728e8))
                    {
                        if (negative)
                            outReal = -outReal;
                        return true;
                    }
                }
            }
        // Zeroes every output and marks the suffix Invalid, so callers can test either the return
        // value or the suffix.
        fail:
            outReal = outImag = 0;
            suffix = ComplexTypes.Invalid;
            return false;
        }
        /// <summary>
        /// Tries a culture-aware number with sign, decimal point, thousands separators and exponent
        /// first. If that fails, it tries a date, which is parsed with the current culture rather
        /// than the given one and converted to a number through ToNumber using the 1904 and Lotus
        /// flags.
        /// </summary>
        private static bool ParseComponent(string componentText, CultureInfo culture, out double component, bool lotusCompatible, bool date1904)
        {
            if (double.TryParse(componentText, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite  | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, culture, out component))
            {
                return true;
            }
            else if(DateTime.TryParse(componentText, out var value))
            {
                component = value.ToNumber(date1904, lotusCompatible);
                return true;
            }
            component = 0;
            return false;
        }
        /// <summary>
        /// Writes straight into the struct's fields, so a failed parse leaves complex as zero with
        /// an Invalid suffix.
        /// </summary>
        public static bool TryParse(string s, CultureInfo culture, out Complex complex, bool lotusCompatible, bool date1904)
        {
            return TryParse(s, culture, out complex.Real, out complex.Imaginary, out complex.SuffixType, lotusCompatible, date1904);
        }
        /// <summary>
        /// Variant for callers that need the parts but not the suffix.
        /// </summary>
        internal static bool TryParse(string s, CultureInfo culture, out double real, out double imaginary, bool lotusCompatible, bool date1904)
        {
            return TryParse(s, culture, out real, out imaginary, out _ , lotusCompatible, date1904);
        }

        /// <summary>
        /// Computes the hypotenuse as max·sqrt(1+(min/max)²) so that squaring cannot overflow.
        /// Example 3 and 4: ratio 0.75, 1+0.5625 = 1.5625, root 1.25, times 4 gives 5. Any infinite
        /// part gives +∞.
        /// </summary>
        public static double Abs(Complex value)
        {
            if (double.IsInfinity(value.Real) || double.IsInfinity(value.Imaginary))
                return double.PositiveInfinity;
            double real = Math.Abs(value.Real);
            double imag = Math.Abs(value.Imaginary);
            if (real > imag)
            {
                double num26 = imag / real;

                double reciprocalNum26 = 1 + num26 * num26;
                double num27 = Math.Sqrt(reciprocalNum26);
                return real * num27;
            }
            // Both parts zero reach here and return 0, which also avoids the 0/0 below.
            if (imag == 0.0)
                return real;
            {
            double num28 = real / imag;
            double reciprocalNum28 = 1 + num28 * num28;
            double num29 = Math.Sqrt(reciprocalNum28);
            return imag * num29;
            }
        }
        /// <summary>
        /// Uses -i·ln(z + i·sqrt(1 - z²)); each operator ORs the suffixes, and the constants are
        /// Undefined, so the input's suffix survives.
        /// </summary>
        public static Complex Acos(Complex value)
        {
            return -ImaginaryOne * Log(value + ImaginaryOne * Sqrt(One - value * value));
        }
        /// <summary>
        /// Uses -i·ln(iz + sqrt(1 - z²)).
        /// </summary>
        public static Complex Asin(Complex value)
        {
            return -ImaginaryOne * Log(ImaginaryOne * value + Sqrt(One - value * value));
        }
        /// <summary>
        /// Uses (i/2)·(ln(1 - iz) - ln(1 + iz)).
        /// </summary>
        public static Complex Atan(Complex value)
        {
            Complex b = new Complex(2, 0);

            return ImaginaryOne / b * (Log(Complex.One - ImaginaryOne * value) - Log(Complex.One + ImaginaryOne * value));

        }
        public static Complex Conjugate(Complex value)
        {
            return new Complex(value.Real, -value.Imaginary, value.SuffixType);
        }
        /// <summary>
        /// cos(a+bi) = cos a·cosh b - i·sin a·sinh b.
        /// </summary>
        public static Complex Cos(Complex value)
        {
            return new Complex(
                Math.Cos(value.Real) * Math.Cosh(value.Imaginary),
                -(Math.Sin(value.Real) * Math.Sinh(value.Imaginary)), value.SuffixType);
        }
        /// <summary>
        /// cosh(a+bi) = cosh a·cos b + i·sinh a·sin b.
        /// </summary>
        public static Complex Cosh(Complex value)
        {
            double real = value.Real;
            double imaginary = value.Imaginary;
            return new Complex(Math.Cosh(real) * Math.Cos(imaginary), Math.Sinh(real) * Math.Sin(imaginary), value.SuffixType);
        }
        /// <summary>
        /// Sec, Sech, Csc and Csch are reciprocals through the division operator, so a zero
        /// denominator yields NaN parts rather than an error.
        /// </summary>
        public static Complex Sec(Complex value)
        {
            return One / Cos(value);
        }
        public static Complex Sech(Complex value)
        {
            return One / Cosh(value);
        }
        /// <summary>
        /// e^(a+bi) = e^a·(cos b + i·sin b).
        /// </summary>
        public static Complex Exp(Complex value)
        {
            double num = Math.Exp(value.Real);
            double real = num * Math.Cos(value.Imaginary);
            return new Complex(real, num * Math.Sin(value.Imaginary), value.SuffixType);
        }
        public static Complex FromPolarCoordinates(double magnitude, double phase, ComplexTypes suffixType)
        {
            return new Complex(magnitude * Math.Cos(phase), magnitude * Math.Sin(phase), suffixType);
        }
        /// <summary>
        /// The real part is ln|z| and the imaginary part is the phase. A zero input gives NaN as
        /// the real part.
        /// </summary>
        public static Complex Log(Complex value)
        {
            double power = value.Real * value.Real  + value.Imaginary * value.Imaginary;
            double temp;
            if (value.Real == 0 && value.Imaginary == 0)
            {
                temp = double.NaN;
            }
            else if (double.IsInfinity(power) || double.IsNaN(power) || power == 0)
            {
                int exp = 0;
                if ((Math.Abs(value.Real) <= 1e100) && (Math.Abs(value.Imaginary) <= 1e100))
                {
                    power = MathOptimizer.Pow((value.Real * 1e200), 2) + MathOptimizer.Pow((value.Imaginary * 1e200), 2);
                    exp = -200;
                }
                else
                {
                    power = MathOptimizer.Pow((value.Real * 1e-200), 2) + MathOptimizer.Pow((value.Imaginary * 1e-200), 2);
                    exp = 200;
                }
                temp = Math.Log(Math.Sqrt(power)) + Math.Log(MathOptimizer.TenExponent(exp));
            }
            else
            {
                temp = Math.Log(Math.Sqrt(power));
            }

            return new Complex(temp, Math.Atan2(value.Imaginary, value.Real), value.SuffixType);
        }

        /// <summary>
        /// The double base converts implicitly to a real Complex, so the result is ln z divided by
        /// ln of the base.
        /// </summary>
        public static Complex Log(Complex value, double baseValue)
        {
            return Log(value) / Log(baseValue);
        }

        /// <summary>
        /// Multiplying by log10(e), about 0.4343, turns the natural logarithm into base 10, and the
        /// result replaces this instance.
        /// </summary>
        public void Log10()
        {
            this = Log(this);
            this.Imaginary *= 0.43429448190325176;
            this.Real *= 0.43429448190325176;
        }
        /// <summary>
        /// The suffix takes part in equality, so 0 with an Undefined suffix does not equal 0 with
        /// an i suffix.
        /// </summary>
        public static bool operator ==(Complex left, Complex right)
        {
            if (left.SuffixType != right.SuffixType)
                return false;
            return left.Real == right.Real && left.Imaginary == right.Imaginary;
        }
        public static bool operator !=(Complex left, Complex right)
        {
            if (left.SuffixType != right.SuffixType)
                return true;
            return !(left.Real == right.Real && left.Imaginary == right.Imaginary);
        }
        /// <summary>
        /// Every numeric conversion produces a real value with an Undefined suffix; only decimal is
        /// explicit.
        /// </summary>
        public static explicit operator Complex(decimal value)
        {
            return new Complex((double)value, 0.0);
        }
        public static implicit operator Complex(byte value)
        {
            return new Complex(value, 0.0);
        }
        public static implicit operator Complex(double value)
        {
            return new Complex(value, 0.0);
        }
        public static implicit operator Complex(short value)
        {
            return new Complex((double)value, 0.0);
        }
        public static implicit operator Complex(int value)
        {
            return new Complex((double)value, 0.0);
        }
        public static implicit operator Complex(long value)
        {
            return new Complex((double)value, 0.0);
        }
        [CLSCompliant(false)]
        public static implicit operator Complex(sbyte value)
        {
            return new Complex((double)value, 0.0);
        }
        public static implicit operator Complex(float value)
        {
            return new Complex(value, 0.0);
        }
        [CLSCompliant(false)]
        public static implicit operator Complex(ushort value)
        {
            return new Complex(value, 0.0);
        }
        [CLSCompliant(false)]
        public static implicit operator Complex(uint value)
        {
            return new Complex(value, 0.0);
        }
        [CLSCompliant(false)]
        public static implicit operator Complex(ulong value)
        {
            return new Complex(value, 0.0);
        }
        /// <summary>
        /// Suffixes are ORed: Undefined with i gives i, and i with j gives Invalid.
        /// </summary>
        public static Complex operator +(Complex left, Complex right)
        {
            return new Complex(left.Real + right.Real, left.Imaginary + right.Imaginary, left.SuffixType | right.SuffixType);
        }
        public static Complex operator *(Complex left, Complex right)
        {
            return new Complex(left.Real * right.Real - left.Imaginary * right.Imaginary, left.Imaginary * right.Real + left.Real * right.Imaginary, left.SuffixType | right.SuffixType);
        }
        public static Complex operator -(Complex left, Complex right)
        {
            return new Complex(left.Real - right.Real, left.Imaginary - right.Imaginary, left.SuffixType | right.SuffixType);
        }
        /// <summary>
        /// Divides by the larger of c and d to limit overflow. Example (1+2i)/(3+4i): |4| ≥ |3|,
        /// roc = 0.75, denominator 4+3·0.75 = 6.25, real (2+0.75)/6.25 = 0.44, imaginary
        /// (-1+1.5)/6.25 = 0.08. A zero divisor takes the else branch and gives NaN.
        /// </summary>
        public static Complex operator /(Complex left, Complex right)
        {
            double a = left.Real;
            double b = left.Imaginary;
            double c = right.Real;
            double d = right.Imaginary;
            if (Math.Abs(d) < Math.Abs(c))
            {
                double doe = d / c;
                return new Complex((a + b * doe) / (c + d * doe), (b - a * doe) / (c + d * doe), left.SuffixType | right.SuffixType);
            }
            else
            {
                double roc = c / d;
                return new Complex((b + a * roc) / (d + c * roc), ((-a) + b * roc) / (d + c * roc), left.SuffixType | right.SuffixType);
            }
        }
        public static Complex operator -(Complex value)
        {
            return new Complex(-value.Real, -value.Imaginary, value.SuffixType);
        }
        public static Complex Pow(Complex value, double power)
        {
            return Pow(value, new Complex(power, 0.0));
        }
        /// <summary>
        /// A zero exponent with an Undefined suffix returns 1 even for a zero base; otherwise a
        /// zero base returns 0. The result is r^c·e^(-dθ) at angle cθ + d·ln r and keeps the base's
        /// suffix only.
        /// </summary>
        public static Complex Pow(Complex value, Complex power)
        {
            if (power == Zero)
            {
                return One;
            }
            if (value == Zero)
            {
                return Zero;
            }
            double a = value.Real;
            double c = power.Real;
            double d = power.Imaginary;
            double num15 = Abs(value);
            double num16 = Math.Atan2(value.Imaginary, a);
            double num17 = (c * num16) + (d * Math.Log(num15));
            double num18 = Math.Pow(num15, c) * Math.Pow(Math.E, (-d * num16));

            return new Complex(num18 * Math.Cos(num17), num18 * Math.Sin(num17), value.SuffixType);
        }
        /// <summary>
        /// Zero maps to Zero instead of going through the division.
        /// </summary>
        public static Complex Reciprocal(Complex value)
        {
            if (value.Real == 0 && value.Imaginary == 0)
            {
                return Zero;
            }
            return 1 / value;
        }
        public static Complex Sin(Complex value)
        {
            double real = value.Real;
            double imaginary = value.Imaginary;
            return new Complex(Math.Sin(real) * Math.Cosh(imaginary),
                           Math.Cos(real) * Math.Sinh(imaginary),value.SuffixType);
        }
        public static Complex Sinh(Complex value)
        {
            double real = value.Real;
            double imaginary = value.Imaginary;
            return new Complex(Math.Sinh(real) * Math.Cos(imaginary), Math.Cosh(real) * Math.Sin(imaginary), value.SuffixType);
        }

        public static Complex Csc(Complex value)
        {
            return One / Sin(value);
        }
        public static Complex Csch(Complex value)
        {
            return One / Sinh(value);
        }
        /// <summary>
        /// Principal root from the polar form: half the phase and the root of the magnitude.
        /// Example -4: magnitude 4, phase π, so 2 at angle π/2, which is about 2i.
        /// </summary>
        public static Complex Sqrt(Complex value)
        {
            return FromPolarCoordinates(Math.Sqrt(value.Magnitude), value.Phase / 2.0, value.SuffixType);
        }
        /// <summary>
        /// Tan, Cot, Tanh and Coth are quotients of the primitives through the division operator.
        /// </summary>
        public static Complex Tan(Complex value)
        {
            return Sin(value) / Cos(value);
        }

        public static Complex Cot(Complex value)
        {
            return Cos(value) / Sin(value);
        }
        public static Complex Tanh(Complex value)
        {
            return Sinh(value) / Cosh(value);
        }
        public static Complex Coth(Complex value)
        {
            return Cosh(value) / Sinh(value);
        }

        /// <summary>
        /// Same rule as ==: the suffix must match and both parts must be exactly equal.
        /// </summary>
        public bool Equals(Complex value)
        {
            if(SuffixType != value.SuffixType)
                return false;
            return Real == value.Real && Imaginary == value.Imaginary;
        }

        public override bool Equals(object obj)
        {
            return (obj is Complex) && this.Equals((Complex)obj);
        }

        /// <summary>
        /// The suffix is left out of the hash, so values that differ only by suffix share a hash
        /// code.
        /// </summary>
        public override int GetHashCode()
        {
            return ((this.Real.GetHashCode() % 99999997) ^ this.Imaginary.GetHashCode());
        }
        /// <summary>
        /// Flags enum chosen so that OR in the operators merges suffixes: i|j gives Invalid.
        /// </summary>
        [Flags]
        public enum ComplexTypes
        {
            Undefined = 0,
            TypeI = 1,
            TypeJ = 2,
            Invalid = TypeI | TypeJ,
            // A plain real number (no i/j suffix), as the spreadsheet engine (154) names it.
            Real = Undefined,
        }
    }   
}
