/*
 * Evaluates GESTEP. It returns 1 when number >= step and 0 otherwise, so a NaN on either side
 * compares false and gives 0.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class GeStep : NumberFunction
	{
		public GeStep()
			: base("GESTEP")
		{
			this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number, 0.0, false, false)
				);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			double number = engine.GetNumberAt(instance, 0);
			double number2 = engine.GetNumberAt(instance, 1);
			return (!(number >= number2)) ? 0 : 1;
		}
	}
}
