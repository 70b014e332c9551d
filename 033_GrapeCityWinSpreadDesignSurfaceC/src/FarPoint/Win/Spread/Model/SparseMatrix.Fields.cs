/*
 * Stores a matrix of object cells sparsely as an outer SparseArray of row arrays. Slot 0 of the
 * outer array holds a per-column array of non-null cell counts, and slot row+1 holds the row.
 * Inside each row array, slot 0 is that row's count and slot column+1 is the cell. Every mutator
 * keeps these counts, the total element count and the data extents in step. When a count falls to
 * zero, its slot or row is set to null rather than left at 0. Range copy, move and swap go through
 * a buffer of row arrays. Binary serialization writes the fields and recomputes the element count
 * after loading.
 */
using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides storage for arbitrarily large matrix data in a memory-conservative way.
    /// </summary>
    [Serializable]
    internal class SparseMatrix : ISerializable, IDeserializationCallback
    {
        #region MAXIMUM_CAPACITY const
        private const int MAXIMUM_CAPACITY = Int32.MaxValue - 1;
        #endregion MAXIMUM_CAPACITY const

        #region Fields
        private SparseArray mrows = null; // The non-empty rows.  0 index contains column counts for each row.
        /// <summary>
        /// Logical row and column counts; indexer reads and writes outside them are ignored.
        /// </summary>
        private int mnrows = 0;
        private int mncols = 0;
        /// <summary>
        /// Data extent: one past the last row and column that hold a cell, recomputed by
        /// AdjustDataCounts from the stored arrays.
        /// </summary>
        private int mndatarows = 0;
        private int mndatacols = 0;
        /// <summary>
        /// Total number of non-null cells; changed by each mutator and recounted after
        /// deserialization.
        /// </summary>
        private int mnelementCount = 0;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Constructs a new <b>SparseMatrix</b> instance.
        /// </summary>
        public SparseMatrix()
        {
            // A 0×0 matrix with only the slot for the column-count array.
            mrows = new SparseArray(1);
        }
        /// <summary>
        /// Constructs a new <b>SparseMatrix</b> instance.
        /// </summary>
        /// <param name="rows">The row count for the new SparseMatrix.</param>
        /// <param name="columns">The column count for the new SparseMatrix.</param>
        public SparseMatrix(int rows, int columns)
        {
            // Sizes above MaxCapacity are clamped to it rather than rejected.
            if (rows <= MaxCapacity)
                mnrows = rows;
            else
                mnrows = MaxCapacity;

            if (columns <= MaxCapacity)
                mncols = columns;
            else
                mncols = MaxCapacity;

            // One extra slot for the column-count array at index 0.
            mrows = new SparseArray(mnrows + 1);
        }
        /// <summary>
        /// Constructs a new <b>SparseMatrix</b> instance from a two-dimensional array.
        /// </summary>
        /// <param name="rows">The number of rows in the new matrix.</param>
        /// <param name="columns">The number of columns in the new matrix. /</param>
        /// <param name="data">An array from which to take values; cannot contain null references.</param>
        public SparseMatrix(int rows, int columns, object[,] data)
            : this(rows, columns)
        {
            // A null array leaves an empty matrix of the requested size.
            if (data == null)
                return;
            int minrow = data.GetLowerBound(0);
            int mincol = data.GetLowerBound(1);
            // Only the overlap of the requested size and the array's extent is copied, and
            // non-zero lower bounds are mapped to index 0. For example, a 3×3 matrix built from a
            // 5×2 array copies rows 0–2 and columns 0–1.
            int actualrows = Math.Min(rows, data.GetUpperBound(0) - minrow + 1);
            int actualcols = Math.Min(columns, data.GetUpperBound(1) - mincol + 1);
            for (int r = 0; r < actualrows; r++)
            {
                for (int c = 0; c < actualcols; c++)
                {
                    if (data[minrow + r, mincol + c] != null)
                        this[r, c] = data[minrow + r, mincol + c];
                }
            }
        }
        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected SparseMatrix(SerializationInfo info, StreamingContext context)
        {
            int version = info.GetInt32("SparseMatrix_saveVersion");
            mnrows = info.GetInt32("rowCount");
            mncols = info.GetInt32("columnCount");
            mndatarows = info.GetInt32("dataRows");
            mndatacols = info.GetInt32("dataColumns");
            mrows = (SparseArray)info.GetValue("rows", typeof(SparseArray));
            // Streams written with version 0 carry no elementCount; the value is then left at 0
            // until OnDeserialization recounts it.
            if (version > 0)
            {
                mnelementCount = info.GetInt32("elementCount");
                if (mnelementCount > 0)
                    mrows.ResizePacked(mnelementCount);
            }
            // Forwards the row array's own Deserialized event as this matrix's Deserialized event.
            mrows.Deserialized += new EventHandler(mrows_Deserialized);
        }
        void IDeserializationCallback.OnDeserialization(Object sender)
        {
            // Compute mnelementCount to support loading from session files saved before SaveVersion when the
            // property was added.
            mnelementCount = 0;
            int row = 0;
            // Starting from slot 0 makes the walk begin with the first row array and skip the
            // column-count array.
            SparseArray rowArray = (SparseArray)mrows.NextNonNull(ref row);
            while (rowArray != null)
            {
                // Recomputes the count from zero, so for version 1 streams it matches the saved
                // value.
                mnelementCount += GetRowUsed(rowArray);
                rowArray = (SparseArray)mrows.NextNonNull(ref row);
            }
        }

        /// <summary> The maximum allowed capacity, which is currently 2147483646. </summary>
        public static int MaxCapacity { get { return MAXIMUM_CAPACITY; } }

        /// <summary>
        /// Occurs when deserialization has occurred on the matrix.
        /// </summary>
        public event EventHandler Deserialized;

        /// <summary>
        /// Does actual event firing for Deserialized event.
        /// </summary>
        /// <param name="e">Event args.</param>
        protected virtual void OnDeserialized(EventArgs e)
        {
            if (Deserialized != null)
                Deserialized(this, e);
        }
        private void mrows_Deserialized(object sender, EventArgs e)
        {
            // Unsubscribes first, so one subscription raises the event at most once.
            mrows.Deserialized -= new EventHandler(mrows_Deserialized);
            OnDeserialized(EventArgs.Empty);
        }

        #endregion Constructors
        #region ISerializable Members
        /// <summary>
        /// Written as SparseMatrix_saveVersion; the deserialization constructor reads elementCount
        /// only when this is above 0.
        /// </summary>
        const int saveVersion = 1;
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("SparseMatrix_saveVersion", saveVersion);
            info.AddValue("rowCount", mnrows);
            info.AddValue("columnCount", mncols);
            info.AddValue("dataRows", mndatarows);
            info.AddValue("dataColumns", mndatacols);
            info.AddValue("rows", mrows);
            info.AddValue("elementCount", mnelementCount);
        }
        #endregion ISerializable Members

        #region Row/Column Counts

        // 0 index contains rows used for each column.
        public int GetColUsed(int col)
        {
            // Returns 0 for a column with no cells, because zero counts are stored as null.
            SparseArray colsusedarray = (SparseArray)mrows[0];
            if (colsusedarray == null)
                return 0;
            object o = colsusedarray == null ? null : colsusedarray[col + 1];
            if (o == null)
                return 0;
            return (int)o;
        }
        /// <summary>
        /// Creates the column-count array on first use. A zero count is stored as null so the slot
        /// stays empty, and AdjustDataCounts and NextNonEmptyColumnInRow(int) look only at non-null
        /// slots.
        /// </summary>
        private void SetColUsed(int col, int used)
        {
            SparseArray colsusedarray = (SparseArray)mrows[0];
            if (colsusedarray == null)
            {
                colsusedarray = new SparseArray(mncols + 1);
                colsusedarray.MaxUnpackedLength = 16384;
                mrows[0] = colsusedarray;
            }
            if (used > 0)
                colsusedarray[col + 1] = used;
            else
                colsusedarray[col + 1] = null;
        }
        private void IncrementColUsed(int col)
        {
            SparseArray colsusedarray = (SparseArray)mrows[0];
            if (colsusedarray == null)
            {
                colsusedarray = new SparseArray(mncols + 1);
                colsusedarray.MaxUnpackedLength = 16384;
                mrows[0] = colsusedarray;
            }
            object o = colsusedarray[col + 1];
            int used = o == null ? 0 : (int)o;
            colsusedarray[col + 1] = used + 1;
        }
        /// <summary>
        /// When the count reaches zero the slot is cleared. A missing count is also cleared rather
        /// than going negative.
        /// </summary>
        private void DecrementColUsed(int col)
        {
            SparseArray colsusedarray = (SparseArray)mrows[0];
            if (colsusedarray == null)
            {
                colsusedarray = new SparseArray(mncols + 1);
                colsusedarray.MaxUnpackedLength = 16384;
                mrows[0] = colsusedarray;
            }
            object o = colsusedarray[col + 1];
            int used = o == null ? 0 : (int)o;
            if (used - 1 > 0)
                colsusedarray[col + 1] = used - 1;
            else
                colsusedarray[col + 1] = null; //remove column in SparseArray
        }
        // 0 index contains columns used for each row.
        public int GetRowUsed(int row)
        {
            SparseArray rowarray = (SparseArray)mrows[row + 1];
            object o = rowarray == null ? null : rowarray[0];
            if (o == null)
                return 0;
            return (int)o;
        }
        private int GetRowUsed(SparseArray row)
        {
            object o = row == null ? null : row[0];
            if (o == null)
                return 0;
            return (int)o;
        }
        /// <summary>
        /// A zero count drops the whole row array. A positive count creates the row array if needed
        /// and writes the count into its slot 0.
        /// </summary>
        private void SetRowUsed(int row, int used)
        {
            if (used > 0)
            {
                SparseArray rowarray = (SparseArray)mrows[row + 1];
                if (rowarray == null)
                {
                    rowarray = new SparseArray(mncols + 1);
                    rowarray.MaxUnpackedLength = 16384;
                    mrows[row + 1] = rowarray;
                }
                rowarray[0] = used;
            }
            else
                mrows[row + 1] = null;
        }
        /// <summary>
        /// Unlike the overload taking a row number, a zero count only clears slot 0 and leaves the
        /// row array attached; callers null the row themselves.
        /// </summary>
        private void SetRowUsed(SparseArray row, int used)
        {
            if (used > 0)
                row[0] = used;
            else
                row[0] = null;
        }
        private void DecrementRowUsed(SparseArray row)
        {
            object o = row[0];
            int used = o == null ? 0 : (int)o;
            if (used - 1 > 0)
                row[0] = used -1;
            else
                row[0] = null; //remove column in SparseArray
        }
        /// <summary>
        /// Each extent is the DataLength of its array less the slot at index 0. Math.Max keeps an
        /// empty array from giving -1.
        /// </summary>
        private void AdjustDataCounts()
        {
            SparseArray colsusedarray = (SparseArray)mrows[0];
            mndatacols = Math.Max(0, colsusedarray == null ? 0 : colsusedarray.DataLength - 1);
            mndatarows = Math.Max(0, mrows.DataLength - 1);
        }
        internal int GetEndColumnIndexInRow(int row)
        {
            SparseArray rowData = mrows[row + 1] as SparseArray;
            if (rowData == null)
                return -1;

            // Subtracts one for the count slot and one to turn a length into an index. A row whose
            // last cell is in column 7 uses slots up to 8, so the result is 7. Returns -1 when the
            // row has no array.
            return rowData.DataLength - 2;
        }
        /// <summary>
        /// Walks the non-empty rows from the top and counts down the column's used count for each
        /// cell found. The row where the count reaches zero is the last one holding a cell. For
        /// example, cells in rows 1 and 4 give a count of 2, and the walk stops at row 4. An empty
        /// column returns -1.
        /// </summary>
        internal int GetEndRowIndexInColumn(int column)
        {
            int used = GetColUsed(column);
            int index = -1;
            while (used > 0)
            {
                index = NextNonEmptyRow(index);
                SparseArray tmpArray = mrows[index + 1] as SparseArray;
                if (tmpArray != null && tmpArray[column + 1] != null)
                    used--;
            }

            return index;
        }

        #endregion Row/Column counts

        #region Indexers
        public object this[int row, int column]
        {
            get
            {
                // Out-of-range reads return null, the same as an empty cell.
                if (row < 0 || row >= mnrows || column < 0 || column >= mncols)
                    return null;
                SparseArray rowarray = (SparseArray)mrows[row + 1];
                return rowarray == null ? null : rowarray[column + 1];
            }
            set
            {
                // Out-of-range writes are silently dropped.
                if (row < 0 || row >= mnrows || column < 0 || column >= mncols)
                    return;

                SparseArray rowarray = (SparseArray)mrows[row + 1];
                // Local copies of the column and row counts, adjusted below only when a cell
                // changes between null and non-null.
                int maxRowUsed = GetColUsed(column);
                int maxColIndex = GetRowUsed(row);

                bool valuenotnull = value != null;
                if (mndatarows <= row && valuenotnull)
                    mndatarows = row + 1;
                if (mndatacols <= column && valuenotnull)
                    mndatacols = column + 1;

                // A row array is created only when a non-null value is being stored, so clearing a
                // cell in an empty row allocates nothing.
                if (valuenotnull && rowarray == null)
                {
                    rowarray = new SparseArray(mncols + 1, true);
                    rowarray.MaxUnpackedLength = 16384;
                    mrows[row + 1] = rowarray;
                }
                object existing = (rowarray == null) ? null : rowarray[column + 1];
                // Overwriting a non-null value with another non-null value leaves every count
                // unchanged.
                if (value == null && existing != null)
                {
                    maxRowUsed--;
                    maxColIndex--;
                    mnelementCount--;
                }
                else if (value != null && existing == null)
                {
                    maxRowUsed++;
                    maxColIndex++;
                    mnelementCount++;
                }

                // Example: clearing the only cell of row 2 brings its count to 0, so slot 3 is
                // nulled and the value write below is skipped.
                if (maxColIndex == 0)
                {
                    mrows[row + 1] = rowarray = null;
                }
                else
                {
                    SetRowUsed(row, maxColIndex);
                }

                // Runs even when the count is zero, so an emptied column's slot becomes null.
                SetColUsed(column, maxRowUsed);

                if (rowarray != null)
                    rowarray[column + 1] = value;
                // Recomputes both extents from the arrays, so clearing the last cell in the bottom
                // row shrinks DataRows.
                AdjustDataCounts();
            }
        }
        #endregion Indexers

        #region Properties
        public int Rows
        {
            get { return mnrows; }
            set
            {
                // Negative or oversized values are ignored. Shrinking removes rows from the end
                // and growing appends empty rows, both through the row methods so the counts stay
                // correct.
                if (value < 0 || value > MaxCapacity)
                    return;

                if (mnrows > value)
                    RemoveRows(value, mnrows - value);
                else if (mnrows < value)
                    InsertRows(mnrows, value - mnrows);
            }
        }
        public int Columns
        {
            get { return mncols; }
            set
            {
                if (value < 0 || value > MaxCapacity)
                    return;

                if (mncols > value)
                    RemoveColumns(value, mncols - value);
                else if (mncols < value)
                    InsertColumns(mncols, value - mncols);
            }
        }
        public int DataRows { get { return mndatarows; } }
        public int DataColumns { get { return mndatacols; } }
        #endregion Properties

        #region Basic Methods
        public void Clear()
        {
            // Keeps the dimensions but drops every row and the column-count array.
            mrows = new SparseArray(mnrows + 1);
            mrows[0] = null;
            mndatarows = 0;
            mndatacols = 0;
            mnelementCount = 0;
        }

        public void ClearRow(int row)
        {
            if (row < 0 || row >= mnrows)
                return;
            // Rows at or beyond the data extent hold no cells, so there is nothing to clear.
            if (row < mndatarows)
            {
                SparseArray rowarray = (SparseArray)mrows[row + 1];
                if (rowarray != null)
                {
                    int col = 0;
                    // Starting at slot 0 skips the row's own count. Each non-null slot c maps back
                    // to column c-1, whose count is decremented.
                    rowarray.NextNonNull(ref col);
                    while (col != -1)
                    {
                        DecrementColUsed(col - 1);
                        rowarray.NextNonNull(ref col);
                    }
                    mnelementCount -= GetRowUsed(rowarray);
                    mrows[row + 1] = null;
                    AdjustDataCounts();
                }
            }
        }
        /// <summary>
        /// Walks every stored row. It lowers each row's count, drops a row that becomes empty, then
        /// subtracts the column's whole count from the element total.
        /// </summary>
        public void ClearColumn(int column)
        {
            if (column < 0 || column >= mncols)
                return;
            if (column < mndatacols)
            {
                int colused = GetColUsed(column);
                int row = 0;
                SparseArray rowarray = (SparseArray)mrows.NextNonNull(ref row);
                while (rowarray != null)
                {
                    if (rowarray[column + 1] != null)
                    {
                        DecrementRowUsed(rowarray); //remove column in SparseArray
                        rowarray[column + 1] = null;
                        if (GetRowUsed(rowarray) == 0)
                            mrows[row] = null;
                    }
                    rowarray = (SparseArray)mrows.NextNonNull(ref row);
                }
                mnelementCount -= colused;
                SetColUsed(column, 0);
                AdjustDataCounts();
            }
        }
        /// <summary>
        /// Rejects the whole call if either corner is outside the matrix or the corners are
        /// reversed.
        /// </summary>
        public void ClearRange(int row1, int column1, int row2, int column2)
        {
            if (row1 < 0 || row1 >= mnrows || column1 < 0 || column1 >= mncols || row2 < row1 || row2 >= mnrows || column2 < column1 || column2 >= mncols)
                return;

            InternalClearRange(row1, column1, row2, column2);
            AdjustDataCounts();
        }

        /// <summary>
        /// Clamps the range to the data extent. For each row in range it lowers the counts for
        /// every non-null cell between column1 and column2. It blanks those cells by removing and
        /// reinserting the span, which keeps later cells at their positions. For example, clearing
        /// columns 2–4 of a row with cells at columns 1, 3 and 7 drops the cell at column 3 and
        /// keeps the other two.
        /// </summary>
        protected void InternalClearRange(int row1, int column1, int row2, int column2)
        {
            if (row1 < mndatarows && column1 < mndatacols)
            {
                if (row2 >= mndatarows)
                    row2 = mndatarows - 1;
                if (column2 >= mndatacols)
                    column2 = mndatacols - 1;
                int rowused, curcolused;
                int row = row1;
                System.Collections.Generic.List<int> removeIndex = new System.Collections.Generic.List<int>();
                SparseArray rowarray = (SparseArray)mrows.NextNonNull(ref row);
                // The loop bound is in slot terms: slot row2+1 is data row row2.
                while (rowarray != null && row <= row2 + 1)
                {
                    rowused = GetRowUsed(rowarray);
                    int col = column1;
                    rowarray.NextNonNull(ref col);
                    while (col != -1 && col <= column2 + 1)
                    {
                        DecrementColUsed(col - 1);
                        rowused--;
                        mnelementCount--;
                        rowarray.NextNonNull(ref col);
                    }
                    if (rowused > 0)
                    {
                        SetRowUsed(rowarray, rowused);
                        rowarray.RemoveRange(column1 + 1, column2 - column1 + 1);
                        rowarray.InsertRange(column1 + 1, column2 - column1 + 1);
                    }
                    else
                    {
                        // Row arrays left with no cells are nulled only after the walk over the
                        // outer array finishes.
                        removeIndex.Add(row);
                    }
                    rowarray = (SparseArray)mrows.NextNonNull(ref row);

                }
                int removeCount = removeIndex.Count;
                for (int index = removeCount - 1; index >= 0; index--)
                    mrows[removeIndex[index]] = null;
            }
        }
        /// <summary>
        /// Buffer index i holds a copy of source row row1+i over columns col1..col2 at positions
        /// 0..colspan-1. It holds null where the source row is empty, so buffer rows stay aligned
        /// with source rows.
        /// </summary>
        private void _CopyRangeToBuffer(int row1, int col1, int row2, int col2, SparseArray buffer, bool cloneElements)
        {
            SparseArray sourcerowarray, destrowarray;
            int bufferrow = 0;
            int colspan = col2 - col1 + 1;
            buffer.Clear();
            for (int srcRowIndex = row1 + 1; srcRowIndex <= row2 + 1; srcRowIndex++)
            {
                sourcerowarray = (SparseArray)mrows[srcRowIndex];
                if (sourcerowarray != null)
                {
                    destrowarray = new SparseArray(colspan);
                    destrowarray.MaxUnpackedLength = sourcerowarray.MaxUnpackedLength;
                    buffer[bufferrow] = destrowarray;
                    SparseArray.Copy(sourcerowarray, col1 + 1, destrowarray, 0, colspan, cloneElements);
                }
                bufferrow++;
            }
        }
        /// <summary>
        /// Writes buffer row i into matrix row row+i starting at column col. For each destination
        /// row it first subtracts the counts of every non-null cell from col onward. It then copies
        /// the buffer row in and adds those counts back by recounting the same tail. Cells past the
        /// copied span are therefore subtracted and re-added, netting zero.
        /// </summary>
        private void _CopyBufferToRange(SparseArray buffer, int row, int col)
        {
            SparseArray sourcerowarray, destrowarray;
            int rowUsed = 0;
            int destrow = row + 1;
            for (int srcRowIndex = 0; srcRowIndex < buffer.DataLength; srcRowIndex++)
            {
                sourcerowarray = (SparseArray)buffer[srcRowIndex];
                // A null or empty buffer row writes nothing, but destrow still advances below so
                // later rows land in the right place.
                if (sourcerowarray != null && sourcerowarray.DataLength > 0)
                {
                    destrowarray = (SparseArray)mrows[destrow];
                    if (destrowarray == null)
                    {
                        destrowarray = new SparseArray(mncols + 1);
                        destrowarray.MaxUnpackedLength = sourcerowarray.MaxUnpackedLength;
                        mrows[destrow] = destrowarray;
                    }
                    rowUsed = GetRowUsed(destrowarray);
                    int columnIndex = col;
                    destrowarray.NextNonNull(ref columnIndex);
                    while (columnIndex != -1)
                    {
                        DecrementColUsed(columnIndex - 1);
                        rowUsed--;
                        mnelementCount--;
                        destrowarray.NextNonNull(ref columnIndex);
                    }
                    SparseArray.Copy(sourcerowarray, 0, destrowarray, col + 1, sourcerowarray.DataLength, false);
                    columnIndex = col;
                    destrowarray.NextNonNull(ref columnIndex);
                    while (columnIndex != -1)
                    {
                        IncrementColUsed(columnIndex - 1);
                        rowUsed++;
                        mnelementCount++;
                        destrowarray.NextNonNull(ref columnIndex);
                    }
                    if (rowUsed > 0)
                        SetRowUsed(destrowarray, rowUsed);
                    else
                        mrows[destrow] = null;
                }
                // destrow is a slot index, so stopping once it reaches mnrows means the last
                // matrix row was just written. Rows that would fall below the matrix are dropped.
                if (destrow >= mnrows)
                    break;
                destrow++;
            }
        }
        /// <summary>
        /// Every corner and the destination must lie inside the matrix, or the call does nothing.
        /// </summary>
        public void CopyRange(int row1, int column1, int row2, int column2, int destRow, int destColumn, bool cloneElements)
        {
            if (row1 < 0 || row1 >= mnrows || column1 < 0 || column1 >= mncols || row2 < row1 || row2 >= mnrows ||
                column2 < column1 || column2 >= mncols || destRow < 0 || destRow >= mnrows || destColumn < 0 || destColumn >= mncols)
            {
                return;
            }

            SparseArray buffer = new SparseArray(row2 - row1 + 1);
            // Narrows the source span so it fits to the right of destColumn. With 10 columns,
            // destColumn 8 and source columns 2–5, column2 becomes 3 and only two columns are
            // copied. Extra rows are cut off later in _CopyBufferToRange.
            if (column2 - column1 + 1 > mncols - destColumn)
                column2 = column1 + mncols - destColumn - 1;
            _CopyRangeToBuffer(row1, column1, row2, column2, buffer, cloneElements);
            // The destination is cleared before writing so no old cells remain inside the target
            // block, even where the buffer holds nulls.
            InternalClearRange(destRow, destColumn, destRow + row2 - row1, destColumn + column2 - column1);
            _CopyBufferToRange(buffer, destRow, destColumn);
            mndatarows = Math.Max(mndatarows, destRow + row2 - row1 + 1);
            mndatacols = Math.Max(mndatacols, destColumn + column2 - column1 + 1);
            AdjustDataCounts();
        }
        /// <summary>
        /// Same checks and clipping as CopyRange, but elements are never cloned and the source
        /// block is emptied.
        /// </summary>
        public void MoveRange(int row1, int column1, int row2, int column2, int destRow, int destColumn)
        {
            if (row1 < 0 || row1 >= mnrows || column1 < 0 || column1 >= mncols || row2 < row1 || row2 >= mnrows ||
                column2 < column1 || column2 >= mncols || destRow < 0 || destRow >= mnrows || destColumn < 0 || destColumn >= mncols)
            {
                return;
            }

            SparseArray buffer = new SparseArray(row2 - row1 + 1);
            if (column2 - column1 + 1 > mncols - destColumn)
                column2 = column1 + mncols - destColumn - 1;
            // The source is buffered before either clear, so overlapping source and destination
            // blocks still move their original contents.
            _CopyRangeToBuffer(row1, column1, row2, column2, buffer, false);
            InternalClearRange(row1, column1, row2, column2);
            InternalClearRange(destRow, destColumn, destRow + row2 - row1, destColumn + column2 - column1);
            _CopyBufferToRange(buffer, destRow, destColumn);
            mndatarows = Math.Max(mndatarows, destRow + row2 - row1 + 1);
            mndatacols = Math.Max(mndatacols, destColumn + column2 - column1 + 1);
            AdjustDataCounts();
        }
        /// <summary>
        /// Both blocks are buffered before either is cleared, so each side's original contents
        /// survive. Where the blocks overlap, the second write, the destination buffer into the
        /// source position, wins.
        /// </summary>
        public void SwapRange(int row1, int column1, int row2, int column2, int destRow, int destColumn)
        {
            if (row1 < 0 || row1 >= mnrows || column1 < 0 || column1 >= mncols || row2 < row1 || row2 >= mnrows ||
                column2 < column1 || column2 >= mncols || destRow < 0 || destRow >= mnrows || destColumn < 0 || destColumn >= mncols)
            {
                return;
            }

            SparseArray srcbuffer = new SparseArray(row2 - row1 + 1);
            SparseArray destbuffer = new SparseArray(row2 - row1 + 1);
            if (column2 - column1 + 1 > mncols - destColumn)
                column2 = column1 + mncols - destColumn - 1;
            _CopyRangeToBuffer(row1, column1, row2, column2, srcbuffer, false);
            _CopyRangeToBuffer(destRow, destColumn, destRow + row2 - row1, destColumn + column2 - column1, destbuffer, false);
            InternalClearRange(row1, column1, row2, column2);
            InternalClearRange(destRow, destColumn, destRow + row2 - row1, destColumn + column2 - column1);
            _CopyBufferToRange(srcbuffer, destRow, destColumn);
            _CopyBufferToRange(destbuffer, row1, column1);
            mndatarows = Math.Max(mndatarows, destRow + row2 - row1 + 1);
            mndatacols = Math.Max(mndatacols, destColumn + column2 - column1 + 1);
            AdjustDataCounts();
        }
        public void InsertRows(int row, int count)
        {
            // Rejects positions past the end, non-positive counts and growth that would push the
            // data rows past MaxCapacity.
            if (row < 0 || row > mnrows || count <= 0 || ((count + mndatarows) > MaxCapacity))
                return;
            // Inside the data, the existing rows are shifted down by inserting empty slots. Past
            // the data, only the outer length grows. The column-count array at slot 0 is
            // unaffected because row+1 is at least 1.
            if (row < mndatarows)
            {
                mrows.InsertRange(row + 1, count);
                mndatarows += count;
                AdjustDataCounts();
            }
            else
            {
                mrows.Length += count;
            }
            mnrows += count;
        }
        public void InsertColumns(int column, int count)
        {
            if (column < 0 || column > mncols || count <= 0 || ((count + mndatacols) > MaxCapacity))
                return;
            // Starting at -1 includes slot 0, so the column-count array is shifted along with the
            // cells. Inside each row array, slot 0 holds the row count and is not moved because
            // column+1 is at least 1.
            int rowindex = -1;
            if (column < mndatacols)
            {
                SparseArray rowarray = (SparseArray)mrows.NextNonNull(ref rowindex);
                while (rowarray != null)
                {
                    rowarray.InsertRange(column + 1, count);
                    rowarray = (SparseArray)mrows.NextNonNull(ref rowindex);
                }
                mndatacols += count;
                AdjustDataCounts();
            }
            else
            {
                SparseArray rowarray = (SparseArray)mrows.NextNonNull(ref rowindex);
                while (rowarray != null)
                {
                    rowarray.Length += count;
                    rowarray = (SparseArray)mrows.NextNonNull(ref rowindex);
                }
            }
            mncols += count;
        }
        public void RemoveRows(int row, int count)
        {
            // The removed block must lie fully inside the current rows.
            if (row < 0 || row > mnrows - count || count <= 0 || count > mnrows)
                return;

            // Before dropping the slots, each removed row's cells are taken off the element total
            // and off their columns' counts. Here colindex walks outer row slots and rowindex
            // walks column slots inside a row.
            if (row < mndatarows)
            {
                int rowindex;
                int colindex = row;
                SparseArray rowarray = (SparseArray)mrows.NextNonNull(ref colindex);
                // Slots row+1 through row+count hold the data rows being removed.
                while (rowarray != null && colindex < row + count + 1)
                {
                    rowindex = 0;
                    mnelementCount -= GetRowUsed(rowarray);
                    rowarray.NextNonNull(ref rowindex);
                    while (rowindex != -1)
                    {
                        SetColUsed(rowindex - 1, GetColUsed(rowindex - 1) - 1);
                        rowarray.NextNonNull(ref rowindex);
                    }
                    rowarray = (SparseArray)mrows.NextNonNull(ref colindex);
                }
                mrows.RemoveRange(row + 1, count);
                AdjustDataCounts();
            }
            else
                mrows.Length -= count;
            mnrows -= count;
        }
        /// <summary>
        /// Inside the data, each stored row counts its non-null cells in the removed span. If cells
        /// remain, the span is cut out; otherwise the row is nulled. The column-count array then
        /// has the same span cut out, so counts for surviving columns shift left with their cells.
        /// </summary>
        public void RemoveColumns(int column, int count)
        {
            if (column < 0 || column > mncols - count || count <= 0 || count > mncols)
                return;
            int rowindex, tmpindex;
            if (column < mndatacols)
            {
                tmpindex = 0;
                int rowused;
                SparseArray rowarray, colarray;
                SparseArray cols = (SparseArray)mrows.NextNonNull(ref tmpindex);
                while (cols != null)
                {
                    rowused = GetRowUsed(cols);
                    rowindex = column;
                    cols.NextNonNull(ref rowindex);
                    // column < rowindex also ends the loop when the search returns -1.
                    while (column < rowindex && rowindex < column + count + 1)
                    {
                        rowused--;
                        mnelementCount--;
                        cols.NextNonNull(ref rowindex);
                    }
                    if (rowused > 0)
                    {
                        cols.RemoveRange(column + 1, count);
                        SetRowUsed(cols, rowused);
                    }
                    else
                        mrows[tmpindex] = null;
                    cols = (SparseArray)mrows.NextNonNull(ref tmpindex);
                }
                colarray = (SparseArray)mrows[0];
                if (colarray != null)
                    colarray.RemoveRange(column + 1, count);
                AdjustDataCounts();
            }
            else
            {
                // Past the data, only lengths shrink; starting at -1 includes the column-count
                // array in slot 0.
                tmpindex = -1;
                SparseArray cols = (SparseArray)mrows.NextNonNull(ref tmpindex);
                while (cols != null)
                {
                    cols.Length -= count;
                    cols = (SparseArray)mrows.NextNonNull(ref tmpindex);
                }
            }
            mncols -= count;
        }
        /// <summary>
        /// Rebuilds the outer array by swapping slot indexes: old slot [r+1][c+1] becomes new
        /// [c+1][r+1], so cell (2,5) moves to (5,2). Because index 0 is included on both sides, old
        /// row counts land in the new column-count array and old column counts land in the new
        /// rows' slot 0. The element count needs no change.
        /// </summary>
        public void Transpose()
        {
            SparseArray newrows = new SparseArray(mncols + 1);
            newrows[0] = new SparseArray(mnrows + 1);
            SparseArray destrow, srcrow;
            int swapper;

            for (int colindex = 0; colindex <= mncols; colindex++)
            {
                int rowindex = -1;
                mrows.NextNonNull(ref rowindex);
                while (rowindex != -1)
                {
                    destrow = (SparseArray)newrows[colindex];
                    srcrow = (SparseArray)mrows[rowindex];
                    if (destrow == null && srcrow[colindex] != null)
                    {
                        destrow = new SparseArray(mnrows + 1);
                        destrow.MaxUnpackedLength = 16384;
                        newrows[colindex] = destrow;
                    }
                    if (destrow != null)
                        destrow[rowindex] = srcrow[colindex];
                    mrows.NextNonNull(ref rowindex);
                }

            }
            mrows = newrows;
            swapper = mndatacols;
            mndatacols = mndatarows;
            mndatarows = swapper;
            swapper = mnrows;
            mnrows = mncols;
            mncols = swapper;
        }
        #endregion Basic Methods

        #region Query Methods
        public bool IsRowEmpty(int row)
        {
            // Rows outside the matrix are reported as empty.
            return (0 > row ||
                row >= mnrows ||
                mrows[row + 1] == null ||
                ((SparseArray)mrows[row + 1]).DataLength == 0);
        }
        public int FirstNonEmptyRow(int row)
        {
            // Starts the search one row earlier so row itself is included.
            return NextNonEmptyRow(row - 1);
        }
        public int NextNonEmptyRow(int row)
        {
            // Converts to an outer slot and back; -1 starts the search at slot 0 so the first data
            // row is found. Returns -1 when no later row holds data.
            row++; // adjust for offset
            mrows.NextNonNullIndex(ref row);
            if (row != -1)
                return row - 1;
            return row;
        }
        public int PreviousNonEmptyRow(int row)
        {
            row++; // adjust for offset
            mrows.PreviousNonNullIndex(ref row);
            // Landing on slot 0 means the column-count array was reached, so no earlier data row
            // exists.
            if (row == 0)
                row = -1;
            if (row != -1)
                return row - 1;
            return row;
        }
        public int FirstNonEmptyColumnInRow(int row, int column)
        {
            return NextNonEmptyColumnInRow(row, column - 1);
        }
        public int NextNonEmptyColumnInRow(int row, int column)
        {
            int tmpIndex = column + 1;
            object obj = null;
            if (0 <= row && row < mnrows)
            {
                SparseArray rowarray = (SparseArray)mrows[row + 1];
                // column may be -1 to search from the start of the row. The result maps slot c
                // back to column c-1, or -1 when the row is missing or has no later cell.
                if (rowarray != null && column >= -1 && column < mncols)
                    obj = rowarray.NextNonNull(ref tmpIndex);
            }
            return (obj != null) ? tmpIndex - 1 : -1;
        }
        public int NextNonEmptyColumnInRowFromSortedListIndex(int row, System.Collections.Generic.List<int> listIndex, ref int currentListIndex)
        {
            if (0 <= row && row < mnrows)
            {
                SparseArray rowarray = (SparseArray)mrows[row + 1];
                if (rowarray != null)
                    return rowarray.NextNonEmptyIndexFromSortedListIndex(1, listIndex, ref currentListIndex);
            }
            // When the row has no array, the list position is moved past its end (or before its
            // start in the previous-search method) so the caller sees the list as used up.
            currentListIndex = listIndex.Count;
            return -1;
        }
        public int PreviousNonEmptyColumnInRowFromSortedListIndex(int row, System.Collections.Generic.List<int> listIndex, ref int currentListIndex)
        {
            if (0 <= row && row < mnrows)
            {
                SparseArray rowarray = (SparseArray)mrows[row + 1];
                if (rowarray != null)
                    return rowarray.PreviousNonEmptyIndexFromSortedListIndex(1, listIndex, ref currentListIndex);
            }
            currentListIndex = -1;
            return -1;
        }
        public int NextEmptyColumnInRow(int row, int column)
        {
            int tmpIndex = column + 1;
            bool found = false;

            if (0 <= row && row < mnrows)
            {
                SparseArray rowarray = (SparseArray)mrows[row + 1];
                if (rowarray != null && column >= -1 && column < mncols)
                {
                    found = true;
                    rowarray.NextNullIndex(ref tmpIndex);
                }
            }
            // Returns -1 when the row has no stored array. The tmpIndex > 0 test keeps slot 0, the
            // row count, from being returned as a column.
            return (found && (tmpIndex > 0)) ? tmpIndex - 1 : -1;
        }
        public int PreviousNonEmptyColumnInRow(int row, int column)
        {
            int tmpIndex = column + 1;
            bool found = false;

            if (0 <= row && row < mnrows)
            {
                SparseArray rowarray = (SparseArray)mrows[row + 1];
                if (rowarray != null && column >= -1 && column < mncols)
                {
                    found = true;
                    rowarray.PreviousNonNullIndex(ref tmpIndex);
                }
            }
            return (found && (tmpIndex > 0)) ? tmpIndex - 1 : -1;
        }
        public int PreviousEmptyColumnInRow(int row, int column)
        {
            int tmpIndex = column + 1;
            bool found = false;

            if (0 <= row && row < mnrows)
            {
                SparseArray rowarray = (SparseArray)mrows[row + 1];
                if (rowarray != null && column >= -1 && column < mncols)
                {
                    found = true;
                    rowarray.PreviousNullIndex(ref tmpIndex);
                }
            }
            return (found && (tmpIndex > 0)) ? tmpIndex - 1 : -1;
        }
        /// <summary>
        /// Searches the column-count array rather than a row, so it returns the next column that
        /// holds a cell in any row, or -1.
        /// </summary>
        public int NextNonEmptyColumnInRow(int column)
        {
            int tmpIndex = column + 1;
            object obj = null;
            SparseArray colUseArray = (SparseArray)mrows[0];
            if (null != colUseArray && column >= -1 && column < mncols)
                obj = colUseArray.NextNonNull(ref tmpIndex);
            return (obj != null) ? tmpIndex - 1 : -1;
        }
        #endregion Query Methods

        #region Conversions from arrays
        /// <summary>
        /// An implicit conversion from an <b>object</b> array to a <b>SparseMatrix</b>.
        /// </summary>
        /// <param name="array">The array</param>
        /// <returns>A <b>SparseMatrix</b> containing the elements of the <b>object</b> array.</returns>
        public static implicit operator SparseMatrix(object[,] array)
        {
            int minrow = array.GetLowerBound(0);
            int mincol = array.GetLowerBound(1);
            int rows = array.GetUpperBound(0) - minrow + 1;
            int cols = array.GetUpperBound(1) - mincol + 1;
            // Same copy rule as the array constructor but sized to the whole array, with null
            // elements left as empty cells.
            SparseMatrix matrix = new SparseMatrix(rows, cols);
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    if (array[minrow + r, mincol + c] != null)
                        matrix[r, c] = array[minrow + r, mincol + c];
                }
            }
            return matrix;
        }
        /// <summary>
        /// An implicit conversion from an <b>SparseMatrix</b> to a <b>object</b> array.
        /// </summary>
        /// <param name="matrix">The SparseMatrix</param>
        /// <returns>A two-dimensional <b>object</b> array containing the elements of the <b>SparseMatrix</b>, 
        /// or <b>null</b> if there are zero rows or columns.</returns>
        public static implicit operator object[,](SparseMatrix matrix)
        {
            // Builds a dense array of the full logical size, so the cost follows mnrows × mncols
            // rather than the number of stored cells.
            if (matrix.mncols == 0 || matrix.mnrows == 0)
                return null;
            object[,] objarray = new object[matrix.mnrows, matrix.mncols];
            for (int r = 0; r < matrix.mnrows; r++)
            {
                for (int c = 0; c < matrix.mncols; c++)
                    objarray[r, c] = matrix[r, c];
            }
            return objarray;
        }
        #endregion Conversions from arrays

        #region Element Counts
        /// <summary>
        /// Number of non-null cells currently stored.
        /// </summary>
        public int ElementCount { get { return mnelementCount; } }

        #endregion Element Counts




    }
}
