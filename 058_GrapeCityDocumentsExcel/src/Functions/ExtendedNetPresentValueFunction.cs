/*
 * Implements XNPV. It checks that the value and date ranges have equal cell counts, then walks
 * both in step. Each value is discounted at the annual rate by its date's distance in days from
 * the first date, over a 365-day year, and the terms are summed.
 */
using System;
using System.Linq;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class ExtendedNetPresentValueFunction : NumberFunction
	{
		public ExtendedNetPresentValueFunction() : base(new string[] { "XNPV" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Value),
				new Operand(ArgumentValueFlags.Value)
			});
		}
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double rate = args.GetNumberAt(context, 0);
			CalcReferenceBase values = args.EvaluateAt(context, 1);
			CalcReferenceBase dates = args.EvaluateAt(context, 2);
			ArgPreparer.DereferenceIfSingleCell(new CalcReferenceBase[]
			{
				values,
				dates
			});
			// The two ranges must hold the same number of cells; a mismatch gives Num before
			// anything is summed.
			int valueCount = values.CountCells(CriteriaTypeFlags.All);
			int dateCount = dates.CountCells(CriteriaTypeFlags.All);
			if (valueCount != dateCount)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			double total = 0.0;
			// Both ranges are reset so the loop below reads them from their first cells together.
			values.Reset();
			dates.Reset();
			double firstDate = 0.0;
			int index = 0;
			while (values.IsNumericValue() && dates.IsNumericValue())
			{
				CalcError error = context.Error;
				double value;
				double date;
				// When a value or a date cannot be read as a number, the error is resolved here
				// and the function returns 0.
				if (!NumericExtensions.TryGetDouble(ref error, values, out value) || !NumericExtensions.TryGetDouble(ref error, dates, out date))
				{
					// The captured read error is kept only when both the value cell and the date
					// cell hold errors; any other failed read reports Num.
					if (values.ValueCategory != ValueKind2.Error || dates.ValueCategory != ValueKind2.Error)
					{
						context.Error = CalcError.Num;
					}
					else
					{
						context.Error = error;
					}
					return 0.0;
				}
				// The first date read becomes the anchor, so the first value is never discounted;
				// later dates that are earlier than it get a negative exponent and grow instead.
				if (index++ == 0)
				{
					firstDate = date;
				}
				// Example: rate 0.1 and a date 365 days after the first date give value / 1.1.
				total += value / Math.Pow(1.0 + rate, (date - firstDate) / 365.0);
			}
			return total;
		}
	}
}
