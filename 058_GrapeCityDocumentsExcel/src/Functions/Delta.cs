/*
 * Evaluates DELTA. It returns 1 when NumericExtensions.IsApproximatelyEqual accepts the two
 * numbers and 0 otherwise, so a tolerance test decides rather than exact equality.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class Delta : NumberFunction
	{
		public Delta()
			: base("DELTA")
		{
			this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number, 0.0, false, false)
				);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			double number = engine.GetNumberAt(instance, 0);
			double number2 = engine.GetNumberAt(instance, 1);
			return (!NumericExtensions.IsApproximatelyEqual(number, number2)) ? 0 : 1;
		}
	}
}
