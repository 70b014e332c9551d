/*
 * Wraps a SharpCells worksheet for the Excel page exporter, creating ranges and cells and tracking
 * the highest row and column used. The central routine, BuildRangesFromCells, turns a scattered
 * list of cells into one multi-area address. It loads the cells into a sorted column-by-row map,
 * then repeatedly takes the lowest remaining cell, grows a rectangle from it, removes the
 * rectangle and appends its address. Row shifts invalidate the cached whole-sheet range, and
 * RemoveInvalidRows drops rows beyond the per-sheet limit using the tracked maximum row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells.Implementation.Biff.Records;
using PaperSize = GrapeCity.SharpCells.PaperSize;
using Range = GrapeCity.SharpCells.Range;
using Workbook = GrapeCity.SharpCells.Workbook;
using Worksheet = GrapeCity.SharpCells.Worksheet;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator
{
    internal class Worksheet
    {
        protected readonly global::GrapeCity.SharpCells.Worksheet _worksheet;
        private Range _worksheetRange;
        private int _maxCol;
        private int _maxRow;

        /// <summary>
        /// Row limit per sheet applied by RemoveInvalidRows.
        /// </summary>
        internal const int MaxRowsPerSheet = 65536;

        internal Worksheet(global::GrapeCity.SharpCells.Worksheet worksheet)
        {
            _worksheet = worksheet;
        }

        #region Public Members

        internal Cell GetCell(string address)
        {
            return new Cell(_worksheet.Range[address], this);
        }

        internal Range GetNamedRange(string rangeName)
        {
            var range = global::GrapeCity.SharpCells.Range.FindNamedRange(_worksheet.Name, rangeName, _worksheet);
            // A name that is not found yields Range.Empty instead of a wrapper.
            if (!range.IsEmpty())
            {
                return new Range(range, _worksheet, rangeName, this);
            }

            return Range.Empty;
        }

        internal global::GrapeCity.SharpCells.Worksheet SCWorksheet
        {
            get
            {
                return _worksheet;
            }
        }

        internal Range CreateRange(int startRowNumber, int endRowNumber, int startColumnNumber, int endColumnNumber)
        {
            // Both CreateRange overloads record their end row and column through the setters
            // below, which only ever raise the stored maximums.
            MaxRow = endRowNumber;
            MaxColumn = endColumnNumber;
            return new Range(new global::GrapeCity.SharpCells.Range(_worksheet.wsImpl, startRowNumber, endRowNumber, startColumnNumber, endColumnNumber), _worksheet, "", this);
        }

        internal Range CreateRange(int startRowNumber, int endRowNumber, int startColumnNumber, int endColumnNumber, string name)
        {
            MaxRow = endRowNumber;
            MaxColumn = endColumnNumber;
            // This overload passes the differences between end and start rather than the end
            // numbers themselves.
            return new Range(startRowNumber, endRowNumber - startRowNumber,
                startColumnNumber, endColumnNumber - startColumnNumber, _worksheet, name, this);
        }

        internal int MaxColumn
        {
            get { return _maxCol; }
            // Keeps the largest value ever assigned: setting 5 after 8 leaves 8.
            set { _maxCol = Math.Max(_maxCol, value); }
        }

        internal int MaxRow
        {
            get { return _maxRow; }
            set { _maxRow = Math.Max(_maxRow, value); }
        }

        internal Range WorksheetRange
        {
            get
            {
                // Built on first access and cached; AdjustRows clears the cache so the next read
                // rebuilds it after rows move.
                if (_worksheetRange == null)
                    _worksheetRange = new Range(_worksheet.Range, _worksheet, string.Empty, this);

                return _worksheetRange;
            }
        }

        internal PaperSize PaperSize
        {
            get { return _worksheet.PageSetup.PaperSize; }
            set { _worksheet.PageSetup.PaperSize = value; }
        }

        internal PageOrientation PageOrientation
        {
            get { return _worksheet.PageSetup.PageOrientation; }
            set { _worksheet.PageSetup.PageOrientation = value; }
        }

        internal global::GrapeCity.SharpCells.Range BuildRangesFromCells(IList<Cell> cells)
        {
            // Returns null for an empty list; Workbook.AddRange relies on that to skip adding a
            // name.
            if (cells.Count == 0)
                return null;

            var cellMap = new SparseCellMap(cells);
            string rangeAddr = null;
            while (cellMap.Count > 0)
            {
                var firstCell = cellMap.First;
                var subrangeAddr = BuildSubRange(firstCell, cellMap);
                // The first piece is taken as is and later pieces are joined with commas, giving
                // an address such as "A1:B2,C1".
                rangeAddr += string.IsNullOrEmpty(rangeAddr) ? subrangeAddr : ("," + subrangeAddr);
            }

            return _worksheet.Range[rangeAddr];
        }

        class SparseCellMap
        {
            public class SparseList<T> : SortedList<int, T> where T : class
            {
                /// <summary>
                /// Unlike the base indexer, reading a missing key returns null instead of throwing,
                /// which lets the map be probed for gaps.
                /// </summary>
                public new T this[int idx]
                {
                    get
                    {
                        T val;
                        return TryGetValue(idx, out val) ? val : null;
                    }
                    set
                    {
                        base[idx] = value;
                    }
                }
            }

            private int _count;
            /// <summary>
            /// Outer keys are column numbers and inner keys are row numbers, both kept sorted in
            /// ascending order.
            /// </summary>
            private readonly SparseList<SparseList<Cell>> _cells = new SparseList<SparseList<Cell>>();

            public SparseCellMap(IList<Cell> cells)
            {
                foreach (var cell in cells)
                {
                    Add(cell.ColumnNumber, cell.RowNumber, cell);
                }
            }

            private void Add(int col, int row, Cell cell)
            {
                var column = _cells[col];
                if (column == null)
                    _cells.Add(col, column = new SparseList<Cell>());
                // Counts positions, not calls: a second cell at the same column and row replaces
                // the first and is not counted again.
                if (!column.ContainsKey(row))
                    _count++;
                column[row] = cell;
            }

            public int Count
            {
                get { return _count; }
            }

            public SparseList<Cell> this[int col]
            {
                get { return _cells[col]; }
            }

            public Cell First
            {
                get
                {
                    // The sorted keys make this the cell with the lowest row in the lowest column.
                    if (_cells.Count <= 0 || _cells.Values[0].Count <= 0)
                        return null;
                    return _cells.Values[0].Values[0];
                }
            }

            public void RemoveRange(int colStart, int rowStart, int colEnd, int rowEnd)
            {
                for (int col = colStart; col <= colEnd; col++)
                {
                    SparseList<Cell> column;
                    if ((column = _cells[col]) != null)
                    {
                        for (int row = rowStart; row <= rowEnd; row++)
                        {
                            if (column.ContainsKey(row))
                            {
                                _count--;
                                column.Remove(row);
                            }
                        }
                        // Empty columns are dropped so that First, which looks only at the lowest
                        // column, keeps returning a cell while Count is above zero.
                        if (column.Count == 0)
                            _cells.Remove(col);
                    }
                }
            }
        }

        /// <summary>
        /// Grows a rectangle from the seed: first downward while the seed's column has consecutive
        /// rows, then rightward while each next column holds every row of that span. With cells at
        /// columns 1 to 2, rows 1 to 2, plus column 3, row 1, a seed at column 1, row 1 stops at
        /// row 2, accepts column 2, rejects column 3 for its missing row 2, and covers columns 1 to
        /// 2, rows 1 to 2. Those cells are removed from the map, so the next call starts at column
        /// 3, row 1.
        /// </summary>
        static string BuildSubRange(Cell seed, SparseCellMap cellMap)
        {
            int startCol = seed.ColumnNumber;
            int startRow = seed.RowNumber;
            int endCol = startCol;
            int endRow = startRow;

            var cell = seed;
            var column = cellMap[endCol];
            while (cell != null)
            {
                endRow++;
                cell = column[endRow];
            }
            // The loop stops one row past the last present cell, so it is stepped back once.
            endRow--;

            bool valid = true;
            while (valid)
            {
                endCol++;
                column = cellMap[endCol];
                if (column == null)
                    break;
                for (int row = startRow; row <= endRow; row++)
                {
                    if (column[row] == null)
                    {
                        valid = false;
                        break;
                    }
                }
            }
            // Likewise steps back from the first column that was missing or incomplete.
            endCol--;

            var endCell = cellMap[endCol][endRow];
            cellMap.RemoveRange(startCol, startRow, endCol, endRow);

            return SubRangeFromCells(seed, endCell);
        }

        #endregion Public Members

        #region Helper methods

        static string SubRangeFromCells(Cell firstCell, Cell secondCell)
        {
            if (firstCell == null)
            {
                return string.Empty;
            }
            string range = firstCell.Address;
            // A one-cell rectangle gives just that cell's address, with no colon.
            if ((secondCell != null) && (firstCell != secondCell))
            {
                range = range + ":" + secondCell.Address;
            }
            return range;
        }

        internal Range CreateNamedRange(global::GrapeCity.SharpCells.Range rangeImpl, string name)
        {
            return new Range(rangeImpl, _worksheet, name, this);
        }

        internal global::GrapeCity.SharpCells.Range CreateRangeImpl(int startRowNumber, int endRowNumber, int startColumnNumber, int endColumnNumber)
        {
            return new global::GrapeCity.SharpCells.Range(_worksheet.wsImpl, startRowNumber, endRowNumber, startColumnNumber, endColumnNumber);
        }

        internal void AdjustRows(int rowNumber, int count)
        {
            // A positive count shifts data down, a negative count shifts it up by its magnitude,
            // and zero moves nothing but still drops the cached range.
            if (count > 0)
            {
                _worksheet.ShiftDownRowData(rowNumber, count);
            }
            else if (count < 0)
            {
                _worksheet.ShiftUpRowData(rowNumber, count * -1);
            }

            _worksheetRange = null;
        }

        internal void RemoveInvalidRows()
        {
            if (MaxRow > MaxRowsPerSheet)
            {
                var sheetNumber = 65535;
                // With a maximum row of 65540 this passes 5 as the row count.
                var rowCount = MaxRow - MaxRowsPerSheet + 1;
                _worksheet.RemoveFullRows(sheetNumber, rowCount);
            }

            // The tracked maximum is capped at the limit afterwards, so later reads never report
            // rows above it.
            _maxRow = Math.Min(_maxRow, MaxRowsPerSheet);
        }

        internal bool ContainsNamedRange(string rangeName)
        {
            return global::GrapeCity.SharpCells.Range.ContainsNamedRange(rangeName, _worksheet);
        }

        #endregion
    }

}
