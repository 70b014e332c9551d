/*
 * Implements RRI: the equivalent growth rate per period that turns a present value into a future
 * value over a number of periods.
 */
using System;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class RateOfReturnGrowthFunction : NumberFunction
	{
		public RateOfReturnGrowthFunction() : base(new string[] { "RRI" })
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
			double periodCount = args.GetNumberAt(context, 0);
			double presentValue = args.GetNumberAt(context, 1);
			double futureValue = args.GetNumberAt(context, 2);
			// Num for zero or negative periods, a zero or negative present value, or a negative
			// future value; a future value of 0 is allowed and gives -1.
			if (periodCount <= 0.0 || presentValue <= 0.0 || futureValue < 0.0)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			// Example: 2 periods, present value 100 and future value 121 give 1.21^(1/2) - 1 =
			// 0.1.
			return Math.Pow(futureValue / presentValue, 1.0 / periodCount) - 1.0;
		}
	}
}
