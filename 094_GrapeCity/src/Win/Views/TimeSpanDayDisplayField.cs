/*
 * Defines a day field for a time span display. A unit is one day of ticks, and a field's value is
 * the whole number of days in the span (1 day 12 hours reads as 1).
 */
namespace GrapeCity.Win.Views
{
	using System;

	internal class TimeSpanDayDisplayField : TimeSpanInputDisplayField
	{
		#region Constructors

		public TimeSpanDayDisplayField()
			: this(1)
		{ }

		public TimeSpanDayDisplayField(int digits)
			: base(digits)
		{
		}

		#endregion Constructors

		#region Properties

		internal override long TicksPerUnit
		{
			get
			{
				return TimeSpan.TicksPerDay;
			}
		}

		#endregion Properties

		#region Methods

		internal override double ToValue(System.TimeSpan timeSpan)
		{
			return timeSpan.Days;
		}

		#endregion Methods
	}
}
