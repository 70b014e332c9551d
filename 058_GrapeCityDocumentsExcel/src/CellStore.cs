/*
 * Maps rectangular cell regions of a sheet to values held in a shared IdentifiedCollection: the
 * collection hands out an int id for each added value, and a lazily created RunList<int> records
 * which id covers which cells, with -1 as its empty value. The run list is nested: outer runs
 * cover columns, and the inner spans of each cover rows and carry the id as their tag, which is
 * how CloneFor and ClampToSheet read it. Writes go through Add, RemoveRects, RefreshRects and
 * ShiftCells. Structural edits clone the run list, reshape the clone, clamp it to the sheet and
 * overlay it back. Moves and cuts copy runs into another store, reusing ids when both collections
 * share a Context and re-adding values otherwise.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal class CellStore<T0> : IIndexPredicate
    {
        /// <summary>
        /// Ids found in the spans are keys of this collection's ItemsById, and other stores built
        /// on the same collection read the same ids.
        /// </summary>
        protected internal IdentifiedCollection<T0> Values;

        /// <summary>
        /// Null until Spans first touches it; MoveRangeTo, CutRangeTo, InsertSpan, RemoveSpan and
        /// ShiftCells test this field directly and so never create their own.
        /// </summary>
        protected RunList<int> SpanStore;

        public RunList<int> Spans
        {
            get
            {
                if (this.SpanStore == null)
                {
                    // -1 is the value read back for cells with no id, which is why FindFirstIndex
                    // and ShiftCells treat anything below 0 as empty.
                    this.SpanStore = new RunList<int>(-1, true);
                }
                return this.SpanStore;
            }
        }

        public CellStore(IdentifiedCollection<T0> values)
        {
            this.Values = values;
            // The store takes part in the collection's Rules through IsMatch, which reports
            // whether an id still covers any cell here.
            this.Values.Rules.Add(this);
        }

        public T0 ValueAt(int index)
        {
            return this.Values.GetItem(index);
        }

        /// <summary>
        /// A null value erases the ranges and returns -1. Any other value is added to the
        /// collection, and the returned id is painted over every range, replacing earlier ids
        /// there. Example: a value that gets id 4 over (0,0) to (1,1) makes GetValueAt read it back
        /// in all four cells.
        /// </summary>
        public virtual int Add(IntervalList table, T0 value)
        {
            if (value == null)
            {
                this.Spans.SubtractRanges(table);
                return -1;
            }
            int item = this.Values.Add(value);
            this.Spans.SetFromRanges(table, item);
            return item;
        }

        public virtual void Add(IEnumerable<CellRange4> cellRects, T0 value)
        {
            // The rectangles are united first so one Add, and so one id, covers all of them.
            IntervalList table = new IntervalList();
            foreach (CellRange4 cellRect in cellRects)
            {
                table.AddRegion(cellRect);
            }
            this.Add(table, value);
        }

        public virtual void Add(int row, int column, T0 value)
        {
            // A single cell is routed through the private rectangle overload.
            this.Add(new CellRange4(row, column, 1, 1), value);
        }

        private void Add(CellRange4 rect, T0 value)
        {
            // Same rule as the IntervalList overload: a null value clears the rectangle instead of
            // storing anything.
            if (value == null)
            {
                this.Spans.ClearRegion(rect);
                return;
            }
            int item = this.Values.Add(value);
            this.Spans.SetRegion(rect, item);
        }

        /// <summary>
        /// Only the top-left cell of the first range is read; a first range equal to
        /// CellRange4.Empty gives default(T0).
        /// </summary>
        public T0 GetFirstValue(IEnumerable<CellRange4> ranges)
        {
            CellRange4 range = ranges.FirstOrDefault();
            if (!range.Equals(CellRange4.Empty))
            {
                return this.GetValueAt(range.Row, range.Column);
            }
            return default(T0);
        }

        public T0 GetValueAt(int row, int column)
        {
            // The covering id is looked up in ItemsById, and when no entry exists for it the
            // result stays default(T0).
            int index = this.Spans.GetValue(row, column);
            T0 value;
            value = default(T0);
            this.Values.ItemsById.TryGetValue(index, out value);
            return value;
        }

        public IEnumerable<CellRange4> FindRectsOf(IEnumerable<CellRange4> ranges, T0 target)
        {
            // Takes the key of the first entry equal to target, keeping -1 when target isn't
            // stored. That key is painted over every requested range in a scratch run list, and a
            // clone of the spans is intersected with it so the store itself is unchanged. The
            // regions left are returned.
            int key = -1;
            if (this.Values.ItemsById.ContainsValue(target))
            {
                key = (
                    from p in this.Values.ItemsById
                    where p.Value.Equals(target)
                    select p).First<KeyValuePair<int, T0>>().Key;
            }
            RunList<int> selection = new RunList<int>(-1, true);
            foreach (CellRange4 range in ranges)
            {
                selection.SetRegion(range, key);
            }
            RunList<int> matches = this.Spans.Clone();
            matches.IntersectWith(selection);
            return matches.ToRanges().EnumerateRegions();
        }

        public System.Tuple<int, int> GetExtent()
        {
            // End row and end column of the bounding box of all spans; CellStoreSet.GetExtent
            // merges these across its stores.
            CellRange4 bounds = this.Spans.Bounds;
            return new System.Tuple<int, int>(bounds.EndRow, bounds.EndColumn);
        }

        /// <summary>
        /// Copies the runs inside source into target at (row, column) and leaves this store
        /// untouched. With nothing stored here, it still clears the destination rectangle in target
        /// and returns false. Example: moving a source at row 2, column 3 to row 10, column 5
        /// offsets the copied runs by 8 rows and 2 columns.
        /// </summary>
        public virtual bool MoveRangeTo(CellRange4 source, int row, int column, CellStore<T0> target)
        {
            if (this.SpanStore == null || this.SpanStore.Count <= 0)
            {
                if (target != null)
                {
                    target.RemoveRects(new List<CellRange4>()
                    {
                        new CellRange4(row, column, source.RowCount, source.ColumnCount)
                    });
                }
                return false;
            }
            bool removed = false;
            bool cleared = false;
            // The clone is trimmed and offset so the original runs stay where they are.
            RunList<int> moved = this.SpanStore.Clone();
            removed = moved.RemoveRegion(source);
            moved.OffsetRows(row - source.Row, column - source.Column);
            CellRange4 destination = new CellRange4()
            {
                Row = row,
                Column = column,
                RowCount = source.RowCount,
                ColumnCount = source.ColumnCount
            };
            // The destination rectangle in target is cleared before the moved runs are laid onto
            // it.
            cleared = target.Spans.ClearRegion(destination);
            // When both collections share a Context, the ids are overlaid as they are. Otherwise,
            // each id's region is passed with its value to target.Add, which adds the value to
            // target's collection and paints the new id.
            if (this.Values.Context == target.Values.Context)
            {
                target.Spans.Overlay(moved);
            }
            else
            {
                foreach (KeyValuePair<int, IntervalList> keyValuePair in moved.GroupByValue())
                {
                    target.Add(keyValuePair.Value, this.ValueAt(keyValuePair.Key));
                }
            }
            // True when either the trim of the clone or the clearing of the destination reported a
            // change.
            return removed | cleared;
        }

        /// <summary>
        /// Like MoveRangeTo, but source is also emptied here, and ids are always overlaid as they
        /// are, without the Context check. With nothing stored it returns false and leaves target
        /// alone.
        /// </summary>
        public virtual bool CutRangeTo(CellRange4 source, int row, int column, CellStore<T0> target)
        {
            if (this.SpanStore == null || this.SpanStore.Count <= 0)
            {
                return false;
            }
            // The clone is taken before source is cleared below, so it still holds the runs being
            // cut.
            RunList<int> moved = this.SpanStore.Clone();
            bool removed = moved.RemoveRegion(source);
            moved.OffsetRows(row - source.Row, column - source.Column);
            bool cleared = target.Spans.ClearRegion(new CellRange4(row, column, source.RowCount, source.ColumnCount));
            this.SpanStore.ClearRegion(source);
            target.Spans.Overlay(moved);
            return removed | cleared;
        }

        /// <summary>
        /// Clones the spans and trims the clone with RemoveRegion against a band. The band covers
        /// all rows when byRows is false and all columns when it is true. The clone is then shifted
        /// with InsertSpaceAt or DeleteRange and clamped to the sheet. Finally the band is cleared
        /// in the store and the clone is overlaid. Returns true only when the trimmed clone is
        /// non-empty.
        /// </summary>
        public virtual bool InsertSpan(int row, int column, int rowCount, int columnCount, bool byRows)
        {
            bool changed = false;
            if (this.SpanStore == null || this.SpanStore.IsEmpty)
            {
                return changed;
            }
            CellRange4 range = new CellRange4();
            RunList<int> runs = this.SpanStore.Clone();
            if (!byRows)
            {
                range.Row = 0;
                range.Column = column;
                range.RowCount = 2147483647;
                range.ColumnCount = columnCount;
                runs.RemoveRegion(range);
                if (runs != null)
                {
                    bool isEmpty = runs.IsEmpty;
                    if (!isEmpty)
                    {
                        runs.InsertSpaceAt(row, rowCount);
                        this.ClampToSheet(runs);
                        this.SpanStore.ClearRegion(range);
                        this.SpanStore.Overlay(runs);
                        changed = true;
                    }
                }
            }
            else
            {
                range.Row = row;
                range.Column = 0;
                range.RowCount = rowCount;
                range.ColumnCount = 2147483647;
                runs.RemoveRegion(range);
                if (runs != null)
                {
                    bool isEmpty1 = runs.IsEmpty;
                    if (!isEmpty1)
                    {
                        runs.DeleteRange(column, columnCount);
                        this.ClampToSheet(runs);
                        this.SpanStore.ClearRegion(range);
                        this.SpanStore.Overlay(runs);
                        changed = true;
                    }
                }
            }
            return changed;
        }

        public virtual void InsertRows(int index, int count)
        {
            // Traced: InsertRows(5, 3) calls InsertSpan(0, 5, int.MaxValue, 3, true), so the band
            // is every row across every column, and the clone goes through DeleteRange(5, 3).
            this.InsertSpan(0, index, 2147483647, count, true);
        }

        public virtual void InsertColumns(int index, int count)
        {
            // Traced: InsertColumns(5, 3) calls InsertSpan(5, 0, 3, int.MaxValue, false), so the
            // band again covers the whole sheet, and the clone goes through InsertSpaceAt(5, 3).
            this.InsertSpan(index, 0, count, 2147483647, false);
        }

        /// <summary>
        /// Follows the same clone, trim, clamp and overlay path as InsertSpan, but shifts with
        /// ShiftPayloads when byRows is false and with SplitAndOffset when it is true.
        /// </summary>
        public virtual bool RemoveSpan(int row, int column, int rowCount, int columnCount, bool byRows)
        {
            bool changed = false;
            if (this.SpanStore == null || this.SpanStore.IsEmpty)
            {
                return changed;
            }
            CellRange4 range = new CellRange4();
            RunList<int> runs = this.SpanStore.Clone();
            if (!byRows)
            {
                range.Row = 0;
                range.Column = column;
                range.RowCount = 2147483647;
                range.ColumnCount = columnCount;
                runs.RemoveRegion(range);
                if (runs != null)
                {
                    bool isEmpty = runs.IsEmpty;
                    if (!isEmpty)
                    {
                        runs.ShiftPayloads(row, rowCount);
                        this.ClampToSheet(runs);
                        this.SpanStore.ClearRegion(range);
                        this.SpanStore.Overlay(runs);
                        changed = true;
                    }
                }
            }
            else
            {
                range.Row = row;
                range.Column = 0;
                range.RowCount = rowCount;
                range.ColumnCount = 2147483647;
                runs.RemoveRegion(range);
                if (runs != null)
                {
                    bool isEmpty1 = runs.IsEmpty;
                    if (!isEmpty1)
                    {
                        runs.SplitAndOffset(column, columnCount);
                        this.ClampToSheet(runs);
                        this.SpanStore.ClearRegion(range);
                        this.SpanStore.Overlay(runs);
                        changed = true;
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Keeps the clone within 16384 columns (outer runs) and 1048576 rows (inner spans). Starts
        /// below 0 become 0, spans starting at or past the limit are removed, and ends past it are
        /// cut back to it. Walking backwards lets RemoveRuns and RemoveSlots drop entry i or j
        /// without skipping an entry not yet visited.
        /// </summary>
        private void ClampToSheet(RunList<int> runs)
        {
            for (int i = runs.Count - 1; i >= 0; i--)
            {
                TypedTextSpan<int> item = runs[i];
                if (item.Start < 0)
                {
                    item.Start = 0;
                }
                if (i != runs.Count - 1)
                {
                    if (item.Start >= 16384)
                    {
                        runs.RemoveRuns(i, 1);
                        continue;
                    }
                    else if (item.End > 16384)
                    {
                        item.End = 16384;
                    }
                }
                else
                {
                    // The last outer run may be open-ended: a negative end is read as
                    // int.MaxValue, and an end of int.MaxValue is kept without clamping.
                    if (item.End < 0)
                    {
                        item.End = 2147483647;
                    }
                    if (item.End != 2147483647)
                    {
                        if (item.Start >= 16384)
                        {
                            runs.RemoveRuns(i, 1);
                            continue;
                        }
                        else if (item.End > 16384)
                        {
                            item.End = 16384;
                        }
                    }
                }
                // Example: a row span from 1048570 to 1048600 is cut to end at 1048576, one
                // starting at 1048580 is removed, and one ending at int.MaxValue is kept as it is.
                for (int j = item.Values.Count - 1; j >= 0; j--)
                {
                    TaggedSpan<int> item1 = item.Values[j];
                    if (item1.Start < 0)
                    {
                        item1.Start = 0;
                    }
                    if (j != item.Values.Count - 1)
                    {
                        // Inner spans other than the last are bounded only when their end isn't
                        // int.MaxValue.
                        if (item1.End != 2147483647)
                        {
                            if (item1.Start >= 1048576)
                            {
                                item.Values.RemoveSlots(j, 1);
                                continue;
                            }
                            else if (item1.End > 1048576)
                            {
                                item1.End = 1048576;
                            }
                        }
                        item.Values[j] = item1;
                    }
                    else
                    {
                        if (item1.End < 0)
                        {
                            item1.End = 2147483647;
                        }
                        if (item1.End == 2147483647)
                        {
                            item.Values[j] = item1;
                        }
                        else if (item1.Start >= 1048576)
                        {
                            item.Values.RemoveSlots(j, 1);
                        }
                        else
                        {
                            if (item1.End > 1048576)
                            {
                                item1.End = 1048576;
                            }
                            item.Values[j] = item1;
                        }
                    }
                }
            }
        }

        public virtual void RemoveRows(int index, int count)
        {
            // Traced: RemoveRows(5, 3) reaches SplitAndOffset(5, 3) over the whole sheet.
            this.RemoveSpan(0, index, 2147483647, count, true);
        }

        public virtual void RemoveColumns(int index, int count)
        {
            // Traced: RemoveColumns(5, 3) reaches ShiftPayloads(5, 3) over the whole sheet.
            this.RemoveSpan(index, 0, count, 2147483647, false);
        }

        /// <summary>
        /// Fills each range with the first id FindFirstIndex finds in it and skips ranges that hold
        /// no id. Example: a 2x2 range whose only id is 7, in its lower-left cell, ends with 7 in
        /// all four cells.
        /// </summary>
        public virtual void RefreshRects(IEnumerable<CellRange4> ranges)
        {
            if (this.Spans.IsEmpty)
            {
                return;
            }
            foreach (CellRange4 range in ranges)
            {
                int index = this.FindFirstIndex(range);
                if (index < 0)
                {
                    continue;
                }
                this.Spans.SetRegion(range, index);
            }
        }

        /// <summary>
        /// Scans row by row, left to right, and returns -1 when every cell is empty; the cost grows
        /// with the range's area.
        /// </summary>
        private int FindFirstIndex(CellRange4 range)
        {
            for (int i = range.Row; i < range.Row + range.RowCount; i++)
            {
                for (int j = range.Column; j < range.Column + range.ColumnCount; j++)
                {
                    int index = this.Spans.GetValue(i, j);
                    if (index >= 0)
                    {
                        return index;
                    }
                }
            }
            return -1;
        }

        public virtual void RemoveRects(IEnumerable<CellRange4> ranges)
        {
            IntervalList table = new IntervalList();
            foreach (CellRange4 range in ranges)
            {
                table.AddRegion(range);
            }
            // Subtraction is skipped when either the united ranges or the spans are empty.
            if (!table.IsEmpty && !this.Spans.IsEmpty)
            {
                this.Spans.SubtractRanges(table);
            }
        }

        /// <summary>
        /// Reorders cells inside one rectangle. The ids are snapshotted and the rectangle is
        /// emptied. Each non-empty cell is then written to its own row or column plus the offsets
        /// entry at its relative index: rows when byRows is true, columns when it is false. offsets
        /// needs rowCount or columnCount entries, respectively. Example: with byRows false, column
        /// 4, columnCount 2 and offsets {1, 0}, column 4 goes to 5 and column 5 goes to 4.
        /// </summary>
        public virtual void ShiftCells(int row, int column, int rowCount, int columnCount, bool byRows, int[] offsets)
        {
            if (this.SpanStore == null)
            {
                return;
            }
            // The snapshot is needed because the writes below land inside the rectangle being
            // read.
            int[,] snapshot = new int[rowCount, columnCount];
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    snapshot[i, j] = this.SpanStore.GetValue(i + row, j + column);
                }
            }
            IntervalList table = new IntervalList();
            table.AddRegion(new CellRange4(row, column, rowCount, columnCount));
            this.SpanStore.SubtractRanges(table);
            if (!byRows)
            {
                for (int k = row; k < row + rowCount; k++)
                {
                    for (int l = column; l < column + columnCount; l++)
                    {
                        int index = snapshot[k - row, l - column];
                        // Skips ids below 0, so only the empty marker -1 is dropped.
                        if (index < 0)
                        {
                            continue;
                        }
                        // Cells are written one at a time, so when two cells map to the same place
                        // the later write wins.
                        this.SpanStore.SetRegion(new CellRange4(k, offsets[l - column] + column, 1, 1), index);
                    }
                }
            }
            else
            {
                for (int m = row; m < row + rowCount; m++)
                {
                    for (int n = column; n < column + columnCount; n++)
                    {
                        int index1 = snapshot[m - row, n - column];
                        if (index1 < 0)
                        {
                            continue;
                        }
                        this.SpanStore.SetRegion(new CellRange4(offsets[m - row] + row, n, 1, 1), index1);
                    }
                }
            }
        }

        public bool IsMatch(int index)
        {
            // Walks the spans grouped by id and returns true as soon as a group's key equals
            // index.
            foreach (KeyValuePair<int, IntervalList> group in this.Spans.GroupByValue())
            {
                if (group.Key != index)
                {
                    continue;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a store on another collection by re-adding, span by span, the value each id maps
        /// to here, so the copy's ids come from values. Each outer span gives the column and width,
        /// and each inner span gives the row and height.
        /// </summary>
        public CellStore<T0> CloneFor(IdentifiedCollection<T0> values)
        {
            CellStore<T0> store = new CellStore<T0>(values);
            if (this.SpanStore != null)
            {
                foreach (TypedTextSpan<int> columnSpan in this.SpanStore)
                {
                    foreach (TaggedSpan<int> item in columnSpan.Values)
                    {
                        T0 value = this.ValueAt(item.Tag);
                        store.Add(new CellRange4(item.Start, columnSpan.Start, item.Length, columnSpan.Length), value);
                    }
                }
            }
            return store;
        }
    }
}
