/*
 * Holds a sheet's selection as a list of rectangular ranges plus an active cell, the row and
 * column of that cell, and which range holds it. Ranges live in a reusable buffer that may be
 * longer than the count of valid entries, and that count must bound every read. The add, modify
 * and deselect methods edit the ranges and keep the active cell consistent with them. The process
 * methods clip the ranges after the sheet's row or column count changes. A row or column of -1
 * inside a range marks whole columns or whole rows, and -1 in the active fields means no active
 * cell.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.Biff12;
using System;
using System.Linq;
using System.Runtime.InteropServices;
namespace GrapeCity.Spreadsheet
{
    [StructLayout(LayoutKind.Auto)]
    struct Selection
    {
        /// <summary>
        /// Buffers of this many entries or fewer are kept for reuse by ClearSelections; larger ones
        /// are dropped.
        /// </summary>
        const int THRESHOLD = 16;

        /// <summary>
        /// Shared starting value with an empty range array, a count of 0 and all three active
        /// fields set to -1.
        /// </summary>
        internal static Selection EmptyInternal;

        /// <summary>
        /// Range buffer; only the first _selectionLength entries are valid, and the rest is spare
        /// capacity or stale copies.
        /// </summary>
        internal Reference[] _sqref;
        internal int _selectionLength;
        internal int _activeRow;
        internal int _activeColumn;
        /// <summary>
        /// Index into _sqref of the range holding the active cell, or -1 when no range is known to
        /// hold it.
        /// </summary>
        internal int _activeCellIndex;

        static Selection()
        {
            EmptyInternal._sqref = EmptyArray<Reference>.Instance; EmptyInternal._activeRow = EmptyInternal._activeColumn = EmptyInternal._activeCellIndex = -1;
        }

        internal Selection Clone()
        {
            // Copying the struct also copies the array reference, so the range array is swapped
            // for the result of ArrayHelper.Clone over the used length, keeping the two values
            // from sharing it.
            var newOne = this;
            newOne._sqref = ArrayHelper.Clone(_sqref, _selectionLength);
            return newOne;
        }

        public bool IsAvailable()
        {
            return _selectionLength != 0;
        }

        internal bool IsEmpty()
        {
            // Values of 0 or below count as unset, so an active cell at (0,0) with index 0 and no
            // ranges is also treated as empty.
            return _activeRow <= 0 && _activeColumn <= 0 && _selectionLength == 0 && _activeCellIndex <= 0;
        }

        public void AddSelection(int row, int column, int row2, int column2)
        {
            var size = this._selectionLength;
            var sqref = this._sqref;
            // Grows by doubling, and from 0 or a null buffer to 1; for example, a full buffer of 4
            // becomes 8.
            if (sqref == null || size == sqref.Length)
            {
                Array.Resize(ref sqref, Math.Max(1, size << 1));
                this._sqref = sqref;
            }
            sqref[size] = new Reference(row, column, row2, column2);
            _selectionLength = size + 1;
            // With no active cell, the new range's top-left becomes active, clamped to 0 because
            // -1 marks a whole row or column.
            if (_activeRow == -1)
            {
                _activeRow = Math.Max(0, row);
                _activeColumn = Math.Max(0, column);
                _activeCellIndex = 0;
            }
            else if (_activeCellIndex == -1 || _activeCellIndex > size)
            {
                // When the active index is unset or points past the old count, the new range
                // adopts the active cell only if it contains it.
                if (sqref[size].Contains(_activeRow, _activeColumn))
                    _activeCellIndex = size;
            }
        }
        /// <summary>
        /// Replaces the range at selectionIndex, or the last range when it is -1, and returns true
        /// only if the bounds actually changed; returns false when there are no ranges.
        /// </summary>
        public bool ModifySelection(int row, int column, int row2, int column2, int selectionIndex = -1)
        {
            if (_selectionLength > 0)
            {
                if (selectionIndex == -1)
                    selectionIndex = _selectionLength - 1;
                var sel = _sqref[selectionIndex];
                if (sel.Row != row || sel.Column != column || sel.Row2 != row2 || sel.Column2 != column2)
                {
                    _sqref[selectionIndex] = new Reference(row, column, row2, column2);
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Run after the sheet's column count shrinks. A range that extends past the last column is
        /// cut back to it, so with 5 columns, columns 3 to 8 become 3 to 4. A range lying entirely
        /// past the end becomes a single cell at the active cell, clamped to the last column or to
        /// 0.
        /// </summary>
        public void ProcessWorksheetRemoveColumns(Worksheet worksheet)
        {
            var sqref = this._sqref;
            var size = this._selectionLength;
            var newSelections = new DynamicArray<Reference>(size);
            var columnCount = worksheet.ColumnCount;
            bool processed = false;
            for (int ii = 0; ii < size; ii++)
            {
                Reference sel = sqref[ii];

                if (sel.Column2 > columnCount - 1)
                {
                    processed = true;
                    if (sel.Column <= columnCount - 1)
                    {
                        newSelections.Add(new Reference(sel.Row, sel.Column, sel.Row2, columnCount - 1));
                    }
                    else
                    {
                        if (worksheet.ColumnCount > 0)
                        {
                            if (this._activeColumn >= worksheet.ColumnCount)
                                this._activeColumn = worksheet.ColumnCount - 1;
                        }
                        else
                        {
                            this._activeColumn = 0;
                        }

                        newSelections.Add(new Reference(this._activeRow, this._activeColumn, this._activeRow, this._activeColumn));
                    }
                }
                else
                    newSelections.Add(sel);
            }

            // The buffer is replaced only when some range changed, so an untouched selection keeps
            // its array.
            if (processed)
                UpdateNewSelection(newSelections);
        }
        /// <summary>
        /// Clips every range to the sheet's current rows and columns, checking rows first. For
        /// example, with 10 rows and 5 columns, (2,1)-(12,7) becomes (2,1)-(9,4). A range lying
        /// wholly outside on either axis collapses to the active cell, clamped on both axes.
        /// </summary>
        internal void ProcessAfterCopySelection(Worksheet worksheet)
        {
            var sqref = this._sqref;
            var size = this._selectionLength;
            var newSelections = new DynamicArray<Reference>(size);
            var rowCount = worksheet.RowCount;
            var columnCount = worksheet.ColumnCount;

            bool processed = false;
            for (int ii = 0; ii < size; ii++)
            {
                bool updSel = false;

                Reference sel = sqref[ii];
                int row = sel.Row;
                int row2 = sel.Row2;
                int column = sel.Column;
                int column2 = sel.Column2;

                if (row2 > rowCount - 1)
                {
                    updSel = true;
                    processed = true;
                    if (row <= rowCount - 1)
                    {
                        row2 = rowCount - 1;
                    }
                    else
                    {
                        if (rowCount > 0)
                        {
                            if (this._activeRow >= rowCount)
                                this._activeRow = rowCount - 1;
                        }
                        else
                        {
                            this._activeRow = 0;
                        }

                        if (columnCount > 0)
                        {
                            if (this._activeColumn >= columnCount)
                                this._activeColumn = columnCount - 1;
                        }
                        else
                        {
                            this._activeColumn = 0;
                        }

                        newSelections.Add(new Reference(this._activeRow, this._activeColumn, this._activeRow, this._activeColumn));
                        // The collapsed cell replaces the range, so the column check below is
                        // skipped for it.
                        continue;
                    }
                }

                if (column2 > columnCount - 1)
                {
                    processed = true;
                    updSel = true;

                    if (column <= columnCount - 1)
                    {
                        column2 = columnCount - 1;
                    }
                    else
                    {
                        if (rowCount > 0)
                        {
                            if (this._activeRow >= rowCount)
                                this._activeRow = rowCount - 1;
                        }
                        else
                        {
                            this._activeRow = 0;
                        }

                        if (columnCount > 0)
                        {
                            if (this._activeColumn >= columnCount)
                                this._activeColumn = columnCount - 1;
                        }
                        else
                        {
                            this._activeColumn = 0;
                        }

                        newSelections.Add(new Reference(this._activeRow, this._activeColumn, this._activeRow, this._activeColumn));
                        continue;
                    }
                }

                if (updSel)
                    newSelections.Add(new Reference(row, column, row2, column2));
                else
                    newSelections.Add(sel);

            }

            if (processed)
                UpdateNewSelection(newSelections);
        }
        /// <summary>
        /// Row counterpart of ProcessWorksheetRemoveColumns. It adds the collapsed active cell only
        /// when that cell lies inside the sheet, so the range is dropped when no rows remain or the
        /// active column is out of bounds.
        /// </summary>
        public void ProcessWorksheetRemoveRows(Worksheet worksheet)
        {
            var sqref = this._sqref;
            var size = this._selectionLength;
            var newSelections = new DynamicArray<Reference>(size);
            var rowCount = worksheet.RowCount;
            bool processed = false;
            for (int ii = 0; ii < size; ii++)
            {
                Reference sel = sqref[ii];

                if (sel.Row2 > rowCount - 1)
                {
                    processed = true;
                    if (sel.Row <= rowCount - 1)
                    {
                        newSelections.Add(new Reference(sel.Row, sel.Column, rowCount - 1, sel.Column2));
                    }
                    else
                    {
                        if (worksheet.RowCount > 0)
                        {
                            if (this._activeRow >= worksheet.RowCount)
                                this._activeRow = worksheet.RowCount - 1;
                        }
                        else
                        {
                            this._activeRow = 0;
                        }

                        if (this._activeRow < rowCount && this._activeColumn < worksheet.ColumnCount)
                            newSelections.Add(new Reference(this._activeRow, this._activeColumn, this._activeRow, this._activeColumn));
                    }
                }
                else
                    newSelections.Add(sel);
            }

            if (processed)
                UpdateNewSelection(newSelections);
        }

        /// <summary>
        /// Adopts the dynamic array's inner buffer directly, which may be longer than its size, and
        /// takes the size as the new count.
        /// </summary>
        private void UpdateNewSelection(DynamicArray<Reference> newSelections)
        {
            this._sqref = newSelections._innerArray;
            this._selectionLength = newSelections._size;
        }

        /// <summary>
        /// Subtracts the rectangle (row, column)-(row2, column2) from every range it intersects,
        /// splitting each into the pieces left over. Returns true if any range was hit. The anchor
        /// cell becomes the active cell when nothing remains.
        /// </summary>
        public bool Deselect(Worksheet worksheet, int anchorRow, int anchorColumn, int row, int column, int row2, int column2)
        {
            bool result = false;
            var numOfSelections = this._selectionLength;
            var sqref = this._sqref;
            var newSelections = new DynamicArray<Reference>(numOfSelections);
            var activeCell = this._activeCellIndex;
            int newActiveCell = -1;
            if (row == -1)
            {
                // all rows
                row = 0;
                // Whole-row deselection spans from 0 through RowCount.
                row2 = worksheet.RowCount;
            }

            if (column == -1)
            {
                // all columns
                column = 0;
                column2 = worksheet.ColumnCount;
            }

            // The bounds are normalized so that row <= row2 and column <= column2, which the
            // splitting below relies on.
            if (row > row2)
            {
                int tmp = row;
                row = row2;
                row2 = tmp;
            }


            if (column > column2)
            {
                int tmp = column;
                column = column2;
                column2 = tmp;
            }

            for (int ii = 0; ii < numOfSelections; ii++)
            {
                var saveSize = newSelections._size;

                if (sqref[ii].IsIntersected(row, column, row2, column2))
                {
                    result = true;
                    var sel = sqref[ii];
                    // renderedSelection keeps any -1 markers, so pieces that span the full width
                    // or height stay whole-row or whole-column ranges. sel holds concrete bounds
                    // for the arithmetic.
                    var renderedSelection = sel;
                    if (sel.Row == -1)
                    {
                        // all rows
                        sel.Row = 0;
                        sel.Row2 = worksheet.RowCount - 1;
                    }

                    if (sel.Column == -1)
                    {
                        // all columns
                        sel.Column = 0;
                        sel.Column2 = worksheet.ColumnCount - 1;
                    }

                    // The deselected block starts at or above the range's top, so no piece remains
                    // above it.
                    if (row <= sel.Row)
                    {
                        if (row2 < sel.Row2)
                        {
                            // add part under 2
                            newSelections.Add(new Reference(row2 + 1, renderedSelection.Column, sel.Row2, renderedSelection.Column2));
                            if (column <= sel.Column)
                            {
                                if (column2 < sel.Column2)
                                {
                                    newSelections.Add(new Reference(sel.Row, column2 + 1, row2, sel.Column2));
                                }
                            }
                            else
                            {
                                if (column2 < sel.Column2)
                                {
                                    newSelections.Add(new Reference(sel.Row, column2 + 1, row2, sel.Column2));
                                }
                                newSelections.Add(new Reference(sel.Row, sel.Column, row2, column - 1));
                            }
                        }
                        else
                        {

                            // r2 >= row2
                            if (column <= sel.Column)
                            {
                                // живое осталось
                                if (column2 < sel.Column2)
                                {
                                    newSelections.Add(new Reference(renderedSelection.Row, column2 + 1, renderedSelection.Row2, sel.Column2));
                                }
                            }
                            else
                            {
                                newSelections.Add(new Reference(renderedSelection.Row, sel.Column, renderedSelection.Row2, column - 1));
                                if (column2 < sel.Column2)
                                {
                                    newSelections.Add(new Reference(renderedSelection.Row, column2 + 1, renderedSelection.Row2, sel.Column2));
                                }
                            }
                        }
                    }
                    else
                    {
                        if (row2 < sel.Row2)
                        {
                            // add part under 2
                            newSelections.Add(new Reference(row2 + 1, renderedSelection.Column, sel.Row2, renderedSelection.Column2));
                            if (column <= sel.Column)
                            {
                                if (column2 < sel.Column2)
                                {
                                    newSelections.Add(new Reference(row, column2 + 1, row2, sel.Column2));
                                }
                            }
                            else
                            {
                                if (column2 < sel.Column2)
                                {
                                    newSelections.Add(new Reference(row, column2 + 1, row2, sel.Column2));
                                }
                                newSelections.Add(new Reference(row, sel.Column, row2, column - 1));
                            }
                        }
                        else
                        {
                            // r2 >= row2
                            if (column <= sel.Column)
                            {
                                // живое осталось
                                if (column2 < sel.Column2)
                                {
                                    newSelections.Add(new Reference(row, column2 + 1, sel.Row2, sel.Column2));
                                }
                            }
                            else
                            {
                                if (column2 < sel.Column2)
                                {
                                    newSelections.Add(new Reference(row, column2 + 1, sel.Row2, sel.Column2));
                                }
                                newSelections.Add(new Reference(row, sel.Column, sel.Row2, column - 1));
                            }
                        }
                        newSelections.Add(new Reference(sel.Row, renderedSelection.Column, row - 1, renderedSelection.Column2));
                    }

                    // When the active range was split, or a range vanished completely, the active
                    // index moves to the last piece added so far.
                    if (ii == activeCell || saveSize == newSelections._size)
                        newActiveCell = newSelections._size - 1;
                }
                else
                {
                    // stand as-is
                    newSelections.Add(ref sqref[ii]);
                }
            }
            // When every range was removed and an active index existed, the active cell falls back
            // to the anchor, and control goes to the branch below that builds a one-cell
            // selection.
            if (result && newSelections._size == 0 && this._activeCellIndex != -1)
            {
                this._activeCellIndex = newActiveCell = -1;
                this._activeRow = anchorRow;
                this._activeColumn = anchorColumn;
            }

            if (newActiveCell != -1)
            {
                numOfSelections = newSelections._size;
                if (numOfSelections == 0)
                {
                    this._sqref = EmptyArray<Reference>.Instance;
                    this._selectionLength = 0;
                    this._activeCellIndex = -1;
                    this._activeRow = anchorRow;
                    this._activeColumn = anchorColumn;
                }
                else
                {

                    sqref = newSelections._innerArray;
                    if (newActiveCell == numOfSelections)
                        newActiveCell = 0;
                    this._activeCellIndex = newActiveCell;
                    // The active cell moves to the top-left of the chosen piece, with -1 whole-row
                    // or whole-column markers turned into 0.
                    this._activeRow = sqref[newActiveCell].Row;
                    this._activeColumn = sqref[newActiveCell].Column;
                    if (this._activeRow == -1)
                        this._activeRow = 0;
                    if (this._activeColumn == -1)
                        this._activeColumn = 0;
                    this._sqref = sqref;
                    this._selectionLength = numOfSelections;
                }
            }
            else
            {

                if (newSelections._size > 0)
                {
                    this._sqref = newSelections._innerArray;
                    this._selectionLength = newSelections._size;
                }
                else
                {
                    // Negative anchor values are clamped to 0, so the fallback selection is always
                    // one concrete cell.
                    if (anchorRow < 0)
                        anchorRow = 0;
                    if (anchorColumn < 0)
                        anchorColumn = 0;

                    this._sqref = new Reference[] { new Reference(anchorRow, anchorColumn, anchorRow, anchorColumn) };
                    this._selectionLength = 1;
                    this._activeRow = anchorRow;
                    this._activeColumn = anchorColumn;
                    this._activeCellIndex = 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps the current range when it contains the cell. Otherwise it searches from the last
        /// range backwards, so the most recently added containing range wins. If no range contains
        /// the cell, the index becomes -1 but the row and column are still stored.
        /// </summary>
        public void SetActiveCell(int row, int column)
        {
            var sel = this._sqref;
            int cellIndex = this._activeCellIndex;
            int selLength = this._selectionLength;
            if (cellIndex >= 0 && cellIndex < selLength && sel[cellIndex].Contains(row, column))
            {
                // nothing to do just sets active cell
                this._activeRow = row;
                this._activeColumn = column;
            }
            else
            {
                for (int ii = selLength - 1; ii >= 0; ii--)
                {
                    if (sel[ii].Contains(row, column))
                    {
                        // need to update selection for active index
                        this._activeRow = row;
                        this._activeColumn = column;
                        this._activeCellIndex = ii;
                        return;
                    }
                }

                this._activeCellIndex = -1;
                this._activeRow = row;
                this._activeColumn = column;
            }
        }

        public void ClearActiveCell()
        {
            this._activeRow = this._activeColumn = this._activeCellIndex = -1;
        }

        /// <summary>
        /// Only the range count and the active index are reset; the active row and column keep
        /// their values.
        /// </summary>
        public void ClearSelections()
        {
            if (this._sqref != null)
            {
                // Small buffers are kept so later additions can reuse them without reallocating.
                if (this._sqref.Length > THRESHOLD)
                    this._sqref = EmptyArray<Reference>.Instance;
                this._selectionLength = 0;
            }
            this._activeCellIndex = -1;
        }

        /// <summary>
        /// Shifts the later entries left by one. The old last slot keeps a stale copy that lies
        /// beyond the new count.
        /// </summary>
        internal void RemoveAt(int index)
        {
            if (index < _selectionLength - 1)
                Array.Copy(_sqref, index + 1, _sqref, index, this._selectionLength - index - 1);
            _selectionLength--;
        }

        /// <summary>
        /// Returns exactly the valid ranges. When the count already equals the buffer length, the
        /// internal array itself is returned, so changes to it affect this selection.
        /// </summary>
        internal Reference[] ExtractSelections()
        {
            var size = _selectionLength;
            var arr = _sqref;
            if (size != arr.Length)
                Array.Resize(ref arr, size);
            return arr;
        }

        /// <summary>
        /// Returns a copy of the range, or Reference.Empty when the index falls outside the array.
        /// </summary>
        internal Reference GetSelection(int index)
        {
            var sel = this._sqref;
            if (index < 0 || index >= sel.Length)
                return Reference.Empty;
            Reference result = this._sqref[index];
            return new Reference(result.Row, result.Column, result.Row2, result.Column2);
        }

        internal void SetSelection(int index, int row, int column, int row2, int column2)
        {
            this._sqref[index] = new Reference(row, column, row2, column2);
        }

        /// <summary>
        /// Takes the given array as the buffer without copying and treats all of its entries as
        /// valid.
        /// </summary>
        internal void SetSelection(Reference[] references)
        {
            _sqref = references;
            _selectionLength = references.Length;
        }

        /// <summary>
        /// Grows like AddSelection, then shifts the entries from index onward one slot right before
        /// writing the new range.
        /// </summary>
        internal void Insert(int index, int row, int column, int row2, int column2)
        {
            var sqref = this._sqref;

            if (this._selectionLength == sqref.Length)
            {
                Array.Resize(ref sqref, Math.Max(1, this._selectionLength << 1));
                this._sqref = sqref;
            }

            Array.Copy(this._sqref, index, this._sqref, index + 1, this._selectionLength - index);
            this._selectionLength++;
            this._sqref[index] = new Reference(row, column, row2, column2);
        }

        /// <summary>
        /// Reads four 32-bit integers in a fixed order (an id returned to the caller, active row,
        /// active column, active index), then the range list.
        /// </summary>
        internal int ImportBiff12(Biff12RecordVisitor record)
        {
            int spreadsheetThreadId = record.ReadInt32();
            this._activeRow = record.ReadInt32();
            this._activeColumn = record.ReadInt32();
            this._activeCellIndex = record.ReadInt32();
            this._sqref = record.ReadUncheckedSqRfX();

            return spreadsheetThreadId;
        }
    }
}
