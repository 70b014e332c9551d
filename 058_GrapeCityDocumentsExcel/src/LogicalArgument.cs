/*
 * A boolean constant argument. Its value is returned directly or converted to a number or text
 * through ValueConversion, and no reader sets an error.
 */
namespace GrapeCity.Documents.Excel
{
	internal class LogicalArgument : Argument
	{
		public LogicalArgument(bool value)
		{
			this.value = value;
			base.Kind = ValueKindFlags.Logical;
		}

		public override CalcReferenceBase Evaluate(EvalContext context)
		{
			// Each call builds a new constant range on the host sheet.
			var range = new CalcRange(base.Host, true);
			range.OnLogical(this.value);
			return range;
		}

		public override CalcValue EvaluateValue(EvalContext context)
		{
			return new CalcValue
			{
				LogicalValue = this.value
			};
		}

		public override double EvaluateNumber(EvalContext context)
		{
			return ValueConversion.BoolToNumber(this.value);
		}

		public override string EvaluateText(EvalContext context)
		{
			return ValueConversion.BoolToText(this.value);
		}

		public override bool EvaluateLogical(EvalContext context)
		{
			return this.value;
		}

		public override CalcError GetError(EvalContext context)
		{
			return CalcError.None;
		}

		private readonly bool value;
	}
}
