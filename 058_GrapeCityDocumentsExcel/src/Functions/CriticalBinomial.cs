/*
 * Implements CRITBINOM by finding the smallest count whose cumulative binomial probability reaches
 * alpha. Point probabilities are walked using the ratio of neighbouring terms. Normally the walk
 * starts from P(0) = q^n and adds terms upward. When q^n underflows to 0, it starts from P(n) =
 * p^n and subtracts downward from 1. Example: n 6, p 0.5 and alpha 0.75 give sums 0.016, 0.109,
 * 0.344, 0.656, 0.891, so the result is 4.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
	class CriticalBinomial : NumberFunction
	{
		public CriticalBinomial() : base(new string[] { "CRITBINOM" })
		{
			FixedArguments = new OperandList(new Operand[] {
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
			});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double nTrials = args.GetNumberAt(context, 0);
			double dblProb = args.GetNumberAt(context, 1);
			double dAlpha = args.GetNumberAt(context, 2);

			if (nTrials < 0 || dblProb < 0 || dblProb > 1 || dAlpha <= 0 || 1 <= dAlpha)
			{
				context.Error = CalcError.Num;
				return 0;
			}

			double dBase = 1.0 - dblProb;

			double t1 = Math.Pow(dBase, nTrials);
			double t2;

			if (t1 == 0)
			{
				t1 = Math.Pow(dblProb, nTrials);
				if (t1 == 0)
				{
					context.Error = CalcError.Num;
					return 0;
				}
				// t2 starts as 1 minus P(n). Each step removes the next lower term while t2 stays
				// at or above alpha, and the answer counts down from n.
				t2 = 1.0 - t1;
				int x = 0;
				for (; x < nTrials && t2 >= dAlpha; ++x)
				{
					t1 *= ((nTrials - x) / (x + 1)) * dBase / dblProb;
					t2 = t2 - t1;
				}
				return nTrials - x;
			}
			else
			{
				t2 = t1;
				int x = 0;
				for (; x < nTrials && t2 < dAlpha; ++x)
				{
					t1 *= ((nTrials - x) / (x + 1)) * dblProb / dBase;
					t2 += t1;
				}
				return x;
			}
		}
	}
}
