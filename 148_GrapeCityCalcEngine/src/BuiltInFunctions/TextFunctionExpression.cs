/*
 * Implements TEXT. The first argument is reduced to one primitive value, then passed to
 * context.Format with the format text from the second argument, choosing the overload by the
 * value's type. Text that parses as a number or date is formatted as that number; other text is
 * formatted as text. A null result from context.Format leaves result reset.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	/// <summary>
	/// Converts a value to text in a specific number format.
	/// </summary>
	internal sealed class TextFunctionExpression : TwoArgumentsFunctionExpression
	{
		public TextFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
		{
			bool reading = true;
			// Arrays and references are read repeatedly until a primitive value remains. An error
			// value stops with that error, and a 3D reference stops with #REF!.
			while (reading)
			{
				switch (operand1._valueType)
				{
					case ValueType.Error:
						context.Error = operand1._error;
						return;
					case ValueType.Reference3D:
						context.Error = CalcError.Reference;
						return;
					case ValueType.ValuesArray:
					case ValueType.Reference:
					case ValueType.AdjustableReference:
					case ValueType.MultiReference:
						operand1.ReadValueFromNonPrimitive(context, false);
						break;
					default:
						reading = false;
						break;
				}
			}
			string text = operand2.GetText(context, true);
			if (context.Error == CalcError.None)
			{
				string ret = null;
				switch (operand1._valueType)
				{
					case ValueType.Error:
						context.Error = operand1._error;
						return;
					case ValueType.Empty:
						// An empty cell is formatted as the number 0.
						ret = context.Format(0, text);
						break;
					case ValueType.DateTime:
						ret = context.Format(operand1._date, text);
						break;
					case ValueType.Text:
						double value = 0;
						if (context.TryConvertToDouble(operand1._text, ref value)
							|| context.TryConvertToDateTime(operand1._text, ref value))
						{
							ret = context.Format(value, text);
						}  
						else
							ret = context.Format(operand1._text, text);
						break;
					case ValueType.Logical:
						// A logical is formatted as its TRUE or FALSE text, not as a number.
						ret = context.Format(operand1._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE, text);
						break;
					case ValueType.TimeSpan:
						ret = context.Format(operand1._timeSpan, text);
						break;
					case ValueType.Number:
						ret = context.Format(operand1._number, text);
						break;
					case ValueType.Object:
						// An object value is formatted without the format text.
						ret = context.Format(operand1._obj);
						break;
				}

				if (ret == null)
				{
					result.Reset();
				}
				else
				{
					result.SetValue(context, ret);
				}
			}
		}
	}
}
