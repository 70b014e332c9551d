/*
 * Implements FINV and F.INV.RT by inverting the beta distribution. With v = d2/2 and u = d1/2, the
 * beta inverse at dProb with shapes v and u gives y, and the F value is (1/y − 1)·v/u. Probability
 * must lie in [0,1] and degrees of freedom in [1, 1E10), or the result is #NUM!; the degrees of
 * freedom are then truncated. An error from the inverse returns 0.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
	class FInverse : NumberFunction
	{
		public FInverse() : base(new string[] { "FINV", "F.INV.RT" })
		{
			FixedArguments = new OperandList(new Operand[] {
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
			});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double dProb = args.GetNumberAt(context, 0);
			double dDegreesFreedom1 = args.GetNumberAt(context, 1);
			double dDegreesFreedom2 = args.GetNumberAt(context, 2);

			if (dProb < 0.0 || dProb > 1.0 ||
				dDegreesFreedom1 < 1.0 || dDegreesFreedom1 >= Math.Pow(10.0, 10.0) ||
				dDegreesFreedom2 < 1.0 || dDegreesFreedom2 >= Math.Pow(10.0, 10.0))
			{
				context.Error = CalcError.Num;
				return 0.0;
			}

			double xc = 1.0 - dProb;

			dDegreesFreedom1 = (int)dDegreesFreedom1;
			dDegreesFreedom2 = (int)dDegreesFreedom2;

			double v = dDegreesFreedom2 / 2.0;
			double u = dDegreesFreedom1 / 2.0;

			double fVal;

			var error = context.Error;
			fVal = (double)StatisticalFunctions.InverseBetaCdf(ref error, 1.0 - xc, v, u, 0.0, 1.0);
			context.Error = error;

			if (context.Error != CalcError.None)
				return 0.0;
			return (1.0 / fVal - 1.0) * (v / u);
		}
	}
}
