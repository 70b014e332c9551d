/*
 * A text constant argument. Its value is returned as is, parsed to a number with the host culture,
 * or converted to a logical.
 */
namespace GrapeCity.Documents.Excel
{
	internal class TextArgument : Argument
	{
		public TextArgument(string value)
		{
			this.value = value;
			base.Kind = ValueKindFlags.Text;
		}

		public override CalcReferenceBase Evaluate(EvalContext context)
		{
			var range = new CalcRange(base.Host, true);
			range.OnText(this.value);
			return range;
		}

		public override CalcValue EvaluateValue(EvalContext context)
		{
			return new CalcValue
			{
				TextValue = this.value
			};
		}

		public override double EvaluateNumber(EvalContext context)
		{
			CalcError calcError = CalcError.None;
			double result = ValueConversion.ParseNumber(this.value, ref calcError, base.Host.Culture);
			// A failed parse sets its error on the context but still returns the parser's number,
			// so callers must check context.Error.
			bool flag = calcError > CalcError.None;
			if (flag)
			{
				context.Error = calcError;
			}
			return result;
		}

		public override string EvaluateText(EvalContext context)
		{
			return this.value;
		}

		public override bool EvaluateLogical(EvalContext context)
		{
			CalcError calcError = CalcError.None;
			bool result = ValueConversion.TextToBool(this.value, ref calcError);
			// As in EvaluateNumber, a failed conversion is reported only through context.Error.
			bool flag = calcError > CalcError.None;
			if (flag)
			{
				context.Error = calcError;
			}
			return result;
		}

		public override CalcError GetError(EvalContext context)
		{
			return CalcError.None;
		}

		private readonly string value;
	}
}
