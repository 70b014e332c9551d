namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Walks the cells of a worksheet that are not empty by the filter (WorksheetDataExtensions.IsEmpty):
    /// column by column and, in each column, row by row, as WorksheetStyleEnumerator walks styles.
    /// </summary>
    internal sealed class WorksheetDataEnumerator
    {
        private readonly Worksheet _worksheet;
        private readonly IncludeContents _dataFilter;

        public WorksheetDataEnumerator(Worksheet worksheet, IncludeContents dataFilter)
        {
            _worksheet = worksheet;
            _dataFilter = dataFilter;
        }

        public int RowIndex { get; private set; } = -1;

        public int ColumnIndex { get; private set; }

        public bool MoveNext()
        {
            WorksheetDataStorage storage = _worksheet._dataStorage;
            int lastRow = _worksheet.RowCount - 1;
            for (; ColumnIndex < _worksheet.ColumnCount; ColumnIndex++, RowIndex = -1)
            {
                int row = RowIndex;
                while ((row = storage.NextNonEmptyRow(ColumnIndex, row, lastRow)) != -1 && row <= lastRow)
                {
                    if (!storage[ColumnIndex].IsEmpty(row, _dataFilter))
                    {
                        RowIndex = row;
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
