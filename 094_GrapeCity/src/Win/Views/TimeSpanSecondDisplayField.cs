/*
 * Defines a second field for a time span display, with one unit equal to one second of ticks.
 */
namespace GrapeCity.Win.Views
{
	using System;

	internal class TimeSpanSecondDisplayField : TimeSpanInputDisplayField
	{
		#region Constructors

		public TimeSpanSecondDisplayField()
			: this(1)
		{ }

		public TimeSpanSecondDisplayField(int digits)
			: base(digits)
		{
		}

		#endregion Constructors

		#region Properties

		internal override long TicksPerUnit
		{
			get
			{
				return TimeSpan.TicksPerSecond;
			}
		}

		#endregion Properties
	}
}
