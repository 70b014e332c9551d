/*
 * Holds a row and a column index, each -1 until set, with Clone copying both values.
 */
namespace GrapeCity.Documents.Excel
{
    internal class RowColumnIndex
    {
        public int RowIndex = -1;

        public int ColumnIndex = -1;

        public RowColumnIndex Clone()
        {
            return new RowColumnIndex
            {
                RowIndex = this.RowIndex,
                ColumnIndex = this.ColumnIndex
            };
        }
    }
}
