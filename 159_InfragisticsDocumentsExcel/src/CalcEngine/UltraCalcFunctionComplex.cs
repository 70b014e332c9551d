/*
 * Implements the COMPLEX worksheet function and the ComplexNumber helper that the other IM
 * functions in this folder share. Text such as "3+4i" is parsed with a culture into a real part,
 * an imaginary part and an "i" or "j" suffix, and a flag records whether parsing succeeded. The
 * operators and the math methods build new ComplexNumber instances rather than changing their
 * operands. The binary operators return one shared invalid instance when the two suffixes differ.
 * ToString turns a value back into Excel-style text, or "#NUM" when the value is invalid or holds
 * NaN or infinity.
 */
#region Using directives

using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel;
using System.Globalization;
using Infragistics.Documents.Excel.CalcEngine.Internal;

#endregion // Using directives

namespace Infragistics.Documents.Excel.CalcEngine
{
    /// <summary>
    /// COMPLEX(real, imaginary, [suffix]) turns two numbers into complex-number text; the nested
    /// ComplexNumber class does the parsing, math and formatting for this and the IM function
    /// classes.
    /// </summary>
    internal class UltraCalcFunctionComplex : BuiltInFunctionBase
    {
		/// <summary>
		/// Holds a real part, an imaginary part and a suffix letter; the stored flag covers parse
		/// failures, and IsValid adds NaN and infinity checks on top of it.
		/// </summary>
		internal class ComplexNumber
		{
			#region Private Members

			/// Use the InvalidComplexNumber static property to return the 'invalid' instance.
			static private ComplexNumber invalidComplexNumber = null;

			private double realNumber;
			private double imaginaryNumber;
			/// <summary>
			/// Parsing only ever yields "i" or "j", but the three-argument constructor stores
			/// whatever it is given without checking.
			/// </summary>
			private string suffix;
			/// <summary>
			/// False only after a failed parse or for the shared invalid instance; every other
			/// constructor path passes true.
			/// </summary>
			private bool isValid;

			#endregion // Private Members

			#region Constructor

			internal ComplexNumber(double realNumber, double imaginaryNumber, string suffix)
				: this(realNumber, imaginaryNumber, suffix, true)
			{
			}

			/// <summary>
			/// The fields are filled through out parameters even when parsing fails, so callers
			/// must read IsValid before trusting RealNumber, ImaginaryNumber or Suffix.
			/// </summary>
			internal ComplexNumber(CultureInfo culture, string complexNumber)
			{
				this.isValid = ComplexNumber.TryParseComplexNumber(
					culture, 
					complexNumber,
					out this.realNumber, 
					out this.imaginaryNumber,
					out this.suffix);
			}

			private ComplexNumber(double realNumber, double imaginaryNumber, string suffix, bool isValid)
			{
				this.realNumber = realNumber;
				this.imaginaryNumber = imaginaryNumber;
				this.suffix = suffix;
				this.isValid = isValid;
			}

			#endregion // Constructor

			#region Public Members

			public double RealNumber
			{
				get { return this.realNumber; }
				set { this.realNumber = value; }
			}

			public double ImaginaryNumber { get { return this.imaginaryNumber; } }

			public string Suffix
			{
				get { return this.suffix; }
				set
				{
					// The comparison is case-sensitive, so "I" or "J" throws
					// ArgumentOutOfRangeException.
					if (value != "i" && value != "j")
						throw new ArgumentOutOfRangeException();

					this.suffix = value;
				}
			}

			public bool IsValid
			{
				get
				{
					// Results of arithmetic keep the flag true, so these checks are what mark them
					// invalid; dividing by 0+0i gives 0/0 = NaN, for example.
					if (double.IsInfinity(this.RealNumber) || double.IsNaN(this.RealNumber))
						return false;

					if (double.IsInfinity(this.ImaginaryNumber) || double.IsNaN(this.ImaginaryNumber))
						return false;

					return this.isValid;
				}
			}

			#endregion // Public Members	

			#region Operator Overloads

