/*
 * A numeric constant argument. Its value is returned as is, converted to text with the host
 * sheet's culture, or converted to a logical by ValueConversion; no reader sets an error.
 */
namespace GrapeCity.Documents.Excel
{
	internal class NumberArgument : Argument
	{
		public NumberArgument(double value)
		{
			this.value = value;
			base.Kind = ValueKindFlags.Number;
		}

		/// <summary>
		/// Returns true, as the base does, so IsValueOnly can always be set.
		/// </summary>
		public override bool IsResolved
		{
			get
			{
				return true;
			}
		}

		public override CalcReferenceBase Evaluate(EvalContext context)
		{
			var range = new CalcRange(base.Host, true);
			range.OnNumber(this.value);
			return range;
		}

		public override CalcValue EvaluateValue(EvalContext context)
		{
			return new CalcValue
			{
				NumberValue = this.value
			};
		}

		public override double EvaluateNumber(EvalContext context)
		{
			return this.value;
		}

		public override string EvaluateText(EvalContext context)
		{
			return ValueConversion.NumberToText(this.value, base.Host.Culture);
		}

		public override bool EvaluateLogical(EvalContext context)
		{
			return ValueConversion.NumberToBool(this.value);
		}

		public override CalcError GetError(EvalContext context)
		{
			return CalcError.None;
		}

		private readonly double value;
	}
}
