namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Walks the style ids a worksheet's style storage holds at one level (cells, whole rows or
    /// whole columns), one cell, row or column at a time: cells column by column and, in each
    /// column, row by row. A row-level position has ColumnIndex -1, a column-level one RowIndex -1.
    /// </summary>
    internal sealed class WorksheetStyleEnumerator
    {
        internal enum Filter
        {
            Cell,
            Row,
            Column
        }

        private readonly WorksheetStyleStorage _storage;
        private readonly Filter _filter;
        // The cell level: the column whose row runs are walked, and its runs.
        private int _column = -1;
        private IntervalArray<int> _runs;
        // The current run of _runs: its index, its last position and its style id.
        private int _block = -1;
        private int _index;
        private int _end = -1;
        private int _styleId;

        public WorksheetStyleEnumerator(Worksheet worksheet, Filter filter)
        {
            _storage = worksheet._styleStorage;
            _filter = filter;
            if (filter == Filter.Row)
                _runs = _storage._rowStyles;
            else if (filter == Filter.Column)
                _runs = _storage._columnStyles;
        }

        public int RowIndex { get; private set; } = -1;

        public int ColumnIndex { get; private set; } = -1;

        /// <summary>The style id at the current position.</summary>
        public int CurrentStyleId => _styleId;

        /// <summary>The grid's own data of the current style's number format, or null.</summary>
        public ISpreadWinNumberFormatExtendData CurrentNumberFormatExtendData
        {
            get
            {
                WorkbookStyleStorage storage = _storage._workbookStyleStorage;
                int numberFormatId = storage._styleDatas.Get(_styleId)._numberFormatID;
                if (numberFormatId == int.MinValue)
                    return null;
                return storage._numberFormats.Get(numberFormatId)._cellType as ISpreadWinNumberFormatExtendData;
            }
        }

        public bool MoveNext()
        {
            while (_index >= _end)
            {
                // The next run with a style id of the current column (or of the row or column
                // level); past the last one the cell level goes on with the next styled column.
                int start = 0, end = 0, value = 0;
                _block = _runs == null ? -1 : _runs.NextNonEmptyBlock(_block, out start, out end, out value);
                if (_block == -1)
                {
                    if (_filter != Filter.Cell)
                        return false;
                    _column = _storage._cellStyles.NextNonEmptyIndex(_column, out _runs);
                    if (_column == -1 || _column == int.MaxValue)
                        return false;
                    continue;
                }
                if (value < 0)
                    continue;
                _styleId = value;
                _index = start - 1;
                _end = end;
            }
            _index++;
            if (_filter == Filter.Column)
                ColumnIndex = _index;
            else
            {
                RowIndex = _index;
                if (_filter == Filter.Cell)
                    ColumnIndex = _column;
            }
            return true;
        }
    }
}
