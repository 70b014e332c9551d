/*
 * Four worksheet functions: PROPER, PV, RAND and RANDBETWEEN. On failure each sets context.Error
 * and leaves result unwritten, and RAND and RANDBETWEEN draw their numbers from context.Rand.
 * PROPER scans the text once, tracking whether the previous character continues a word. PV uses
 * the closed-form annuity formula, with a separate case for a zero rate.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	/// <summary>
	/// PROPER: uppercases the first letter of each word and lowercases the letters after it, using
	/// the culture in context.Culture.
	/// </summary>
	internal sealed class ProperFunctionExpression : OneArgumentFunctionExpression
	{
		public ProperFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		#region implementation

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
		{
			string s = operand.GetText(context, true);
			if (context.Error == CalcError.Success)
			{
				int length = s.Length;
				// Text of 32768 characters or more gives Value.
				if (length < 32768)
				{
					var cultureInfo = context.Culture;
					var textInfo = cultureInfo.TextInfo;
					// hasAlpha is true while inside a word. "hELLO wORLD" becomes "Hello World".
					// An apostrophe ends a word, so "o'neil" becomes "O'Neil", and digits also end
					// one, so "2nd" becomes "2Nd".
					bool hasAlpha = false;

					char[] chars = s.ToCharArray();
					for (int c = 0; c < length; c++)
					{
						char single = chars[c];
						switch (char.GetUnicodeCategory(single))
						{
							case System.Globalization.UnicodeCategory.UppercaseLetter:
							case System.Globalization.UnicodeCategory.TitlecaseLetter:
								if (hasAlpha)
								{
									chars[c] = textInfo.ToLower(single);
								}
								else
								{
									hasAlpha = true;
								}
								break;

							case System.Globalization.UnicodeCategory.LowercaseLetter:
								if (!hasAlpha)
								{
									// Below 255 the uppercase form comes from the
									// BuiltInDatas.AnsiUpperCharacters table; otherwise it comes
									// from the culture's TextInfo.
									chars[c] = (char)((single < 255) ? BuiltInDatas.AnsiUpperCharacters[single] : textInfo.ToUpper(single));
									hasAlpha = true;
								}
								break;

							// These letters have no case. They continue the word without being
							// changed.
							case System.Globalization.UnicodeCategory.ModifierLetter:
							case System.Globalization.UnicodeCategory.OtherLetter:
								hasAlpha = true;
								break;

							// These cases decide whether a symbol ends a word. '·' continues a
							// word, as do currency and other symbols at code 256 and above and
							// modifier symbols at 128 and above; lower codes end the word.
							case System.Globalization.UnicodeCategory.OtherPunctuation:
								if(chars[c] == '·')
									break;
								hasAlpha = false;
								break;

							case System.Globalization.UnicodeCategory.CurrencySymbol:
								if (chars[c] >= 256)
									break;
								hasAlpha = false;
								break;

							case System.Globalization.UnicodeCategory.ModifierSymbol:
								if (chars[c] >= 128)
									break;
								hasAlpha = false;
								break;

							case System.Globalization.UnicodeCategory.OtherSymbol:
								if (chars[c] >= 256)
									break;
								hasAlpha = false;
								break;

							case System.Globalization.UnicodeCategory.MathSymbol:
								hasAlpha = false;
								break;

							default:
								hasAlpha = false;
								break;
						}
					}
					result.SetValue(context, new string(chars));
				}
				else
				{
					context.Error = CalcError.Value;
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// PV: the present value from a rate, a number of periods, a payment, and an optional future
	/// value and type.
	/// </summary>
	internal sealed class PvFunctionExpression : MultiArgumentsFunctionExpression
	{
		public PvFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		#region implementation

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			double actualRate = context.GetValue(startIndex + 0).GetNumber(context, true),
				per = context.GetValue(startIndex + 1).GetNumber(context, true),
				pmt = context.GetValue(startIndex + 2).GetNumber(context, true),
				calcFv,
				calcType;
			// With three arguments, fv and type are both 0. type is read only when five arguments
			// are given.
			if (_arguments.Length >= 4)
			{
				calcFv = context.GetValue(startIndex + 3).GetNumber(context, true);
				if (_arguments.Length == 5)
				{
					calcType = context.GetValue(startIndex + 4).GetNumber(context, true);
				}
				else
				{
					calcType = 0;
				}
			}
			else
			{
				calcFv = 0;
				calcType = 0;
			}

			if (context.Error == CalcError.Success)
			{
				// Any nonzero type counts as 1, which adds one period of interest to each payment.
				if (calcType != 0)
				{
					calcType = 1;
				}
				// Example with a zero rate: per 10, pmt -100 and fv 0 give 1000.
				if (actualRate == 0)
				{
					double num5 = -(pmt * per + calcFv);
					result.SetValue(context, num5);
					return;
				}
				// A rate of -1 gives DivideByZero, and a power that overflows to infinity gives
				// Number.
				if (actualRate != -1)
				{
					double num2 = Math.Pow(1 + actualRate, per);
					if (double.IsInfinity(num2))
					{
						context.Error = CalcError.Number;
					}
					else
					{
						// Example: rate 0.1, per 2, pmt -100, fv 0 and type 0 give num2 = 1.21.
						// The inner term is -100 * 0.21 / 0.1 = -210, so the result is 210 / 1.21
						// ≈ 173.55.
						double num4 = -(calcFv + pmt * (1 + actualRate * calcType) * (num2 - 1) / actualRate) / num2;
						result.SetValue(context, num4);
					}
				}
				else
				{
					context.Error = CalcError.DivideByZero;
				}
			}
		}

		internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
		{
			isFromCell = false;
			return 8;
		}

		#endregion
	}

	/// <summary>
	/// RAND: takes no arguments. One shared Instance is built in the static constructor, using the
	/// RAND function looked up by name.
	/// </summary>
	internal sealed class RandFunctionExpression : SelcalFunctionExpression
	{
		#region static

		internal static Function RandFunction;
		public static RandFunctionExpression Instance;

		#endregion

		#region ctor

		internal RandFunctionExpression(Function function)
			: base(function)
		{
		}

		static RandFunctionExpression()
		{
			RandFunction = BuiltInDatas.BuiltInFunctions.GetFunction("RAND", true);
			Instance = new RandFunctionExpression(RandFunction);
		}

		#endregion

		#region implementations

		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
		{
			result.SetValue(context.Rand());
		}

		/// <summary>
		/// The hash is built only from fixed numbers, so every instance returns the same value.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = MathOptimizer.ComputeHash(32) + 12345;
			return MathOptimizer.ComputeHash(hash, 63);
		}

		#endregion
	}

	internal sealed class RandBetweenFunctionExpression : TwoArgumentsFunctionExpression
	{
		public RandBetweenFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		#region implementation

		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
		{
			return false;
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex)
		{
			return false;
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex)
		{
			return false;
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
		{
			double pOne = operand1.GetOneCellAvailableNumberExceptLogical(context);
			double pTwo = operand2.GetOneCellAvailableNumberExceptLogical(context);
			if (context.Error == CalcError.Success)
			{
				// A lower bound above the upper bound gives Number. Equal bounds are allowed.
				if (pOne <= pTwo)
				{
					// pOne is rounded away from zero and pTwo toward zero. If rounding leaves pOne
					// above pTwo, pTwo is set to pOne; for example, 1.2 and 1.5 both become 2, so
					// the result is 2. Math.Min keeps the result no higher than pTwo.
					pOne = pOne >= 0 ? Math.Ceiling(pOne) : Math.Floor(pOne);
					pTwo = (pOne > pTwo) ? pOne : (pTwo >= 0 ? Math.Floor(pTwo) : Math.Ceiling(pTwo));
					// Flooring bottom + (span + 1)*Rand gives every integer in the range equal
					// weight.
					result.SetValue(context.ProcessNumber(Math.Min(pTwo, Math.Floor(pOne + (pTwo - pOne + 1) * context.Rand()))));
				}
				else
				{
					context.Error = CalcError.Number;
				}
			}
		}

		#endregion
	}
}
