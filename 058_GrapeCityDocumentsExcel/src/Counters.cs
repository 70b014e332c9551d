/*
 * Holds three integer counters, Primary, Secondary and Tertiary. The constructor starts each at 1,
 * and callers can read or set them freely afterwards.
 */
namespace GrapeCity.Documents.Excel
{
	internal class Counters
    {
		public Counters()
		{
			Primary = 1;
			Tertiary = 1;
			Secondary = 1;
		}

		public int Primary
		{
			get
			{
				return primary;
			}
			set
			{
				primary = value;
			}
		}

		public int Secondary
		{
			get
			{
				return secondary;
			}
			set
			{
				secondary = value;
			}
		}

		public int Tertiary
		{
			get
			{
				return tertiary;
			}
			set
			{
				tertiary = value;
			}
		}

		private int primary;
		private int secondary;
		private int tertiary;
    }
}
