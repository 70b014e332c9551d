/*
 * Data holder for an X and Y position plus a SeriesKind detail.
 */
namespace GrapeCity.Documents.Excel
{
	internal class EntryPosition
	{
		public int X;

		public int Y;

		public SeriesKind Detail;
	}
}
