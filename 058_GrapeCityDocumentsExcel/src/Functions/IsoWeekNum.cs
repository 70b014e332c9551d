/*
 * Evaluates ISOWEEKNUM. A serial at least 0 and below 2958466 becomes a date, a candidate ISO year
 * is chosen, and the week is the count of whole weeks since that year's first ISO week start, plus
 * one.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class IsoWeekNum : NumberFunction
	{
		public IsoWeekNum()
			: base("ISOWEEKNUM")
		{
			this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			double num = engine.GetNumberAt(instance, 0);
			if (instance.Error != CalcError.None)
			{
				return 0.0;
			}
			if (num < 0.0 || num >= 2958466.0)
			{
				instance.Error = CalcError.Num;
				return 0.0;
			}
			DateTime dateTime = DateSerial.SerialToDateTimeRounded(num);
			DateTime d = new DateTime(1900, 2, 28);
			if (dateTime <= d)
			{
				// Dates on or before 1900-02-28 are moved back one day before the week is worked
				// out.
				dateTime = dateTime.AddDays(-1.0);
			}
			int num2;
			if ((num2 = dateTime.Year) == 1900)
			{
				// Shifting by 400 years keeps every weekday, because 400 Gregorian years make
				// exactly 20871 weeks. For 9999, the shift also keeps num2 + 1 within the years
				// DateTime can hold.
				num2 += 400;
				dateTime = new DateTime(num2, dateTime.Month, dateTime.Day);
			}
			else if (num2 == 9999)
			{
				num2 -= 400;
				dateTime = new DateTime(num2, dateTime.Month, dateTime.Day);
			}
			// A date before Dec 29 belongs to ISO year num2 or to the year before, so num2 drops
			// by one. The next lines then try the later year's start first and fall back to the
			// earlier one.
			if (dateTime < new DateTime(num2, 12, 29))
			{
				num2--;
			}
			DateTime d2 = DateFunctions2.GetFirstIsoWeekStart(num2 + 1);
			if (dateTime < d2)
			{
				d2 = DateFunctions2.GetFirstIsoWeekStart(num2);
			}
			// For example, a date 15 days after the chosen week start gives 15 / 7 + 1 = 3.
			return (dateTime - d2).Days / 7 + 1;
		}
	}
}
