/*
 * Orders dates, and FilterData.DateTimeItem entries through their _dateTime, for filter lists: the
 * later year comes first, and within one year the earlier ticks come first. One shared instance is
 * exposed as Default.
 */
using GrapeCity.CalcEngine;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
	partial struct AutoFilterColumn
	{
		private sealed class DateTimeDescendingComparer : IComparer<DateTime>, IComparer<FilterData.DateTimeItem>
		{
			internal static readonly AutoFilterColumn.DateTimeDescendingComparer Default = new AutoFilterColumn.DateTimeDescendingComparer();

			private DateTimeDescendingComparer()
			{
			}

			public int Compare(DateTime a, DateTime b)
			{
				// Example: any 2021 date precedes any 2020 date and gets -1, while 5 January 2021
				// precedes 1 March 2021 by ticks.
				int year = a.Year;
				int year2 = b.Year;
				if (year > year2)
				{
					return -1;
				}
				if (year != year2)
				{
					return 1;
				}
				long ticks = a.Ticks;
				long ticks2 = b.Ticks;
				if (ticks < ticks2)
				{
					return -1;
				}
				if (ticks == ticks2)
				{
					return 0;
				}
				return 1;
			}

			int IComparer<FilterData.DateTimeItem>.Compare(FilterData.DateTimeItem a, FilterData.DateTimeItem b)
			{
				return this.Compare(a._dateTime, b._dateTime);
			}
		}
	}
}
