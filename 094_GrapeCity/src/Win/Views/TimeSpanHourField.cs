/*
 * Hour unit for time-span input: one unit is 36,000,000,000 ticks, that is 10,000,000 per second
 * times 3,600.
 */
namespace GrapeCity.Win.Views
{
	internal class TimeSpanHourField : TimeSpanInputField
	{
		public TimeSpanHourField()
		{
		}

		public TimeSpanHourField(int digits)
			: base(digits)
		{
		}

		internal override long TicksPerUnit
		{
			get
			{
				return 10000000L * 3600L;
			}
		}
	}
}
