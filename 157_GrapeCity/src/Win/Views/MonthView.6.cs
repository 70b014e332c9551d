/*
 * Works out the day figures a month grid needs: the previous and next months with year wrap, how
 * many days each of the three months has, and how many days of the previous month come before the
 * first of the month. Years outside 1 to 9999 use per-month tables instead of DateTime.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GcComp = GrapeCity.Win.Calendar;

namespace GrapeCity.Win.Views
{
	/// <summary>
	/// It provides a method to draw a calendar and hit tests within the calendar.
	/// </summary>
	internal partial class MonthView : BaseView
	{

		#region MonthData

		/// <summary>
		/// Calendar view stores its data into this class.
		/// </summary>
		internal partial class MonthData : BaseViewData
		{
			#region DayDigits

			private partial class DayDigits
			{
				public DayDigits(int year, int month, GcComp.DayOfWeek firstDayOfWeek, GcComp.EmptyRows emptyRows)
				{
					CurrentYear = year;
					CurrentMonth = month;
					// January wraps back to December of the previous year and December forward to
					// January of the next; for example, month 12 of 2023 gives a next month of
					// 1/2024.
					PreviousYear = (CurrentMonth == 1) ? CurrentYear - 1 : CurrentYear;
					PreviousMonth = (CurrentMonth == 1) ? 12 : CurrentMonth - 1;
					NextYear = (CurrentMonth == 12) ? CurrentYear + 1 : CurrentYear;
					NextMonth = (CurrentMonth == 12) ? 1 : CurrentMonth + 1;
					CurrentMonthDayCount = GetMonthDayCount(CurrentYear, CurrentMonth);
					PreviousMonthDayCount = GetMonthDayCount(PreviousYear, PreviousMonth);
					NextMonthDayCount = GetMonthDayCount(NextYear, NextMonth);
					// This must run after CurrentMonthDayCount is set, because CalculateDayCount
					// reads it for the 28-day case.
					PreviousTrailingDayCount = CalculateDayCount(CurrentYear, CurrentMonth, (int)firstDayOfWeek, emptyRows);
				}

				private static int GetMonthDayCount(int year, int month)
				{
					// DateTime only accepts years 1 to 9999, so other years read a table indexed
					// by month - 1.
					if (0 < year && year < 10000)
					{
						return DateTime.DaysInMonth(year, month);
					}
					else
						return CalendarView.CalendarData.MonthDataCollection.OutsideYearMonthsCount[month - 1];
				}

				//
				// DateTime.DayOfWeek value (Sun=0, Mon=1, ... Sat=6)
				//
				private int CalculateDayCount(int thisYear, int thisMonth, int firstDayOfWeek, GcComp.EmptyRows emptyRows)
				{
					int thisMonthDayOfWeek;
					if (0 < thisYear && thisYear < 10000)
					{
						thisMonthDayOfWeek = (int)new DateTime(thisYear, thisMonth, 1).DayOfWeek;
					}
					else
					{
						thisMonthDayOfWeek = CalendarView.CalendarData.MonthDataCollection.OutsideYearFirstWeekday[thisMonth - 1];
					}

					// A 28-day month that starts on the first weekday gives 7 when emptyRows is 0,
					// else 0. Otherwise the offset wraps modulo 7: a month starting Sunday (0)
					// with weeks starting Monday (1) gives 7 - 1 + 0 = 6.
					if (thisMonthDayOfWeek == firstDayOfWeek && CurrentMonthDayCount == 28)
						return ((int)emptyRows == 0) ? 7 : 0;
					else
						return (thisMonthDayOfWeek >= firstDayOfWeek) ? thisMonthDayOfWeek - firstDayOfWeek : 7 - firstDayOfWeek + thisMonthDayOfWeek;
				}
			}
			#endregion

			internal delegate void DrawDayItemCallback(GcComp.DrawDayEventArgs drawDayEventArgs, int unitYear, int unitMonth, int unitDay);

		}

		#endregion
	}
}
