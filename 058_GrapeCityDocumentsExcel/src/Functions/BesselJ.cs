/*
 * Evaluates BESSELJ(x, n). A negative order gives #NUM! and 0; otherwise the truncated order and x
 * go to the shared series routine with its flag set to false.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class BesselJ : NumberFunction
	{
		public BesselJ()
			: base("BESSELJ")
		{
			this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number)
				);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			double x = engine.GetNumberAt(instance, 0);
			double num = engine.GetNumberAt(instance, 1);
			if (num < 0.0)
			{
				instance.Error = CalcError.Num;
				return 0.0;
			}
			// The error travels through a local so the series routine can change it by ref before
			// it is stored back on the context.
			CalcError error = instance.Error;
			double result = EngineeringFunctions.BesselJSeries(ref error, x, (int)num, false);
			instance.Error = error;
			return result;
		}
	}
}
