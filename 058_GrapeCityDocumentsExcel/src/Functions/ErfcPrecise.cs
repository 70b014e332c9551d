/*
 * Evaluates ERFC.PRECISE. Any error reported by NormalTwoSidedProbability is copied to the context
 * with a result of 0.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	/// <summary>
	/// Implements ERFC.PRECISE as 1 minus the value from EngineeringFunctions.NormalTwoSidedProbability.
	/// </summary>
	internal sealed class ErfcPrecise : NumberFunction
	{
		public ErfcPrecise()
			: base("ERFC.PRECISE")
		{
			this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			double x = engine.GetNumberAt(instance, 0);
			// Starting from None, rather than from the context's error, means only an error raised
			// by this call triggers the early return.
			CalcError error = CalcError.None;
			double? num = EngineeringFunctions.NormalTwoSidedProbability(ref error, x, null);
			if (error != CalcError.None)
			{
				instance.Error = error;
				return 0.0;
			}
			return 1.0 - num.Value;
		}
	}
}