			/// <summary>
			/// Uses (a+bi)/(c+di) = ((ac+bd) + (bc-ad)i) / (c²+d²); for (1+2i)/(3+4i): denominator
			/// 9+16 = 25, real (3+8)/25 = 0.44, imaginary (6-4)/25 = 0.08.
			/// </summary>
			public static ComplexNumber operator /(ComplexNumber dividend, ComplexNumber divisor)
			{
				// Mixing suffixes, such as "1+i" divided by "1+j", gives the shared invalid
				// instance instead of a quotient.
				if (string.Compare(divisor.Suffix, dividend.Suffix) != 0)
					return ComplexNumber.InvalidComplexNumber;

				// This is zero only for a 0+0i divisor, which makes both parts NaN or infinite, so
				// IsValid then reports false.
				double denomReal = Math.Pow(divisor.RealNumber, 2) + Math.Pow(divisor.ImaginaryNumber, 2);

				double realNumber = ((dividend.RealNumber * divisor.RealNumber) + (dividend.ImaginaryNumber * divisor.ImaginaryNumber)) / denomReal;
				double imaginaryNumber = ((dividend.ImaginaryNumber * divisor.RealNumber) - (dividend.RealNumber * divisor.ImaginaryNumber)) / (denomReal);

				return new ComplexNumber(realNumber, imaginaryNumber, dividend.Suffix);
			}

			/// <summary>
			/// Uses (a+bi)(c+di) = (ac-bd) + (ad+bc)i; for (1+2i)(3+4i): real 3-8 = -5, imaginary
			/// 4+6 = 10.
			/// </summary>
			public static ComplexNumber operator *(ComplexNumber complexNumber1, ComplexNumber complexNumber2)
			{
				if (string.Compare(complexNumber1.Suffix, complexNumber2.Suffix) != 0)
					return ComplexNumber.InvalidComplexNumber;

				double realNumber = (complexNumber1.RealNumber * complexNumber2.RealNumber) - (complexNumber1.ImaginaryNumber * complexNumber2.ImaginaryNumber);
				double imaginaryNumber =  (complexNumber1.RealNumber * complexNumber2.ImaginaryNumber) + (complexNumber1.ImaginaryNumber * complexNumber2.RealNumber);

				return new ComplexNumber(realNumber, imaginaryNumber, complexNumber1.Suffix);
			}

			/// <summary>
			/// Scales both parts by a real factor, with no suffix check; Log10 and Log2 use this to
			/// change the base of LN.
			/// </summary>
			public static ComplexNumber operator *(ComplexNumber complexNumber1, double d)
			{
				string suffix = complexNumber1.Suffix;
				double realNumber = complexNumber1.RealNumber * d;
				double imaginaryNumber = complexNumber1.ImaginaryNumber * d;
				return new ComplexNumber(realNumber, imaginaryNumber, suffix);
			}

			/// <summary>
			/// Adds the parts separately; (1+2i)+(3-4i) gives 4-2i.
			/// </summary>
			public static ComplexNumber operator +(ComplexNumber complexNumber1, ComplexNumber complexNumber2)
			{
				if (string.Compare(complexNumber1.Suffix, complexNumber2.Suffix) != 0)
					return ComplexNumber.InvalidComplexNumber;

				double realNumber = complexNumber1.RealNumber + complexNumber2.RealNumber;
				double imaginaryNumber = complexNumber1.ImaginaryNumber + complexNumber2.ImaginaryNumber;
				return new ComplexNumber(realNumber, imaginaryNumber, complexNumber1.Suffix);
			}

			/// <summary>
			/// Subtracts the right operand from the left, part by part; (5+3i)-(1+i) gives 4+2i.
			/// </summary>
			public static ComplexNumber operator -(ComplexNumber complexNumber1, ComplexNumber complexNumber2)
			{
				if (string.Compare(complexNumber1.Suffix, complexNumber2.Suffix) != 0)
					return ComplexNumber.InvalidComplexNumber;

				double realNumber = complexNumber1.RealNumber - complexNumber2.RealNumber;
				double imaginaryNumber = complexNumber1.ImaginaryNumber - complexNumber2.ImaginaryNumber;
				return new ComplexNumber(realNumber, imaginaryNumber, complexNumber1.Suffix);
			}

			#endregion // Operator Overloads

			#region Overrides

			public override string ToString()
			{
				// Invalid values print as "#NUM", so callers that need an error value must test
				// IsValid before calling ToString.
				if(!this.IsValid)
					return "#NUM";

				return ComplexNumber.Complex(this.RealNumber, this.ImaginaryNumber, this.Suffix);
			}

			#endregion // Overrides		
    
			#region Internal Members

			/// <summary>
			/// Modulus sqrt(a²+b²); "3+4i" gives 5. It does the same calculation as Hypotenuse.
			/// </summary>
			internal double Abs()
			{
				return Math.Sqrt(Math.Pow(RealNumber, 2) + Math.Pow(ImaginaryNumber, 2));
			}

