namespace FarPoint.Win.Spread.Model
{
    /// <summary>A block of cells: its first row and column and how many rows and columns it covers.</summary>
    public class CellRange
    {
        public CellRange(int row, int column, int rowCount, int columnCount)
        {
            Row = row;
            Column = column;
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        public int Row { get; }
        public int Column { get; }
        public int RowCount { get; }
        public int ColumnCount { get; }

        public bool Contains(int row, int column)
        {
            return row >= Row && row < Row + RowCount && column >= Column && column < Column + ColumnCount;
        }

        public bool Intersects(CellRange other)
        {
            return other.Row < Row + RowCount && Row < other.Row + other.RowCount
                && other.Column < Column + ColumnCount && Column < other.Column + other.ColumnCount;
        }

        public override string ToString()
        {
            return $"R{Row + 1}C{Column + 1}:R{Row + RowCount}C{Column + ColumnCount}";
        }
    }
}
