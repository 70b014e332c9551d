/*
 * Evaluates ERFC(x) as 1 - Erf(x). A negative x gives #NUM!, and because Erf has its own limit,
 * any x above 27 also ends in #NUM! with a result of 0.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class Erfc : NumberFunction
	{
		public Erfc()
			: base("ERFC")
		{
			this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			double num = engine.GetNumberAt(instance, 0);
			if (num < 0.0)
			{
				instance.Error = CalcError.Num;
				return 0.0;
			}
			CalcError error = CalcError.None;
			double num2 = ErfFunction.Erf(ref error, num);
			if (error != CalcError.None)
			{
				instance.Error = error;
				return 0.0;
			}
			return 1.0 - num2;
		}
	}
}
