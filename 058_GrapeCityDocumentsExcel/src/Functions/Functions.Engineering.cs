/*
 * Implements spreadsheet engineering functions: octal-to-hexadecimal conversion, bitwise
 * operations on nonnegative integers below 2^48, an error-function wrapper, and a family of
 * complex-number functions that take and return complex numbers as text. Each class passes its
 * function name to a TextFunction or NumberFunction base, declares its argument shape in the
 * constructor through FixedArguments or VariableArguments, and overrides EvaluateText or
 * EvaluateNumber. Most failures are reported by setting context.Error and returning an empty
 * string or 0; IMPRODUCT and IMSUM throw when given no arguments. Complex inputs are parsed with
 * NumericExtensions.ParseComplex or ParseComplexCell, computed with doubles or
 * System.Numerics.Complex, and turned back into text with FormatComplex.
 */
#pragma warning disable CS1591
using System;
using System.Numerics;
using static GrapeCity.Documents.Excel.Functions.EngineeringFunctions;


namespace GrapeCity.Documents.Excel.Functions
{
 /// <summary>
    /// Converts an octal number to hexadecimal.
    /// </summary>
    sealed class Oct2HexWithPlaces : TextFunction
    {
        /// <summary>
        /// Registers under the name OCT2HEX with two numeric operands, the octal value and the
        /// number of places; Oct2Hex below registers the same name with a single operand.
        /// </summary>
        public Oct2HexWithPlaces()
            : base(
                "OCT2HEX")
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        /// <summary>
        /// Validates the length of the octal text, the places and the octal digits, converts the
        /// value, and then checks that a nonnegative result fits in the requested places.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            double d0 = args.GetNumberAt(context, 0);
            double h2 = args.GetNumberAt(context, 1);
            // The octal digits are read from the number's text form, so the number 17 becomes
            // "17". A negative number's minus sign counts toward the length checked next.
            string adStr = d0.ToString();

            // Text longer than ten characters is rejected with #NUM! before any parsing.
            if (adStr.Length > 10)
            {
                context.Error = CalcError.Num;
                return string.Empty;
            }

            // Places outside 1 to 10 give #NUM!. A fractional value such as 2.5 passes this test.
            if (h2 < 1 || h2 > 10)
            {
                context.Error = CalcError.Num;
                return string.Empty;
            }

            // ParseBaseTwosComplement reports in i where parsing stopped. Anything short of the full length
            // means a character outside 0-7 was met, such as 8, 9 or a decimal point.
            long dec = ParseBaseTwosComplement(adStr, 8, out int i);
            if (i < adStr.Length)
            {
                context.Error = CalcError.Num;
                return string.Empty;
            }

            // The accepted range runs from −2^39 to 2^39 − 1. Anything outside it gives #NUM!.
            if (dec > 549755813887L || dec < -549755813888L)
            {
                context.Error = CalcError.Num;
                return string.Empty;
            }

            // The places are truncated to a whole number for formatting, so 3.9 is passed as 3.
            string hexValue = FormatBaseTwosComplement(dec, 16L, (long)h2);
            // Only nonnegative results are held to the places, and the comparison uses the
            // untruncated places. For example, octal 777 is 511 and hex 1FF; with places 2, 2 < 3
            // gives #NUM!. Negative values skip this check.
            if (dec >= 0 && h2 < hexValue.Length)
            {
                context.Error = CalcError.Num;
                return string.Empty;
            }

