/*
 * Implements PDURATION: the number of periods needed to grow from a present value to a future
 * value at a fixed rate.
 */
using System;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class PeriodsDurationFunction : NumberFunction
	{
		public PeriodsDurationFunction() : base(new string[] { "PDURATION" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number)
			});
		}
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double rate = args.GetNumberAt(context, 0);
			double presentValue = args.GetNumberAt(context, 1);
			double futureValue = args.GetNumberAt(context, 2);
			// The logarithms need all three inputs positive; otherwise Num.
			if ((rate <= 0.0) || (presentValue <= 0.0) || (futureValue <= 0.0))
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			// Example: rate 0.1, present value 100 and future value 121 give ln(1.21) / ln(1.1) =
			// 2.
			return (Math.Log(futureValue) - Math.Log(presentValue)) / Math.Log(1.0 + rate);
		}
	}
}
