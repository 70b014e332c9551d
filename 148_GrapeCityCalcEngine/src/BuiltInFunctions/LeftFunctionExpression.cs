/*
 * Implements LEFT and LEFTB, which return the leading characters of the first argument's text; the
 * count comes from the optional second argument and defaults to 1.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	internal sealed class LeftFunctionExpression : MultiArgumentsFunctionExpression
	{
		public LeftFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			string text = context.GetValue(startIndex).GetText(context, allowFullRowColumnReferences: true);
			bool flag = false;
			long num;
			if (_arguments.Length == 2)
			{
				num = context.CastToLong(context.GetValue(startIndex + 1).GetNumber(context, allowFullRowColumnReferences: true));
				// For LEFTB under one of the four listed ANSI code pages, the count is a byte
				// count and is converted to a character count; under any other code page it is
				// used as a character count.
				if (_function._functionId == BuiltinFunction.LEFTB)
				{
					int aNSICodePage = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ANSICodePage;
					switch (aNSICodePage)
					{
					case 932:
					case 936:
					case 949:
					case 950:
						if (num < 0)
						{
							context.Error = CalcError.Value;
							break;
						}
						num = CoreRT.GetCharacterLengthFromBytes(text, 0, (int)num, aNSICodePage);
						if (num < 0)
						{
							// A negative return is decoded as ~num - 1 and a trailing space is
							// added: -3 gives 2 - 1 = 1 character plus a space.
							num = ~num - 1;
							flag = true;
						}
						break;
					}
				}
			}
			else
			{
				num = 1L;
			}
			if (context.Error != 0)
			{
				return;
			}
			// A negative count gives #VALUE!, and a count at or past the text's length returns the
			// whole text.
			if (num < 0)
			{
				context.Error = CalcError.Value;
			}
			else if (num >= text.Length)
			{
				result.SetValue(context, text);
			}
			else
			{
				text = text.Substring(0, (int)num);
				result.SetValue(context, flag ? (text + " ") : text);
			}
		}
	}
}
