/*
 * Implements XIRR. It collects paired amounts and dates from two equal-sized ranges and handles
 * the zero-sum and all-same-date cases directly. It then searches for the rate with a SolverState
 * bounded to [-1, 1000], using FinanceMath.d from the guess, a series of FinanceMath.g probes, and
 * FinanceMath.o to finish.
 */
using System;
using System.Linq;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class ExtendedRateOfReturnFunction : NumberFunction
	{
		public ExtendedRateOfReturnFunction() : base(new string[] { "XIRR" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Value),
				new Operand(ArgumentValueFlags.Value),
				new Operand(ArgumentValueFlags.Number, 0.1, false, false)
			});
		}
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			CalcReferenceBase values;
			CalcReferenceBase dates;
			double guess;
			values = args.EvaluateAt(context, 0);
			dates = args.EvaluateAt(context, 1);
			// The guess defaults to 0.1 through the third operand declared in the constructor.
			guess = args.GetNumberAt(context, 2);
			ArgPreparer.DereferenceIfSingleCell(new CalcReferenceBase[]
			{
				values,
				dates
			});
			int valueCount = values.CountCells(CriteriaTypeFlags.All);
			int dateCount = dates.CountCells(CriteriaTypeFlags.All);
			if (valueCount != dateCount)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			// Both arrays are sized from the cell counts, which are checked to be equal just
			// above.
			double[] amounts = new double[valueCount];
			double[] dayNumbers = new double[dateCount];
			values.Reset();
			dates.Reset();
			int index = 0;
			double total = 0.0;
			bool sameDates = true;
			while (values.IsNumericValue() && dates.IsNumericValue())
			{
				CalcError error = context.Error;
				double amount;
				double date;
				if (!NumericExtensions.TryGetDouble(ref error, values, out amount) || !NumericExtensions.TryGetDouble(ref error, dates, out date))
				{
					context.Error = error;
					return 0.0;
				}
				amounts[index] = amount;
				dayNumbers[index] = date;
				// sameDates stays true only while each date equals the one before it; a single
				// differing date turns it off for good.
				sameDates = (index == 0 || (sameDates && dayNumbers[index] == dayNumbers[index - 1]));
				total += amount;
				index++;
			}
			// Amounts that sum to exactly zero return this fixed small constant at once, without
			// any search.
			if (total == 0.0)
			{
				return 2.98023223876953E-09;
			}
			// With every date equal, the result is Num.
			if (sameDates)
			{
				context.Error = CalcError.Num;
				return 0.0;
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
			// The lower bound is fixed at -1 whatever FinancialMath.ad set, and the upper bound is
			// capped at 1000.
			state.Low = -1.0;
			state.High = Math.Min(1000.0, state.High);
			if (FinanceMath.d(ref state, dayNumbers, amounts, guess))
			{
				return state.Result;
			}
			// Fallback: step takes the values 1, 2, 4 and so on up to 1024, which is 11 rounds.
			// Each round probes 9 / (step + 9) and then step itself. Step 1 probes 0.9 and 1, and
			// step 1024 probes about 0.0087 and 1024. After each round FinanceMath.o tries to
			// settle the root.
			for (int step = 1; step <= 1024; step += step)
			{
				double stepValue = Convert.ToDouble(step);
				double rate = 9.0 / (stepValue + 9.0);
				FinanceMath.g(ref state, guess, ref rate, dayNumbers, amounts);
				// rate is passed by ref, so it is set again here before the second probe no matter
				// what the first probe did to it.
				rate = stepValue;
				FinanceMath.g(ref state, guess, ref rate, dayNumbers, amounts);
				if (FinanceMath.o(ref state, dayNumbers, amounts))
				{
					return state.Result;
				}
			}
			context.Error = CalcError.Num;
			return 0.0;
		}
	}
}