            return hexValue;
        }
    }


    /// <summary>
    /// Converts an octal number to hexadecimal.
    /// </summary>
    sealed class Oct2Hex : TextFunction
    {
        /// <summary>
        /// Registers OCT2HEX with one numeric operand, the octal value.
        /// </summary>
        public Oct2Hex()
            : base("OCT2HEX")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        /// <summary>
        /// Follows the same parse and range steps as the two-argument form, with the places fixed
        /// at 1.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            double adNum = args.GetNumberAt(context, 0);
            // A fixed places value of 1 is handed to the formatter.
            int places = 1;
            string adStr = adNum.ToString();

            // As in the two-argument form, text longer than ten characters is rejected.
            if (adStr.Length > 10)
            {
                context.Error = CalcError.Num;
                return string.Empty;
            }

            // If i stops short of the text length, a character outside 0–7 was met, and the result
            // is #NUM!.
            long dec = ParseBaseTwosComplement(adStr, 8, out int i);
            if (i < adStr.Length)
            {
                context.Error = CalcError.Num;
                return string.Empty;
            }

            // The range is the same as in the two-argument form, −2^39 to 2^39 − 1.
            if (dec > 549755813887L || dec < -549755813888L)
            {
                context.Error = CalcError.Num;
                return string.Empty;
            }

            // Unlike the two-argument form, no places check follows the formatting.
            return FormatBaseTwosComplement(dec, 16L, places);
        }
    }

    /// <summary>
    /// Evaluates ERF.PRECISE for one numeric argument by delegating to NormalTwoSidedProbability
    /// from EngineeringFunctions.
    /// </summary>
    sealed class ErfPrecise : NumberFunction
    {
        public ErfPrecise()
            : base("ERF.PRECISE")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double d0 = args.GetNumberAt(context, 0);
            // NaN is turned into #VALUE! before the helper is called.
            if (double.IsNaN(d0))
            {
                context.Error = CalcError.Value;
                return 0;
            }
            // The error goes through a local so the helper can update it by reference. It is then
            // written back, which lets any error the helper sets reach the caller.
            var storedErr = context.Error;
            var r = NormalTwoSidedProbability(ref storedErr, d0, null);
            context.Error = storedErr;
            return r;
        }
    }

    /// <summary>
    /// Computes bitwise and.
    /// </summary>
    sealed class BitAnd : NumberFunction
    {
        /// <summary>
        /// Two numeric operands are declared; the bit functions that follow use the same shape.
        /// </summary>
        public BitAnd()
            : base("BITAND")
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        /// <summary>
        /// ANDs the two values after truncating them and checking their range.
        /// </summary>
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double num1 = args.GetNumberAt(context, 0);
            double num2 = args.GetNumberAt(context, 1);

            // Casting to long truncates toward zero, so 5.9 becomes 5 and −0.5 becomes 0, which
            // passes the sign check.
            long intNum1 = (long)num1;
            long intNum2 = (long)num2;
            // Both truncated values must lie in 0 to 2^48 − 1 (281474976710655), or the result is
            // #NUM!.
            if (intNum1 < 0 || intNum2 < 0 || intNum1 > Math.Pow(2, 48) - 1 || intNum2 > Math.Pow(2, 48) - 1)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // The long result is widened to double without loss, because it never exceeds 2^48 −
            // 1. For example, 12 & 10 gives 8.
            return intNum1 & intNum2;
        }
    }

    /// <summary>
    /// Computes bitwise left shift.
    /// </summary>
    sealed class BitLeftShift : NumberFunction
    {
        /// <summary>
        /// Registers BITLSHIFT with two numeric operands, the value and the shift count.
        /// </summary>
        public BitLeftShift()
            : base("BITLSHIFT")
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        /// <summary>
        /// Shifts the value left for a positive count and right for a negative count, rejecting
        /// results that would exceed 48 bits.
        /// </summary>
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double num1 = args.GetNumberAt(context, 0);
            double num2 = args.GetNumberAt(context, 1);

            long intNum1 = (long)num1;
            // The shift count is truncated to an int, so 2.7 shifts by 2.
            int intNum2 = (int)num2;
            // The value must lie in 0 to 2^48 − 1, and the count's magnitude must be at most 53;
            // otherwise the result is #NUM!.
            if (intNum1 < 0 || intNum1 > Math.Pow(2, 48) - 1 || Math.Abs(intNum2) > 53)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // A result beyond 48 bits is a Num error.
            if (intNum2 > 0 && intNum1 > 0xFFFFFFFFFFFF >> intNum2)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            // The limit checked above is 0xFFFFFFFFFFFF shifted right by the count, the largest
            // value that still fits in 48 bits after shifting left. With a count of 47 that limit
            // is 1, so 3 fails and 1 gives 140737488355328.
            if (intNum2 > 0)
                return intNum1 << intNum2;

            // A negative count shifts right and drops low bits, so 13 with −2 gives 3. A zero
            // count also reaches here and returns the value unchanged.
            return intNum1 >> -intNum2;
        }
    }

    /// <summary>
    /// Computes bitwise right shift.
    /// </summary>
    sealed class BitRightShift : NumberFunction
    {
        /// <summary>
        /// Registers BITRSHIFT with two numeric operands, the value and the shift count.
        /// </summary>
        public BitRightShift()
            : base("BITRSHIFT")
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        /// <summary>
        /// Mirrors BITLSHIFT: a positive count shifts right, and a negative count shifts left with
        /// the 48-bit limit enforced.
        /// </summary>
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double num1 = args.GetNumberAt(context, 0);
            double num2 = args.GetNumberAt(context, 1);

            long intNum1 = (long)num1;
            int intNum2 = (int)num2;
            // The input guard is identical to BITLSHIFT: the value must lie in 0 to 2^48 − 1, and
            // the count's magnitude must be at most 53.
            if (intNum1 < 0 || intNum1 > Math.Pow(2, 48) - 1 || Math.Abs(intNum2) > 53)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // A right shift cannot grow the value, so no limit check is needed; 13 shifted by 2
            // gives 3.
            if (intNum2 > 0)
                return intNum1 >> intNum2;

            // A negative count means a left shift, so the 48-bit limit applies. With −48 the limit
            // is 0xFFFFFFFFFFFF >> 48 = 0, so any positive value gives #NUM!.
            if (intNum1 > 0xFFFFFFFFFFFF >> -intNum2)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            // A zero count lands here and returns the value unchanged.
            return intNum1 << -intNum2;
        }
    }

    /// <summary>
    /// Computes bitwise or.
    /// </summary>
    sealed class BitOr : NumberFunction
    {
        /// <summary>
        /// Registers BITOR with two numeric operands.
        /// </summary>
        public BitOr()
            : base("BITOR")
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double num1 = args.GetNumberAt(context, 0);
            double num2 = args.GetNumberAt(context, 1);

            long intNum1 = (long)num1;
            long intNum2 = (long)num2;
            // The range rule is the same as BITAND: each truncated value must lie in 0 to 2^48 −
            // 1.
            if (intNum1 < 0 || intNum1 > Math.Pow(2, 48) - 1 || intNum2 < 0 || intNum2 > Math.Pow(2, 48) - 1)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // For example, 12 | 10 gives 14.
            return intNum1 | intNum2;
        }
    }

    /// <summary>
    /// Computes bitwise xor.
    /// </summary>
    sealed class BitXor : NumberFunction
    {
        /// <summary>
        /// Registers BITXOR with two numeric operands.
        /// </summary>
        public BitXor()
            : base("BITXOR")
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        /// <summary>
        /// Unlike the other bit functions here, it checks for a pending error first and rejects
        /// fractional inputs instead of truncating them.
        /// </summary>
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double num1 = args.GetNumberAt(context, 0);
            double num2 = args.GetNumberAt(context, 1);

            // If reading the arguments already set an error, 0 is returned and that error is kept.
            if (context.Error != CalcError.None)
                return 0;

            double n = (Math.Pow(2, 48) - 1);
            // The range is tested on the raw doubles, and any fraction fails the Truncate
            // comparison, so 5.5 gives #NUM! where BITAND would use 5.
            if (num1 < 0 || num1 > n || num2 < 0 || num2 > n ||
                num1 != Math.Truncate(num1) || num2 != Math.Truncate(num2))
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // Both values are already whole, so the casts lose nothing. For example, 12 ^ 10 gives
            // 6.
            return (long)num1 ^ (long)num2;
        }
    }

    /// <summary>
    /// Creates a complex number as a string.
    /// </summary>
    sealed class ComplexNumber : TextFunction
    {
        /// <summary>
        /// Declares two numeric operands and a text suffix operand given "i"; EvaluateText later
        /// checks that suffix.
        /// </summary>
        public ComplexNumber()
            : base("COMPLEX")
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Text, "i"));
        }

        /// <summary>
        /// Builds complex-number text from a real part, an imaginary part and a suffix.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            double realNum = args.GetNumberAt(context, 0);
            double imaginaryNum = args.GetNumberAt(context, 1);
            string i = args.GetTextAt(context, 2);

            // The comparison is case-sensitive, so only lowercase "i" or "j" is accepted; "I", "J"
            // or any other text gives #VALUE!.
            if (i != "i" && i != "j")
            {
                context.Error = CalcError.Value;
                return string.Empty;
            }

            // The parts go through a Complex value and are read back unchanged before
            // FormatComplex combines them with the chosen suffix.
            var complex = new Complex(realNum, imaginaryNum);
            return NumericExtensions.FormatComplex(complex.Real, complex.Imaginary, i);
        }
    }

    /// <summary>
    /// Returns the absolute value (modulus).
    /// </summary>
    sealed class ComplexAbs : NumberFunction
    {
        /// <summary>
        /// Registers IMABS with a single text argument.
        /// </summary>
        public ComplexAbs()
            : base("IMABS")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            // Parsing is not wrapped here, so whatever ParseComplex does with unreadable text
            // decides the outcome.
            var num = NumericExtensions.ParseComplex(args.GetTextAt(context, 0));
            var a2 = num.Real;
            var b2 = num.Imaginary;
            // The modulus is computed as sqrt(a² + b²); 3+4i gives 5.
            return Math.Sqrt(a2 * a2 + b2 * b2);
        }
    }

    /// <summary>
    /// Returns the imaginary coefficient of a complex number.
    /// </summary>
    sealed class ComplexImaginary : NumberFunction
    {
        public ComplexImaginary()
            : base("IMAGINARY")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        /// <summary>
        /// Parses the text and returns only its imaginary coefficient, so 3+4i gives 4; parse
        /// failures are not caught here.
        /// </summary>
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            var num = NumericExtensions.ParseComplex(args.GetTextAt(context, 0));
            return num.Imaginary;
        }
    }

    /// <summary>
    /// Returns the argument theta, an angle expressed in radians.
    /// </summary>
    sealed class ComplexArgument : NumberFunction
    {
        public ComplexArgument()
            : base("IMARGUMENT")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            // Parses the text into its real and imaginary parts before the angle is taken.
            var num = NumericExtensions.ParseComplex(args.GetTextAt(context, 0));
            var realNum = num.Real;
            var imagNum = num.Imaginary;

            // Zero has no defined angle, so it gives #DIV/0!.
            if (realNum == 0 && imagNum == 0)
            {
                context.Error = CalcError.Div0;
                return 0;
            }

            // Atan2 takes the imaginary part first and returns an angle in (−π, π]; −1 gives π,
            // and −i gives −π/2.
            return Math.Atan2(imagNum, realNum);
        }
    }

    /// <summary>
    /// Returns the complex conjugate of a complex number.
    /// </summary>
    sealed class ComplexConjugate : TextFunction
    {
        public ComplexConjugate()
            : base("IMCONJUGATE")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        /// <summary>
        /// Parses the text, flips the sign of the imaginary part and formats the result.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var num = NumericExtensions.ParseComplex(args.GetTextAt(context, 0));
            var realNum = num.Real;
            var imagNum = num.Imaginary;
            // The conjugate keeps the real part and negates the imaginary part, so 3+4i becomes
            // 3−4i.
            var complex = new Complex(realNum, -imagNum);

            // The output always uses the suffix "i", even when the input was written with "j".
            return NumericExtensions.FormatComplex(complex.Real, complex.Imaginary, "i");
        }
    }

    /// <summary>
    /// Returns the cosine of a complex number.
    /// </summary>
    sealed class ComplexCos : TextFunction
    {
        public ComplexCos()
            : base("IMCOS")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        /// <summary>
        /// Computes the cosine directly from the real and imaginary parts instead of calling
        /// Complex.Cos.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var num = NumericExtensions.ParseComplex(args.GetTextAt(context, 0));
            var realNum = num.Real;
            var imagNum = num.Imaginary;
            // Uses cos(a+bi) = cos a·cosh b − i·sin a·sinh b.
            var complex = new Complex(Math.Cos(realNum) * Math.Cosh(imagNum),
                -Math.Sin(realNum) * Math.Sinh(imagNum));
            return NumericExtensions.FormatComplex(complex.Real, complex.Imaginary, "i");
        }
    }

    /// <summary>
    /// Returns the quotient of two complex numbers.
    /// </summary>
    sealed class ComplexDivide : TextFunction
    {
        public ComplexDivide()
            : base("IMDIV")
        {
            FixedArguments = new OperandList(
                new Operand(ArgumentValueFlags.Text),
                new Operand(ArgumentValueFlags.Text));
        }

        /// <summary>
        /// Parses both texts, rejects a zero divisor and divides by multiplying by the divisor's
        /// conjugate.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var num1 = args.GetTextAt(context, 0);
            var num2 = args.GetTextAt(context, 1);

            var inum1 = NumericExtensions.ParseComplex(num1);
            var inum2 = NumericExtensions.ParseComplex(num2);

            var realNum1 = inum1.Real;
            var imagNum1 = inum1.Imaginary;
            var realNum2 = inum2.Real;
            var imagNum2 = inum2.Imaginary;
            // A divisor of 0+0i would make the denominator zero, so it gives #NUM! instead.
            if (realNum2 == 0 && imagNum2 == 0)
            {
                context.Error = CalcError.Num;
                return string.Empty;
            }

            // Multiplying the numerator and denominator by the divisor's conjugate leaves c² + d²
            // as the denominator. For (1+2i)/(3+4i) the denominator is 25, the real part is
            // (3+8)/25 = 0.44, and the imaginary part is (6−4)/25 = 0.08.
            var result = new Complex((realNum1 * realNum2 + imagNum1 * imagNum2) / (realNum2 * realNum2 + imagNum2 * imagNum2),
                (imagNum1 * realNum2 - realNum1 * imagNum2) / (realNum2 * realNum2 + imagNum2 * imagNum2));
            return NumericExtensions.FormatComplex(result.Real, result.Imaginary, "i");
        }
    }

    /// <summary>
    /// Returns the natural exponential of a complex number.
    /// </summary>
    sealed class ComplexExp : TextFunction
    {
        public ComplexExp()
            : base("IMEXP")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        /// <summary>
        /// Applies e^(a+bi) = e^a·(cos b + i·sin b).
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var num = NumericExtensions.ParseComplex(args.GetTextAt(context, 0));
            var realNum = num.Real;
            var imagNum = num.Imaginary;
            // For πi this gives −1 plus a tiny imaginary part left over from floating-point
            // rounding of sin π.
            var complex = new Complex(
                Math.Exp(realNum) * Math.Cos(imagNum),
                Math.Exp(realNum) * Math.Sin(imagNum));

            return NumericExtensions.FormatComplex(complex.Real, complex.Imaginary, "i");
        }
    }

    /// <summary>
    /// Returns the natural logarithm of a complex number.
    /// </summary>
    sealed class ComplexLn : TextFunction
    {
        public ComplexLn()
            : base("IMLN")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        /// <summary>
        /// Computes the principal natural logarithm from the modulus and the angle.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var num = NumericExtensions.ParseComplex(args.GetTextAt(context, 0));
            var realNum = num.Real;
            var imagNum = num.Imaginary;
            // The logarithm of zero is undefined, so zero gives #NUM!.
            if (realNum == 0 && imagNum == 0)
            {
                context.Error = CalcError.Num;
                return string.Empty;
            }

            var modulus = Math.Sqrt(realNum * realNum + imagNum * imagNum);
            var theta = Math.Atan2(imagNum, realNum);

            // ln z = ln|z| + i·arg z, so −1 gives 0 + πi.
            var complex = new Complex(Math.Log(modulus), theta);
            return NumericExtensions.FormatComplex(complex.Real, complex.Imaginary, "i");
        }
    }

    /// <summary>
    /// Returns the base-10 logarithm of a complex number.
    /// </summary>
    sealed class ComplexLog10 : TextFunction
    {
        public ComplexLog10()
            : base("IMLOG10")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        /// <summary>
        /// Computes the natural logarithm the same way as IMLN and then scales both parts to base
        /// 10.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var num = NumericExtensions.ParseComplex(args.GetTextAt(context, 0));
            var realNum = num.Real;
            var imagNum = num.Imaginary;
            // As in IMLN, zero gives #NUM!.
            if (realNum == 0 && imagNum == 0)
            {
                context.Error = CalcError.Num;
                return string.Empty;
            }

            var modulus = Math.Sqrt(realNum * realNum + imagNum * imagNum);
            var theta = Math.Atan2(imagNum, realNum);
            // log10(e) ≈ 0.4343 converts natural logarithms to base 10, so 100 gives 2 + 0i.
            var lnK = Math.Log10(Math.E);
            var complex = new Complex(lnK * Math.Log(modulus), lnK * theta);

            return NumericExtensions.FormatComplex(complex.Real, complex.Imaginary, "i");
        }
    }

    /// <summary>
    /// Returns the base-2 logarithm of a complex number.
    /// </summary>
    sealed class ComplexLog2 : TextFunction
    {
        public ComplexLog2()
            : base("IMLOG2")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        /// <summary>
        /// Computes the natural logarithm of the parsed text and scales both parts to base 2.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var num = args.GetTextAt(context, 0);
            // The zero value is only a placeholder that the parse overwrites.
            Complex inum = new Complex(0, 0);
            // Unlike the other functions here that call ParseComplex, this one catches
            // FormatException and reports it as #NUM!.
            try
            {
                inum = NumericExtensions.ParseComplex(num);
            }
            catch (System.FormatException)
            {
                context.Error = CalcError.Num;
                return String.Empty;
            }
            var realNum = inum.Real;
            var imagNum = inum.Imaginary;
            // Zero has no logarithm, so it gives #NUM!.
            if (realNum == 0 && imagNum == 0)
            {
                context.Error = CalcError.Num;
                return string.Empty;
            }

            var modulus = Math.Sqrt(realNum * realNum + imagNum * imagNum);
            var theta = Math.Atan2(imagNum, realNum);
            // Math.Log(e, 2) is ln e / ln 2 = 1/ln 2 ≈ 1.4427, the base-2 factor; 8 gives ln 8 ·
            // 1.4427 = 3.
            var lnK = Math.Log(Math.E, 2);
            var complex = new Complex(lnK * Math.Log(modulus), lnK * theta);

            return NumericExtensions.FormatComplex(complex.Real, complex.Imaginary, "i");
        }
    }

    /// <summary>
    /// Returns a complex number raised to an integer power.
    /// </summary>
    sealed class ComplexPower : TextFunction
    {
        public ComplexPower()
            : base("IMPOWER")
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Number));
        }

        /// <summary>
        /// Raises the parsed complex number to a numeric power using its polar form.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var num = args.GetTextAt(context, 0);
            var power = args.GetNumberAt(context, 1);

            var inum = NumericExtensions.ParseComplex(num);
            var realNum = inum.Real;
            var imagNum = inum.Imaginary;

            // A zero base gives 0 for a positive power; a zero or negative power gives #NUM!,
            // because the polar form cannot handle a zero modulus.
            if (realNum == 0 && imagNum == 0)
            {
                if (power > 0)
                    return NumericExtensions.FormatComplex(0, 0, "i");
                else
                {
                    context.Error = CalcError.Num;
                    return string.Empty;
                }
            }

            var modulus = Math.Sqrt(realNum * realNum + imagNum * imagNum);
            var theta = Math.Atan2(imagNum, realNum);

            // Uses De Moivre's form r^n·(cos nθ + i·sin nθ), which also accepts fractional powers
            // and yields the principal value. For (1+i)^2, r = √2 and θ = π/4, giving 2·(cos π/2 +
            // i·sin π/2) ≈ 2i.
            var complex = new Complex(Math.Pow(modulus, power) * Math.Cos(power * theta),
                Math.Pow(modulus, power) * Math.Sin(power * theta));

            return NumericExtensions.FormatComplex(complex.Real, complex.Imaginary, "i");
        }
    }

    /// <summary>
    /// Returns the product of complex numbers.
    /// </summary>
    sealed class ComplexProduct : TextFunction
    {
        public ComplexProduct()
            : base("IMPRODUCT")
        {
            // Accepts any number of arguments of any value kind, including ranges.
            VariableArguments = new OperandList(ArgumentValueFlags.Value);
        }

        /// <summary>
        /// Multiplies every complex value found in all arguments into one running product.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            ArgumentReader vr = args.SliceFrom(0);
            // With no arguments at all, this throws instead of setting a calculation error.
            if (vr == null || vr.Count < 1)
                throw new ArgumentException("values");

            // The product starts at the multiplicative identity 1 + 0i.
            double realNum3 = 1;
            double imagNum3 = 0;

            Complex inum1;
            inum1 = new Complex();
            // The error is kept in a local that every TryGetComplex call updates by reference. It
            // is copied back to the context after each call.
            var err = context.Error;

            for (int i1 = 0; i1 < vr.Count; ++i1)
            {
                CalcReferenceBase x = vr.EvaluateAt(context, i1);
                var mur = x;
                // A single-area reference is rewound and read value by value; any other reference
                // is handed to TryGetComplex once, as a whole.
                if (mur.HasSingleArea)
                {
                    mur.Reset();
                    // The loop repeats while the reference reports a numeric value, reading one
                    // complex value on each pass.
                    while (mur.IsNumericValue())
                    {
                        bool s = NumericExtensions.TryGetComplex(ref err, mur, out inum1);
                        context.Error = err;
                        // On a failed read the function returns empty text, with whatever error
                        // TryGetComplex set already in the context.
                        if (s == false)
                        {
                            return string.Empty;
                        }
                        context.Error = err;
                        // The old parts are saved because realNum3 is overwritten before the
                        // imaginary part, which still needs the old value, is computed.
                        var v1y = realNum3;
                        var v2y = imagNum3;
                        double realNum1 = inum1.Real;
                        double imagNum1 = inum1.Imaginary;
                        // (a+bi)(c+di) = (ac−bd) + (ad+bc)i. Starting from 1, multiplying by 1+2i
                        // and then by 3+4i gives 3−8 + (4+6)i = −5+10i.
                        realNum3 = v1y * realNum1 - v2y * imagNum1;
                        imagNum3 = v1y * imagNum1 + v2y * realNum1;
                    }
                }
                else
                {
                    // Multi-area or other references go to TryGetComplex as a whole and contribute
                    // one factor.
                    bool s = NumericExtensions.TryGetComplex(ref err, mur, out inum1);
                    context.Error = err;
                    if (s == false)
                    {
                        return string.Empty;
                    }
                    context.Error = err;
                    var v1z = realNum3;
                    var v2z = imagNum3;
                    double realNum1 = inum1.Real;
                    double imagNum1 = inum1.Imaginary;
                    realNum3 = v1z * realNum1 - v2z * imagNum1;
                    imagNum3 = v1z * imagNum1 + v2z * realNum1;
                }
            }

            // The final product is formatted with the suffix "i".
            var res = new Complex(realNum3, imagNum3);
            return NumericExtensions.FormatComplex(res.Real, res.Imaginary, "i");
        }
    }

    /// <summary>
    /// Returns the real coefficient of a complex number.
    /// </summary>
    sealed class ComplexReal : NumberFunction
    {
        public ComplexReal()
            : base("IMREAL")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            var num = NumericExtensions.ParseComplex(args.GetTextAt(context, 0));
            return num.Real;
        }
    }

    /// <summary>
    /// Returns the sine of a complex number.
    /// </summary>
    sealed class ComplexSin : TextFunction
    {
        public ComplexSin()
            : base("IMSIN")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var num = NumericExtensions.ParseComplex(args.GetTextAt(context, 0));
            var realNum = num.Real;
            var imagNum = num.Imaginary;
            var complex = new Complex(Math.Sin(realNum) * Math.Cosh(imagNum),
                Math.Cos(realNum) * Math.Sinh(imagNum));
            return NumericExtensions.FormatComplex(complex.Real, complex.Imaginary, "i");
        }
    }

    /// <summary>
    /// Returns the square root of a complex number.
    /// </summary>
    sealed class ComplexSqrt : TextFunction
    {
        public ComplexSqrt()
            : base("IMSQRT")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var num = NumericExtensions.ParseComplex(args.GetTextAt(context, 0));
            var realNum = num.Real;
            var imagNum = num.Imaginary;
            // Zero has the root zero and is returned before its angle is taken.
            if (realNum == 0 && imagNum == 0)
            {
                return NumericExtensions.FormatComplex(0, 0, "i");
            }

            var modulus = Math.Sqrt(realNum * realNum + imagNum * imagNum);
            var theta = Math.Atan2(imagNum, realNum);

            var complex = new Complex(Math.Sqrt(modulus) * Math.Cos(theta / 2),
                Math.Sqrt(modulus) * Math.Sin(theta / 2));
            return NumericExtensions.FormatComplex(complex.Real, complex.Imaginary, "i");
        }
    }

    /// <summary>
    /// Returns the difference of two complex numbers.
    /// </summary>
    sealed class ComplexSubtract : TextFunction
    {
        public ComplexSubtract()
            : base("IMSUB")
        {
            FixedArguments = new OperandList(
                new Operand(ArgumentValueFlags.Text),
                new Operand(ArgumentValueFlags.Text));
        }

        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var num1 = args.GetTextAt(context, 0);
            var num2 = args.GetTextAt(context, 1);

            var inum1 = NumericExtensions.ParseComplex(num1);
            var inum2 = NumericExtensions.ParseComplex(num2);
            var realNum1 = inum1.Real;
            var imagNum1 = inum1.Imaginary;
            var realNum2 = inum2.Real;
            var imagNum2 = inum2.Imaginary;
            var result = new Complex(realNum1 - realNum2, imagNum1 - imagNum2);

            return NumericExtensions.FormatComplex(result.Real, result.Imaginary, "i");
        }
    }

    /// <summary>
    /// Returns the sum of complex numbers.
    /// </summary>
    sealed class ComplexSum : TextFunction
    {
        public ComplexSum()
            : base("IMSUM")
        {
            // Accepts any number of arguments of any value kind, as IMPRODUCT does.
            VariableArguments = new OperandList(ArgumentValueFlags.Value);
        }

        /// <summary>
        /// Adds every complex value found in all arguments, using the same reading pattern as
        /// IMPRODUCT.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            ArgumentReader vr = args.SliceFrom(0);
            // With no arguments at all, this throws instead of setting a calculation error.
            if (vr == null || vr.Count < 1)
                throw new ArgumentException("values");

            // The sum starts at 0 + 0i.
            double realNum3 = 0d;
            double imagNum3 = 0d;

            // The error local is shared by all reads and copied back after each one, as in
            // IMPRODUCT.
            var err = context.Error;
            Complex inum1;
            inum1 = new Complex();

            for (int i1 = 0; i1 < vr.Count; ++i1)
            {
                CalcReferenceBase x = vr.EvaluateAt(context, i1);
                var mur = x;
                if (mur.HasSingleArea)
                {
                    mur.Reset();
                    // The loop repeats while the reference reports a numeric value, reading one
                    // complex value on each pass.
                    while (mur.IsNumericValue())
                    {
                        bool s = NumericExtensions.TryGetComplex(ref err, mur, out inum1);
                        context.Error = err;
                        // On a failed read the function returns empty text, keeping the error that
                        // TryGetComplex set.
                        if (s == false)
                        {
                            return string.Empty;
                        }
                        context.Error = err;
                        var v1w = realNum3;
                        var v2w = imagNum3;
                        double realNum1 = inum1.Real;
                        double imagNum1 = inum1.Imaginary;
                        // Each component is added separately, so (1+2i) + (3−i) gives 4+i.
                        realNum3 = v1w + realNum1;
                        imagNum3 = v2w + imagNum1;
                    }
                }
                else
                {
                    // A reference without a single area contributes one value through
                    // TryGetComplex.
                    bool s = NumericExtensions.TryGetComplex(ref err, mur, out inum1);
                    context.Error = err;
                    if (s == false)
                    {
                        return string.Empty;
                    }
                    context.Error = err;
                    var v1x = realNum3;
                    var v2x = imagNum3;
                    double realNum1 = inum1.Real;
                    double imagNum1 = inum1.Imaginary;
                    realNum3 = v1x + realNum1;
                    imagNum3 = v2x + imagNum1;
                }
            }

            // The final sum is formatted with the suffix "i".
            var res = new Complex(realNum3, imagNum3);
            return NumericExtensions.FormatComplex(res.Real, res.Imaginary, "i");
        }
    }

    /// <summary>
    /// Returns the hyperbolic cosine of a complex number.
    /// </summary>
    sealed class ComplexCosh : TextFunction
    {
        public ComplexCosh()
            : base("IMCOSH")
        {
            // Takes one element argument, read as a single scalar, so its value kind can be
            // inspected before parsing.
            FixedArguments = new OperandList(ArgumentValueFlags.Element, 1);
        }

        /// <summary>
        /// Parses the scalar, keeping its suffix, and formats Complex.Cosh of it with that same
        /// suffix.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var complexElem = args.GetScalarAt(context, 0);
            try
            {
                // A logical value gives #VALUE! before parsing.
                if (complexElem.Type == ValueKind2.Logical)
                {
                    context.Error = CalcError.Value;
                    return string.Empty;
                }

                string unit;
                var err = context.Error;
                // ParseComplexCell returns the complex value and the suffix in unit, so the output
                // keeps the input's "i" or "j". Its error goes through a local and is written
                // back.
                var inum = NumericExtensions.ParseComplexCell(complexElem, out unit, ref err, args.Settings);
                context.Error = err;
                var result = Complex.Cosh(inum);
                return NumericExtensions.FormatComplex(result.Real, result.Imaginary, unit);
            }
            catch (Exception)
            {
                // Any exception from parsing or the math becomes #NUM!, replacing any error
                // written earlier.
                context.Error = CalcError.Num;
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Returns the cotangent of a complex number.
    /// </summary>
    sealed class ComplexCot : TextFunction
    {
        public ComplexCot()
            : base("IMCOT")
        {
            // Takes one element argument, read as a single scalar.
            FixedArguments = new OperandList(ArgumentValueFlags.Element, 1);
        }

        /// <summary>
        /// Computes the cotangent as cos/sin after screening out zero; this class has no
        /// logical-value check and sends the scalar straight to ParseComplexCell.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var complexElem = args.GetScalarAt(context, 0);
            try
            {
                string unit;
                var err = context.Error;
                var inum = NumericExtensions.ParseComplexCell(complexElem, out unit, ref err, args.Settings);
                context.Error = err;
                // Comparing with 0 converts it to 0+0i, where the sine is zero and the cotangent
                // is undefined, so the result is #NUM!.
                if (inum == 0)
                {
                    context.Error = CalcError.Num;
                    return string.Empty;
                }

                // The cotangent is computed as cos z / sin z, and the suffix from the input is
                // kept.
                var result = Complex.Cos(inum) / Complex.Sin(inum);
                return NumericExtensions.FormatComplex(result.Real, result.Imaginary, unit);
            }
            catch (Exception)
            {
                // Any exception from parsing or the division becomes #NUM!.
                context.Error = CalcError.Num;
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Returns the hyperbolic sine of a complex number.
    /// </summary>
    sealed class ComplexSinh : TextFunction
    {
        public ComplexSinh()
            : base("IMSINH")
        {
            // Takes one element argument, read as a single scalar.
            FixedArguments = new OperandList(ArgumentValueFlags.Element, 1);
        }

        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var complexElem = args.GetScalarAt(context, 0);
            try
            {
                // A logical value gives #VALUE! before parsing.
                if (complexElem.Type == ValueKind2.Logical)
                {
                    context.Error = CalcError.Value;
                    return string.Empty;
                }

                string unit;
                var err = context.Error;
                // The parsed value and its suffix come back together, with the error routed
                // through a local.
                var inum = NumericExtensions.ParseComplexCell(complexElem, out unit, ref err, args.Settings);
                context.Error = err;

                // Complex.Sinh computes the result, and the input's suffix is reused for the
                // output.
                var result = Complex.Sinh(inum);
                return NumericExtensions.FormatComplex(result.Real, result.Imaginary, unit);
            }
            catch (Exception)
            {
                // Any exception from parsing or the math becomes #NUM!.
                context.Error = CalcError.Num;
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Returns the tangent of a complex number.
    /// </summary>
    sealed class ComplexTan : TextFunction
    {
        public ComplexTan()
            : base("IMTAN")
        {
            // Takes one element argument, read as a single scalar.
            FixedArguments = new OperandList(ArgumentValueFlags.Element, 1);
        }

        /// <summary>
        /// Parses the scalar with its suffix, rejects a cosine of exactly zero and formats
        /// Complex.Tan of the value.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var complexElem = args.GetScalarAt(context, 0);
            try
            {
                string unit;
                var err = context.Error;
                // The parsed value and its suffix come back together, with the error routed
                // through a local.
                var inum = NumericExtensions.ParseComplexCell(complexElem, out unit, ref err, args.Settings);
                context.Error = err;
                // An input whose cosine is exactly zero yields #NUM!, because the tangent has a
                // pole there.
                if (Complex.Cos(inum) == 0)
                {
                    context.Error = CalcError.Num;
                    return string.Empty;
                }

                // Complex.Tan computes the result, which keeps the input's suffix.
                var result = Complex.Tan(inum);
                return NumericExtensions.FormatComplex(result.Real, result.Imaginary, unit);
            }
            catch (Exception)
            {
                // Any exception from parsing or the math becomes #NUM!.
                context.Error = CalcError.Num;
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Returns the cosecant of a complex number.
    /// </summary>
    sealed class ComplexCsc : TextFunction
    {
        public ComplexCsc()
            : base("IMCSC")
        {
            // Takes one element argument, read as a single scalar.
            FixedArguments = new OperandList(ArgumentValueFlags.Element, 1);
        }

        /// <summary>
        /// Computes the cosecant as 1/sin after rejecting zero.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var complexElem = args.GetScalarAt(context, 0);
            try
            {
                string unit;
                var err = context.Error;
                var inum = NumericExtensions.ParseComplexCell(complexElem, out unit, ref err, args.Settings);
                context.Error = err;
                // At 0+0i the sine is zero, so the cosecant is undefined and gives #NUM!.
                if (inum == 0)
                {
                    context.Error = CalcError.Num;
                    return string.Empty;
                }

                // The integer 1 is converted to a Complex before the division by sin z.
                var result = 1 / Complex.Sin(inum);
                return NumericExtensions.FormatComplex(result.Real, result.Imaginary, unit);
            }
            catch (Exception)
            {
                // Any exception from parsing or the division becomes #NUM!.
                context.Error = CalcError.Num;
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Returns the hyperbolic cosecant of a complex number.
    /// </summary>
    sealed class ComplexCsch : TextFunction
    {
        /// <summary>
        /// Takes one element argument, read as a single scalar.
        /// </summary>
        public ComplexCsch()
            : base("IMCSCH")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Element, 1);
        }

        /// <summary>
        /// Computes the hyperbolic cosecant as 1/sinh after rejecting zero.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var complexElem = args.GetScalarAt(context, 0);
            try
            {
                string unit;
                var err = context.Error;
                var inum = NumericExtensions.ParseComplexCell(complexElem, out unit, ref err, args.Settings);
                context.Error = err;
                // sinh(0) is zero, so 0+0i gives #NUM!.
                if (inum == 0)
                {
                    context.Error = CalcError.Num;
                    return string.Empty;
                }

                // The hyperbolic cosecant is 1 / sinh z, and the input's suffix is kept.
                var result = 1 / Complex.Sinh(inum);
                return NumericExtensions.FormatComplex(result.Real, result.Imaginary, unit);
            }
            catch (Exception)
            {
                // Any exception from parsing or the division becomes #NUM!.
                context.Error = CalcError.Num;
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Returns the secant of a complex number.
    /// </summary>
    sealed class ComplexSec : TextFunction
    {
        /// <summary>
        /// Takes one element argument, read as a single scalar.
        /// </summary>
        public ComplexSec()
            : base("IMSEC")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Element, 1);
        }

        /// <summary>
        /// Computes the secant as 1/cos, with the input's suffix kept.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var complexElem = args.GetScalarAt(context, 0);
            try
            {
                string unit;
                var err = context.Error;
                // The parsed value and its suffix come back together, with the error routed
                // through a local.
                var inum = NumericExtensions.ParseComplexCell(complexElem, out unit, ref err, args.Settings);
                context.Error = err;
                // An input whose cosine is exactly zero yields #NUM! before the secant is computed.
                if (Complex.Cos(inum) == 0)
                {
                    context.Error = CalcError.Num;
                    return string.Empty;
                }

                // The secant is 1 / cos z, evaluated only after the zero check above.
                var result = 1 / Complex.Cos(inum);
                return NumericExtensions.FormatComplex(result.Real, result.Imaginary, unit);
            }
            catch (Exception)
            {
                // Any exception from parsing or the division becomes #NUM!.
                context.Error = CalcError.Num;
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Returns the hyperbolic secant of a complex number.
    /// </summary>
    sealed class ComplexSech : TextFunction
    {
        /// <summary>
        /// Takes one element argument, read as a single scalar.
        /// </summary>
        public ComplexSech()
            : base("IMSECH")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Element, 1);
        }

        /// <summary>
        /// Computes the hyperbolic secant as 1/cosh, with the input's suffix kept.
        /// </summary>
        public override string EvaluateText(EvalContext context, ArgumentReader args)
        {
            var complexElem = args.GetScalarAt(context, 0);
            try
            {
                string unit;
                var err = context.Error;
                // The parsed value and its suffix come back together, with the error routed
                // through a local.
                var inum = NumericExtensions.ParseComplexCell(complexElem, out unit, ref err, args.Settings);
                context.Error = err;
                // An input whose cosh is exactly zero yields #NUM! before the hyperbolic secant is
                // computed.
                if (Complex.Cosh(inum) == 0)
                {
                    context.Error = CalcError.Num;
                    return string.Empty;
                }

                // The hyperbolic secant is 1 / cosh z, using the same cosh value that was just
                // checked.
                var result = 1 / Complex.Cosh(inum);
                return NumericExtensions.FormatComplex(result.Real, result.Imaginary, unit);
            }
            catch (Exception)
            {
                // Any exception from parsing or the division becomes #NUM!.
                context.Error = CalcError.Num;
                return string.Empty;
            }
        }
    }
}
