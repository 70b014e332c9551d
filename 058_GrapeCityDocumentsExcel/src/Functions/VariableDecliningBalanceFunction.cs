/*
 * Implements VDB: it validates the arguments, handles one cost-below-salvage case directly and
 * leaves the rest of the depreciation over a span of periods to FinanceMath.s. It also marks its
 * result as carrying its own number format.
 */
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class VariableDecliningBalanceFunction : NumberFunction
	{
		public VariableDecliningBalanceFunction() : base(new string[] { "VDB" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number, 2.0, false, false),
				new Operand(ArgumentValueFlags.Logical, false, false, false)
			});
		}
		/// <summary>
		/// The result carries its own number format: built-in format 7 (FormatResult).
		/// </summary>
		public override bool IsInlineResult
		{
			get
			{
				return true;
			}
		}
		public override string FormatResult(InvariantFormats formats)
		{
			return formats.ci[7];
		}
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double cost = args.GetNumberAt(context, 0);
			double salvage = args.GetNumberAt(context, 1);
			double usefulLife = args.GetNumberAt(context, 2);
			double startPeriod = args.GetNumberAt(context, 3);
			double endPeriod = args.GetNumberAt(context, 4);
			double factor = args.GetNumberAt(context, 5);
			bool noSwitch = args.GetLogicalAt(context, 6);
			// Every numeric argument must be zero or positive.
			if (cost < 0.0 || salvage < 0.0 || usefulLife < 0.0 || startPeriod < 0.0 || endPeriod < 0.0 || factor < 0.0)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			// A life and an end period that are both subnormal give Div0 instead of reaching the
			// calculation.
			if (NumericExtensions.IsSubnormal(usefulLife) && NumericExtensions.IsSubnormal(endPeriod))
			{
				context.Error = CalcError.Div0;
				return 0.0;
			}
			// The span must be ordered, and it must end no later than the useful life.
			if (endPeriod < startPeriod || endPeriod > usefulLife)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			// Example: cost 100 and salvage 150 for the span 0 to 1 return -50 directly.
			if (cost < salvage && startPeriod == 0.0 && endPeriod == 1.0)
			{
				return cost - salvage;
			}
			// Factor defaults to 2 and noSwitch to false through the constructor's operands.
			return FinanceMath.s(cost, salvage, usefulLife, startPeriod, endPeriod, factor, noSwitch);
		}
	}
}