			/// <summary>
			/// Angle in radians from Atan2, in the range (-π, π]. Unlike Theta, it throws
			/// DivideByZeroException for 0+0i instead of returning 0.
			/// </summary>
			internal double Argument()
			{
				if (this.ImaginaryNumber == 0 && this.RealNumber == 0)
					throw new DivideByZeroException();

				return Math.Atan2(this.ImaginaryNumber, this.RealNumber);
			}

			internal ComplexNumber Conjugate()
			{
				// Negates only the imaginary part and keeps the suffix, so 3+4i becomes 3-4i.
				return new ComplexNumber(this.realNumber, -this.imaginaryNumber, this.suffix);
			}

			internal ComplexNumber Cos()
			{
				// Uses cos(a+bi) = cos a·cosh b − i·sin a·sinh b.
				double realNumber = Math.Cos(this.RealNumber) * Math.Cosh(this.ImaginaryNumber);
				double imaginaryNumber = -(Math.Sin(this.RealNumber) * Math.Sinh(this.ImaginaryNumber));
				return new ComplexNumber(realNumber, imaginaryNumber, this.Suffix);
			}

			internal ComplexNumber Exponential()
			{
				// Uses e^(a+bi) = e^a(cos b + i·sin b); for iπ: e^0 = 1, cos π = -1, sin π ≈ 0,
				// giving about -1. A large real part makes e^a infinite, and IsValid then fails.
				double eVal = Math.Pow(Math.E, this.RealNumber);
				double realNumber = Math.Cos(this.ImaginaryNumber) * eVal;
				double imaginaryNumber = Math.Sin(this.ImaginaryNumber) * eVal;
				return new ComplexNumber(realNumber, imaginaryNumber, this.Suffix);
			}

			internal double Hypotenuse()
			{
				double realNumberPow = Math.Pow(this.RealNumber, 2);
				double imagNumberPow = Math.Pow(this.ImaginaryNumber, 2);
				return Math.Sqrt(realNumberPow + imagNumberPow);
			}

			/// <summary>
			/// Principal natural log: ln of the modulus plus i times the angle; "-1" gives 0 + πi.
			/// For 0+0i, Math.Log(0) is negative infinity, so the result is invalid.
			/// </summary>
			internal ComplexNumber LN()
			{
				double realNumber = Math.Log(this.Hypotenuse());
				double imaginaryNumber = this.Theta();
				return new ComplexNumber(realNumber, imaginaryNumber, this.Suffix);
			}

			/// <summary>
			/// log10(e), about 0.4343; multiplying a natural log by it gives the base-10 log, so ln
			/// 100 × 0.4343 ≈ 2.
			/// </summary>
			private static double log10Multiplier = Math.Log10(Math.E);

			internal ComplexNumber Log10()
			{
				return this.LN() * ComplexNumber.log10Multiplier;
			}

			/// <summary>
			/// Math.Log(Math.E, 2) is log base 2 of e, about 1.4427; multiplying a natural log by
			/// it gives the base-2 log.
			/// </summary>
			private static double log2Multiplier = Math.Log(Math.E, 2);

			internal ComplexNumber Log2()
			{				
				return this.LN() * ComplexNumber.log2Multiplier;
			}

			/// <summary>
			/// Uses polar form, r^p(cos pθ + i·sin pθ); (1+i)^2 has r = √2 and θ = π/4, giving
			/// 2(cos π/2 + i·sin π/2) ≈ 2i.
			/// </summary>
			internal ComplexNumber Power(double power)
			{
				double r = this.Hypotenuse();
				double theta = this.Theta();
				double hPow = Math.Pow(r, power);
				double thetaPow = theta * power;

				double realNumber = hPow * Math.Cos(thetaPow);
				double imaginaryNumber = hPow * Math.Sin(thetaPow);

				return new ComplexNumber(realNumber, imaginaryNumber, this.Suffix);
			}

			internal ComplexNumber Sin()
			{
				// Uses sin(a+bi) = sin a·cosh b + i·cos a·sinh b.
				double realNumber = Math.Sin(this.RealNumber) * Math.Cosh(this.ImaginaryNumber);
				double imaginaryNumber = Math.Cos(this.RealNumber) * Math.Sinh(this.ImaginaryNumber);
				return new ComplexNumber(realNumber, imaginaryNumber, this.Suffix);
			}

