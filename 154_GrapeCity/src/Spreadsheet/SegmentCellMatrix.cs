/*
 * Keeps a sparse grid of values as an outer SegmentArray indexed by row, whose elements are
 * per-row SegmentArray instances indexed by column. A row array is stored only while it holds
 * data: SetCore creates one on the first non-null write and removes it when a null write leaves it
 * empty. Reads look up the row first, then the column. Bulk operations visit only rows that hold
 * data, stepping with quick-access keys from NextNonEmptyQuickAccessKey or
 * PreviousNonEmptyQuickAccessKey, and a key of -1 ends the walk. Copy and Move pick their row
 * direction so that overlapping rows in the same matrix are read before they are overwritten.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet;

[EditorBrowsable(EditorBrowsableState.Never)]
class SegmentCellMatrix<T>
{
    internal const int MAX_COLUMN = int.MaxValue - 1;
    internal const int MAX_ROW = int.MaxValue - 1;
    /// <summary>
    /// Outer row array; an element is null for any row without stored cells, and the row walks
    /// below rely on that.
    /// </summary>
    internal SegmentArray<SegmentArray<T>> _cells = new SegmentArray<SegmentArray<T>>();

    public SegmentCellMatrix()
    {
    }

    /// <summary>
    /// Returns true when the outer array reports any data, meaning at least one row array is
    /// currently stored.
    /// </summary>
    public bool IsAvailable()
    {
        return _cells.DataLength > 0;
    }

#nullable enable
    /// <summary>
    /// A missing row yields default without allocating anything; the setter routes through the
    /// virtual SetCore so that overrides see every write.
    /// </summary>
    public T? this[int row, int column]
    {
        get
        {
            var rowArray = _cells[row];
            return rowArray == null ? default : rowArray[column];
        }
        set
        {
            SetCore(row, column, value);
        }
    }
#nullable disable

    /// <summary>
    /// A null value means "clear this cell". For a non-nullable value type T the null comparison is
    /// never true, so every write stores a value, including default.
    /// </summary>
    private protected virtual void SetCore(int row, int column, T value)
    {
        bool isEmpty = null == value;
        var rowArray = _cells[row];
        if (rowArray != null)
        {
            rowArray.SetValue(column, value, isEmpty);
            // When a clear leaves the row with no data, the row array itself is dropped, so row
            // walks skip it and IsAvailable() stays accurate.
            if (isEmpty && rowArray.DataLength == 0)
            {
                _cells.SetValue(row, null, true);
            }
        }
        else
        {
            // Clearing a cell in a row that has no array does nothing, so no empty row array is
            // ever allocated.
            if (!isEmpty)
            {
                // The new row array is created with length int.MaxValue, so any non-negative
                // column index fits.
                _cells.SetValue(row, rowArray = new SegmentArray<T>(int.MaxValue), false);
                rowArray[column] = value;
            }
        }
    }

    /// <summary>
    /// Builds a plain SegmentCellMatrix&lt;T&gt; even when called on a subclass, so only the row
    /// storage from _cells.Clone(true) carries over.
    /// </summary>
    public SegmentCellMatrix<T> Clone()
    {
        SegmentCellMatrix<T> clone = new SegmentCellMatrix<T>();
        clone._cells = _cells.Clone(true);

        return clone;
    }

    /// <summary>
    /// The outer length is cut by rowCount before InsertRange opens rowCount entries at row.
    /// </summary>
    public virtual void InsertRows(int row, int rowCount)
    {
        _cells.Length -= rowCount; //row count limited to Excel range
        _cells.InsertRange(row, rowCount);
    }

    /// <summary>
    /// Repeats the row-insert pattern on each stored row array. Rows without an array have no
    /// columns to shift.
    /// </summary>
    public virtual void InsertColumns(int column, int columnCount)
    {
        var cells = _cells;
        long accessKey = cells.NextNonEmptyQuickAccessKey(-1, out var rowArray);
        while (accessKey != -1L)
        {
            rowArray.Length -= columnCount; //column count limited to Excel range
            rowArray.InsertRange(column, columnCount);
            accessKey = cells.NextNonEmptyQuickAccessKey(accessKey, out rowArray);
        }
    }

    /// <summary>
    /// After removal the outer length is set back to int.MaxValue, so the full row index range
    /// stays addressable.
    /// </summary>
    public virtual void RemoveRows(int row, int rowCount)
    {
        _cells.RemoveRange(row, rowCount);
        _cells.Length = int.MaxValue;
    }

    /// <summary>
    /// Each stored row has the range removed and its length restored to int.MaxValue, mirroring
    /// RemoveRows.
    /// </summary>
    public virtual void RemoveColumns(int column, int columnCount)
    {
        var cells = _cells;
        long accessKey = cells.NextNonEmptyQuickAccessKey(-1, out var rowArray);
        while (accessKey != -1L)
        {
            rowArray.RemoveRange(column, columnCount);
            rowArray.Length = int.MaxValue;
            accessKey = cells.NextNonEmptyQuickAccessKey(accessKey, out rowArray);
        }
    }

    /// <summary>
    /// Sums the ElementCount of each stored row array, so the cost depends on the number of rows
    /// with data rather than the grid size.
    /// </summary>
    public int ElementCount
    {
        get
        {
            int count = 0;
            var cells = _cells;
            long accessKey = cells.NextNonEmptyQuickAccessKey(-1, out var rowArray);
            while (accessKey != -1L)
            {
                count += rowArray.ElementCount;
                accessKey = cells.NextNonEmptyQuickAccessKey(accessKey, out rowArray);
            }

            return count;
        }
    }

    /// <summary>
    /// Treats stored cells as one list in row order. It hands index by reference to each row's
    /// GetFlattenIndex until one reports a hit. When no row does, row and column come back as -1
    /// along with default.
    /// </summary>
    public T GetFlattenIndex(int index, out int row, out int column)
    {
        T val = default;
        var cells = _cells;
        long accessKey = cells.NextNonEmptyQuickAccessKey(-1, out var rowArray, out row);
        while (accessKey != -1L)
        {
            if (rowArray.GetFlattenIndex(ref index, ref val, out column))
            {
                return val;
            }

            accessKey = cells.NextNonEmptyQuickAccessKey(accessKey, out rowArray);
        }

        row = column = -1;
        return val;
    }
    
    public void Clear()
    {
        _cells.Clear();
    }

    /// <summary>
    /// A quick-access key of -1 from the row array means the column has no stored entry.
    /// </summary>
    public bool IsAvailable(int row, int column)
    {
        var rowArray = _cells[row];
        return rowArray != null && rowArray.GetQuickAccessKey(column) != -1;
    }

    /// <summary>
    /// The valueExist flag separates a stored default value from an absent cell, which the indexer
    /// cannot do.
    /// </summary>
    public bool TryGet(int row, int column, out T value)
    {
        var rowArray = _cells[row];
        if (rowArray != null)
        {
            value = rowArray.GetItemRef(column, out var valueExist);
            return valueExist;
        }
        else
        {
            value = default;
            return false;
        }
    }

    /// <summary>
    /// Both searches start one before the range (row - 1, column - 1) because the Next lookups
    /// return the first entry after the given position. For rows 2..4 and columns 3..5, each row
    /// with data from row 2 onward succeeds only if its first entry after column 2 lies at column 5
    /// or less.
    /// </summary>
    public bool IsAvailable(int row, int column, int row2, int column2)
    {
        var cells = _cells;
        int column0 = column - 1;

        long accessKey = cells.NextNonEmptyQuickAccessKey(row - 1, out var rowArray, out var r);
        while (accessKey != -1L && r <= row2)
        {
            long colAccessKey = rowArray.NextNonEmptyQuickAccessKey(column0, out var item, out var c);
            if (colAccessKey != -1L && c <= column2)
            {
                return true;
            }

            accessKey = cells.NextNonEmptyQuickAccessKey(accessKey, out rowArray, out r);
        }

        return false;
    }

    /// <summary>
    /// A negative row selects all rows and a negative column selects all columns, each starting
    /// from index 0 with a count of int.MaxValue.
    /// </summary>
    public virtual void Clear(int row, int column, int rowCount, int columnCount)
    {
        if (row < 0)
        {
            row = 0;
            rowCount = int.MaxValue;
        }

        if (column < 0)
        {
            column = 0;
            columnCount = int.MaxValue;
        }

        var cells = _cells;
        // A full-width clear removes whole row arrays; otherwise each stored row in the range is
        // cleared column by column.
        if (column == 0 && columnCount == int.MaxValue) //clear entire row
        {
            cells.Clear(row, rowCount);
        }
        else //clear row segment
        {
            // end is exclusive, so rows row through row + rowCount - 1 are cleared.
            int end = row + rowCount;
            long accessKey = cells.NextNonEmptyQuickAccessKey(row - 1, out var rowArray, out var r);
            while (accessKey != -1L && r < end)
            {
                rowArray.Clear(column, columnCount);
                if (rowArray.DataLength > 0)
                {
                    //not empty, continue
                    accessKey = cells.NextNonEmptyQuickAccessKey(accessKey, out rowArray, out r);
                }
                else
                {
                    //clear empty row
                    cells.Clear(r, 1);
                    // The emptied row was just removed, so the search resumes from row index r
                    // instead of from that row's old key.
                    accessKey = cells.NextNonEmptyQuickAccessKey(r, out rowArray, out r);
                }
            }
        }
    }

    /// <summary>
    /// Gathers items and their positions in row order, then column order, within the inclusive
    /// bounds. When nothing is found, both the result and locations are null rather than empty
    /// arrays.
    /// </summary>
    public T[] GetNonEmptyItems(int row, int column, int row2, int column2, out CellReference[] locations)
    {
        var items = new DynamicArray<T>();
        var itemCells = new DynamicArray<GrapeCity.CalcEngine.CellReference>();
        var cells = _cells;
        long accessKey = cells.NextNonEmptyQuickAccessKey(row - 1, out var rowArray, out var r);
        while (accessKey != -1L && r <= row2)
        {
            rowArray.GetNonEmptyItems(r, column, column2, ref items, ref itemCells);
            accessKey = cells.NextNonEmptyQuickAccessKey(accessKey, out rowArray, out r);
        }

        int count = items._size;
        if (count == 0)
        {
            locations = null;
            return null;
        }

        locations = new CellReference[count];
        var innerCellArray = itemCells._innerArray;
        for (int i = 0; i < count; i++)
        {
            // Only the first count entries of the inner array are valid, which is why the loop is
            // bounded by _size and not by the array length.
            locations[i] = (CellReference)innerCellArray[i];
        }

        return items.ToArray();
    }

    /// <summary>
    /// A lazy iterator over inclusive bounds. Rows are visited in ascending order, and within each
    /// row the columns are visited in ascending order starting after column - 1.
    /// </summary>
    public IEnumerable<KeyValuePair<CellReference, T>> EnumerateNonEmptyItems(int row, int column, int row2, int column2)
    {
        var cells = _cells;

        long accessKey = cells.NextNonEmptyQuickAccessKey(row - 1, out var rowArray, out var r);
        while (accessKey != -1L && r <= row2)
        {
            long rowAccessKey = rowArray.NextNonEmptyQuickAccessKey(column - 1, out var value, out var c);
            while (rowAccessKey != -1L && c <= column2)
            {
                yield return new KeyValuePair<CellReference, T>(new CellReference(r, c), value);
                rowAccessKey = rowArray.NextNonEmptyQuickAccessKey(rowAccessKey, out value, out c);
            }
            accessKey = cells.NextNonEmptyQuickAccessKey(accessKey, out rowArray, out r);
        }
    }

    /// <summary>
    /// Same walk as EnumerateNonEmptyItems but yields only the values, without building a
    /// CellReference for each.
    /// </summary>
    public IEnumerable<T> EnumerateNonEmptyValues(int row, int column, int row2, int column2)
    {
        var cells = _cells;

        long accessKey = cells.NextNonEmptyQuickAccessKey(row - 1, out var rowArray, out var r);
        while (accessKey != -1L && r <= row2)
        {
            long rowAccessKey = rowArray.NextNonEmptyQuickAccessKey(column - 1, out var value, out var c);
            while (rowAccessKey != -1L && c <= column2)
            {
                yield return value;
                rowAccessKey = rowArray.NextNonEmptyQuickAccessKey(rowAccessKey, out value, out c);
            }
            accessKey = cells.NextNonEmptyQuickAccessKey(accessKey, out rowArray, out r);
        }
    }

    /// <summary>
    /// Keeps the largest PreviousNonEmptyIndex(-1) seen across the stored rows, starting from -1,
    /// which is also the result for an empty matrix.
    /// </summary>
    internal int LastNonEmptyColumn()
    {
        var cells = _cells;
        int col = -1;
        long accessKey = cells.NextNonEmptyQuickAccessKey(-1, out var rowArray, out _);
        while (accessKey != -1L)
        {
            int c = rowArray.PreviousNonEmptyIndex(-1);
            if (c > col)
            {
                col = c;
            }

            accessKey = cells.NextNonEmptyQuickAccessKey(accessKey, out rowArray, out _);
        }

        return col;
    }

    /// <summary>
    /// Keeps the smallest NextNonEmptyIndex(-1) across the stored rows; an empty matrix returns
    /// int.MaxValue.
    /// </summary>
    internal int FirstNonEmptyColumn()
    {
        var cells = _cells;
        int col = int.MaxValue;
        long accessKey = cells.NextNonEmptyQuickAccessKey(-1, out var rowArray, out _);
        while (accessKey != -1L)
        {
            int c = rowArray.NextNonEmptyIndex(-1);
            if (c < col)
            {
                col = c;
            }

            accessKey = cells.NextNonEmptyQuickAccessKey(accessKey, out rowArray, out _);
        }

        return col;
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
    /// Returns -1 when the row has no array, without consulting the column index.
    /// </summary>
    public int NextNonEmptyColumnInRow(int row, int column)
    {
        var rowArray = _cells[row];
        return rowArray != null ? rowArray.NextNonEmptyIndex(column) : -1;
    }

    public int PreviousNonEmptyColumnInRow(int row, int column)
    {
        var rowArray = _cells[row];
        return rowArray != null ? rowArray.PreviousNonEmptyIndex(column) : -1;
    }

    /// <summary>
    /// Public entry point that calls the full overload with both insideMove and notifyUI set to
    /// false.
    /// </summary>
    public void Copy(int fromRow, int fromColumn, SegmentCellMatrix<T> target, int toRow, int toColumn, int rowCount, int columnCount)
    {
        Copy(fromRow, fromColumn, target, toRow, toColumn, rowCount, columnCount, false, false);
    }

    /// <summary>
    /// Copies a block so that the destination ends up matching the source, clearing destination
    /// rows whose source rows hold no data. When copying to later rows of the same matrix, rows are
    /// walked from the bottom up. For example, with fromRow 2, toRow 5 and rowCount 4, row 5 is
    /// copied to row 8 before row 2 overwrites row 5.
    /// </summary>
    internal virtual void Copy(int fromRow, int fromColumn, SegmentCellMatrix<T> target, int toRow, int toColumn, int rowCount, int columnCount, bool insideMove, bool notifyUI)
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

        SegmentArray<T> rowArray;
        int r, toRowIndex;
        // copyRowDelta is the fixed offset from a source row to its destination row, for example 3
        // when moving rows 2..5 to 5..8.
        int copyRowDelta = toRow - fromRow;
        var isSelfTarget = ReferenceEquals(target, this);
        bool sameRowCopy = isSelfTarget && copyRowDelta == 0; //same row copy
        var targetCells = target._cells;
        var cells = _cells;

        if (isSelfTarget && fromRow < toRow)
        {
            //copy process from toLast to toFirst
            int start = fromRow + rowCount;
            // toRowIndex starts one past the source range and trails the last visited row, so gaps
            // between stored rows can be detected.
            toRowIndex = start;

            // find last from row and row index
            long accessKey = cells.PreviousNonEmptyQuickAccessKey(start, out rowArray, out r);
            while (accessKey != -1L && r >= fromRow)
            {
                if ((--toRowIndex) > r) //clear row from toRowIndex to r+1
                {
                    target.Clear(toRowIndex + copyRowDelta, toColumn, toRowIndex - r, columnCount);
                }

                // This branch runs only when target is this matrix, so the destination row is
                // looked up in cells. With a zero delta the source array is its own destination.
                var destArray = copyRowDelta == 0 ? rowArray : cells[r + copyRowDelta];
                bool isEmpty = destArray == null;
                if (isEmpty)
                {
                    destArray = new SegmentArray<T>();
                    cells[r + copyRowDelta] = destArray;
                }

                SegmentArray<T>.Copy(rowArray, fromColumn, destArray, toColumn, columnCount);
                toRowIndex = r;
                // When a row array was just added, the backward search restarts from row index r
                // rather than from the saved key.
                accessKey = cells.PreviousNonEmptyQuickAccessKey(isEmpty ? r : accessKey, out rowArray, out r);
            }

            //clear remain
            if ((--toRowIndex) > fromRow)
            {
                Clear(toRow + (toRowIndex - fromRow), toColumn, (toRowIndex - fromRow), columnCount);
            }
        }
        else
        {
            //copy process from toFirst to toLast
            int end = fromRow + rowCount;
            toRowIndex = fromRow - 1;

            long accessKey = cells.NextNonEmptyQuickAccessKey(toRowIndex, out rowArray, out r);
            while (accessKey != -1L && r < end)
            {
                if ((++toRowIndex) < r) //clear row from toRowIndex to r-1
                {
                    target.Clear(toRowIndex + copyRowDelta, toColumn, r - toRowIndex, columnCount);
                }

                // For a same-row copy inside one matrix, the columns are copied within the source
                // row array itself.
                var destArray = sameRowCopy ? rowArray : targetCells[r + copyRowDelta];
                bool isEmpty = destArray == null;
                if (isEmpty)
                {
                    destArray = new SegmentArray<T>();
                    targetCells[r + copyRowDelta] = destArray;
                }

                SegmentArray<T>.Copy(rowArray, fromColumn, destArray, toColumn, columnCount);
                toRowIndex = r;
                // The search restarts from row r only when the new row array went into this same
                // matrix, since only then were this matrix's row entries changed.
                accessKey = cells.NextNonEmptyQuickAccessKey(isEmpty && isSelfTarget ? r : accessKey, out rowArray, out r);
            }

            //clear remain
            if ((++toRowIndex) < end)
            {
                target.Clear(toRow + (toRowIndex - fromRow), toColumn, (end - toRowIndex), columnCount);
            }
        }
    }

    /// <summary>
    /// Negative fromRow or fromColumn selects the full extent, as in Copy. Moving to another matrix
    /// is a copy followed by clearing the source block. Within one matrix, rows are walked in the
    /// direction that avoids overwriting unread rows, using MoveRange instead of Copy.
    /// </summary>
    public virtual void Move(int fromRow, int fromColumn, SegmentCellMatrix<T> target, int toRow, int toColumn, int rowCount, int columnCount)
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

        if (!ReferenceEquals(target, this))
        {
            Copy(fromRow, fromColumn, target, toRow, toColumn, rowCount, columnCount, true, false);
            Clear(fromRow, fromColumn, rowCount, columnCount);
            return;
        }

        SegmentArray<T> rowArray;
        int r, toRowIndex;
        int copyRowDelta = toRow - fromRow;
        var cells = _cells;

        if (fromRow < toRow)
        {
            //copy process from toLast to toFirst
            int start = fromRow + rowCount;
            toRowIndex = start;

            long accessKey = cells.PreviousNonEmptyQuickAccessKey(start, out rowArray, out r);
            while (accessKey != -1L && r >= fromRow)
            {
                if ((--toRowIndex) > r) //clear row from toRowIndex to r+1
                {
                    Clear(r + copyRowDelta, toColumn, toRowIndex - r, columnCount);
                }

                var destArray = copyRowDelta == 0 ? rowArray : cells[r + copyRowDelta];
                bool isEmpty = destArray == null;
                if (isEmpty)
                {
                    destArray = new SegmentArray<T>();
                    cells[r + copyRowDelta] = destArray;
                }
                // Goes through the virtual MoveRange, so overrides can act on each per-row move.
                MoveRange(rowArray, fromColumn, destArray, toColumn, columnCount);
                toRowIndex = r;
                accessKey = cells.PreviousNonEmptyQuickAccessKey(isEmpty ? r : accessKey, out rowArray, out r);
            }

            //clear remain
            if ((--toRowIndex) > fromRow)
            {
                Clear(toRow, toColumn, (toRowIndex - fromRow), columnCount);
            }
        }
        else
        {
            //copy process from toFirst to toLast
            int end = fromRow + rowCount;
            toRowIndex = fromRow - 1;

            long accessKey = cells.NextNonEmptyQuickAccessKey(toRowIndex, out rowArray, out r);
            while (accessKey != -1L && r < end)
            {
                if ((++toRowIndex) < r) //clear row from toRowIndex to r-1
                {
                    Clear(toRowIndex + copyRowDelta, toColumn, r - toRowIndex, columnCount);
                }

                var destArray = copyRowDelta == 0 ? rowArray : cells[r + copyRowDelta];
                bool isEmpty = destArray == null;
                if (isEmpty)
                {
                    destArray = new SegmentArray<T>();
                    cells[r + copyRowDelta] = destArray;
                }
                MoveRange(rowArray, fromColumn, destArray, toColumn, columnCount);
                toRowIndex = r;
                accessKey = cells.NextNonEmptyQuickAccessKey(isEmpty ? r : accessKey, out rowArray, out r);
            }

            //clear remain
            if ((++toRowIndex) < end)
            {
                Clear(toRow + (toRowIndex - fromRow), toColumn, (end - toRowIndex), columnCount);
            }
        }
    }

    /// <summary>
    /// Forwards to SegmentArray&lt;T&gt;.Move; subclasses may override this to wrap each per-row
    /// move.
    /// </summary>
    public virtual void MoveRange(SegmentArray<T> source, int sourceIndex, SegmentArray<T> target, int targetIndex, int length)
    {
        SegmentArray<T>.Move(source, sourceIndex, target, targetIndex, length);
    }

    /// <summary>
    /// Swaps two blocks through a temporary matrix. First the source block is copied into the
    /// buffer at its destination position, then the destination block is copied over the source,
    /// and finally the buffer is copied back onto the destination. For blocks at rows 0..1 and
    /// 10..11, rows 0..1 land in buffer rows 10..11, rows 10..11 overwrite rows 0..1, and buffer
    /// rows 10..11 return to rows 10..11.
    /// </summary>
    public virtual void Swap(int row, int column, int toRow, int toColumn, int rowCount, int columnCount)
    {
        SegmentCellMatrix<T> buffer = new SegmentCellMatrix<T>();
        Copy(row, column, buffer, toRow, toColumn, rowCount, columnCount);
        Copy(toRow, toColumn, this, row, column, rowCount, columnCount);
        buffer.Copy(toRow, toColumn, this, toRow, toColumn, rowCount, columnCount);
    }
}
