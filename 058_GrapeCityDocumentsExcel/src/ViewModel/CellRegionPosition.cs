/*
 * Records where a position falls as an area, a part and a row and column index, with flags for the
 * three area and part pairs the code tests.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class CellRegionPosition
    {
        public CellArea Area;

        public CellPart Part;

        public int RowIndex;

        public int ColumnIndex;

        public bool IsCell
        {
            get
            {
                return this.Area == CellArea.Cells && this.Part == CellPart.Cells;
            }
        }

        public bool IsColumnHeader
        {
            get
            {
                return this.Area == CellArea.ColumnHeader && this.Part == CellPart.Cells;
            }
        }

        /// <summary>
        /// A row header pairs CellArea.Cells with CellPart.RowHeader, while a column header pairs
        /// CellArea.ColumnHeader with CellPart.Cells.
        /// </summary>
        public bool IsRowHeader
        {
            get
            {
                return this.Area == CellArea.Cells && this.Part == CellPart.RowHeader;
            }
        }
    }
}