			/// <summary>
			/// Principal square root: halving an angle in (-π, π] keeps the real part at or above
			/// zero; -4 has r = 4 and θ = π, giving 2(cos π/2 + i·sin π/2) ≈ 2i.
			/// </summary>
			internal ComplexNumber Sqrt()
			{
				double r = this.Hypotenuse();
				double theta = this.Theta();

				double rSqrt = Math.Sqrt(r);
				double theterThroughTwo = theta / 2;

				double realNumber = rSqrt * Math.Cos(theterThroughTwo);
				double imaginaryNumber = rSqrt * Math.Sin(theterThroughTwo);

				return new ComplexNumber(realNumber, imaginaryNumber, this.Suffix);
			}

			internal double Theta()
			{
				// Same angle as Argument but without the zero check; Atan2(0, 0) returns 0.
				return Math.Atan2(this.ImaginaryNumber, this.RealNumber);
			}

			internal static bool TryParseComplexNumber(
				CultureInfo culture,
				string complexNumber,
				out double realNumber,
				out double imaginaryNumber,
				out string suffix)
			{
				// Removing spaces lets "3 + 4i" parse the same way as "3+4i".
				complexNumber = complexNumber.Replace(" ", "");

				string[] componentNumbers = ComplexNumber.SplitComplexNumber(complexNumber);

				int countComponents = componentNumbers.Length;

				// Empty text splits into zero pieces and "1+2+3i" into three; both fail with 0, 0
				// and "i".
				if (countComponents > 2 || countComponents <= 0)
				{
					realNumber = 0.0;
					imaginaryNumber = 0.0;
					suffix = "i";
					return false;
				}

				string realNumberString;
				string imaginaryNumberString;

				// A single piece is tried first as a pure imaginary value ("4i", "-j") and then as
				// a pure real value ("5").
				if (countComponents == 1)
				{
					imaginaryNumberString = complexNumber;

					if (ComplexNumber.TryParseImaginaryNumber(culture, complexNumber, out imaginaryNumber, out suffix))
					{
						realNumber = 0.0;
					}
					else
					{
						imaginaryNumber = 0.0;

						if (!MathUtilities.DoubleTryParse(complexNumber, culture, out realNumber))
							return false;
					}
				}
				else
				{
					// With two pieces, the real part must come first and the imaginary part
					// second.
					realNumberString = componentNumbers[0];
					imaginaryNumberString = componentNumbers[1];

					if (!MathUtilities.DoubleTryParse(realNumberString, culture, out realNumber))
					{
						imaginaryNumber = 0.0;
						suffix = "i";
						return false;
					}

					if (!ComplexNumber.TryParseImaginaryNumber(culture, imaginaryNumberString, out imaginaryNumber, out suffix))
						return false;
				}

				return true;
			}

			#endregion // Internal Members

			#region Private Members

			private static char[] signs = new char[] { '+', '-' };

			private static bool TryParseImaginaryNumber(
				CultureInfo culture, 
				string imaginaryNumberString, 
				out double imaginaryNumber, 
				out string suffix)
			{
				// The suffix is picked before the text is checked; "j" wins whenever it appears
				// anywhere in the text.
				suffix = imaginaryNumberString.Contains("j") ? "j" : "i";

				if (!imaginaryNumberString.Contains("i") && !imaginaryNumberString.Contains("j"))
				{
					imaginaryNumber = 0.0;
					return false;
				}


				// A bare letter with an optional sign has a coefficient of 1, since "i" alone is
				// not a number.
				switch(imaginaryNumberString)
				{
					case "i":
					case "j":
					case "+i":
					case "+j":
						imaginaryNumber = 1;
						return true;

					case "-i":
					case "-j":
						imaginaryNumber = -1;
						return true;

					default:
						// Otherwise both letters are stripped and the rest is parsed, so "-2.5i"
						// becomes "-2.5" and gives -2.5.
						imaginaryNumberString = imaginaryNumberString.Replace("i", string.Empty);
						imaginaryNumberString = imaginaryNumberString.Replace("j", string.Empty);
						return MathUtilities.DoubleTryParse(imaginaryNumberString, culture, out imaginaryNumber);
				}
				
			}

