/*
 * Implements FISHER as ½·ln((1+x)/(1−x)) for x strictly between −1 and 1, and gives #NUM!
 * otherwise. Example: 0.5 gives ½·ln 3 ≈ 0.549.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
	class FisherTransform : NumberFunction
	{
		public FisherTransform() : base(new string[] { "FISHER" })
		{
			FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double fval = args.GetNumberAt(context, 0);
			if (fval <= -1.0 || fval >= 1.0)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			return Math.Log((1.0 + fval) / (1.0 - fval)) / 2.0;
		}
	}
}
