namespace GrapeCity.Spreadsheet.IO
{
    /// <summary>
    /// A formula cell read during an import whose value is calculated once the import is done:
    /// rows Row..Row2 of one column.
    /// </summary>
    internal struct ImportCell
    {
        internal ColumnData ColumnData;
        internal int Row;
        internal int Row2;

        internal ImportCell(ColumnData columnData, int row)
        {
            ColumnData = columnData;
            Row = Row2 = row;
        }
    }
}
