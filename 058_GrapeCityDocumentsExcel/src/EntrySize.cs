/*
 * Data holder for an integer width and height pair.
 */
namespace GrapeCity.Documents.Excel
{
	internal class EntrySize
	{
		public int Width;

		public int Height;
	}
}
