/*
 * Second unit for time-span input: one unit is 10,000,000 ticks, the number of TimeSpan ticks in a
 * second.
 */
namespace GrapeCity.Win.Views
{
	internal class TimeSpanSecondField : TimeSpanInputField
	{
		public TimeSpanSecondField()
		{
		}

		public TimeSpanSecondField(int digits)
			: base(digits)
		{
		}

		internal override long TicksPerUnit
		{
			get
			{
				return 10000000L;
			}
		}
	}
}
