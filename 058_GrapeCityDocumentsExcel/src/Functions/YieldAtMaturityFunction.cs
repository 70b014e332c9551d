/*
 * Implements YIELDMAT: it checks basis and rate, then FinanceMath.a does the work on the raw date
 * serials and numbers, and any error it reports is copied to the context.
 */
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class YieldAtMaturityFunction : NumberFunction
	{
		public YieldAtMaturityFunction() : base(new string[] { "YIELDMAT" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number, 0.0, false, false)
			});
		}
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double settlement = args.GetNumberAt(context, 0);
			double maturity = args.GetNumberAt(context, 1);
			double issue = args.GetNumberAt(context, 2);
			double rate = args.GetNumberAt(context, 3);
			double price = args.GetNumberAt(context, 4);
			double basis = args.GetNumberAt(context, 5);
			// Only basis (0..4) and a negative rate are checked here; the dates and price go
			// unchecked to FinanceMath.a.
			if ((basis < 0.0) || (basis > 4.0) || (rate < 0.0))
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			// The context's current error is passed in by ref and written back, so an error raised
			// inside FinanceMath.a reaches the caller.
			CalcError calcError = context.Error;
			double value = FinanceMath.a(ref calcError, settlement, maturity, issue, rate, price, (int)basis);
			context.Error = calcError;
			return value;
		}
	}
}
