/*
 * Holds Start and End long values, with no check on their order.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoLongRangeA
	{
		private long start;
		private long end;

		public long Start
		{
			get => start;
			set => start = value;
		}

		public long End
		{
			get => end;
			set => end = value;
		}
	}
}
