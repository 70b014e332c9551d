/*
 * Finds the next or previous cell inside a worksheet rectangle whose text matches a search string,
 * wrapping around at the edges. The constructor fixes the rectangle once: for sheets not bound to
 * data it is clipped to the span of non-empty rows and columns. When nothing can match, it sets
 * _row to -1, which both search methods check first. Find and FindPrevious walk from just past a
 * given cell in row or column order and wrap at the rectangle edges until they come back to that
 * cell, which is tested last. Each visited cell goes through IsCellMatched, which builds the
 * cell's formula or formatted text and compares it using the look-at mode and case setting.
 */
using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.API
{
    /// <summary>
    /// Class for implementing Find.
    /// </summary>
    sealed class Search
    {
        /// <summary>
        /// Bounds are inclusive, and a _row of -1 marks a search that can never match.
        /// </summary>
        Worksheet _worksheet;
        int _row, _column, _row2, _column2;
        string _what;
        FindLookIn _lookIn;
        LookAt _lookAt;
        SearchOrder _searchOrder;
        bool _matchCase;

        public Search(Worksheet worksheet,
            int row, int column, int row2, int column2,
            string what, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, bool matchCase)
        {
            _worksheet = worksheet;
            var dataStorage = worksheet._dataStorage;

            // Clipping to the used area happens only when the sheet is not bound to data. For
            // example, asked for columns 0 to 20 with data in columns 3 to 8, the search covers
            // columns 3 to 8; asked for columns 10 to 20, it is empty.
            if (!worksheet.IsBindingData())
            {
                int first = dataStorage.FirstNonEmptyColumn();
                if (first == -1)
                {
                    // no any non-empty cells
                    _row = -1;
                    return;
                }
                else
                {
                    // Raising the start to the first used column can move it past the end, which
                    // leaves an empty span.
                    if (column < first)
                    {
                        column = first;
                        if (column > column2)
                        {
                            _row = -1;
                            return;
                        }
                    }
                    int last = dataStorage.LastNonEmptyColumn();
                    if (last == -1)
                    {
                        _row = -1;
                        return;
                    }
                    if (column2 > last)
                        column2 = last;
                    if (column > column2)
                    {
                        _row = -1;
                        return;
                    }
                }

                // Rows are clipped the same way as columns.
                first = dataStorage.FirstNonEmptyRow();
                if (first == -1)
                {
                    // no any non-empty cells
                    _row = -1;
                    return;
                }
                else
                {
                    if (row < first)
                    {
                        row = first;
                        if (row > row2)
                        {
                            _row = -1;
                            return;
                        }
                    }
                    int last = dataStorage.LastNonEmptyRow();
                    if (last == -1)
                    {
                        _row = -1;
                        return;
                    }
                    if (row2 > last)
                        row2 = last;
                    if (row > row2)
                    {
                        _row = -1;
                        return;
                    }
                }
            }

            // A negative bound means the whole axis. The clipping above leaves the start at 0 or
            // more, so this branch is reached only for data-bound sheets.
            if (row < 0)
            {
                _row = 0;
                _row2 = worksheet._rowCount - 1;
            }
            else
            {
                _row = row;
                _row2 = row2;
            }
            if (column < 0)
            {
                _column = 0;
                _column2 = worksheet._columnCount - 1;
            }
            else
            {
                _column = column;
                _column2 = column2;
            }
            _what = what;
            _lookIn = lookIn;
            _lookAt = lookAt;
            _searchOrder = searchOrder;
            _matchCase = matchCase;
        }

        /// <summary>
        /// Searches forward from the cell after (afterRow, afterColumn) and returns true with the
        /// position of the first match. The after cell itself is tested last, so repeated calls
        /// cycle through all matches.
        /// </summary>
        public bool Find(int afterRow, int afterColumn, out int row, out int column)
        {
            column = _column;
            row = _row;
            if (row == -1)
                return false;
            int startRow, startColumn;
            int endColumn = _column2, endRow = _row2;
            SearchOrder searchOrder = _searchOrder;
            Worksheet sheet = _worksheet;
            var dataStorage = sheet._dataStorage;

            if (searchOrder == SearchOrder.Rows)
            {
                // An after cell outside the rows is treated as the last cell, so the scan starts
                // at the top-left.
                if (afterRow < row || afterRow > endRow)
                {
                    afterRow = endRow;
                    afterColumn = endColumn;
                }
                else if (afterColumn < column)
                {
                    // A position left of the range counts as the end of the previous row, or of
                    // the last row when it is on the first row.
                    if (afterRow == row)
                        afterRow = endRow;
                    else
                        afterRow--;
                    afterColumn = endColumn;
                }
                // For example, with rows 0 to 9 and columns 0 to 4, after (3, 4) starts at (4, 0),
                // after (9, 4) wraps to (0, 0), and after (3, 1) starts at (3, 2).
                if (afterColumn >= endColumn)
                {
                    if (afterRow == endRow)
                        startRow = row;
                    else
                        startRow = Math.Max(afterRow + 1, row);
                    startColumn = column;
                }
                else
                {
                    startRow = afterRow;
                    startColumn = Math.Max(afterColumn + 1, column);
                }
                do
                {
                    if (IsCellMatched(sheet, startRow, startColumn))
                    {
                        row = startRow;
                        column = startColumn;
                        return true;
                    }
                    if (startColumn < endColumn)
                    {
                        // In row order, empty cells are skipped using the storage's non-empty
                        // lookups. This loses nothing, because IsCellMatched matches an empty cell
                        // only when the search text is null.
                        int next = dataStorage.NextNonEmptyColumn(startRow, startColumn, endColumn);
                        if (next != -1)
                        {
                            startColumn = next;
                            continue;
                        }
                        // When nothing non-empty remains on the after cell's row from a point
                        // before it, the scan stops without a match.
                        if (startRow == afterRow && startColumn < afterColumn)
                            return false;
                    }
                    // no more cells in this row, move to next row
                    if (startRow == endRow)
                        startRow = row;
                    else
                    {
                        // When no later row within the column span holds data, the scan wraps to
                        // the first row, except in the case tested next, where it stops.
                        int nextRow = dataStorage.NextNonEmptyRow(column, endColumn, startRow, endRow);
                        if (nextRow != -1)
                            startRow = nextRow;
                        else if (startColumn == afterColumn && startRow < afterRow)
                            return false;
                        else
                            startRow = row;
                    }
                    startColumn = column;
                }
                while (startRow != afterRow || startColumn != afterColumn);
            }
            else
            {
                // Column order normalizes the after cell the same way with the axes swapped; an
                // after row below the range is clamped to the last row.
                if (afterColumn < column || afterColumn > endColumn)
                {
                    afterRow = endRow;
                    afterColumn = endColumn;
                }
                else if (afterRow < row)
                {
                    if (afterColumn == column)
                        afterColumn = endColumn;
                    else
                        afterColumn--;
                    afterRow = endRow;
                }
                else if (afterRow > endRow)
                {
                    afterRow = endRow;
                }
                if (afterRow >= endRow)
                {
                    if (afterColumn == endColumn)
                        startColumn = column;
                    else
                        startColumn = Math.Max(afterColumn + 1, column);
                    startRow = row;
                }
                else
                {
                    startRow = Math.Max(afterRow + 1, row);
                    startColumn = afterColumn;
                }
                // Column order visits every cell down each column without skipping empty cells. It
                // wraps from the last row to the next column, and from the last column back to the
                // first.
                do
                {
                    if (IsCellMatched(sheet, startRow, startColumn))
                    {
                        row = startRow;
                        column = startColumn;
                        return true;
                    }
                    if (startRow == endRow)
                    {
                        startRow = row;
                        if (startColumn == endColumn)
                            startColumn = column;
                        else
                            startColumn++;
                    }
                    else
                        startRow++;
                }
                while (startRow != afterRow || startColumn != afterColumn);
            }
            // The after cell is checked only once the loop has come back to it, so it is the last
            // candidate.
            if (IsCellMatched(sheet, afterRow, afterColumn))
            {
                row = afterRow;
                column = afterColumn;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors Find by searching backward from the cell before (beforeRow, beforeColumn). A
        /// before cell outside the range is treated as the top-left, so the scan starts at the
        /// bottom-right.
        /// </summary>
        public bool FindPrevious(int beforeRow, int beforeColumn, out int row, out int column)
        {
            column = _column;
            row = _row;
            if (row == -1)
                return false;
            int startRow, startColumn;
            int endColumn = _column2, endRow = _row2;
            SearchOrder searchOrder = _searchOrder;

            if (searchOrder == SearchOrder.Rows)
            {
                if (beforeRow < row || beforeRow > endRow)
                {
                    beforeRow = row;
                    beforeColumn = column;
                }
                else if (beforeColumn > endColumn)
                {
                    if (beforeRow == endRow)
                        beforeRow = row;
                    else
                        beforeRow++;
                    beforeColumn = column;
                }
                // For example, with rows 0 to 9 and columns 0 to 4, before (3, 0) starts at (2,
                // 4), before (0, 0) wraps to (9, 4), and before (3, 2) starts at (3, 1).
                if (beforeColumn <= column)
                {
                    if (beforeRow == row)
                        startRow = endRow;
                    else
                        startRow = Math.Min(beforeRow - 1, endRow);
                    startColumn = endColumn;
                }
                else
                {
                    startRow = beforeRow;
                    startColumn = Math.Min(beforeColumn - 1, endColumn);
                }
            }
            else
            {
                if (beforeColumn < column || beforeColumn > endColumn)
                {
                    beforeRow = row;
                    beforeColumn = column;
                }
                else if (beforeRow < row)
                {
                    if (beforeColumn == column)
                        beforeColumn = endColumn;
                    else
                        beforeColumn--;
                    beforeRow = endRow;
                }
                else if (beforeRow > endRow)
                {
                    // A before row below the range moves to the top of the next column, or to the
                    // top of the first column when already at the last.
                    if (beforeColumn == endColumn)
                    {
                        beforeColumn = column;
                        beforeRow = row;
                    }
                    else
                    {
                        beforeColumn++;
                        beforeRow = row;
                    }
                }
                if (beforeRow <= row)
                {
                    startRow = endRow;
                    if (beforeRow < row || beforeColumn == column)
                        startColumn = endColumn;
                    else
                        startColumn = Math.Min(beforeColumn - 1, endColumn);
                }
                else
                {
                    startRow = Math.Min(beforeRow - 1, endRow);
                    startColumn = beforeColumn;
                }
            }

            Worksheet sheet = _worksheet;

            var dataStorage = sheet._dataStorage;
            do
            {
                if (IsCellMatched(sheet, startRow, startColumn))
                {
                    row = startRow;
                    column = startColumn;
                    return true;
                }

                if (searchOrder == SearchOrder.Rows)
                {
                    if (startColumn > column)
                    {
                        // If the start column is not the first column, then look for the next available
                        // non-empty cell in the prior columns
                        int next = dataStorage.PreviousNonEmptyColumn(startRow, startColumn, column);
                        if (next != -1)
                        {
                            startColumn = next;
                            continue;
                        }
                        else if (startRow == beforeRow && startColumn > beforeColumn)
                        {
                            return false;
                        }
                    }

                    if (startRow == row)
                        startRow = endRow;
                    else
                        startRow--;

                    startColumn = endColumn;
                }
                else
                {
                    // Column order steps up each column. It wraps from the first row to the bottom
                    // of the previous column, and from the first column to the last.
                    if (startRow == row)
                    {
                        startRow = endRow;
                        if (startColumn <= column)
                            startColumn = endColumn;
                        else
                            startColumn--;
                    }
                    else
                        startRow--;
                }
            }
            while (startRow != beforeRow || startColumn != beforeColumn);

            if (IsCellMatched(sheet, beforeRow, beforeColumn))
            {
                row = beforeRow;
                column = beforeColumn;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether one cell's formula text or displayed text matches the search string
        /// under the look-in, look-at and case settings.
        /// </summary>
        bool IsCellMatched(Worksheet worksheet, int row, int column)
        {
            string tag;
            if (_lookIn == FindLookIn.Formulas)
            {
                // Formula text is built in A1 or R1C1 form according to the calc engine's
                // reference style.
                tag = worksheet.GetFormula(row, column, worksheet._workbookSet._calcEngine.IsA1Reference, false);
            }
            else
            {
                object value = worksheet.GetValue(row, column);
                if (value == null)
                    tag = null;
                else
                {
                    // Values are compared by their displayed text; if formatting fails, the
                    // value's ToString result is used instead.
                    IFormatter formatter = _worksheet.GetCellFormatter(row, column);
                    FormatResult formatted = formatter.Format(value, _worksheet._workbook.FormatOptions);
                    tag = formatted.Success ? formatted.Text : value.ToString();
                }
            }
            string what = _what;
            // An empty cell matches only a null search string, and a null search string matches
            // nothing else.
            if (String.IsNullOrEmpty(tag))
                return (what == null);
            if (what == null)
                return false;
            // For example, the text "Total 15" searched for "total" with case ignored matches in
            // Part and Begin modes but not in End mode or under the whole-text comparison.
            StringComparison comparison = _matchCase ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            switch (_lookAt)
            {
                case LookAt.Part:
                    return tag.IndexOf(what, comparison) >= 0;
                case LookAt.Begin:
                    return tag.StartsWith(what, comparison);
                case LookAt.End:
                    return tag.EndsWith(what, comparison);
            }
            // Any other look-at mode requires the whole text to be equal.
            return String.Equals(tag, what, comparison);
        }
    }
}
