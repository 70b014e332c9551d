/*
 * Implements CONFIDENCE and CONFIDENCE.NORM as −z(alpha/2)·σ/√n, with z the standard normal
 * inverse. Alpha must lie strictly between 0 and 1, σ must be positive, and the truncated size
 * must be at least 1, or the result is #NUM!. Example: alpha 0.05, σ 2.5 and n 50 give
 * 1.96·2.5/7.071 ≈ 0.693.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
	class ConfidenceNorm : NumberFunction
	{
		public ConfidenceNorm() : base(new string[] { "CONFIDENCE", "CONFIDENCE.NORM" })
		{
			FixedArguments = new OperandList(new Operand[] {
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
			});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double dblAlpha = args.GetNumberAt(context, 0);
			double dblStdDev = args.GetNumberAt(context, 1);
			int nSize = (int)args.GetNumberAt(context, 2);

			if (dblAlpha <= 0.0 || dblAlpha >= 1.0
				|| dblStdDev <= 0.0 || nSize < 1)
			{
				context.Error = CalcError.Num;
				return 0;
			}

			var u = context.Error;
			var ret = -NormSInvFunction.StandardNormalInverse(ref u, dblAlpha / 2) * (dblStdDev / Math.Sqrt(nSize));
			context.Error = u;
			return ret;
		}
	}
}
