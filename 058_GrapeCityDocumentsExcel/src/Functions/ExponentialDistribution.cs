/*
 * Implements EXPONDIST and EXPON.DIST. With t = e^(−λx), the density is λ·t and the cumulative
 * value is 1 − t. Negative x or a non-positive λ gives #NUM!. Example: λ 2 and x 0.5 give t ≈
 * 0.368, so the cumulative value is ≈ 0.632.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
	class ExponentialDistribution : NumberFunction
	{
		public ExponentialDistribution() : base (new string[] { "EXPONDIST", "EXPON.DIST" })
		{
			FixedArguments = new OperandList(new Operand[] {
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Logical),
			});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double x = args.GetNumberAt(context, 0);
			double lambda = args.GetNumberAt(context, 1);
			bool cumulative = args.GetLogicalAt(context, 2);

			if (x < 0.0 || lambda <= 0.0)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}

			double t = Math.Exp(-(lambda * x));
			if (!cumulative)
				return lambda * t;
			else
				return (1 - t);
		}
	}
}
