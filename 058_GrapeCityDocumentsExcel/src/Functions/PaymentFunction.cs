/*
 * Implements PMT: the level payment per period for a given rate, period count, present value,
 * future value and payment timing, with a separate linear formula for a zero rate.
 */
using System;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class PaymentFunction : NumberFunction
	{
		public PaymentFunction() : base(new string[] { "PMT" })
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
			double presentValue = args.GetNumberAt(context, 2);
			double futureValue = args.GetNumberAt(context, 3);
			double type = args.GetNumberAt(context, 4);
			// A rate of -1 would make the growth factor below zero, and a period count of 0 would
			// divide by zero; both give Num.
			if (rate == -1.0 || periodCount == 0.0)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			// Example: present value 1000, future value 0 and 10 periods give -100.
			if (rate == 0.0)
			{
				return -(presentValue + futureValue) / periodCount;
			}
			// Any nonzero type means payments at the start of each period.
			if (type != 0.0)
			{
				type = 1.0;
			}
			// growth is (1 + rate) raised to periodCount and divides the future value back to the
			// present.
			double growth = Math.Pow(1.0 + rate, periodCount);
			return -(presentValue + futureValue / growth) / (((1.0 + rate * type) * (1.0 - 1.0 / growth)) / rate);
		}
	}
}
