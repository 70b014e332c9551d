/*
 * Stands for an omitted argument with no default value. Every evaluation returns null, zero, false
 * or no error without touching the context's error.
 */
namespace GrapeCity.Documents.Excel
{
	internal class EmptyArgument : Argument
	{
		public EmptyArgument()
		{
			// Marked as fallback so FillFromParams may replace it.
			this.IsFallback = true;
		}

		public override CalcReferenceBase Evaluate(EvalContext context)
		{
			return null;
		}

		public override CalcValue EvaluateValue(EvalContext context)
		{
			return default(CalcValue);
		}

		public override double EvaluateNumber(EvalContext context)
		{
			return 0.0;
		}

		public override string EvaluateText(EvalContext context)
		{
			return null;
		}

		public override bool EvaluateLogical(EvalContext context)
		{
			return false;
		}

		public override CalcError GetError(EvalContext context)
		{
			return CalcError.None;
		}
	}
}
