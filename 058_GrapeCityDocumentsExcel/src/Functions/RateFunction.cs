/*
 * Implements RATE by a root search. After the argument checks, it fills a SolverState and a
 * RateParameters pair. FinancialMath.ai makes a first attempt from the sixth argument. If that
 * fails, FinancialMath.aj probes around it until both sides of the root have been seen, and
 * FinancialMath.ak makes the final attempt. Every call shares the same state and parameters by
 * ref, so they must run in this order.
 */
using System;
using System.Linq;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class RateFunction : NumberFunction
	{
		public RateFunction() : base(new string[] { "RATE" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number, 0.0, false, false),
				new Operand(ArgumentValueFlags.Number, 0.0, false, false),
				new Operand(ArgumentValueFlags.Number, 0.1, false, false)
			});
		}
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double periodCount = args.GetNumberAt(context, 0);
			double payment = args.GetNumberAt(context, 1);
			double presentValue = args.GetNumberAt(context, 2);
			double futureValue = args.GetNumberAt(context, 3);
			double type = args.GetNumberAt(context, 4);
			double precision = args.GetNumberAt(context, 5);
			// Num for zero or negative periods, or for a negative type.
			if (periodCount <= 0.0 || type < 0.0)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			// Type is capped at 1 and later truncated by the (int) cast, so 0.5 becomes 0 and 3
			// becomes 1.
			if (type > 1.0)
			{
				type = 1.0;
			}
			SolverState state;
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
			FinancialMath.ad(ref state);
			// The search interval is narrowed by the periodCount-th root of a large constant, so
			// the bounds tighten as the period count grows.
			state.Low = Math.Max(state.Low, -Math.Pow(1.7976931348623157E+298, 1.0 / periodCount) + 1.0);
			state.High = Math.Min(state.High, Math.Pow(1.7976931348623157E+298, 1.0 / periodCount) - 1.0);
			RateParameters parameters;
			parameters.Periods = periodCount;
			parameters.Payment = payment;
			parameters.PresentValue = presentValue;
			parameters.FutureValue = futureValue;
			parameters.PaymentType = (int)type;
			// The sixth argument, named precision, defaults to 0.1 and is the starting point of
			// the first attempt.
			bool found = FinancialMath.ai(ref state, ref parameters, precision);
			if (!found)
			{
				// Each round probes precision times and divided by factor, with factor 2, 4, 8,
				// 16, 32 and 64. With 0.1 the pairs run from 0.2 and 0.05 to 6.4 and 0.0015625.
				// The loop stops early once the state holds both a positive and a negative point.
				for (int factor = 2; (!state.HasPositive || !state.HasNegative) && factor < 100; factor *= 2)
				{
					FinancialMath.aj(ref state, ref parameters, precision * factor);
					FinancialMath.aj(ref state, ref parameters, precision / factor);
				}
				found = FinancialMath.ak(ref state, ref parameters);
			}
			if (found)
			{
				return state.Result;
			}
			context.Error = CalcError.Num;
			return 0.0;
		}
	}
}
