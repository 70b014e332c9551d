/*
 * Implements FISHERINV as (e^(2y) − 1)/(e^(2y) + 1). When both parts overflow to infinity, the
 * ratio would be NaN, so the result is 1 instead. Example: y 0.5 gives ≈ 0.462.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
	class FisherInverse : NumberFunction
	{
		public FisherInverse() : base(new string[] { "FISHERINV" })
		{
			FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double dblValue = args.GetNumberAt(context, 0);
			double num = Math.Exp(2.0 * dblValue) - 1.0;
			double den = Math.Exp(2.0 * dblValue) + 1.0;

			if (double.IsPositiveInfinity(num) && double.IsPositiveInfinity(den))
				return 1.0;
			return num / den;
		}
	}
}
