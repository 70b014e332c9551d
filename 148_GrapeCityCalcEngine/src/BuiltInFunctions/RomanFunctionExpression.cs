using System;
using System.Text;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	/*
	 * ROMAN function creates a Roman number for a given decimal number.
	 * e.g.) ROMAN(499,0) = CDXCIX
	 *
	 * Note: the following code is based on the Excel's spec (http://support.microsoft.com/kb/65766/en-us).
	*/
	internal sealed class RomanFunctionExpression : MultiArgumentsFunctionExpression
    {
		public RomanFunctionExpression(Function function, Expression[] args) : base(function, args)
		{
		}

		/// <summary>
		/// form 0 is the classic notation, and forms 1–4 allow progressively longer subtractive
		/// pairs. A logical form maps TRUE to 0 and FALSE to 4.
		/// </summary>
		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			// validate input number
			int num = context.CastToInt(context.GetValue(startIndex).GetNumber(context, true));
			// the default roman form is zero
			long form;
			if (ExpressionCount == 2)
			{
				Value form2 = context.GetValue(startIndex + 1);
				switch (form2._valueType)
				{
					case ValueType.Logical:
						// TRUE is treated as form 0 and FALSE as form 4
						form = form2._boolean ? 0 : 4;
						break;
					default:
						form = context.CastToLong(form2.GetNumber(context, true));
						break;
				}
			}
			else
			{
				form = 0;
			}

			if (context.Error == CalcError.None)
			{
				// num must be 0..3999 and form 0..4. An input of 0 passes and yields empty text,
				// because no step appends anything.
				if (num < 0 || 3999 < num || form < 0 || 4 < form)
				{
					// they have different error order between Excel and Calc...
					context.Error = CalcError.Value;
					return;
				}

				// Steps index this table by position (i-1, i-2, highIndex+1), so its order is part
				// of the algorithm.
				RomanInfo[] roman = RomanInfo.GetAll();

				// The builder is shared through the context and emptied after the result is taken.
				StringBuilder sb = context._stringBuilder;
				// Create a roman numeral by processing in decreasing number magnitude order
				for (int i = 0; i < roman.Length; i += 2)
				{
					// step 1
					// Subtract high number form from low number form to generate number to compare against highest roman numeral for this step
					// Compare this number to the original number to determine if the high number form can be subtracted from the original number
					// If yes
					//    Append high number equivalent to output string
					//    Append low number equivalent to output string
					//    Subtract difference and continue calculation with remaining amount
					if (2 <= i && roman[i - 2].Value - roman[i].Value <= num)
					{
						int highIndex = i;
						int lowIndex = i - 2;

						int j;
						// Each extra form level moves the subtracted letter one place smaller, as
						// long as the pair still fits in num and stays inside the table.
						for (j = 0; j < form && highIndex + 1 < roman.Length && roman[lowIndex].Value - roman[highIndex + 1].Value <= num; highIndex++, j++)
						{
							;
						}
						sb.Append(roman[highIndex].Letter);
						sb.Append(roman[lowIndex].Letter);
						num += roman[highIndex].Value;
						num -= roman[lowIndex].Value;
					}

					// step 2
					// If a higher roman digit exits that is the same number magnitude, do not evaluate lower roman digit as this will result in an invalid roman numeral
					if (1 <= i && roman[i - 1].Value <= num)
					{
						sb.Append(roman[i - 1].Letter);
						num -= roman[i - 1].Value;
					}

					// step 3
					// Same operation as step one except rather than appending only low number equivalent to output string,
					// also append high number equivalent as this will be required for the complete roman numeral
					if (1 <= i && roman[i - 1].Value - roman[i].Value <= num)
					{
						int highIndex = i;
						int lowIndex = i - 1;

						int j;
						for (j = 0; j < form && highIndex + 1 < roman.Length && roman[lowIndex].Value - roman[highIndex + 1].Value <= num; highIndex++, j++)
						{
							;
						}
						sb.Append(roman[highIndex].Letter);
						sb.Append(roman[lowIndex].Letter);
						num += roman[highIndex].Value;
						num -= roman[lowIndex].Value;
					}

					// step 4
					// If appropriate compliment number has been deducted for either first or second steps, use highest number in order that has lower magnitude than number remaining.
					// Step 4 can be repeated if higher digit continues to be selected.
					// The original algorithm stated that the term "lower magnitude" should is "next" lower magnitude,
					// however "next" lower may not always be satisfied based upon the current lower than lowest index and form variables
					while (roman[i].Value <= num)
					{
						sb.Append(roman[i].Letter);
						num -= roman[i].Value;
					}
				}
				result.SetValue(context, sb.ToString());
				sb.Length = 0;
			}
		}

		private struct RomanInfo
		{
			private char letter;
			private int value;
			
			private static RomanInfo[] all = null!;

			private RomanInfo(char letter, int value)
			{
				this.letter = letter;
				this.value = value;
			}

			public char Letter { get { return this.letter; } }
			public int Value { get { return this.value; } }

			public static RomanInfo[] GetAll()
			{
				// Built once on first use and shared by every call, so callers must not modify the
				// returned array.
				if (all == null)
				{
					// use string as letter here if you need two-letter expressions
					all = new RomanInfo[] // do not reorder this, the correctness depends on the indices
					{
						new RomanInfo('M', 1000),
						new RomanInfo('D', 500),
						new RomanInfo('C', 100),
						new RomanInfo('L', 50),
						new RomanInfo('X', 10),
						new RomanInfo('V', 5),
						new RomanInfo('I', 1),
					};
				}

				return all;
			}
		}
    }
}
