/*
 * Implements ODDLYIELD: it validates eight numeric arguments and passes them to FinanceMath.v,
 * with the settlement, maturity and last interest serials converted to DateTime, and returns that
 * result unchanged.
 */
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class OddLastYieldFunction : NumberFunction
	{
		public OddLastYieldFunction() : base(new string[] { "ODDLYIELD" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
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
			double lastInterest = args.GetNumberAt(context, 2);
			double rate = args.GetNumberAt(context, 3);
			double price = args.GetNumberAt(context, 4);
			double redemption = args.GetNumberAt(context, 5);
			double frequency = args.GetNumberAt(context, 6);
			double basis = args.GetNumberAt(context, 7);
			// Num is returned for a basis outside 0..4 or a frequency other than 1, 2 or 4. It is
			// also returned when the last interest date is after settlement, settlement is after
			// maturity, rate or price is negative, or redemption is not positive.
			if (((basis < 0.0 || basis > 4.0) || (frequency != 1.0 && frequency != 2.0 && frequency != 4.0)) || (((((settlement - maturity > 0.0) || (lastInterest - settlement > 0.0)) || (rate < 0.0)) || (price < 0.0)) || (redemption <= 0.0)))
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			// Basis is checked as a double above and truncated to int only here, so 3.5 becomes 3.
			return FinanceMath.v(DateConverter.ToDateTime(settlement), DateConverter.ToDateTime(maturity), DateConverter.ToDateTime(lastInterest), rate, price, redemption, (int)frequency, (int)basis);
		}
	}
}
