/*
 * Defines a minute field for a time span display, with one unit equal to one minute of ticks.
 */
namespace GrapeCity.Win.Views
{
	using System;

	internal class TimeSpanMinuteDisplayField : TimeSpanInputDisplayField
	{
		#region Constructors

		public TimeSpanMinuteDisplayField()
			: this(1)
		{ }

		public TimeSpanMinuteDisplayField(int digits)
			: base(digits)
		{
		}

		#endregion Constructors

		#region Properties

		internal override long TicksPerUnit
		{
			get
			{
				return TimeSpan.TicksPerMinute;
			}
		}

		#endregion Properties
	}
}
