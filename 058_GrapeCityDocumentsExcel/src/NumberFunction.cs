/*
 * Base for numeric functions. Subclasses implement EvaluateNumber, and every other entry point
 * goes through EvaluateSafeNumber, so an infinite or NaN result is reported as CalcError.Div0 with
 * value 0 before it is wrapped or converted.
 */
namespace GrapeCity.Documents.Excel
{
	internal abstract class NumberFunction : FormulaFunction
	{
		public override bool IsAsync => false;

		protected NumberFunction(params string[] parameterNames)
			: base(parameterNames)
		{
			ResultType = ArgumentValueFlags.Number;
		}

		public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader reader)
		{
			double num = this.EvaluateSafeNumber(context, reader);
			CalcRange range = new CalcRange(reader.Host, true);
			range.OnNumber(num);
			return range;
		}

		protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
		{
			double number = this.EvaluateSafeNumber(context, reader);
			return new CalcValue
			{
				NumberValue = number
			};
		}

		public override string EvaluateText(EvalContext context, ArgumentReader reader)
		{
			// Text conversion uses the host culture, not the reader's formatting settings.
			return ValueConversion.NumberToText(this.EvaluateSafeNumber(context, reader), reader.Host.Culture);
		}

		public override bool EvaluateLogical(EvalContext context, ArgumentReader reader)
		{
			return ValueConversion.NumberToBool(this.EvaluateSafeNumber(context, reader));
		}
	}
}
