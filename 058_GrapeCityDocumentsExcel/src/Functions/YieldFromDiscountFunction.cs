/*
 * Implements YIELDDISC: the annualized yield of a discounted security, found by dividing the
 * relative gain from price to redemption by the year fraction between settlement and maturity.
 */
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class YieldFromDiscountFunction : NumberFunction
	{
		public YieldFromDiscountFunction() : base(new string[] { "YIELDDISC" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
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
			double price = args.GetNumberAt(context, 2);
			double redemption = args.GetNumberAt(context, 3);
			double basis = args.GetNumberAt(context, 4);
			// Num for a basis outside 0..4, a redemption or price that is not positive, or a
			// settlement on or after maturity.
			if (((basis < 0.0) || (basis > 4.0)) || ((redemption <= 0.0) || (price <= 0.0)) || (settlement - maturity >= 0.0))
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			// Example: price 98 and redemption 100 give about 0.020408.
			double value = redemption / price - 1.0;
			CalcError error = context.Error;
			// DateFunctions2.YearFraction reports any error through error, which is copied back to
			// the context; a year fraction of 0.25 turns the example above into about 0.0816.
			double yearFraction = DateFunctions2.YearFraction(ref error, settlement, maturity, basis);
			context.Error = error;
			return value / yearFraction;
		}
	}
}
