/*
 * Implements PV: the present value of a series of payments plus a future value. A zero rate has
 * its own linear case, and a rate of -1 gives Div0.
 */
using System;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class PresentValueFunction : NumberFunction
	{
		public PresentValueFunction() : base(new string[] { "PV" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number, 0.0, false, false),
				new Operand(ArgumentValueFlags.Number, 0.0, false, false)
			});
		}
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double rate = args.GetNumberAt(context, 0);
			double periodCount = args.GetNumberAt(context, 1);
			double payment = args.GetNumberAt(context, 2);
			double futureValue = args.GetNumberAt(context, 3);
			double type = args.GetNumberAt(context, 4);
			// Any nonzero type counts as payment at the start of each period.
			if (type != 0.0)
			{
				type = 1.0;
			}
			// Example: payment -100 over 10 periods with future value 0 gives 1000.
			if (rate == 0.0)
			{
				return -(payment * periodCount + futureValue);
			}
			// With a rate of -1, (1 + rate) is 0 and the final division would be by zero.
			if (rate == -1.0)
			{
				context.Error = CalcError.Div0;
				return 0.0;
			}
			// The annuity and the future value are summed at the end of the term, then discounted
			// back by (1 + rate)^periodCount.
			return -(futureValue + payment * (1.0 + rate * type) * (Math.Pow(1.0 + rate, periodCount) - 1.0) / rate) / Math.Pow(1.0 + rate, periodCount);
		}
	}
}
