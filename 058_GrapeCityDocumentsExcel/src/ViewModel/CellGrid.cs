/*
 * Pairs a CellInfo array with row and column SegmentGroup axes.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class CellGrid
    {
        public SegmentGroup RowAxis;

        public SegmentGroup ColumnAxis;

        public CellInfo[,] Cells;
    }
}
