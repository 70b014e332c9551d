/*
 * Evaluates BESSELK(x, n). A negative x or a negative order yields #NUM! and 0; otherwise the
 * truncated order and x go to EngineeringFunctions.BesselK.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class BesselK : NumberFunction
	{
		public BesselK()
			: base("BESSELK")
		{
			this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number)
				);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			double num = engine.GetNumberAt(instance, 0);
			double num2 = engine.GetNumberAt(instance, 1);
			if (num < 0.0 || num2 < 0.0)
			{
				instance.Error = CalcError.Num;
				return 0.0;
			}
			// The call takes the order first and x second, and an order of 1.7 becomes 1.
			return EngineeringFunctions.BesselK((int)num2, num);
		}
	}
}
