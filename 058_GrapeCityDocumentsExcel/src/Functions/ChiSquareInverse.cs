/*
 * Implements CHIINV by inverting the gamma distribution. The right-tail probability p becomes the
 * left tail 1−p, with shape df/2 and scale 2. Probability must lie in (0,1] and degrees of freedom
 * in (0, 1E10]. Otherwise, or when the inverse is not finite, the result is #NUM!. Magnitudes
 * under 2.2250738585072014E-308 return 0.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
	class ChiSquareInverse : NumberFunction
	{
		public ChiSquareInverse() : base(new string[] { "CHIINV" })
		{
			FixedArguments = new OperandList(new Operand[] {
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
			});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double dProb = args.GetNumberAt(context, 0);
			double dDF = args.GetNumberAt(context, 1);

			if (context.Error != CalcError.None)
				return 0.0;

			if (dProb > 0.0 && dProb <= 1.0 && dDF > 0.0 && dDF <= 1E+10)
			{
				var u = context.Error;
				var v = GammaInvFunction.ComputeGammaInv(ref u, 1.0 - dProb, 0.5 * dDF, 2.0);
				context.Error = u;

				double vabs = Math.Abs(v);
				if (vabs <= double.MaxValue)
				{
					// MSExcel does return 0 value in this case.
					if (vabs < 2.2250738585072014E-308)
						return 0.0;
					return v;
				}
			}

			context.Error = CalcError.Num;
			return 0.0;
		}
	}
}
