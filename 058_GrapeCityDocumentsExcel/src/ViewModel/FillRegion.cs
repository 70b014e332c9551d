/*
 * Pairs a cell range with the pattern fill merged over it.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
	internal class FillRegion
	{
		public CellRange4 Region;
		public PatternFillStyle Pattern;
	}
}
