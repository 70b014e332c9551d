/*
 * Implements LEN and LENB. The operand is turned into text, with numbers, dates and time spans
 * formatted by the context, and its length is returned. Empty gives 0, and references or arrays
 * are first read down to a single value.
 */
using System.Globalization;
using System.Text;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	internal sealed class LenFunctionExpression : OneArgumentFunctionExpression
	{
		public LenFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
		{
			if (context.Error != 0)
			{
				return;
			}
			// The loop repeats only after ReadValueFromNonPrimitive has replaced a reference or
			// array with its value.
			while (true)
			{
				string text;
				switch (operand._valueType)
				{
				case ValueType.Empty:
					result.SetZero();
					return;
				case ValueType.Error:
					context.Error = operand._error;
					return;
				case ValueType.Logical:
					// Logical values skip the text path and give a fixed 4 for true and 5 for
					// false.
					result.SetValue((double)(operand._boolean ? 4 : 5));
					return;
				case ValueType.Text:
					text = operand._text;
					break;
				case ValueType.DateTime:
					text = context.Format(operand._date);
					break;
				case ValueType.TimeSpan:
					text = context.Format(operand._timeSpan);
					break;
				case ValueType.Number:
					text = context.ConvertToString(operand._number);
					break;
				case ValueType.ValuesArray:
				case ValueType.Reference:
				case ValueType.AdjustableReference:
					operand.ReadValueFromNonPrimitive(context);
					continue;
				default:
					context.Error = CalcError.Value;
					return;
				}
				// LENB counts encoded bytes only under the four listed ANSI code pages; under any
				// other code page it falls through to the character count.
				if (_function._functionId == BuiltinFunction.LENB)
				{
					int aNSICodePage = CultureInfo.CurrentCulture.TextInfo.ANSICodePage;
					switch (aNSICodePage)
					{
					case 932:
					case 936:
					case 949:
					case 950:
						result.SetValue((double)Encoding.GetEncoding(aNSICodePage).GetByteCount(text));
						return;
					}
				}
				// From compatibility level 2 upward, length is counted in text elements, so a
				// surrogate pair counts as 1 instead of 2.
				if ((int)context.Compatibility >= 2)
				{
					StringInfo stringInfo = new StringInfo(text);
					result.SetValue((double)stringInfo.LengthInTextElements);
				}
				else
				{
					result.SetValue((double)text.Length);
				}
				break;
			}
		}

		internal override bool IsChangedBehavior(WorkbookCompatibility from, WorkbookCompatibility to)
		{
			// Behaviour is reported as changed only when moving between Version1 and any other
			// version, in either direction.
			if (from == WorkbookCompatibility.Version1)
			{
				return to > WorkbookCompatibility.Version1;
			}
			return to == WorkbookCompatibility.Version1;
		}
	}
}
