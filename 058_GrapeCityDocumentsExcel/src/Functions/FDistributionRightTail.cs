/*
 * Implements FDIST and F.DIST.RT. RightTailProbability maps x to the beta variable d1·x/(d1·x +
 * d2) and returns 1 minus the beta CDF with shapes d1/2 and d2/2. Degrees of freedom must lie in
 * [1, 1E10) and x must not be negative. Otherwise #NUM! is set, but only when no earlier error is
 * held.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
	class FDistributionRightTail : NumberFunction
	{
		public FDistributionRightTail() : base(new string[] { "FDIST", "F.DIST.RT" })
		{
			FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
			});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double dX = args.GetNumberAt(context, 0);
			double dDegreesFreedom1 = args.GetNumberAt(context, 1);
			double dDegreesFreedom2 = args.GetNumberAt(context, 2);

			var error = context.Error;
			var val = RightTailProbability(ref error, dX, dDegreesFreedom1, dDegreesFreedom2);
			context.Error = error;
			return val;
		}

		public static double RightTailProbability(ref CalcError valueError, double dX, double dDegreesFreedom1, double dDegreesFreedom2)
		{
			if (dX < 0.0 || dDegreesFreedom1 < 1.0 || dDegreesFreedom1 >= Math.Pow(10.0, 10.0) ||
				dDegreesFreedom2 < 1.0 || dDegreesFreedom2 >= Math.Pow(10.0, 10.0))
			{
				if (valueError == CalcError.None)
					valueError = CalcError.Num;
				return 0.0;
			}
			// Parameters will be truncated to integer.
			dDegreesFreedom1 = (int)dDegreesFreedom1;
			dDegreesFreedom2 = (int)dDegreesFreedom2;

			// Example: x 1 with d1 2 and d2 2 gives 2/(2+2) = 0.5. The beta CDF with shapes 1 and
			// 1 at 0.5 is 0.5, so the result is 0.5.
			double fVal = dDegreesFreedom1 * dX / (dDegreesFreedom1 * dX + dDegreesFreedom2);
			double f1 = 0.5 * dDegreesFreedom1, f2 = 0.5 * dDegreesFreedom2;
			fVal = StatisticalFunctions.BetaDistributionCdf(ref valueError, fVal, f1, f2, 0.0, 1.0);
			return 1.0 - fVal;
		}
	}
}
