/*
 * Defines an hour field for a time span display, with one unit equal to one hour of ticks.
 */
namespace GrapeCity.Win.Views
{
	using System;

	internal class TimeSpanHourDisplayField : TimeSpanInputDisplayField
	{
		#region Constructors

		public TimeSpanHourDisplayField()
			: this(1)
		{ }

		public TimeSpanHourDisplayField(int digits)
			: base(digits)
		{
		}

		#endregion Constructors

		#region Properties

		internal override long TicksPerUnit
		{
			get
			{
				return TimeSpan.TicksPerHour;
			}
		}

		#endregion Properties
	}
}
