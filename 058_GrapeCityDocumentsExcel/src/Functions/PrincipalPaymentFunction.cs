using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class PrincipalPaymentFunction : NumberFunction
	{
		public PrincipalPaymentFunction() : base(new string[] { "PPMT" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number, 0.0, false, false),
				new Operand(ArgumentValueFlags.Logical, false, false, false)
			});
		}
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double rate = args.GetNumberAt(context, 0);
			double period = args.GetNumberAt(context, 1);
			double periodCount = args.GetNumberAt(context, 2);
			double presentValue = args.GetNumberAt(context, 3);
			double futureValue = args.GetNumberAt(context, 4);
			bool type = args.GetLogicalAt(context, 5);
			// Period must lie in [1, periodCount + 1); a period of 0 or past the last one gives
			// #NUM!.
			if ((period < 1.0) || period >= periodCount + 1.0)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			double payment = FinancialMath.z(rate, periodCount, presentValue, futureValue, type ? 1 : 0);
			// The interest portion uses the balance after period - 1 payments (period - 2 and the
			// first payment when payments are at the start, whose first one holds no interest);
			// principal is the payment minus that interest.
			double interest = !type ? FinancialMath.ac(presentValue, payment, rate, period - 1.0)
				: period >= 2.0 ? FinancialMath.ac(presentValue + payment, payment, rate, period - 2.0) : 0.0;
			return payment - interest;
		}
	}
}
