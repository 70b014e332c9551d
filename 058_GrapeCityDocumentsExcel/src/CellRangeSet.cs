/*
 * Holds a cell selection as an IntervalList of column spans, each carrying a set of row segments.
 * It moves that selection when a gap of rows or columns is opened or closed: the part a block
 * touches is cloned, shifted or collapsed, clamped to 16384 columns and 1048576 rows, cleared from
 * the list and merged back. Copy and move helpers clip the selection to a source block, translate
 * it, and merge it into another CellRangeSet. DeselectRanges can set the list to null, so members
 * check for null, and Add and the copy targets recreate the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal class CellRangeSet : ICellSelection
    {
        /// <summary>
        /// An End of int.MaxValue on a span or segment marks a selection that runs open to the
        /// sheet edge.
        /// </summary>
        private IntervalList ranges = new IntervalList();
        /// <summary>
        /// Used only by SelectRanges, to find the visible cell of each range.
        /// </summary>
        private readonly Worksheet4 worksheet;

        public CellRangeSet(Worksheet4 sheet)
        {
            worksheet = sheet;
        }

        /// <summary>
        /// Recreates the list if DeselectRanges nulled it, then adds a single 1×1 cell.
        /// </summary>
        public void Add(int row, int column)
        {
            if (ranges == null)
            {
                ranges = new IntervalList();
            }
            ranges.AddRegion(new CellRange4(row, column, 1, 1));
        }

        public bool IsCellSelected(int row, int column)
        {
            return ranges != null && ranges.ContainsAt(row, column);
        }

        /// <summary>
        /// Rewrites the selection inside a block after its rows (byRows) or columns are reordered.
        /// order[k] gives the new offset of the line at offset k, so order needs rowCount or
        /// columnCount entries. The selected cells are copied out and the block cleared first, so
        /// each cell ends up only at its new place. Example: row 10, rowCount 3, order {2,0,1}: a
        /// cell in row 10 moves to row 12, row 11 moves to row 10, and row 12 moves to row 11.
        /// </summary>
        public void SelectRange(int row, int column, int rowCount, int columnCount, bool byRows, int[] order)
        {
            if (ranges == null)
            {
                return;
            }
            CellRange4 key = new CellRange4(row, column, rowCount, columnCount);
            IntervalList selected = ranges.Clone();
            selected.KeepOnly(key);
            ranges.TryClearRegion(key);
            if (byRows)
            {
                for (int i = row; i < row + rowCount; i++)
                {
                    for (int j = column; j < column + columnCount; j++)
                    {
                        // The test uses absolute coordinates, matching the copy clipped to the
                        // block.
                        if (selected.ContainsAt(i, j))
                        {
                            ranges.AddRegion(new CellRange4(order[i - row] + row, j, 1, 1));
                        }
                    }
                }
                return;
            }
            // Column case: order is indexed by column offset instead.
            for (int k = row; k < row + rowCount; k++)
            {
                for (int l = column; l < column + columnCount; l++)
                {
                    if (selected.ContainsAt(k, l))
                    {
                        ranges.AddRegion(new CellRange4(k, order[l - column] + column, 1, 1));
                    }
                }
            }
        }

        /// <summary>
        /// If the selection reaches below row, its EndRow plus count must stay within 1048576.
        /// Example: EndRow 1048570, row 5, count 10 gives 1048580, so false. A row at or past
        /// EndRow gives true, and so does an empty selection.
        /// </summary>
        public bool IsRowSelected(int row, int count)
        {
            if (ranges != null && !ranges.IsEmpty)
            {
                int num = ranges.Bounds.EndRow;
                if (row < num)
                {
                    return num + count <= 1048576;
                }
            }
            return true;
        }

        /// <summary>
        /// Opens count rows at row across all columns, through IsRangeSelected with byColumns
        /// false.
        /// </summary>
        public void SelectRow(int row, int count)
        {
            IsRangeSelected(row, 0, count, int.MaxValue, false);
        }

        /// <summary>
        /// Closes count rows at row across all columns, through HasSelectionIn.
        /// </summary>
        public void DeselectCell(int row, int count)
        {
            HasSelectionIn(row, 0, count, int.MaxValue, false);
        }

        /// <summary>
        /// Column twin of IsRowSelected, checked against 16384.
        /// </summary>
        public bool IsColumnSelected(int column, int count)
        {
            if (ranges != null && !ranges.IsEmpty)
            {
                int num = ranges.Bounds.EndColumn;
                if (column < num)
                {
                    return num + count <= 16384;
                }
            }
            return true;
        }

        /// <summary>
        /// Opens count columns at column across all rows.
        /// </summary>
        public void SelectColumn(int column, int count)
        {
            IsRangeSelected(0, column, int.MaxValue, count, true);
        }

        /// <summary>
        /// Closes count columns at column across all rows.
        /// </summary>
        public void ClearSelection(int column, int count)
        {
            HasSelectionIn(0, column, int.MaxValue, count, true);
        }

        /// <summary>
        /// Opens a gap of columnCount columns at column (byColumns), or of rowCount rows at row,
        /// within the block's rows or columns. The touched part is cloned, shifted past the gap and
        /// clamped. The gap is filled, the old part is cleared from ranges, and the result is
        /// merged in. Returns true only when the block held any selection.
        /// </summary>
        public bool IsRangeSelected(int row, int column, int rowCount, int columnCount, bool byColumns)
        {
            bool result = false;
            if (ranges != null && !ranges.IsEmpty)
            {
                CellRange4 region = default(CellRange4);
                IntervalList affected = ranges.Clone();
                if (byColumns)
                {
                    region.Row = row;
                    region.Column = 0;
                    region.RowCount = rowCount;
                    region.ColumnCount = int.MaxValue;
                    affected.KeepOnly(region);
                    if (affected != null && !affected.IsEmpty)
                    {
                        IntervalList inserted = new IntervalList();
                        // With no column to the left, the gap takes the rows whose selection runs
                        // to the open right edge, clipped to the block.
                        if (column == 0)
                        {
                            inserted = GetFirstRowRanges();
                            inserted.KeepOnly(new CellRange4 { Row = row, Column = column, RowCount = rowCount, ColumnCount = columnCount });
                        }
                        else
                        {
                            // Otherwise the column just left of the gap is cloned and passed to
                            // Translate with a one-column offset and columnCount − 1.
                            CellRange4 value = new CellRange4 { Row = row, Column = column - 1, RowCount = rowCount, ColumnCount = 1 };
                            inserted = affected.Clone();
                            inserted.KeepOnly(value);
                            inserted.Translate(0, 1, 0, columnCount - 1);
                        }
                        // Clamping happens before the filler is merged, so only the shifted part
                        // is trimmed.
                        affected.SplitAndOffset(column, columnCount);
                        ClampToSheet(affected);
                        affected.UnionWith(inserted);
                        // The old part is cleared before the shifted copy is merged, so no cell
                        // stays at its pre-shift place.
                        ranges.TryClearRegion(region);
                        ranges.UnionWith(affected);
                        result = true;
                    }
                }
                else
                {
                    region.Row = 0;
                    region.Column = column;
                    region.RowCount = int.MaxValue;
                    region.ColumnCount = columnCount;
                    affected.KeepOnly(region);
                    if (affected != null && !affected.IsEmpty)
                    {
                        IntervalList inserted = new IntervalList();
                        // At row 0 the gap takes the columns whose selection runs to the open
                        // bottom edge, clipped to the block.
                        if (row == 0)
                        {
                            inserted = GetFirstColumnRanges();
                            inserted.KeepOnly(new CellRange4 { Row = row, Column = column, RowCount = rowCount, ColumnCount = columnCount });
                        }
                        else
                        {
                            // Otherwise the row just above the gap is cloned and passed to
                            // Translate with a one-row offset and rowCount − 1.
                            CellRange4 value = new CellRange4 { Row = row - 1, Column = column, RowCount = 1, ColumnCount = columnCount };
                            inserted = affected.Clone();
                            inserted.KeepOnly(value);
                            inserted.Translate(1, 0, rowCount - 1, 0);
                        }
                        affected.ShiftSegments(row, rowCount);
                        ClampToSheet(affected);
                        affected.UnionWith(inserted);
                        ranges.TryClearRegion(region);
                        ranges.UnionWith(affected);
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Closes a gap of columnCount columns at column (byColumns), or of rowCount rows at row,
        /// within the block's rows or columns. The touched part is collapsed over the removed
        /// lines. Open-edge selections are re-added at the far end, then the result is clamped and
        /// replaces the old part. Returns true only when the block held any selection.
        /// </summary>
        public bool HasSelectionIn(int row, int column, int rowCount, int columnCount, bool byColumns)
        {
            bool result = false;
            if (ranges != null && !ranges.IsEmpty)
            {
                CellRange4 region = default(CellRange4);
                IntervalList affected = ranges.Clone();
                if (byColumns)
                {
                    region.Row = row;
                    region.Column = 0;
                    region.RowCount = rowCount;
                    region.ColumnCount = int.MaxValue;
                    affected.KeepOnly(region);
                    if (affected != null && !affected.IsEmpty)
                    {
                        IntervalList tail = GetFirstRowRanges();
                        // Rows selected to the open right edge are kept over the last columnCount
                        // positions before int.MaxValue.
                        tail.KeepOnly(new CellRange4 { Row = row, Column = int.MaxValue - columnCount, RowCount = rowCount, ColumnCount = columnCount });
                        affected.CollapseRange(column, columnCount);
                        affected.UnionWith(tail);
                        // Here clamping follows the merge, so the re-added tail is clamped too.
                        ClampToSheet(affected);
                        ranges.TryClearRegion(region);
                        ranges.UnionWith(affected);
                        result = true;
                    }
                }
                else
                {
                    region.Row = 0;
                    region.Column = column;
                    region.RowCount = int.MaxValue;
                    region.ColumnCount = columnCount;
                    affected.KeepOnly(region);
                    if (affected != null && !affected.IsEmpty)
                    {
                        IntervalList tail = GetFirstColumnRanges();
                        // Columns selected to the open bottom edge are kept over the last rowCount
                        // positions before int.MaxValue.
                        tail.KeepOnly(new CellRange4 { Row = int.MaxValue - rowCount, Column = column, RowCount = rowCount, ColumnCount = columnCount });
                        affected.RemoveColumns(row, rowCount);
                        affected.UnionWith(tail);
                        ClampToSheet(affected);
                        ranges.TryClearRegion(region);
                        ranges.UnionWith(affected);
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Trims spans to columns 0–16384 and row segments to rows 0–1048576; a span or segment
        /// starting at or past its limit is removed. The last span, and each segment, keeps an End
        /// of int.MaxValue open. On the last span and the last segment, a negative End becomes
        /// int.MaxValue. Example: a middle span 16000–int.MaxValue ends at 16384. Both loops run
        /// backwards, so removals don't shift entries still to be visited.
        /// </summary>
        private void ClampToSheet(IntervalList list)
        {
            for (int index = list.Count - 1; index >= 0; index--)
            {
                TextSpan span = list[index];
                if (span.Start < 0)
                {
                    span.Start = 0;
                }
                if (index == list.Count - 1)
                {
                    if (span.End < 0)
                    {
                        span.End = int.MaxValue;
                    }
                    if (span.End != int.MaxValue)
                    {
                        if (span.Start >= 16384)
                        {
                            list.RemoveRange(index, 1);
                            continue;
                        }
                        if (span.End > 16384)
                        {
                            span.End = 16384;
                        }
                    }
                }
                else
                {
                    if (span.Start >= 16384)
                    {
                        list.RemoveRange(index, 1);
                        continue;
                    }
                    if (span.End > 16384)
                    {
                        span.End = 16384;
                    }
                }
                for (int segmentIndex = span.Formats.Count - 1; segmentIndex >= 0; segmentIndex--)
                {
                    IndexSpan segment = span.Formats[segmentIndex];
                    if (segment.Start < 0)
                    {
                        segment.Start = 0;
                    }
                    if (segmentIndex == span.Formats.Count - 1)
                    {
                        if (segment.End < 0)
                        {
                            segment.End = int.MaxValue;
                        }
                        if (segment.End != int.MaxValue)
                        {
                            if (segment.Start >= 1048576)
                            {
                                span.Formats.RemoveAt(segmentIndex);
                                continue;
                            }
                            if (segment.End > 1048576)
                            {
                                segment.End = 1048576;
                            }
                        }
                    }
                    else if (segment.End != int.MaxValue)
                    {
                        if (segment.Start >= 1048576)
                        {
                            span.Formats.RemoveAt(segmentIndex);
                            continue;
                        }
                        if (segment.End > 1048576)
                        {
                            segment.End = 1048576;
                        }
                    }
                    span.Formats[segmentIndex] = segment;
                }
            }
        }

        /// <summary>
        /// Integer division keeps only whole tiles. Example: a 2×3 source in a 5×7 target gives 2×2
        /// tiles, at row offsets 0 and 2 and column offsets 0 and 3. Always returns true.
        /// </summary>
        public bool CopySelectionRange(CellRange4 source, CellRange4 target, ICellSelection destination)
        {
            int num = target.RowCount / source.RowCount;
            int num2 = target.ColumnCount / source.ColumnCount;
            for (int i = 0; i < num; i++)
            {
                for (int j = 0; j < num2; j++)
                {
                    int targetRow = target.Row + source.RowCount * i;
                    int targetColumn = target.Column + source.ColumnCount * j;
                    CopySelectionAt(source, targetRow, targetColumn, destination);
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the selection inside source to the same-size block at row, column in destination,
        /// which must be a CellRangeSet. The destination block is cleared first, so it ends up
        /// matching the source pattern. Returns false and leaves destination unchanged when this
        /// set is empty; otherwise it combines the KeepOnly and TryClearRegion results.
        /// </summary>
        public bool CopySelectionAt(CellRange4 source, int row, int column, ICellSelection destination)
        {
            if (ranges == null || ranges.Count <= 0)
            {
                return false;
            }
            bool result = false;
            IntervalList copied = ranges.Clone();
            bool num = copied.KeepOnly(source);
            copied.Translate(row - source.Row, column - source.Column, 0, 0);
            CellRangeSet target = (CellRangeSet)destination;
            if (target.ranges == null)
            {
                target.ranges = new IntervalList();
            }
            result = target.ranges.TryClearRegion(new CellRange4
            {
                Row = row,
                Column = column,
                RowCount = source.RowCount,
                ColumnCount = source.ColumnCount
            });
            target.ranges.UnionWith(copied);
            return num | result;
        }

        /// <summary>
        /// Moves the selection: after the copy is placed in destination, the source block is
        /// cleared here. Lines selected to the open edge are then restored in the source block:
        /// columns for an entire-row source, rows for an entire-column source, and both otherwise.
        /// </summary>
        public bool CopySelection(CellRange4 source, int row, int column, ICellSelection destination)
        {
            if (ranges == null || ranges.Count <= 0)
            {
                return false;
            }
            // The copy is taken before any clearing, and the source is cleared before the copy is
            // merged. So when destination is this set and the blocks overlap, the moved cells
            // survive.
            IntervalList copied = ranges.Clone();
            bool num = copied.KeepOnly(source);
            copied.Translate(row - source.Row, column - source.Column, 0, 0);
            CellRangeSet target = (CellRangeSet)destination;
            if (target.ranges == null)
            {
                target.ranges = new IntervalList();
            }
            bool num2 = target.ranges.TryClearRegion(new CellRange4(row, column, source.RowCount, source.ColumnCount));
            ranges.TryClearRegion(source);
            target.ranges.UnionWith(copied);
            IntervalList rowRanges = GetFirstRowRanges();
            rowRanges.KeepOnly(source);
            IntervalList columnRanges = GetFirstColumnRanges();
            columnRanges.KeepOnly(source);
            if (source.IsEntireRow)
            {
                ranges.UnionWith(columnRanges);
            }
            else if (source.IsEntireColumn)
            {
                ranges.UnionWith(rowRanges);
            }
            else
            {
                ranges.UnionWith(columnRanges);
                ranges.UnionWith(rowRanges);
            }
            return num | num2;
        }

        /// <summary>
        /// If the last span runs to int.MaxValue, returns one span over all columns carrying that
        /// span's row segments: the rows selected out to the open right edge. Otherwise returns an
        /// empty list.
        /// </summary>
        public IntervalList GetFirstRowRanges()
        {
            IntervalList result = new IntervalList();
            if (ranges != null && ranges.Count > 0)
            {
                RangeSet rows = new RangeSet();
                TextSpan last = ranges[ranges.Count - 1];
                if (last.End == int.MaxValue)
                {
                    for (int i = 0; i < last.Formats.Count; i++)
                    {
                        IndexSpan segment = last.Formats[i];
                        rows.Add(segment.Start, segment.Length, true);
                    }
                    TextSpan span = new TextSpan();
                    span.Start = 0;
                    span.End = int.MaxValue;
                    span.Formats = rows;
                    result.Add(span, true);
                }
            }
            return result;
        }

        /// <summary>
        /// For each span whose last row segment runs to int.MaxValue, adds a span over the same
        /// columns covering rows 0 to int.MaxValue.
        /// </summary>
        public IntervalList GetFirstColumnRanges()
        {
            IntervalList result = new IntervalList();
            if (ranges != null)
            {
                foreach (TextSpan item in ranges)
                {
                    int count = item.Formats.Count;
                    if (count > 0 && item.Formats[count - 1].End == int.MaxValue)
                    {
                        TextSpan span = new TextSpan();
                        span.Start = item.Start;
                        span.End = item.End;
                        span.Formats = new RangeSet();
                        span.Formats.AddSegment(new IndexSpan
                        {
                            Start = 0,
                            End = int.MaxValue
                        }, true);
                        result.Add(span, true);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gives each range the state of its visible cell from the worksheet: the range is selected
        /// if that cell is, and cleared otherwise. Does nothing while the selection is empty.
        /// </summary>
        public void SelectRanges(IEnumerable<CellRange4> items)
        {
            if (ranges == null || ranges.IsEmpty)
            {
                return;
            }
            foreach (CellRange4 item in items)
            {
                CellRange4 visible = worksheet.GetVisibleCell(item);
                if (ranges.ContainsAt(visible.Row, visible.Column))
                {
                    ranges.AddRegion(item);
                }
                else
                {
                    ranges.TryClearRegion(item);
                }
            }
        }

        /// <summary>
        /// A range with both Row and Column negative nulls the list, dropping the whole selection,
        /// and ends the scan. Empty input changes nothing.
        /// </summary>
        public void DeselectRanges(IEnumerable<CellRange4> items)
        {
            bool flag = false;
            foreach (CellRange4 item in items)
            {
                if (item.Row < 0 && item.Column < 0)
                {
                    ranges = null;
                    break;
                }
                flag = true;
            }
            // The selected and unselected parts of the request together cover it all, so
            // ExceptWith leaves the selection without any requested cell.
            if (flag && ranges != null)
            {
                IntervalList requested = new IntervalList();
                foreach (CellRange4 obj in items)
                {
                    requested.AddRegion(obj);
                }
                IntervalList outside = new IntervalList();
                if (!requested.IsEmpty)
                {
                    outside = requested.Clone();
                    outside.ExceptWith(ranges.Clone());
                }
                if (!outside.IsEmpty && ranges != null)
                {
                    IntervalList overlap = ranges.Clone();
                    overlap.IntersectWith(outside.Clone());
                    outside.UnionWith(overlap);
                }
                IntervalList requestedCopy = new IntervalList();
                requestedCopy.UnionWith(requested.Clone());
                IntervalList toRemove = new IntervalList();
                if (!ranges.IsEmpty)
                {
                    toRemove = ranges.Clone();
                    toRemove.IntersectWith(requestedCopy);
                }
                toRemove.UnionWith(outside);
                if (!toRemove.IsEmpty)
                {
                    ranges.ExceptWith(toRemove);
                }
            }
        }

        /// <summary>
        /// Returns the bounding box of the selection, or of its part inside within when given;
        /// returns CellRange4.Empty when nothing is selected.
        /// </summary>
        public CellRange4 GetSelectedRange(CellRange4? within)
        {
            if (ranges == null || ranges.IsEmpty)
            {
                return CellRange4.Empty;
            }
            if (!within.HasValue)
            {
                return ranges.Bounds;
            }
            IntervalList clipped = ranges.Clone();
            clipped.KeepOnly(within.Value);
            return clipped.Bounds;
        }

        /// <summary>
        /// Never returns null: an empty selection gives a new IntervalList.
        /// </summary>
        public IntervalList GetSelectionSet()
        {
            if (ranges == null || ranges.IsEmpty)
            {
                return new IntervalList();
            }
            return ranges.Clone();
        }
    }
}
