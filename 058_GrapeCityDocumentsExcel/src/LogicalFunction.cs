/*
 * Base for functions whose natural result is true or false. Subclasses implement EvaluateLogical,
 * and the range, value, number and text entry points each call it once and convert the answer
 * through ValueConversion.
 */
namespace GrapeCity.Documents.Excel
{
	internal abstract class LogicalFunction : FormulaFunction
	{
		public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader reader)
		{
			CalcRange range = new CalcRange(reader.Host, true);
			range.OnLogical(this.EvaluateLogical(context, reader));
			return range;
		}

		public override bool IsAsync => false;

		protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
		{
			return new CalcValue
			{
				LogicalValue = this.EvaluateLogical(context, reader)
			};
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader reader)
		{
			return ValueConversion.BoolToNumber(this.EvaluateLogical(context, reader));
		}

		public override string EvaluateText(EvalContext context, ArgumentReader reader)
		{
			return ValueConversion.BoolToText(this.EvaluateLogical(context, reader));
		}

		protected LogicalFunction(params string[] parameterNames)
			: base(parameterNames)
		{
			ResultType = ArgumentValueFlags.Logical;
		}
	}
}
