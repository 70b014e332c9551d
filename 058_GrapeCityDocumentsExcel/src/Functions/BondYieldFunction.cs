/*
 * Computes the YIELD worksheet function from seven numeric arguments. It first range-checks them,
 * then converts the two date serials to DateTime. When FinancialMath.s gives at most 1, a
 * closed-form expression built from FinancialMath.o, q and p is returned. Otherwise a root search
 * runs on one SolverState that FinancialMath.ad seeds and FinanceMath.c, f and n then read and
 * update in that order. If the search finds nothing, the result is the Num error.
 */
using System;
using System.Linq;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class BondYieldFunction : NumberFunction
	{
		public BondYieldFunction() : base(new string[] { "YIELD" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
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
			double coupon = args.GetNumberAt(context, 2);
			double price = args.GetNumberAt(context, 3);
			double redemption = args.GetNumberAt(context, 4);
			double frequency = args.GetNumberAt(context, 5);
			double basis = args.GetNumberAt(context, 6);
			// Any of these rejects the call with Num. Basis must lie in 0..4, frequency must be
			// exactly 1, 2 or 4, settlement may not be later than maturity, coupon and price may
			// not be negative, and redemption must be positive. Basis is range-checked before it
			// is truncated by the (int) casts below, so 3.9 passes and is used as 3, while 4.5
			// fails.
			if (((basis < 0.0) || (basis > 4.0)) || (frequency != 1.0 && frequency != 2.0 && frequency != 4.0) || (((settlement - maturity > 0.0) || (coupon < 0.0) || (price < 0.0) || (redemption <= 0.0))))
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			System.DateTime settlementDate = DateConverter.ToDateTime(settlement);
			System.DateTime maturityDate = DateConverter.ToDateTime(maturity);
			// Both branches pass frequency and basis as truncated integers; frequency is already
			// one of 1, 2 or 4, so its cast loses nothing.
			if (FinancialMath.s(settlementDate, maturityDate, (int)frequency) <= 1.0)
			{
				double accruedDays = FinancialMath.o(settlementDate, maturityDate, (int)frequency, (int)basis);
				double remainingDays = FinancialMath.q(settlementDate, maturityDate, (int)frequency, (int)basis);
				double periodDays = FinancialMath.p(settlementDate, maturityDate, (int)frequency, (int)basis);
				// Worked example: frequency 2, periodDays 180 and remainingDays 90 give factor = 2
				// * 180 / 90 = 4, which scales the ratio of numerator to denominator below.
				double factor = (frequency * periodDays) / remainingDays;
				double numerator = ((redemption / 100.0 + coupon / frequency) - (price / 100.0 + (accruedDays / periodDays) * coupon / frequency));
				double denominator = price / 100.0 + (accruedDays / periodDays) * coupon / frequency;
				return (numerator / denominator) * factor;
			}
			// Starting point handed to FinanceMath.c on the first solve attempt.
			double guess = 0.1;
			SolverState state = default(SolverState);
			state.Low = 0.0;
			state.High = 0.0;
			state.NegativePoint = 0.0;
			state.HasNegative = false;
			state.NegativeValue = 0.0;
			state.PositivePoint = 0.0;
			state.HasPositive = false;
			state.PositiveValue = 0.0;
			state.Tolerance = 0.0;
			state.Result = 0.0;
			// FinancialMath.ad fills in the default bounds and tolerance; the two lines after it
			// then narrow the search interval to at most [0, 1000].
			FinancialMath.ad(ref state);
			state.Low = Math.Max(state.Low, 0.0);
			state.High = Math.Min(state.High, 1000.0);
			bool found = FinanceMath.c(ref state, settlementDate, maturityDate, coupon, price, redemption, (int)frequency, (int)basis, guess);
			if (!found)
			{
				// Doubling probe: the guess runs 1E-10, 2E-10, 4E-10 and so on while it stays
				// below state.High. With High at 1000 that is 44 probes, the last near 879.6. Each
				// probe can update the state before FinanceMath.n makes the final attempt.
				for (guess = 1E-10; guess < state.High; guess *= 2.0)
				{
					FinanceMath.f(ref state, settlementDate, maturityDate, coupon, price, redemption, (int)frequency, (int)basis, guess);
				}
				found = FinanceMath.n(ref state, settlementDate, maturityDate, coupon, price, redemption, (int)frequency, (int)basis);
			}
			// Covers a failure of both the direct attempt and the fallback search; state.Result is
			// returned only on success.
			if (!found)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			return state.Result;
		}
	}
}
