using System;

namespace GrapeCity.Win.Views
{
	/// <summary>
	/// Day values come from TimeSpan.Days, so the value is a whole number that truncates toward
	/// zero.
	/// </summary>
	internal class TimeSpanDayField : TimeSpanInputField
	{
		public TimeSpanDayField()
		{
		}

		public TimeSpanDayField(int digits)
			: base(digits)
		{
		}

		internal override long TicksPerUnit
		{
			get
			{
				// 1 day = 10,000,000 * 3,600 * 24 = 864,000,000,000 ticks
				return 10000000L * 3600L * 24L;
			}
		}

		/// <summary>
		/// Converts timespan to value.
		/// </summary>
		/// <param name="timeSpan">Specifies the timespan to be converted.</param>
		/// <returns>Converted value.</returns>
		internal override double ToValue(TimeSpan timeSpan)
		{
			// Hours and smaller parts are left out, so AssignValue subtracts only whole days.
			return timeSpan.Days;
		}
	}
}