			/// <summary>
			/// Cuts the text before each '+' or '-' except at the first character or right after an
			/// 'e' or 'E'; "1E+5-2i" gives "1E+5" and "-2i".
			/// </summary>
			private static string[] SplitComplexNumber(string complexNumber)
			{
				if (complexNumber.Length == 0)
					return new string[0];

				List<string> splitString = new List<string>(1);

				// The first character always starts the first piece, so a leading sign stays with
				// it: "-3-4i" gives "-3" and "-4i".
				string s = complexNumber.Substring(0, 1);

				char[] chars = complexNumber.ToCharArray();

				for (int i = 1; i < chars.Length; i++)
				{
					char c = chars[i];
					if(c == '-' || c == '+')
					{
						// avoid splitting in the middle of scientific notation - E notation
						if(chars[i-1].ToString().ToLower() != "e")
						{
							splitString.Add(s);
							s = string.Empty;
						}
					}
					s += c.ToString();
				}

				splitString.Add(s);

				return splitString.ToArray();
			}

			#endregion // Private Members		
	
			#region Formatting

			/// <summary>
			/// Formats parts as Excel-style text: (0,0) gives "0", (5,0) gives "5", (3,-4,"i")
			/// gives "3-4i", (0,2,"i") gives "2i", and (3,1,"j") gives "3+j".
			/// </summary>
			internal static string Complex(double realNumber, double imaginaryNumber, string suffix)
			{
				// Rounding happens before the zero tests, so those tests see the rounded values.
				realNumber = MathUtilities.RoundToExcelDisplayValue(realNumber);
				imaginaryNumber = MathUtilities.RoundToExcelDisplayValue(imaginaryNumber);

				string toReturn;
				if (realNumber == 0 && imaginaryNumber == 0)
				{
					toReturn = "0";
				}
				else if (realNumber != 0 && imaginaryNumber == 0)
				{
					toReturn = realNumber.ToString("G");
				}
				else
				{
					string sign = imaginaryNumber > 0 ? "+" : "-";
					string realNumberString;
					if (realNumber != 0)
					{
						realNumberString = realNumber.ToString("G");
					}
					else
					{
						realNumberString = string.Empty;
						// A pure imaginary value drops a leading "+" but keeps "-", so (0,-2)
						// gives "-2i".
						if (sign == "+")
						{
							sign = string.Empty;
						}
					}

					imaginaryNumber = Math.Abs(imaginaryNumber);
					// A coefficient of exactly 1 is left out, so (0,-1,"i") gives "-i".
					string complexNumberString = string.Format("{0}{1}", sign, imaginaryNumber == 1 ? string.Empty : imaginaryNumber.ToString("G"));

					toReturn = string.Format("{0}{1}{2}", realNumberString, complexNumberString, suffix);
				}

				return toReturn;
			}

			#endregion // Formatting

			#region Properties

			#region InvalidComplexNumber

			/// <summary>
			/// Returns a shared instance of a ComplexNumber that is invalid. Initialized its RealNumber is set to 0.0, 
			/// Imaginary number is set to 0.0, the suffix to i, its IsValid property is set to false and its ToString method returns '#NUM'.
			/// </summary>
			public static ComplexNumber InvalidComplexNumber
			{
				get
				{
					// Created on first access and returned from then on; because it is shared,
					// setting RealNumber or Suffix on it would change it for every later caller.
					if (ComplexNumber.invalidComplexNumber == null)
						ComplexNumber.invalidComplexNumber = new ComplexNumber(0, 0, "i", false);

					return ComplexNumber.invalidComplexNumber;
				}
			}

			#endregion // InvalidComplexNumber

			#endregion // Properties
		}

		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			// With three arguments the suffix is the last one, so it sits on top of the stack;
			// otherwise the default is "i".
			string suffix = argumentCount == 3 ? numberStack.Pop().ToString() : "i";

			// The case-sensitive comparison means "I" or "J" gives #VALUE!.
			if (string.Compare(suffix, "i", false) != 0 && string.Compare(suffix, "j", false) != 0)
			{
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));
			}

			// The imaginary part is popped before the real part because the stack gives back the
			// last argument first; COMPLEX(3,4) gives "3+4i".
			ExcelCalcValue value = numberStack.Pop();
			if (value.IsError)
			{
				return new ExcelCalcValue(value.ToErrorValue());
			}

			double imaginaryNumber = value.ToDouble();

			value = numberStack.Pop();
			if (value.IsError)
			{
				return new ExcelCalcValue(value.ToErrorValue());
			}

			double realNumber = value.ToDouble();

			return new ExcelCalcValue(new ComplexNumber(realNumber, imaginaryNumber, suffix).ToString());
		}

		public override string Name { get { return "complex"; } }

		/// <summary>
		/// COMPLEX takes two or three arguments.
		/// </summary>
		public override int MinArgs { get { return 2; } }

		public override int MaxArgs { get { return 3; } }
    }
}
