/*
 * Carries a fixed CalcError. Every Evaluate method sets that error on the EvalContext and returns
 * an empty or zero value, or an error range on the host sheet. GetError reports the error without
 * setting anything.
 */
namespace GrapeCity.Documents.Excel
{
	internal class ErrorArgument : Argument
	{
		public ErrorArgument(CalcError value)
		{
			this.value = value;
			base.Kind = ValueKindFlags.Error;
		}

		public override CalcReferenceBase Evaluate(EvalContext context)
		{
			context.Error = this.value;
			var range = new CalcRange(base.Host, true);
			range.OnError(this.value);
			return range;
		}

		public override CalcValue EvaluateValue(EvalContext context)
		{
			context.Error = this.value;
			return new CalcValue
			{
				ErrorValue = this.value
			};
		}

		public override double EvaluateNumber(EvalContext context)
		{
			context.Error = this.value;
			return 0.0;
		}

		public override string EvaluateText(EvalContext context)
		{
			context.Error = this.value;
			// Callers must check context.Error, because empty text is also a normal result.
			return string.Empty;
		}

		public override bool EvaluateLogical(EvalContext context)
		{
			context.Error = this.value;
			return false;
		}

		public override CalcError GetError(EvalContext context)
		{
			return this.value;
		}

		private readonly CalcError value;
	}
}
