namespace FarPoint.Win.Spread.Model
{
    /// <summary>A block of cells: its first row and column and how many rows and columns it covers.</summary>
    [System.ComponentModel.TypeConverter(typeof(CellRangeConverter))]
    public class CellRange
    {
        public CellRange(int row, int column, int rowCount, int columnCount)
        {
            Row = row;
            Column = column;
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        /// <summary>The block a calc-engine range covers (its corners inclusive).</summary>
        public CellRange(GrapeCity.CalcEngine.RangeReference range)
            : this(range.Row, range.Column, range.Row2 - range.Row + 1, range.Column2 - range.Column + 1)
        {
        }

        public int Row { get; set; }
        public int Column { get; set; }
        public int RowCount { get; set; }
        public int ColumnCount { get; set; }

        public bool Contains(int row, int column)
        {
            return row >= Row && row < Row + RowCount && column >= Column && column < Column + ColumnCount;
        }

        public bool Intersects(int row, int column, int rowCount, int columnCount) => Intersects(new CellRange(row, column, rowCount, columnCount));

        public bool Intersects(CellRange other)
        {
            return other.Row < Row + RowCount && Row < other.Row + other.RowCount
                && other.Column < Column + ColumnCount && Column < other.Column + other.ColumnCount;
        }

        /// <summary>The cells both blocks cover, or null where they don't meet.</summary>
        public CellRange IntersectWith(CellRange other)
        {
            if (other == null || !Intersects(other))
                return null;
            int row = System.Math.Max(Row, other.Row);
            int column = System.Math.Max(Column, other.Column);
            return new CellRange(row, column,
                System.Math.Min(Row + RowCount, other.Row + other.RowCount) - row,
                System.Math.Min(Column + ColumnCount, other.Column + other.ColumnCount) - column);
        }

        public override string ToString()
        {
            return $"R{Row + 1}C{Column + 1}:R{Row + RowCount}C{Column + ColumnCount}";
        }
    }

    /// <summary>Writes a block of cells in the form's code as its constructor call.</summary>
    public class CellRangeConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destinationType)
            => destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) || base.CanConvertTo(context, destinationType);

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is CellRange range)
                return new System.ComponentModel.Design.Serialization.InstanceDescriptor(
                    typeof(CellRange).GetConstructor(new[] { typeof(int), typeof(int), typeof(int), typeof(int) }),
                    new object[] { range.Row, range.Column, range.RowCount, range.ColumnCount });
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
