/*
 * Evaluates DAYS(end, start). Any error already set by the arguments returns 0 at once. Each
 * serial must be at least 0 and below 2958466, and both are truncated before the subtraction.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class Days2 : NumberFunction
	{
		public Days2()
			: base("DAYS")
		{
			this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number)
				);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			double num = engine.GetNumberAt(instance, 0);
			double num2 = engine.GetNumberAt(instance, 1);
			if (instance.Error != CalcError.None)
			{
				return 0.0;
			}
			if (num < 0.0 || num >= 2958466.0)
			{
				instance.Error = CalcError.Num;
				return 0.0;
			}
			if (num2 < 0.0 || num2 >= 2958466.0)
			{
				instance.Error = CalcError.Num;
				return 0.0;
			}
			// For example, an end of 45000.7 and a start of 44990.2 give 45000 - 44990 = 10, and
			// an end earlier than the start gives a negative count.
			return (int)num - (int)num2;
		}
	}
}
