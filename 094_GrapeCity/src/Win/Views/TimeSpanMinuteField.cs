/*
 * Minute unit for time-span input: one unit is 600,000,000 ticks, that is 10,000,000 per second
 * times 60.
 */
namespace GrapeCity.Win.Views
{
	internal class TimeSpanMinuteField : TimeSpanInputField
	{
		public TimeSpanMinuteField()
		{
		}

		public TimeSpanMinuteField(int digits)
			: base(digits)
		{
		}

		internal override long TicksPerUnit
		{
			get
			{
				return 10000000L * 60;
			}
		}
	}
}
