/*
 * Base for text functions. Subclasses implement EvaluateText, and the number and logical paths
 * parse that text, with number parsing using the host culture. SubstringByWidth cuts text by
 * display column with FormulaFunction's width helpers, putting a space wherever a double-width
 * character is split at either end.
 */
namespace GrapeCity.Documents.Excel
{
	internal abstract class TextFunction : FormulaFunction
	{
		public override bool IsAsync => false;

		protected TextFunction(params string[] parameterNames)
			: base(parameterNames)
		{
			ResultType = ArgumentValueFlags.Text;
		}

		public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader reader)
		{
			CalcRange range = new CalcRange(reader.Host, true);
			range.OnText(this.EvaluateText(context, reader));
			return range;
		}

		protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
		{
			string result;
			result = this.EvaluateText(context, reader);
			return new CalcValue
			{
				TextValue = result
			};
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader reader)
		{
			CalcError error = CalcError.None;
			double result = ValueConversion.ParseNumber(this.EvaluateText(context, reader), ref error, reader.Host.Culture);
			if (error != CalcError.None)
			{
				context.Error = error;
			}
			return result;
		}

		public override bool EvaluateLogical(EvalContext context, ArgumentReader reader)
		{
			CalcError error = CalcError.None;
			bool result = ValueConversion.TextToBool(this.EvaluateText(context, reader), ref error);
			if (error != CalcError.None)
			{
				context.Error = error;
			}
			return result;
		}

		public string SubstringByWidth(string text, int start, int length, int totalWidth)
		{
			if (length == 0)
			{
				return string.Empty;
			}
			// start is a 1-based column and length a column count. startIndex and endIndex are the
			// characters covering the first and last requested columns, and startWidth and
			// endWidth are the columns where those characters begin.
			int startIndex = FindWidthIndex(text, start);
			int endIndex = FindWidthIndex(text, start + length - 1);
			int startWidth = MeasureWidthPrefix(text, startIndex);
			int endWidth = MeasureWidthPrefix(text, endIndex);
			// When the range reaches past totalWidth, the rest of the text from the start
			// character is returned. If start lands on the second half of a double-width
			// character, that character becomes one space.
			if (totalWidth < start + length)
			{
				if (startWidth < start)
				{
					if (startWidth + 1 > totalWidth)
					{
						return string.Empty;
					}
					return " " + text.Substring(startIndex + 1);
				}
				return text.Substring(startIndex);
			}
			if (length == 1)
			{
				// A single column inside a double-width character yields a space. In "aあb" with
				// totalWidth 4, start 3 and length 1 hit 'あ' (index 1, beginning at column 2), so
				// the result is " ".
				if (this.GetCharWidth(text[startIndex]) != 1)
				{
					return " ";
				}
				return text.Substring(startIndex, 1);
			}
			if (startWidth < start)
			{
				if (startWidth + 1 > totalWidth)
				{
					return string.Empty;
				}
				// If the last column is the first half of a double-width character, that character
				// also becomes a space.
				if (endWidth == start + length - 1 && this.GetCharWidth(text[endIndex]) != 1)
				{
					return " " + text.Substring(startIndex + 1, endIndex - startIndex - 1) + " ";
				}
				return " " + text.Substring(startIndex + 1, endIndex - startIndex);
			}
			// The last character began one column before the range end, so a double-width one lies
			// fully inside and is kept.
			if (endWidth == start + length - 2)
			{
				return text.Substring(startIndex, endIndex - startIndex + 1);
			}
			if (endWidth == start + length - 1 && this.GetCharWidth(text[endIndex]) != 1)
			{
				return text.Substring(startIndex, endIndex - startIndex) + " ";
			}
			return text.Substring(startIndex, endIndex - startIndex + 1);
		}
	}
}
