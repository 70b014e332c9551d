/*
 * Holds a sparse grid of cell values as a SparseArray of row SparseArrays, indexed by row and then
 * column, and offers reads, writes, range clears, enumeration and row or column edits over it.
 * Whole-row operations act on the outer array alone. Column operations walk each stored row array
 * with NextNonEmptyQuickAccessKey, which returns -1 when no rows are left. Copy and Move share one
 * scan: walk the non-empty source rows in order, clear the target rows that fall in gaps, then
 * copy or move each row's column span. Swap is three Copy calls through a scratch matrix.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class CellMatrix<T> where T : IEquatable<T>  
    {
        internal const int MAX_COLUMN = 2147483646;
        internal const int MAX_ROW = 2147483646;

        /// <summary>
        /// The outer index is the row and the inner index is the column. A null row entry means
        /// that row stores nothing, so most methods skip straight past it.
        /// </summary>
        internal SparseArray<SparseArray<T>> _cells = new SparseArray<SparseArray<T>>();

        public CellMatrix()
        {
        }

        public bool IsAvailable()
        {
            // Looks only at the outer row array. SetCore and the range Clear remove row arrays
            // that become empty, so rows emptied through them do not count here.
            return _cells.DataLength > 0;
        }

        public T this[int row, int column] 
        {
            get
            {
                // A missing row array means every cell in that row is empty, so default(T) is
                // returned without looking at the column.
                var rowArray = _cells[row];
                if (rowArray != null)
                {
                    return rowArray[column];
                }
                return default(T);
            }
            set
            {
                SetCore(row, column, value);
            }
        }

        private protected virtual void SetCore(int row, int column, T value)
        {
            // Only null counts as clearing a cell. For a value-type T this comparison is false, so
            // every assignment stores the value, default(T) included.
            var isDefaultValue = null == value;
            var rowArray = _cells[row];
            if (rowArray != null)
            {
                rowArray.SetValue(column, value, isDefaultValue);
                // Dropping a row array once its last value is gone keeps empty rows out of the
                // outer array, which the row scans and IsAvailable() rely on.
                if (isDefaultValue && rowArray.DataLength == 0)
                {
                    _cells.SetValue(row, null, true);
                }
            }
            else
            {
                // Clearing a cell in a row that has no array needs no work, and creating one here
                // would leave an empty row behind.
                if (isDefaultValue)
                {
                    return;
                }
                rowArray = new SparseArray<T>(int.MaxValue);
                rowArray[column] = value;
                _cells.SetValue(row, rowArray, false);
            }
        }

        public CellMatrix<T> Clone()
        {
            var clone = new CellMatrix<T>();
            // The row collection is cloned with Clone(true) into a new plain CellMatrix<T>, so a
            // derived type's extra state is not carried over.
            clone._cells = _cells.Clone(true);
            return clone;
        }

        public virtual void InsertRows(int row, int rowCount)
        {
            // Length is lowered by rowCount before InsertRange. RemoveRows does the reverse,
            // setting Length back to int.MaxValue after RemoveRange.
            _cells.Length -= rowCount;
            _cells.InsertRange(row, rowCount);
        }

        public virtual void InsertColumns(int column, int columnCount)
        {
            var cells = _cells;
            // Only rows that already have an array need their columns shifted. Rows without one
            // have nothing to move.
            long key = cells.NextNonEmptyQuickAccessKey(-1, out var array);
            while (key != -1)
            {
                array.Length -= columnCount;
                array.InsertRange(column, columnCount);
                key = cells.NextNonEmptyQuickAccessKey(key, out array);
            }
        }

        public virtual void RemoveRows(int row, int rowCount)
        {
            _cells.RemoveRange(row, rowCount);
            _cells.Length = int.MaxValue;
        }

        public virtual void RemoveColumns(int column, int columnCount)
        {
            var cells = _cells;
            long key = cells.NextNonEmptyQuickAccessKey(-1, out var array);
            while (key != -1)
            {
                // Each row array gets the same remove-then-reset-Length treatment that RemoveRows
                // gives the outer array.
                array.RemoveRange(column, columnCount);
                array.Length = int.MaxValue;
                key = cells.NextNonEmptyQuickAccessKey(key, out array);
            }
        }

        /// <summary>
        /// Recomputed on every read by summing each stored row's count, so the cost grows with the
        /// number of non-empty rows.
        /// </summary>
        public int ElementCount {
            get
            {
                var count = 0;
                var cells = _cells;
                long key = cells.NextNonEmptyQuickAccessKey(-1, out SparseArray<T> array);
                while (key != -1)
                {
                    count += array.ElementCount;
                    key = cells.NextNonEmptyQuickAccessKey(key, out array);
                }
                return count;
            }
        }

        /// <summary>
        /// Treats the stored cells as one row-major list and returns the index-th one. index is
        /// passed by ref to each row's GetFlattenIndex, so each row can consume its share before
        /// the search moves on; for example, with 3 values in row 0 and 2 in row 5, index 4 would
        /// land on row 5's second value.
        /// </summary>
        public T GetFlattenIndex(int index, out int row, out int column)
        {
            T value = default(T);
            var cells = _cells;
            long key = cells.NextNonEmptyQuickAccessKey(-1, out SparseArray<T> array, out row);
            while (key != -1)
            {
                if (array.GetFlattenIndex(ref index, ref value, out column))
                {
                    return value;
                }
                key = cells.NextNonEmptyQuickAccessKey(key, out array, out row);
            }
            // The index ran past every stored cell: both coordinates are reported as -1 and the
            // value stays default(T).
            row = column = -1;
            return value;
        }

        public void Clear()
        {
            _cells.Clear();
        }

        public bool IsAvailable(int row, int column)
        {
            var rowArray = _cells[row];
            // A quick-access key of -1 marks a column with no stored value, matching the -1 end
            // marker used by the scans.
            return rowArray != null && rowArray.GetQuickAccessKey(column) != -1;
        }

        public bool TryGet(int row, int column, out T value)
        {
            var rowArray = _cells[row];
            if (rowArray != null)
            {
                value = rowArray.GetItemRef(column, out bool isMissing);
                return isMissing;
            }
            // A row without an array reports false and default(T).
            value = default;
            return false;
        }

        /// <summary>
        /// Both corners are inclusive. Scanning starts at row - 1 because
        /// NextNonEmptyQuickAccessKey returns the first stored entry after the index it is given,
        /// so row itself is included.
        /// </summary>
        public bool IsAvailable(int row, int column, int row2, int column2)
        {
            var cells = _cells;
            var startColumn = column - 1;
            long key = cells.NextNonEmptyQuickAccessKey(row - 1, out SparseArray<T> rowArray, out int theRow);
            while (key != -1 && theRow <= row2)
            {
                // Only the first stored column at or after column needs checking: if it lies past
                // column2, this row has nothing in range.
                long key2 = rowArray.NextNonEmptyQuickAccessKey(startColumn, out T _, out int theColumn);
                if (key2 != -1 && theColumn <= column2)
                {
                    return true;
                }
                key = cells.NextNonEmptyQuickAccessKey(key, out rowArray, out theRow);
            }
            return false;
        }

        public virtual void Clear(int row, int column, int rowCount, int columnCount)
        {
            // A negative row means whole columns: the range starts at row 0 and covers
            // int.MaxValue rows.
            if (row < 0)
            {
                row = 0;
                rowCount = int.MaxValue;
            }
            // Likewise, a negative column means whole rows from column 0.
            if (column < 0)
            {
                column = 0;
                columnCount = int.MaxValue;
            }

            var cells = _cells;
            // When the range spans every column, whole row arrays are removed from the outer array
            // without visiting their cells.
            if (column == 0 && columnCount == int.MaxValue)
            {
                cells.Clear(row, rowCount);
                return;
            }

            // endRow is exclusive. For example, row 3 with rowCount 2 clears rows 3 and 4.
            var endRow = row + rowCount;
            long key = cells.NextNonEmptyQuickAccessKey(row - 1, out SparseArray<T> rowArray, out int theRow);
            while (key != -1 && theRow < endRow)
            {
                rowArray.Clear(column, columnCount);
                if (rowArray.DataLength > 0)
                {
                    key = cells.NextNonEmptyQuickAccessKey(key, out rowArray, out theRow);
                }
                else
                {
                    // The emptied row array is removed. Because the outer array changed, the scan
                    // resumes from the row index instead of the saved key.
                    cells.Clear(theRow, 1);
                    key = cells.NextNonEmptyQuickAccessKey(theRow, out rowArray, out theRow);
                }
            }
        }

        /// <summary>
        /// Collects values and their locations in row-then-column order. Each row appends its
        /// in-range cells to the two shared dynamic arrays.
        /// </summary>
        public T[] GetNonEmptyItems(int row, int column, int row2, int column2, out CellReference[] locations)
        {
            var resultArray = new DynamicArray<T>(0);
            var resultLocations = new DynamicArray<CellReference>(0);

            var cells = _cells;
            long key = cells.NextNonEmptyQuickAccessKey(row - 1, out SparseArray<T> sparseArray, out int theRow);
            while (key != -1 && theRow <= row2)
            {
                sparseArray.GetNonEmptyItems(theRow, column, column2, ref resultArray, ref resultLocations);
                key = cells.NextNonEmptyQuickAccessKey(key, out sparseArray, out theRow);
            }

            // An empty range yields null for both the values and the locations, not empty arrays.
            var count = resultArray._size;
            if (count == 0)
            {
                locations = null;
                return null;
            }

            locations = new CellReference[count];
            // The inner array can be longer than the item count, so only the first count entries
            // are copied out.
            var locArray = resultLocations._innerArray;
            for (var i = 0; i < count; i++)
            {
                locations[i] = locArray[i];
            }
            return resultArray.ToArray();
        }

        /// <summary>
        /// Runs lazily: rows and columns are read as the caller iterates, with the same inclusive
        /// bounds as IsAvailable over a range.
        /// </summary>
        public IEnumerable<KeyValuePair<CellReference, T>> EnumerateNonEmptyItems(int row, int column, int row2, int column2)
        {
            var cells = _cells;
            long key = cells.NextNonEmptyQuickAccessKey(row - 1, out SparseArray<T> sparseArray, out int theRow);
            while (key != -1 && theRow <= row2)
            {
                var key2 = sparseArray.NextNonEmptyQuickAccessKey(column - 1, out T item, out var theColumn);
                while (key2 != -1 && theColumn <= column2)
                {
                    yield return new KeyValuePair<CellReference, T>(new CellReference(theRow, theColumn), item);
                    key2 = sparseArray.NextNonEmptyQuickAccessKey(key2, out item, out theColumn);
                }
                key = cells.NextNonEmptyQuickAccessKey(key, out sparseArray, out theRow);
            }
        }

        public IEnumerable<T> EnumerateNonEmptyValues(int row, int column, int row2, int column2)
        {
            var cells = _cells;
            var key = cells.NextNonEmptyQuickAccessKey(row - 1, out SparseArray<T> sparseArray, out int theRow);
            while (key != -1 && theRow <= row2)
            {
                var key2 = sparseArray.NextNonEmptyQuickAccessKey(column - 1, out T item, out var theColumn);
                while (key2 != -1 && theColumn <= column2)
                {
                    yield return item;
                    key2 = sparseArray.NextNonEmptyQuickAccessKey(key2, out item, out theColumn);
                }
                key = cells.NextNonEmptyQuickAccessKey(key, out sparseArray, out theRow);
            }
        }

        /// <summary>
        /// Returns -1 when the matrix is empty. PreviousNonEmptyIndex(-1) is taken as each row's
        /// last stored column.
        /// </summary>
        public int LastNonEmptyColumn()
        {
            var cells = _cells;
            int column = -1;
            long key = cells.NextNonEmptyQuickAccessKey(-1, out SparseArray<T> array, out _);
            while (key != -1)
            {
                int theColumn = array.PreviousNonEmptyIndex(-1);
                if (theColumn > column)
                {
                    column = theColumn;
                }
                key = cells.NextNonEmptyQuickAccessKey(key, out array, out _);
            }
            return column;
        }

        /// <summary>
        /// Returns int.MaxValue when the matrix is empty, unlike LastNonEmptyColumn.
        /// </summary>
        internal int FirstNonEmptyColumn()
        {
            var cells = _cells;
            int column = int.MaxValue;
            long key = cells.NextNonEmptyQuickAccessKey(-1, out SparseArray<T> array, out _);
            while (key != -1)
            {
                int theColumn = array.NextNonEmptyIndex(-1);
                if (theColumn < column)
                {
                    column = theColumn;
                }
                key = cells.NextNonEmptyQuickAccessKey(key, out array, out _);
            }
            return column;
        }

        public int NextNonEmptyRow(int row)
        {
            return _cells.NextNonEmptyIndex(row);
        }

        public int PreviousNonEmptyRow(int row)
        {
            return _cells.PreviousNonEmptyIndex(row);
        }

        /// <summary>
        /// Returns -1 when the row has no array, as PreviousNonEmptyColumnInRow does.
        /// </summary>
        public int NextNonEmptyColumnInRow(int row, int column)
        {
            var rowArray = _cells[row];
            if (rowArray != null)
            {
                return rowArray.NextNonEmptyIndex(column);
            }
            return -1;
        }

        public int PreviousNonEmptyColumnInRow(int row, int column)
        {
            var rowArray = _cells[row];
            if (rowArray != null)
            {
                return rowArray.PreviousNonEmptyIndex(column);
            }
            return -1;
        }

        public void Copy(int fromRow, int fromColumn, CellMatrix<T> target, int toRow, int toColumn, int rowCount, int columnCount)
        {
            Copy(fromRow, fromColumn, target, toRow, toColumn, rowCount, columnCount, false, false);
        }

        /// <summary>
        /// Makes the target range mirror the source range: source cells are copied, and target
        /// cells matching empty source rows or columns are cleared.
        /// </summary>
        virtual internal void Copy(int fromRow, int fromColumn, CellMatrix<T> target, int toRow, int toColumn, int rowCount, int columnCount, bool insideMove, bool notifyUI)
        {
            // A negative fromRow means whole columns, so both the source and target rows start at
            // 0.
            if (fromRow < 0)
            {
                fromRow = toRow = 0;
                rowCount = int.MaxValue;
            }
            if (fromColumn < 0)
            {
                fromColumn = toColumn = 0;
                columnCount = int.MaxValue;
            }

            var deltaRow = toRow - fromRow;
            var shareRowArray = ReferenceEquals(target, this);
            // Copying within the same rows of the same matrix reuses each source row array as its
            // own target, so only columns shift.
            var shareArrayFlag = shareRowArray && deltaRow == 0;
            var targetCells = target._cells;
            var srcCells = _cells;
            // Going top-down is safe across matrices, and also within one matrix when rows move up
            // or stay. Rows moving down in the same matrix go bottom-up, so no source row is
            // overwritten before it is read.
            if (!shareRowArray || fromRow >= toRow)
            {
                ////Copy from top or different range
                var endRow = fromRow + rowCount;
                int lastRow = fromRow - 1;
                long srcKey = srcCells.NextNonEmptyQuickAccessKey(lastRow, out SparseArray<T> srcRowArray, out int row);
                while (srcKey != -1 && row < endRow)
                {
                    // The target rows for empty source rows between the previous copied row and
                    // this one are cleared so they match the source gap.
                    if (++lastRow < row)
                    {
                        //Clear filling area
                        target.Clear(lastRow + deltaRow, toColumn, row - lastRow, columnCount);
                    }
                    var targetRowArray = shareArrayFlag ? srcRowArray : targetCells[row + deltaRow];
                    bool flag1 = false;
                    if (targetRowArray == null)
                    {
                        targetRowArray = new SparseArray<T>();
                        targetCells[row + deltaRow] = targetRowArray;
                        // Adding a row array to the same outer array the scan walks can invalidate
                        // the saved key, so the scan resumes from the row index instead.
                        flag1 = shareRowArray;
                    }
                    //Copy row
                    SparseArray<T>.Copy(srcRowArray, fromColumn, targetRowArray, toColumn, columnCount);
                    lastRow = row;
                    if (flag1)
                    {
                        srcKey = srcCells.NextNonEmptyQuickAccessKey(row, out srcRowArray, out row);
                    }
                    else
                    {
                        srcKey = srcCells.NextNonEmptyQuickAccessKey(srcKey, out srcRowArray, out row);
                    }
                }
                // Clears the target rows after the last copied source row. For example, with
                // fromRow 0, rowCount 5 and source rows 0 and 1 stored, lastRow becomes 2 and
                // target rows toRow+2 to toRow+4 are cleared.
                if (++lastRow < endRow)
                {
                    //Clear filling area
                    target.Clear(toRow + (lastRow - fromRow), toColumn, endRow - lastRow, columnCount);
                }
                return;
            }
            else
            {
                ////Copy from bottom
                var endRow = fromRow + rowCount;
                // Scanning starts at endRow, so the first row found is the last stored row before
                // the range end.
                int lastRow = endRow;
                long srcKey = srcCells.PreviousNonEmptyQuickAccessKey(lastRow, out SparseArray<T> srcRowArray, out int row);
                while (srcKey != -1 && row >= fromRow)
                {
                    if (--lastRow > row)
                    {
                        //Clear filling area
                        target.Clear(row + 1 + deltaRow, toColumn, lastRow - row, columnCount);
                    }
                    // This branch runs only when target is this matrix, so srcCells is also the
                    // target's row array.
                    var targetRowArray = (deltaRow == 0) ? srcRowArray : srcCells[row + deltaRow];
                    bool isNewRow = targetRowArray == null;
                    if (isNewRow)
                    {
                        targetRowArray = new SparseArray<T>();
                        srcCells[row + deltaRow] = targetRowArray;
                    }
                    //Copy row
                    SparseArray<T>.Copy(srcRowArray, fromColumn, targetRowArray, toColumn, columnCount);
                    lastRow = row;
                    if (isNewRow)
                    {
                        srcKey = srcCells.PreviousNonEmptyQuickAccessKey(row, out srcRowArray, out row);
                    }
                    else
                    {
                        srcKey = srcCells.PreviousNonEmptyQuickAccessKey(srcKey, out srcRowArray, out row);
                    }
                }
                // Clears the target rows that correspond to the empty source rows at the top of
                // the range. The call uses this matrix, which is the target here.
                if (--lastRow >= fromRow)
                {
                    //Clear filling area
                    Clear(toRow, toColumn, lastRow - fromRow + 1, columnCount);
                }
            }
        }

        /// <summary>
        /// Same scan and clearing as Copy, except that each row's cells are moved, so the source
        /// cells are emptied too.
        /// </summary>
        virtual public void Move(int fromRow, int fromColumn, CellMatrix<T> target, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if (fromRow < 0)
            {
                fromRow = toRow = 0;
                rowCount = int.MaxValue;
            }
            if (fromColumn < 0)
            {
                fromColumn = toColumn = 0;
                columnCount = int.MaxValue;
            }

            // For a different target, a copy followed by clearing the source range gives a move.
            if (!ReferenceEquals(target, this))
            {
                Copy(fromRow, fromColumn, target, toRow, toColumn, rowCount, columnCount, true, false);
                Clear(fromRow, fromColumn, rowCount, columnCount);
                return;
            }

            var deltaRow = toRow - fromRow;
            var srcCells = _cells;
            // The direction rule matches Copy: going bottom-up when rows move down keeps unread
            // source rows from being overwritten.
            if (fromRow >= toRow)
            {
                //Copy from top
                var endRow = fromRow + rowCount;
                int lastRow = fromRow - 1;
                long key = srcCells.NextNonEmptyQuickAccessKey(lastRow, out SparseArray<T> rowArray, out int theRow);
                while (key != -1 && theRow < endRow)
                {
                    if (++lastRow < theRow)
                    {
                        //Clear filling area
                        Clear(lastRow + deltaRow, toColumn, theRow - lastRow, columnCount);
                    }
                    var targetRowArray = (deltaRow == 0) ? rowArray : srcCells[theRow + deltaRow];
                    bool isNewRow = targetRowArray == null;
                    if (isNewRow)
                    {
                        targetRowArray = new SparseArray<T>();
                        srcCells[theRow + deltaRow] = targetRowArray;
                    }
                    //Move row
                    MoveRange(rowArray, fromColumn, targetRowArray, toColumn, columnCount);
                    lastRow = theRow;
                    if (isNewRow)
                    {
                        key = srcCells.NextNonEmptyQuickAccessKey(theRow, out rowArray, out theRow);
                    }
                    else
                    {
                        key = srcCells.NextNonEmptyQuickAccessKey(key, out rowArray, out theRow);
                    }
                }
                if (++lastRow < endRow)
                {
                    //Clear filling area
                    Clear(toRow + (lastRow - fromRow), toColumn, endRow - lastRow, columnCount);
                }
                return;
            }
            else
            {
                //Copy from bottom
                var endRow = fromRow + rowCount;
                int lastRow = endRow;
                long key = srcCells.PreviousNonEmptyQuickAccessKey(lastRow, out SparseArray<T> rowArray, out int theRow);
                while (key != -1 && theRow >= fromRow)
                {
                    if (--lastRow > theRow)
                    {
                        //Clear filling area
                        Clear(theRow + 1 + deltaRow, toColumn, lastRow - theRow, columnCount);
                    }
                    var targetRowArray = (deltaRow == 0) ? rowArray : srcCells[theRow + deltaRow];
                    bool isNewRow = targetRowArray == null;
                    if (isNewRow)
                    {
                        targetRowArray = new SparseArray<T>();
                        srcCells[theRow + deltaRow] = targetRowArray;
                    }
                    //Move row
                    MoveRange(rowArray, fromColumn, targetRowArray, toColumn, columnCount);
                    lastRow = theRow;
                    if (isNewRow)
                    {
                        key = srcCells.PreviousNonEmptyQuickAccessKey(theRow, out rowArray, out theRow);
                    }
                    else
                    {
                        key = srcCells.PreviousNonEmptyQuickAccessKey(key, out rowArray, out theRow);
                    }
                }
                if (--lastRow >= fromRow)
                {
                    //Clear filling area
                    Clear(toRow, toColumn, lastRow - fromRow + 1, columnCount);
                }
            }
        }

        /// <summary>
        /// Both Move branches send each row through this virtual method, so a derived matrix can
        /// replace the per-row move.
        /// </summary>
        public virtual void MoveRange(SparseArray<T> source, int sourceIndex, SparseArray<T> target, int targetIndex, int length)
        {
            SparseArray<T>.Move(source, sourceIndex, target, targetIndex, length);
        }

        /// <summary>
        /// Range A is copied into a scratch matrix at B's coordinates, then B is copied over A,
        /// then the scratch copy is written into B.
        /// </summary>
        public virtual void Swap(int row, int column, int toRow, int toColumn, int rowCount, int columnCount)
        {
            var tempMatrix = new CellMatrix<T>();
            Copy(row, column, tempMatrix, toRow, toColumn, rowCount, columnCount);
            Copy(toRow, toColumn, this, row, column, rowCount, columnCount);
            tempMatrix.Copy(toRow, toColumn, this, toRow, toColumn, rowCount, columnCount);
        }
    }
}
