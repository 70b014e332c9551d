/*
 * Geometry and collection helpers for worksheet ranges and text segments. CellRange4 is a
 * rectangle of rows and columns stored as a start and a count on each axis, where start 0 with
 * count int.MaxValue means the whole axis; it parses and prints A1-style text and adjusts itself
 * when rows or columns are inserted or deleted. RangeList keeps an ordered list of such ranges and
 * converts it to and from text and an IntervalList, while RangeKinds classifies range collections
 * and checks them for overlap. WeakDictionary matches keys by reference and holds keys and values
 * only weakly. The double-based point, size and rectangle structs carry drawing geometry.
 * IndexSpan, TaggedSpan, SpanWithValues and SpanWithItems are half-open [Start, End) segments
 * whose merge and subtract methods change bounds in place, and SortedValueSet supplies
 * sorted-array set operations for span attributes.
 */
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Gives each thread its own System.Random, so no instance is shared across threads; each seed
    /// mixes a fresh GUID with a process-wide counter.
    /// </summary>
    internal static class RandomProvider
    {
        /// <summary>
        /// ThreadStatic gives every thread a separate slot that starts as null, which is why
        /// GetRandom creates the instance on first use instead of in a field initializer.
        /// </summary>
        [System.ThreadStatic]
        private static System.Random random;

        /// <summary>
        /// Returns the calling thread's Random and builds it with a new seed the first time that
        /// thread asks; later calls on the same thread return the same object.
        /// </summary>
        public static System.Random GetRandom()
        {
            if (random == null)
            {
                random = new System.Random(CreateSeed());
            }
            return random;
        }

        /// <summary>
        /// Folds the GUID bytes into 32-bit words and XORs each one into the incremented counter,
        /// so seeds made in quick succession still differ.
        /// </summary>
        private static int CreateSeed()
        {
            var guid = System.Guid.NewGuid();
            var bytes = guid.ToByteArray();
            // Interlocked keeps first calls that run at the same moment on different threads from
            // reading the same counter value.
            var seed = System.Threading.Interlocked.Increment(ref seedCounter);
            // Steps by 4 because each BitConverter.ToInt32 call reads four bytes, so a GUID's 16
            // bytes give exactly four reads.
            for (int i = 0, count = bytes.Length; i < count; i += 4)
            {
                seed ^= System.BitConverter.ToInt32(bytes, i);
            }

            return seed;
        }

        /// <summary>
        /// The counter starts from four bytes of a fresh GUID, read at offset 9, rather than from
        /// zero.
        /// </summary>
        private static int seedCounter = System.BitConverter.ToInt32(System.Guid.NewGuid().ToByteArray(), 9);
    }

    /// <summary>
    /// Represents a cell range.
    /// </summary>
    internal struct CellRange4 : System.IEquatable<CellRange4>
    {
        /// <summary>
        /// Represents an empty range.
        /// </summary>
        public static readonly CellRange4 Empty = new CellRange4(0, 0, 0, 0);
        /// <summary>
        /// Represents the whole worksheet.
        /// </summary>
        public static readonly CellRange4 EntireSheet = new CellRange4(0, 0, int.MaxValue, int.MaxValue);

        /// <summary>
        /// Zero-based first row. ToAddress prints it plus one, so row 0 shows as 1, and the covered
        /// rows run from Row up to EndRow - 1.
        /// </summary>
        private int rowIndex;
        public int Row
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }

        private int columnIndex;
        public int Column
        {
            get { return columnIndex; }
            set { columnIndex = value; }
        }

        /// <summary>
        /// Number of rows. A value of 0 makes the range empty, and int.MaxValue together with Row 0
        /// marks every row, as Normalize and Parse produce.
        /// </summary>
        private int rowCount;
        public int RowCount
        {
            get { return rowCount; }
            set { rowCount = value; }
        }

        private int columnCount;
        public int ColumnCount
        {
            get { return columnCount; }
            set { columnCount = value; }
        }
        /// <summary>
        /// True when the range spans every column (Column 0, ColumnCount int.MaxValue); ToAddress
        /// prints such a range with row numbers only.
        /// </summary>
        public bool IsEntireRow
        {
            get
            {
                return Column == 0 && ColumnCount == int.MaxValue;
            }
        }

        /// <summary>
        /// True when every row is covered (Row 0, RowCount int.MaxValue); ToAddress prints such a
        /// range with column names only.
        /// </summary>
        public bool IsEntireColumn
        {
            get
            {
                return Row == 0 && RowCount == int.MaxValue;
            }
        }

        /// <summary>
        /// Holds only for a one-row range that also spans all columns, so a single row limited to
        /// some columns returns false.
        /// </summary>
        public bool IsSingleRow
        {
            get
            {
                return RowCount == 1 && IsEntireRow;
            }
        }

        /// <summary>
        /// Holds only for a one-column range that also spans all rows.
        /// </summary>
        public bool IsSingleColumn
        {
            get
            {
                return ColumnCount == 1 && IsEntireColumn;
            }
        }

        public int FirstColumn
        {
            get { return Column; }
        }

        public int FirstRow
        {
            get { return Row; }
        }

        /// <summary>
        /// Exclusive end, one past the last column: Column 2 with ColumnCount 3 gives 5, covering
        /// columns 2, 3 and 4.
        /// </summary>
        public int EndColumn
        {
            get { return Column + ColumnCount; }
        }

        /// <summary>
        /// Exclusive end row, computed from Row and RowCount on each read like EndColumn.
        /// </summary>
        public int EndRow
        {
            get { return Row + RowCount; }
        }

        /// <summary>
        /// Empty means zero size on either axis, whatever Row and Column hold, so both
        /// IntersectWith's all-zero result and a 0-row range placed anywhere count as empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return ColumnCount == 0 || RowCount == 0;
            }
        }

        public CellRange4(int row, int column, int rowCount, int columnCount)
        {
            rowIndex = row;
            columnIndex = column;
            this.rowCount = rowCount;
            this.columnCount = columnCount;
        }

        /// <summary>
        /// Turns a negative start on an axis into the whole-axis form (start 0, count
        /// int.MaxValue), the same rule Parse applies. FromSet relies on this to widen its -1
        /// markers.
        /// </summary>
        public void Normalize()
        {
            if (Row < 0)
            {
                Row = 0;
                RowCount = int.MaxValue;
            }

            if (Column < 0)
            {
                Column = 0;
                ColumnCount = int.MaxValue;
            }
        }

        /// <summary>
        /// The arguments are column then row, the reverse of the constructor. The test is
        /// half-open, so a cell at EndColumn or EndRow lies outside.
        /// </summary>
        public bool ContainsCell(int column, int row)
        {
            if (column >= FirstColumn && column < EndColumn && row >= FirstRow && row < EndRow)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when other lies wholly inside this range with shared edges allowed; only bounds are
        /// compared, so an empty other inside those bounds also passes.
        /// </summary>
        public bool Contains(CellRange4 other)
        {
            if (other.FirstColumn >= FirstColumn && other.EndColumn <= EndColumn && other.FirstRow >= FirstRow && other.EndRow <= EndRow)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves the range without changing its size. Columns come first in the argument order,
        /// then rows.
        /// </summary>
        public void Offset(int columns, int rows)
        {
            Column += columns;
            Row += rows;
        }

        /// <summary>
        /// Replaces this range with its overlap with other. Example: columns 0..4 (count 5) and
        /// columns 3..9 give left 3 and right 5, so Column 3 and ColumnCount 2. When the edges meet
        /// or cross, every field is set to zero so IsEmpty holds.
        /// </summary>
        public void IntersectWith(CellRange4 other)
        {
            CellRange4 current = this;
            // All four bounds are taken before any field is written, because each assignment below
            // changes what EndColumn and EndRow return.
            var left = System.Math.Max(current.Column, other.Column);
            var top = System.Math.Max(current.Row, other.Row);

            var right = System.Math.Min(current.EndColumn, other.EndColumn);
            var bottom = System.Math.Min(current.EndRow, other.EndRow);

            if (left >= right || top >= bottom)
            {
                Column = 0;
                Row = 0;
                ColumnCount = 0;
                RowCount = 0;
            }
            else
            {
                Column = left;
                Row = top;
                ColumnCount = right - left;
                RowCount = bottom - top;
            }
        }

        /// <summary>
        /// Half-open test: two ranges that only share an edge, such as one ending at column 5 and
        /// one starting at column 5, do not intersect.
        /// </summary>
        public bool Intersects(CellRange4 other)
        {
            CellRange4 current = this;
            if (current.FirstColumn >= other.EndColumn ||
                 current.EndColumn <= other.FirstColumn ||
                 current.FirstRow >= other.EndRow ||
                 current.EndRow <= other.FirstRow)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the smallest range covering both inputs, including any gap between them.
        /// Example: rows 2..3 and rows 6..7 give top 2 and bottom 8, so RowCount 6. Empty inputs
        /// are not skipped, so an argument of Empty pulls the result to row and column 0.
        /// </summary>
        public static CellRange4 Union(CellRange4 first, CellRange4 second)
        {
            var left = System.Math.Min(first.FirstColumn, second.FirstColumn);
            var right = System.Math.Max(first.EndColumn, second.EndColumn);

            var top = System.Math.Min(first.FirstRow, second.FirstRow);
            var bottom = System.Math.Max(first.EndRow, second.EndRow);

            return new CellRange4
            {
                Row = top,
                Column = left,
                RowCount = bottom - top,
                ColumnCount = right - left
            };
        }

        /// <summary>
        /// Grows this range in place to cover other. Unlike Union it ignores an empty other, so
        /// growing from a real range never pulls in position 0.
        /// </summary>
        internal void ExpandToInclude(CellRange4 other)
        {
            if (other.IsEmpty)
            {
                return;
            }
            var top = System.Math.Min(Row, other.Row);
            // RowCount is computed from the old EndRow before Row changes, because EndRow reads
            // Row. Example: Row 5 with RowCount 2 (EndRow 7) and other at Row 3 with RowCount 1
            // give top 3 and RowCount max(7, 4) - 3 = 4.
            RowCount = System.Math.Max(EndRow, other.EndRow) - top;
            Row = top;

            var left = System.Math.Min(Column, other.Column);
            // Same order for columns: the count is taken from the old EndColumn before Column
            // moves.
            ColumnCount = System.Math.Max(EndColumn, other.EndColumn) - left;
            Column = left;
        }

        /// <summary>
        /// Parses one A1-style reference and ignores any prefix up to the last '!'. One part gives
        /// a single cell, or a whole row or column; two parts joined by ':' give a rectangle whose
        /// corners may come in either order; any other number of parts returns an all-zero empty
        /// range.
        /// </summary>
        public static CellRange4 Parse(string text)
        {
            var indexOfBang = text.LastIndexOf('!');
            if (indexOfBang >= 0)
            {
                text = text.Substring(indexOfBang + 1);
            }
            var parts = text.Split(new char[] { ':' });
            int row;
            if (parts.Length == 1)
            {
                row = CellAddressing.GetRowIndex(parts[0]);
                var column = CellAddressing.GetColumnIndex(parts[0]);
                var range = new CellRange4 { Row = row, Column = column, RowCount = 1, ColumnCount = 1 };
                // A negative index from CellAddressing is turned into the whole-axis form for that
                // axis.
                if (range.Row < 0)
                {
                    range.Row = 0;
                    range.RowCount = int.MaxValue;
                }
                if (range.Column < 0)
                {
                    range.Column = 0;
                    range.ColumnCount = int.MaxValue;
                }
                return range;
            }
            else if (parts.Length == 2)
            {
                var firstRow = CellAddressing.GetRowIndex(parts[0]);
                var secondRow = CellAddressing.GetRowIndex(parts[1]);

                var firstColumn = CellAddressing.GetColumnIndex(parts[0]);
                var secondColumn = CellAddressing.GetColumnIndex(parts[1]);

                CellRange4 range;
                range = new CellRange4();
                // Taking Min here and Max below lets reversed corners work: if the parts give rows
                // 4 and 1, Row is 1 and RowCount is 4 - 1 + 1 = 4.
                range.Row = System.Math.Min(firstRow, secondRow);
                range.Column = System.Math.Min(firstColumn, secondColumn);
                // The range covers every row only when both ends report -1.
                if (firstRow == -1 && secondRow == -1)
                {
                    range.Row = 0;
                    range.RowCount = int.MaxValue;
                }
                else
                {
                    range.RowCount = System.Math.Max(firstRow, secondRow) - range.Row + 1;
                }
                if (firstColumn == -1 && secondColumn == -1)
                {
                    range.Column = 0;
                    range.ColumnCount = int.MaxValue;
                }
                else
                {
                    range.ColumnCount = System.Math.Max(firstColumn, secondColumn) - range.Column + 1;
                }

                return range;
            }

            // Three or more ':'-separated parts fall through to a default range, which is empty.
            return new CellRange4();
        }

        /// <summary>
        /// Returns the address of the range in A1-style notation.
        /// </summary>
        public override string ToString()
        {
            return ToAddress(false);
        }

        /// <summary>
        /// Returns the address of the range in A1-style notation.
        /// </summary>
        /// <param name="absolute">True to return the address in absolute format, false to return a relative address.</param>
        public string ToAddress(bool absolute)
        {
            // An empty range prints as an empty string, whatever its position.
            if (IsEmpty)
            {
                return string.Empty;
            }
            // The same "$" prefix goes before every column name and every row number in the
            // result.
            var absoluteStr = absolute ? "$" : string.Empty;
            var leftStr = absoluteStr + CellAddressing.ToColumnName(FirstColumn);
            // The end is held in a long and clamped to 16384 before the -1, so a whole-row range,
            // whose end is int.MaxValue, passes at most 16383 to ToColumnName.
            long right = EndColumn;
            var rightStr = absoluteStr + CellAddressing.ToColumnName(
                  (System.Math.Abs(right) > 16384 ? 16384 : EndColumn) - 1);
            // Rows are stored zero-based and printed one-based, while the exclusive EndRow already
            // equals the last one-based row: Row 1 with RowCount 4 prints 2 and 5.
            var topStr = absoluteStr + (FirstRow + 1);
            long bottom = EndRow;
            var bottomStr = absoluteStr + (System.Math.Abs(bottom) > 1048576 ? 1048576 : EndRow);
            // Whole-row ranges print as row numbers only, such as 2:5. A range that is both
            // whole-row and whole-column prints the column names for indexes 0 and 16383.
            if (IsEntireRow)
            {
                if (IsEntireColumn)
                {
                    return absoluteStr + CellAddressing.ToColumnName(0) + ":" + absoluteStr + CellAddressing.ToColumnName(16383);
                }

                return topStr + ":" + bottomStr;
            }
            else
            {
                // Whole-column ranges print as the first and last column names without row
                // numbers.
                if (IsEntireColumn)
                {
                    return leftStr + ":" + rightStr;
                }

                // A one-cell range prints as a single reference; anything larger prints both
                // corners.
                if ((ColumnCount > 1) || (RowCount > 1))
                {
                    return leftStr + topStr + ":" + rightStr + bottomStr;
                }
                else
                {
                    return leftStr + topStr;
                }
            }
        }

        /// <summary>
        /// Compares all four fields exactly, so two empty ranges at different positions are not
        /// equal.
        /// </summary>
        public bool Equals(CellRange4 other)
        {
            return Row == other.Row && Column == other.Column && RowCount == other.RowCount && ColumnCount == other.ColumnCount;
        }

        /// <summary>
        /// Splits the range into ranges of a single column or a single row each.
        /// </summary>
        public System.Collections.Generic.List<CellRange4> SplitToSingles(Orientation3 orientation)
        {
            var result = new System.Collections.Generic.List<CellRange4>();
            // Orientation3.Column gives one range per column, each with the full height; any other
            // orientation gives one range per row, each with the full width. Example: Column 2
            // with ColumnCount 3 gives ranges at columns 2, 3 and 4.
            if (orientation == Orientation3.Column)
            {
                for (int index = 0; index < ColumnCount; index++)
                {
                    var t = new CellRange4(Row, Column, RowCount, ColumnCount);
                    t.Column += index;
                    t.ColumnCount = 1;
                    result.Add(t);
                }
            }
            else
            {
                for (int index = 0; index < RowCount; index++)
                {
                    var t = new CellRange4(Row, Column, RowCount, ColumnCount);
                    t.Row += index;
                    t.RowCount = 1;
                    result.Add(t);
                }
            }

            return result;
        }

        /// <summary>
        /// Orders ranges by top-left corner, row first and then column. Sizes are ignored, and
        /// equal corners return false in both directions.
        /// </summary>
        public bool IsBefore(CellRange4 other)
        {
            if (Row < other.Row)
            {
                return true;
            }
            if (Row == other.Row && Column < other.Column)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adjusts the rows when count rows are inserted at row. Example with Row 5 and RowCount 3
        /// (rows 5..7): inserting 2 at row 3 moves Row to 7, inserting at row 6 grows RowCount to
        /// 5, and inserting at row 8 or later changes nothing.
        /// </summary>
        public void ShiftRowsOnInsert(int row, int count)
        {
            // An insertion exactly at the first row pushes the range down rather than growing it.
            if (row <= rowIndex)
            {
                rowIndex += count;
            }
            else if (row < rowIndex + rowCount)
            {
                rowCount += count;
            }
        }

        /// <summary>
        /// Adjusts the rows when count rows are deleted from row. Example with Row 5 and RowCount 4
        /// (rows 5..8): deleting 2 at row 3 moves Row to 3; deleting 3 at row 4 leaves Row 4 and
        /// RowCount 9 - 7 = 2; deleting 10 at row 3 sets RowCount to 0; deleting 5 at row 7 removes
        /// min(5, 2) rows, leaving RowCount 2.
        /// </summary>
        public void ShiftRowsOnDelete(int row, int count)
        {
            if (row + count <= rowIndex)
            {
                rowIndex -= count;
            }
            else if (row <= rowIndex)
            {
                // The deletion starts at or above the range. If it ends inside the range, the
                // surviving tail moves up to start at row.
                if (row + count < rowIndex + rowCount)
                {
                    rowCount = rowIndex + rowCount - (row + count);
                    rowIndex = row;
                }
                else
                {
                    // The whole range is deleted. Only the count is zeroed, so Row keeps its old
                    // value and the range becomes empty.
                    rowCount = 0;
                }

            }
            else if (row < rowIndex + rowCount)
            {
                // A deletion that starts inside the range shrinks it by the deleted rows it holds.
                rowCount -= System.Math.Min(count, rowIndex + rowCount - row);
            }
        }

        /// <summary>
        /// Column version of ShiftRowsOnInsert with the same three cases: shift when inserting at
        /// or before the first column, grow when inserting inside, and otherwise leave the range
        /// unchanged.
        /// </summary>
        public void ShiftColumnsOnInsert(int column, int count)
        {
            if (column <= columnIndex)
            {
                columnIndex += count;
            }
            else if (column < columnIndex + columnCount)
            {
                columnCount += count;
            }
        }

        /// <summary>
        /// Column version of ShiftRowsOnDelete. Example with Column 2 and ColumnCount 3 (columns
        /// 2..4): deleting 1 at column 0 moves Column to 1, and deleting 2 at column 1 leaves
        /// Column 1 and ColumnCount 5 - 3 = 2.
        /// </summary>
        public void ShiftColumnsOnDelete(int column, int count)
        {
            if (column + count <= columnIndex)
            {
                columnIndex -= count;
            }
            else if (column <= columnIndex)
            {
                if (column + count < columnIndex + columnCount)
                {
                    columnCount = columnIndex + columnCount - (column + count);
                    columnIndex = column;
                }
                else
                {
                    columnCount = 0;
                }
            }
            else if (column < columnIndex + columnCount)
            {
                // A deletion that starts inside the range removes only the deleted columns that
                // fall inside it.
                columnCount -= System.Math.Min(count, columnIndex + columnCount - column);
            }
        }

        /// <summary>
        /// Applies an insertion described by range. For columns, the inserted block must span all
        /// of this range's rows; for rows, it must span all of its columns; otherwise this range is
        /// left unchanged.
        /// </summary>
        public void ShiftOnInsert(CellRange4 range, bool columns)
        {
            if (columns)
            {
                // Example: inserting columns with a block over rows 0..9 shifts a range in rows
                // 2..5, but a range in rows 8..12 is not fully spanned and keeps its place.
                if (range.FirstRow <= FirstRow && range.EndRow >= EndRow)
                {
                    ShiftColumnsOnInsert(range.FirstColumn, range.ColumnCount);
                }
            }
            else
            {
                if (range.FirstColumn <= FirstColumn && range.EndColumn >= EndColumn)
                {
                    ShiftRowsOnInsert(range.FirstRow, range.RowCount);
                }
            }
        }

        /// <summary>
        /// Deletion version of ShiftOnInsert, with the same rule that the deleted block must span
        /// this range across the other axis.
        /// </summary>
        public void ShiftOnDelete(CellRange4 range, bool columns)
        {
            if (columns)
            {
                if (range.FirstRow <= FirstRow && range.EndRow >= EndRow)
                {
                    ShiftColumnsOnDelete(range.FirstColumn, range.ColumnCount);
                }
            }
            else
            {
                if (range.FirstColumn <= FirstColumn && range.EndColumn >= EndColumn)
                {
                    ShiftRowsOnDelete(range.FirstRow, range.RowCount);
                }
            }
        }
    }

    /// <summary>
    /// Ordered, changeable list of CellRange4 values that wraps a List and adds text parsing,
    /// printing, containment checks and conversion to and from IntervalList.
    /// </summary>
    internal class RangeList : System.Collections.Generic.IList<CellRange4>
    {
        /// <summary>
        /// Row of the first stored range, not the smallest row in the list; -1 when the list is
        /// empty.
        /// </summary>
        public int FirstRow
        {
            get
            {
                if (ranges.Count == 0)
                {
                    return -1;
                }
                return ranges[0].Row;
            }
        }

        /// <summary>
        /// Column of the first stored range, not the smallest column in the list; -1 when the list
        /// is empty.
        /// </summary>
        public int FirstColumn
        {
            get
            {
                if (ranges.Count == 0)
                {
                    return -1;
                }
                return ranges[0].Column;
            }
        }

        /// <summary>
        /// The list constructors replace this list. The IEnumerable constructor copies the items;
        /// the List constructor keeps the caller's list itself.
        /// </summary>
        private readonly System.Collections.Generic.List<CellRange4> ranges = new System.Collections.Generic.List<CellRange4>();

        public RangeList()
        {
        }

        public RangeList(System.Collections.Generic.IEnumerable<CellRange4> items)
        {
            ranges = System.Linq.Enumerable.ToList(items);
        }

        /// <summary>
        /// Stores the given list by reference without copying, so later changes through either the
        /// caller or this object are visible to both.
        /// </summary>
        public RangeList(System.Collections.Generic.List<CellRange4> list)
        {
            ranges = list;
        }

        public int IndexOf(CellRange4 item)
        {
            return ranges.IndexOf(item);
        }

        public void Insert(int index, CellRange4 item)
        {
            ranges.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            ranges.RemoveAt(index);
        }

        public CellRange4 this[int index]
        {
            get
            {
                return ranges[index];
            }
            set
            {
                ranges[index] = value;
            }
        }
        /// <summary>
        /// Appends an item to the list.
        /// </summary>
        public void Add(CellRange4 item)
        {
            ranges.Add(item);
        }
        /// <summary>
        /// Clears the list.
        /// </summary>
        public void Clear()
        {
            ranges.Clear();
        }
        /// <summary>
        /// Determines whether the specified range is contained within the list.
        /// </summary>
        public bool Contains(CellRange4 item)
        {
            return ranges.Contains(item);
        }
        /// <summary>
        /// Determines whether each of the specified ranges is contained within a range of the list.
        /// </summary>
        public bool ContainsAll(System.Collections.Generic.IEnumerable<CellRange4> items)
        {
            return ContainsAllRanges(System.Linq.Enumerable.ToList(items));
        }
        /// <summary>
        /// Determines whether each of the specified ranges is contained within a range of the list.
        /// </summary>
        public bool ContainsAllRanges(System.Collections.Generic.List<CellRange4> items)
        {
            // Each item must fit wholly inside one range of the list. An item covered only by two
            // adjacent ranges together counts as not contained, and an empty items list returns
            // true.
            foreach (var r in items)
            {
                bool contained = false;
                foreach (var c in ranges)
                {
                    if (c.Contains(r))
                    {
                        contained = true;
                        break;
                    }
                }
                if (!contained)
                {
                    return false;
                }
            }

            return true;
        }

        public void CopyTo(CellRange4[] array, int arrayIndex)
        {
            ranges.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return ranges.Count; }
        }

        /// <summary>
        /// Returns false, since every IList member changes the list.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(CellRange4 item)
        {
            return ranges.Remove(item);
        }

        public System.Collections.Generic.IEnumerator<CellRange4> GetEnumerator()
        {
            return ranges.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.IEnumerable)ranges).GetEnumerator();
        }
        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            // Items are joined with single spaces, which matches Parse's default separator.
            var sb = new System.Text.StringBuilder();
            foreach (var item in this)
            {
                if (sb.Length > 0)
                {
                    sb.Append(" ");
                }

                sb.Append(item.ToString());
            }
            return sb.ToString();
        }
        /// <summary>
        /// Converts the current <see cref="RangeList"/> to a <see cref="IntervalList"/>.
        /// </summary>
        public IntervalList ToSet()
        {
            // Adds each range through IntervalList.AddRegion in list order.
            var result = new IntervalList();
            foreach (var range in this)
            {
                result.AddRegion(range);
            }
            return result;
        }
        /// <summary>
        /// Returns a range list from a <see cref="IntervalList"/>.
        /// </summary>
        public static RangeList FromSet(IntervalList reference)
        {
            // Returns null, not an empty list, for a null or empty set.
            if (reference == null || reference.IsEmpty)
            {
                return null;
            }
            var result = new RangeList();
            for (int i = 0; i < reference.Count; i++)
            {
                // Each entry of the set is a column span whose Formats hold the row spans over
                // those columns, and each pair of spans becomes one range.
                var area = reference[i];
                int firstColumn = area.Start;
                int columnCount = area.Length;
                // A span that starts at 0 with length 16384 becomes -1, which Normalize then
                // widens to start 0 and count int.MaxValue. The row check below does the same for
                // length 1048576.
                if (firstColumn == 0 && columnCount == 16384)
                {
                    firstColumn = -1;
                    columnCount = -1;
                }
                for (int j = 0; j < area.Formats.Count; j++)
                {
                    var firstRow = area.Formats[j].Start;
                    var rowCount = area.Formats[j].Length;
                    if (firstRow == 0 && rowCount == 1048576)
                    {
                        firstRow = -1;
                        rowCount = -1;
                    }

                    // Spans of zero length are dropped, so no empty range enters the result.
                    if (rowCount != 0 && columnCount != 0)
                    {
                        var range = new CellRange4(firstRow, firstColumn, rowCount, columnCount);
                        range.Normalize();
                        result.Add(range);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a <see cref="RangeList"/> from a string.
        /// </summary>
        public static RangeList Parse(string text, RangeSeparator separator = RangeSeparator.Space)
        {
            // Null or empty text returns null, and so does text made only of separators, caught
            // after the split.
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            var splitBy = new char[] { ' ' };
            if (separator == RangeSeparator.Comma)
            {
                splitBy = new char[] { ',' };
            }
            // RemoveEmptyEntries drops the empty tokens that repeated separators would produce, so
            // "A1  B2" yields two items.
            var items = text.Split(splitBy, System.StringSplitOptions.RemoveEmptyEntries);

            if (items.Length == 0)
            {
                return null;
            }
            var result = new RangeList();
            foreach (var item in items)
            {
                result.Add(CellRange4.Parse(item));
            }
            return result;
        }

        /// <summary>
        /// The copy gets its own list, and because CellRange4 is a struct each range is copied too;
        /// later changes to either list leave the other unchanged.
        /// </summary>
        public RangeList Clone()
        {
            var list = new System.Collections.Generic.List<CellRange4>();
            foreach (var x in this)
            {
                list.Add(x);
            }
            return new RangeList(list);
        }
    }

    /// <summary>
    /// Plain pair of ints compared field by field; the constructor names them start and length.
    /// </summary>
    internal struct IntPair : System.IEquatable<IntPair>
    {
        public int First;

        public int Second;

        public IntPair(int start, int length)
        {
            First = start;
            Second = length;
        }

        public bool Equals(IntPair other)
        {
            return First == other.First && Second == other.Second;
        }
    }

    internal static class RangeKinds
    {
        /// <summary>
        /// Returns one flag per kind found. A range covering both axes adds Sheet only, one
        /// covering every row adds Column, one covering every column adds Row, and anything else
        /// adds Cell. Null returns None.
        /// </summary>
        public static RangeKind GetKinds(System.Collections.Generic.IEnumerable<CellRange4> ranges)
        {
            if (ranges == null)
            {
                return RangeKind.None;
            }

            var retVal = RangeKind.None;
            foreach (var item in ranges)
            {
                if (item.IsEntireRow && item.IsEntireColumn)
                {
                    retVal |= RangeKind.Sheet;
                }
                else if (item.IsEntireColumn)
                {
                    retVal |= RangeKind.Column;
                }
                else if (item.IsEntireRow)
                {
                    retVal |= RangeKind.Row;
                }
                else
                {
                    retVal |= RangeKind.Cell;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Compares every pair once, so the work grows with the square of the count. Ranges overlap
        /// only if they share area, so touching edges do not count. Example: columns 0..4 by rows
        /// 0..4, and columns 4..6 by rows 2..3, share cells and return true.
        /// </summary>
        public static bool HasOverlap(System.Collections.Generic.IEnumerable<CellRange4> ranges)
        {
            System.Collections.Generic.List<CellRange4> list = System.Linq.Enumerable.ToList(ranges);
            for (int i = 0; i < list.Count - 1; i++)
            {
                for (int j = i + 1; j < list.Count; j++)
                {
                    if (list[j].EndColumn > list[i].FirstColumn)
                    {
                        if (list[j].EndRow > list[i].FirstRow)
                        {
                            if (list[j].FirstColumn < list[i].EndColumn)
                            {
                                if (list[j].FirstRow < list[i].EndRow)
                                {
                                    return true;
                                }
                            }
                        }

                    }

                }
            }

            return false;
        }

    }

    /// <summary>
    /// Dictionary using weak references.
    /// </summary>
    internal class WeakDictionary<TKey, TValue> where TKey : class where TValue : class
    {
        /// <summary>
        /// Finds keys by reference identity with a linear scan, not by Equals or hash code. Returns
        /// null when the key is missing or its value has been collected.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                foreach (var item in entries)
                {
                    if ((object)item.Key == (object)key)
                    {
                        return item.Value;
                    }
                }

                return null;
            }
            // The setter replaces the value of an existing entry in place, or calls Add, which
            // first prunes dead entries.
            set
            {
                foreach (var item in entries)
                {
                    if ((object)item.Key == (object)key)
                    {
                        item.Value = value;
                        return;
                    }
                }

                Add(key, value);
            }
        }

        /// <summary>
        /// Count prunes dead entries first, so it can drop between calls without any Remove.
        /// </summary>
        public int Count
        {
            get
            {
                RemoveDeadEntries();
                return entries.Count;
            }
        }

        /// <summary>
        /// A missing key and a collected value both read as null, so TryGetValue returns false for
        /// either.
        /// </summary>
        public bool TryGetValue(TKey key, out TValue value)
        {
            value = this[key];
            return value != null;
        }
        
        /// <summary>
        /// Throws ArgumentException when a live value already exists under the same key reference.
        /// Dead entries are pruned first, so a key whose value was collected can be added again.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            RemoveDeadEntries();
            if (ContainsKey(key))
            {
                throw new System.ArgumentException(Resources.ResourceStrings.ExceptionCoreKeyExist2);
            }
            entries.Add(new WeakEntry(key, value));
        }

        public void Clear()
        {
            entries.Clear();
        }
        /// <summary>
        /// Determines whether the dictionary contains a specified key.
        /// </summary>
        public bool ContainsKey(TKey key)
        {
            // A key whose entry still exists but whose value was collected counts as absent.
            return this[key] != null;
        }
        /// <summary>
        /// Removes an element with the specified key from the dictionary.
        /// </summary>
        public bool Remove(TKey key)
        {
            // Removes only the first matching entry and returns as soon as it finds it, so the
            // list is not enumerated again after it changes.
            foreach (var item in entries)
            {
                if ((object)item.Key == (object)key)
                {
                    return entries.Remove(item);
                }
            }

            return false;
        }

        /// <summary>
        /// Walks by index and advances only when nothing was removed, because RemoveAt shifts the
        /// next entry into the current slot.
        /// </summary>
        private void RemoveDeadEntries()
        {
            int index = 0;
            while (index < entries.Count)
            {
                if (!entries[index].IsAlive)
                {
                    entries.RemoveAt(index);
                }
                else
                {
                    index++;
                }
            }

        }

        /// <summary>
        /// Entries stay in insertion order with no index, so each lookup takes time in proportion
        /// to the count.
        /// </summary>
        private readonly System.Collections.Generic.List<WeakEntry> entries = new System.Collections.Generic.List<WeakEntry>();
        public WeakDictionary()
        {
        }
        /// <summary>
        /// Represents a pair of a weak reference to a key and a weak reference to a value.
        /// </summary>
        private sealed class WeakEntry
        {
            /// <summary>
            /// Neither reference keeps its object alive, so an entry lasts only while the caller
            /// holds both the key and the value elsewhere.
            /// </summary>
            private readonly System.WeakReference keyReference;
            private System.WeakReference valueReference;
            /// <summary>
            /// True if the references are alive.
            /// </summary>
            public bool IsAlive
            {
                get
                {
                    // An entry is dead as soon as either its key or its value has been collected.
                    return keyReference.IsAlive && valueReference.IsAlive;
                }
            }
            /// <summary>
            /// Gets the key.
            /// </summary>
            public TKey Key
            {
                get
                {
                    if (keyReference.IsAlive)
                    {
                        return keyReference.Target as TKey;
                    }
                    return null;
                }
            }

            /// <summary>
            /// Gets or sets the value.
            /// </summary>
            public TValue Value
            {
                get
                {
                    if (valueReference.IsAlive)
                    {
                        return valueReference.Target as TValue;
                    }
                    return null;
                }
                set
                {
                    // Setting a value swaps in a new weak reference, and the old value is no
                    // longer reachable through this entry.
                    valueReference = new System.WeakReference(value);
                }
            }

            public WeakEntry(TKey key, TValue value)
            {
                this.keyReference = new System.WeakReference(key);
                this.valueReference = new System.WeakReference(value);
            }
        }
    }

    /// <summary>
    /// Represents the location of a point.
    /// </summary>
    internal struct DoublePoint : System.IEquatable<DoublePoint>
    {
        /// <summary>
        /// Gets or sets the x-coordinate of this <see cref="DoublePoint"/>.
        /// </summary>
        public double X;
        /// <summary>
        /// Gets or sets the y-coordinate of this <see cref="DoublePoint"/>.
        /// </summary>
        public double Y;

        public DoublePoint(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        public bool Equals(DoublePoint other)
        {
            // Exact comparison of doubles, so values that differ only by rounding compare unequal.
            return X == other.X && Y == other.Y;
        }
        /// <summary>
        /// Translates a point by the specified amount.
        /// </summary>
        public void Translate(double dx, double dy)
        {
            // Changes this value in place. DoublePoint is a struct, so calling this on a copy,
            // such as one taken from DoubleRect.Location, leaves the source unchanged.
            X += dx;
            Y += dy;
        }

        /// <summary>
        /// Scales a point by the specified amount.
        /// </summary>
        public void Scale(double sx, double sy)
        {
            // Multiplies each coordinate separately, which scales about the origin.
            X *= sx;
            Y *= sy;
        }
    }

    /// <summary>
    /// Stores a pair of floating-point numbers, typically the width and height of a rectangle.
    /// </summary>

    internal struct DoubleSize
    {
        /// <summary>
        /// Gets or sets the width component of this instance.
        /// </summary>
        public double Width;
        /// <summary>
        /// Gets or sets the height component of this instance.
        /// </summary>
        public double Height;

        public DoubleSize(double width, double height)
        {
            this.Width = width;
            this.Height = height;
        }

        public void Scale(double sx, double sy)
        {
            // Scales width and height separately; no position is involved.
            this.Width *= sx;
            this.Height *= sy;
        }
        /// <summary>
        /// Converts to a <see cref="System.Drawing.SizeF"/>.
        /// </summary>
        public System.Drawing.SizeF ToSizeF()
        {
            // Narrowing to float can lose precision for large or finely divided values.
            return new System.Drawing.SizeF((float)this.Width, (float)this.Height);
        }
        /// <summary>
        /// Converts a <see cref="System.Drawing.SizeF"/> to a <see cref="DoubleSize"/>.
        /// </summary>
        public static DoubleSize FromSizeF(System.Drawing.SizeF size)
        {
            // Widening from float to double is exact.
            return new DoubleSize(size.Width, size.Height);
        }
    }

    /// <summary>
    /// Stores a set of four floating-point numbers that represent the location and size of a rectangle.
    /// </summary>
    internal struct DoubleRect
    {
        /// <summary>
        /// The x-coordinate of the upper-left corner of this structure.
        /// </summary>
        public double X;
        /// <summary>
        /// The y-coordinate of the upper-left corner of this structure.
        /// </summary>
        public double Y;
        /// <summary>
        /// Gets width.
        /// </summary>
        public double Width;
        /// <summary>
        /// Gets height.
        /// </summary>
        public double Height;

        /// <summary>
        /// Gets the x-coordinate of the left edge.
        /// </summary>
        public double Left
        {
            get
            {
                return X;
            }
        }
        /// <summary>
        /// Gets the x-coordinate of the right edge.
        /// </summary>
        public double Right
        {
            get
            {
                // Right and Bottom are derived on each read from position and size, so changing
                // Width moves Right.
                return X + Width;
            }
        }
        /// <summary>
        /// Gets the y-coordinate of the top edge.
        /// </summary>
        public double Top
        {
            get
            {
                return Y;
            }
        }
        /// <summary>
        /// Gets the y-coordinate of the bottom edge.
        /// </summary>
        public double Bottom
        {
            get
            {
                return Y + Height;
            }
        }
        /// <summary>
        /// Gets the coordinates of the top-left corner of this rectangle.
        /// </summary>
        public DoublePoint Location
        {
            get
            {
                // Location and Size return new values, so changing them does not change this
                // rectangle.
                return new DoublePoint(X, Y);
            }
        }
        /// <summary>
        /// Gets the size of this rectangular region.
        /// </summary>
        public DoubleSize Size
        {
            get
            {
                return new DoubleSize(Width, Height);
            }
        }

        public DoubleRect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
        /// <summary>
        /// Translates the rectangle by the specified amount.
        /// </summary>
        public void Offset(double dx, double dy)
        {
            X += dx;
            Y += dy;
        }
        /// <summary>
        /// Scales the rectangle by the specified amount.
        /// </summary>
        public void Scale(double sx, double sy)
        {
            // Scales position and size together about the origin: a rectangle at X 2 with Width 3,
            // scaled by 2, becomes X 4 with Width 6.
            X *= sx;
            Width *= sx;
            Y *= sy;
            Height *= sy;
        }
        /// <summary>
        /// Determines whether this rectangle intersects with the specified rectangle, which may have a zero width or height.
        /// </summary>
        public bool IntersectsWith(DoubleRect other)
        {
            // A zero-size other is treated as a point, and a zero-width or zero-height other as a
            // line. Tests on a degenerate axis are inclusive, so a point or line lying on an edge
            // still counts. Example: for this X 0 with Width 10 and a point at X 10, Right <
            // other.Left becomes 10 < 10, which is false, so the x test passes.
            if (other.Width == 0 && other.Height == 0)
            {
                if (Right < other.Left ||
                    Bottom < other.Top ||
                    Left > other.Right ||
                    Top > other.Bottom)
                {
                    return false;
                }
                return true;
            }
            else if (other.Width == 0)
            {
                // A vertical line: x is compared inclusively and y strictly.
                if (Right < other.Left ||
                    Bottom <= other.Top ||
                    Left > other.Right ||
                    Top >= other.Bottom)
                {
                    return false;
                }
                return true;
            }
            else if (other.Height == 0)
            {
                // A horizontal line: y is compared inclusively and x strictly.
                if (Right <= other.Left ||
                    Bottom < other.Top ||
                    Left >= other.Right ||
                    Top > other.Bottom)
                {
                    return false;
                }
                return true;
            }
            else
            {
                // Two areas: every comparison is strict, so rectangles that share only an edge do
                // not intersect.
                if (Right <= other.Left ||
                    Bottom <= other.Top ||
                    Left >= other.Right ||
                    Top >= other.Bottom)
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Determines whether this rectangle intersects with the specified rectangle.
        /// </summary>
        public bool OverlapsStrictly(DoubleRect other)
        {
            // Unlike IntersectsWith, this uses the strict test whatever the other's size, so
            // touching edges never count.
            if (Right <= other.Left ||
                 Bottom <= other.Top ||
                 Left >= other.Right ||
                 Top >= other.Bottom)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the intersection of this rectangle with the specified rectangle.
        /// </summary>
        public DoubleRect Intersect(DoubleRect other)
        {
            // Returns default(DoubleRect), all zero, as soon as either axis has no positive
            // overlap. The x axis is checked first, so y is not computed when x already fails.
            var left = System.Math.Max(Left, other.Left);
            var right = System.Math.Min(Right, other.Right);

            if (left >= right)
            {
                return default(DoubleRect);
            }

            var top = System.Math.Max(Top, other.Top);
            var bottom = System.Math.Min(Bottom, other.Bottom);

            if (top >= bottom)
            {
                return default(DoubleRect);
            }

            return new DoubleRect(left, top, right - left, bottom - top);
        }

        public void Shift(double dx, double dy)
        {
            // Same as Offset.
            this.Offset(dx, dy);
        }

        public void Inflate(double amount)
        {
            // Grows by amount on all four sides, so Width and Height each grow by twice the
            // amount; a negative amount shrinks the rectangle.
            InflateEdges(amount, amount, amount, amount);
        }

        public void InflateXY(double dx, double dy)
        {
            InflateEdges(dx, dy, dx, dy);
        }

        /// <summary>
        /// Inflates this rectangle by the specified amounts.
        /// </summary>
        public void InflateEdges(double left, double top, double right, double bottom)
        {
            // Example: a 10 by 10 rectangle at (0, 0) inflated by -4 becomes (4, 4) with size 2 by
            // 2. Inflated by -5 it gets X 5 and Width 0, so the check below resets it.
            X -= left;
            Y -= top;
            Width = Width + left + right;
            Height = Height + top + bottom;
            // A rectangle shrunk to zero or negative size becomes the all-zero rectangle rather
            // than staying at its shifted position.
            if (Width <= 0 || Height <= 0)
            {
                X = 0;
                Y = 0;
                Width = 0;
                Height = 0;
            }
        }
        /// <summary>
        /// Determines whether a coordinate specified by its x and y coordinates is contained within this rectangle.
        /// </summary>
        public bool Contains(double x, double y)
        {
            // Half-open: points on the left or top edge are inside, points on the right or bottom
            // edge are not.
            if (x >= Left && x < Right && y >= Top && y < Bottom)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Determines whether a coordinate represented by the provided point is contained within this rectangle.
        /// </summary>
        public bool ContainsPoint(DoublePoint point)
        {
            return Contains(point.X, point.Y);
        }
        /// <summary>
        /// Determines whether this rectangle contains the specified rectangle.
        /// </summary>
        public bool ContainsRect(DoubleRect other)
        {
            // All edges are inclusive, so a rectangle contains itself.
            return Left <= other.Left &&
                 Right >= other.Right &&
                 Top <= other.Top &&
                 Bottom >= other.Bottom;
        }
    }

    /// <summary>
    /// Provides streams for image URIs or image data.
    /// </summary>
    internal abstract class StreamProvider
    {
        /// <summary>
        /// One provider for the whole process. Only subclasses can assign it through the protected
        /// setter, and it stays null until one does.
        /// </summary>
        private static StreamProvider current;
        public static StreamProvider Current
        {
            get { return current; }
            protected set
            {
                current = value;
            }
        }

        /// <summary>
        /// Takes one string that can be either an image URI or image data; telling the two apart is
        /// up to the subclass.
        /// </summary>
        public abstract System.IO.Stream OpenStream(string imageUriOrData);
    }

    /// <summary>
    /// Represents a collection that maps from <see cref="int"/> to text runs.
    /// </summary>
    internal class RichTextRuns2
    {
        /// <summary>
        /// Maps an integer id to its ordered list of text fragments.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>> runs = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>>();

        public bool HasRuns(int id)
        {
            return runs.ContainsKey(id);
        }

        public bool RemoveRuns(int id)
        {
            return runs.Remove(id);
        }
        /// <summary>
        /// Returns the text of the specified characters.
        /// </summary>
        public string GetText(int id)
        {
            System.Collections.Generic.List<string> list = null;
            // Returns null for a missing id, a null list or an empty list. Otherwise it joins the
            // fragments in order with no separator, so "ab" and "cd" give "abcd".
            if (runs.TryGetValue(id, out list) && list != null && list.Count > 0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (var item in list)
                {
                    sb.Append(item);
                }

                return sb.ToString();
            }

            return null;
        }

        /// <summary>
        /// Returns the text fragments of the specified characters.
        /// </summary>
        public System.Collections.Generic.List<string> GetRuns(int id)
        {
            // Returns the stored list itself, so changes made to it change the stored runs.
            System.Collections.Generic.List<string> list = null;
            if (runs.TryGetValue(id, out list))
            {
                return list;
            }

            return null;
        }

        public void Add(int id, System.Collections.Generic.List<string> runs)
        {
            // Replaces any list already stored under id instead of appending to it; the parameter
            // named runs hides the field, hence this.runs.
            this.runs[id] = runs;
        }
        /// <summary>
        /// Adds a text fragment to the specified characters.
        /// </summary>
        public void AppendRun(int id, string str)
        {
            // Creates the list on first use so AppendRun also works for a new id.
            if (!runs.ContainsKey(id))
            {
                System.Collections.Generic.List<string> run = new System.Collections.Generic.List<string>();
                runs.Add(id, run);
            }

            runs[id].Add(str);
        }
    }

    /// <summary>
    /// Half-open segment [Start, End), so Length is End - Start and a segment whose Start equals
    /// End is empty.
    /// </summary>
    internal struct IndexSpan : System.IEquatable<IndexSpan>
    {
        /// <summary>
        /// Start position of a segment.
        /// </summary>
        public int Start;
        /// <summary>
        /// The end position of a segment.
        /// </summary>
        public int End;
        /// <summary>
        /// Length of a segment.
        /// </summary>
        public int Length
        {
            get
            {
                return End - Start;
            }
            set
            {
                // Setting Length moves End and keeps Start, so Start must already hold its final
                // value.
                End = Start + value;
            }
        }

        public bool Equals(IndexSpan other)
        {
            return Start == other.Start && End == other.End;
        }
        /// <summary>
        /// Sets start and end.
        /// </summary>
        public void SetBounds(int start, int end)
        {
            Start = start;
            End = end;
        }
        /// <summary>
        /// Moves a segment.
        /// </summary>
        public void Shift(int pos)
        {
            Start += pos;
            // Only positive ends are clamped: if End is int.MaxValue and pos is 1, the sum wraps
            // to a negative value and is set back to int.MaxValue.
            if (End > 0)
            {
                End += pos;
                if (End < 0)
                {
                    // overflow
                    End = int.MaxValue;
                }
            }
            else
            {
                End += pos;
            }
        }
        /// <summary>
        /// Unions a specified segment with this one.
        /// </summary>
        /// <returns>True if segment was unioned, false if these segments don't intersect.</returns>
        public bool TryMerge(IndexSpan segment)
        {
            // Inclusive comparisons merge spans that only touch, so [0, 5) and [5, 8) become [0,
            // 8). With a gap between them it returns false and leaves this span unchanged.
            if (segment.Start <= End && segment.End >= Start)
            {
                Start = System.Math.Min(Start, segment.Start);
                End = System.Math.Max(End, segment.End);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Subtracts a segment.
        /// </summary>
        public bool SubtractSpan(IndexSpan segment)
        {
            return Subtract(segment.Start, segment.Length);
        }
        /// <summary>
        /// Subtracts a segment.
        /// </summary>
        public bool Subtract(int pos, int length)
        {
            // Removes the deleted stretch [pos, pos + length) and closes the gap. Example on [10,
            // 20): deleting from 12 with length 3 gives [10, 17); from 15 with length 10 gives
            // [10, 15); from 5 with length 10 gives [15, 20); from 5 with length 20 gives the
            // empty [10, 10). A deletion that does not overlap returns false and changes nothing,
            // even when it lies before the span.
            var end = pos + length;
            if (pos < End && end > Start)
            {
                if (pos <= Start)
                {
                    if (end < End)
                    {
                        Start = end;
                    }
                    else
                    {
                        End = Start;
                    }
                }
                else
                {
                    if (end < End)
                    {
                        End -= length;
                    }
                    else
                    {
                        End = pos;
                    }
                }
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Half-open segment carrying a Tag. Two spans merge only when their tags are equal, and two
    /// null tags count as equal.
    /// </summary>
    internal struct TaggedSpan<T> : System.IEquatable<TaggedSpan<T>> where T : System.IEquatable<T>
    {
        /// <summary>
        /// Start position of a segment.
        /// </summary>
        public int Start;
        /// <summary>
        /// The end position of a segment.
        /// </summary>
        public int End;
        /// <summary>
        /// Attributes of a segment.
        /// </summary>
        public T Tag;

        /// <summary>
        /// Length of a segment.
        /// </summary>
        public int Length
        {
            get
            {
                return End - Start;
            }
            set
            {
                End = Start + value;
            }
        }
        /// <summary>
        /// Sets start and end.
        /// </summary>
        public void SetBounds(int start, int end)
        {
            Start = start;
            End = end;
        }
        /// <summary>
        /// Moves a segment.
        /// </summary>
        public void Shift(int offset)
        {
            Start += offset;
            End += offset;
        }
        /// <summary>
        /// Determines whether the specified <see cref="TaggedSpan{T}"/> are equal.
        /// </summary>
        public bool Equals(TaggedSpan<T> other)
        {
            // Positions must match exactly, and the tags must both be null or compare equal
            // through T.Equals.
            if (Start == other.Start &&
                End == other.End &&
                (Tag == null && other.Tag == null ||
                 Tag != null && Tag.Equals(other.Tag)))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Unions a specified segment with this one and returns true if a union was possible.
        /// </summary>
        public bool TryMerge(TaggedSpan<T> other)
        {
            // As in IndexSpan.TryMerge, touching spans qualify. Overlapping spans with different
            // tags are not merged, and this span stays unchanged.
            if (other.Start <= End && other.End >= Start)
            {
                if ((Tag == null && other.Tag == null ||
                     Tag != null && Tag.Equals(other.Tag)))
                {
                    Start = System.Math.Min(Start, other.Start);
                    End = System.Math.Max(End, other.End);
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Unions a specified segment with this one modifying this segment and the parameter (this is faster).
        /// </summary>
        /// <returns>True if the segment was unioned, false if these segments don't intersect.</returns>
        public bool MergeOrTrimOther(ref TaggedSpan<T> other)
        {
            // With equal tags, this span absorbs other and returns true. With different tags, a
            // fully covered other returns true, an other that extends past this span on both sides
            // throws, and otherwise other is cut to the part outside this span and false is
            // returned. Example: this [5, 10) with an other [8, 15) under another tag leaves other
            // as [10, 15).
            if (other.Start <= End && other.End >= Start)
            {
                if (Tag.Equals(other.Tag))
                {
                    Start = System.Math.Min(Start, other.Start);
                    End = System.Math.Max(End, other.End);
                    return true;
                }
                else
                {
                    if (Start <= other.Start && End >= other.End)
                    {
                        return true;
                    }
                    else
                    {
                        if (other.Start < Start && other.End > End)
                        {
                            throw new System.ArgumentException("segment");
                        }

                        if (other.Start < Start)
                        {
                            other.SetBounds(other.Start, Start);
                        }
                        else if (other.End > End)
                        {
                            other.SetBounds(End, other.End);
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Subtracts a segment from this one.
        /// </summary>
        public bool SubtractSpan(IndexSpan segment)
        {
            // Takes an IndexSpan and uses its Start and Length.
            return Subtract(segment.Start, segment.Length);
        }
        /// <summary>
        /// Subtracts a segment from this one.
        /// </summary>
        public bool Subtract(int pos, int length)
        {
            // Same deletion rules and worked cases as IndexSpan.Subtract; the tag is never
            // changed.
            var end = pos + length;
            if (pos < End && end > Start)
            {
                if (pos <= Start)
                {
                    if (end < End)
                    {
                        Start = end;
                    }
                    else
                    {
                        End = Start;
                    }
                }
                else
                {
                    if (end < End)
                    {
                        End -= length;
                    }
                    else
                    {
                        End = pos;
                    }
                }
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Represents a segment that has attributes.
    /// </summary>
    /// <typeparam name="T">
    /// A type that is comparable and equatable.
    /// </typeparam>
    internal class SpanWithValues<T> : System.IEquatable<SpanWithValues<T>> where T : System.IComparable<T>, System.IEquatable<T>
    {
        /// <summary>
        /// Start position of the segment.
        /// </summary>
        public int Start;
        /// <summary>
        /// End position of the segment.
        /// </summary>
        public int End;
        /// <summary>
        /// Attributes of the segment.
        /// </summary>
        public SortedValueSet<T> Values;

        /// <summary>
        /// Length of the segment.
        /// </summary>
        public int Length
        {
            get
            {
                return End - Start;
            }
            set
            {
                End = Start + value;
            }
        }
        /// <summary>
        /// Sets start and end.
        /// </summary>
        public void SetBounds(int start, int end)
        {
            Start = start;
            End = end;
        }
        /// <summary>
        /// Moves a segment.
        /// </summary>
        public void Shift(int offset)
        {
            Start += offset;
            End += offset;
        }
        /// <summary>
        /// Clones this segment.
        /// </summary>
        public SpanWithValues<T> Clone()
        {
            var result = new SpanWithValues<T>();
            result.Start = Start;
            // Start is copied before Length because setting Length computes End from Start. The
            // value set is cloned, so the copy's set can change separately.
            result.Length = Length;
            if (Values != null) result.Values = Values.Clone();
            return result;
        }

        public bool Equals(SpanWithValues<T> obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (Start == obj.Start &&
                End == obj.End)
            {
                // Null and empty value sets count as equal, so a span with no values matches one
                // with an empty set at the same position.
                if (Values != null && obj.Values != null && Values.Equals(obj.Values))
                {
                    return true;
                }
                else if ((Values == null || Values.IsEmpty) &&
                         (obj.Values == null || obj.Values.IsEmpty))
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Represents a segment that has a sequence of attributes.
    /// </summary>
    /// <typeparam name="T">
    /// A type that is equatable.
    /// </typeparam>
    internal class SpanWithItems<T> : System.IEquatable<SpanWithItems<T>> where T : System.IEquatable<T>
    {
        /// <summary>
        /// Start position of a segment.
        /// </summary>
        public int Start;
        /// <summary>
        /// End position of a segment.
        /// </summary>
        public int End;
        /// <summary>
        /// Attributes of a segment.
        /// </summary>
        public ItemSequence<T> Items;

        /// <summary>
        /// Length of a segment.
        /// </summary>
        public int Length
        {
            get
            {
                return End - Start;
            }
            set
            {
                End = Start + value;
            }
        }
        /// <summary>
        /// Sets start and end.
        /// </summary>
        public void SetBounds(int start, int end)
        {
            Start = start;
            End = end;
        }
        /// <summary>
        /// Moves a segment.
        /// </summary>
        public void Shift(int offset)
        {
            Start += offset;
            End += offset;
        }
        /// <summary>
        /// Clones this segment.
        /// </summary>
        public SpanWithItems<T> Clone()
        {
            var result = new SpanWithItems<T>();
            result.Start = Start;
            // Start is copied before Length for the same reason as in SpanWithValues.Clone, and
            // Items is cloned only when present.
            result.Length = Length;
            if (Items != null) result.Items = Items.Clone();
            return result;
        }
        public bool Equals(SpanWithItems<T> other)
        {
            if (other == null)
            {
                return false;
            }

            if (Start == other.Start &&
                End == other.End)
            {
                // As in SpanWithValues.Equals, null and empty item sequences are treated alike.
                if (Items != null && other.Items != null && Items.Equals(other.Items))
                {
                    return true;
                }
                else if ((Items == null || Items.IsEmpty) &&
                         (other.Items == null || other.Items.IsEmpty))
                {
                    return true;
                }

            }

            return false;
        }
    }

    /// <summary>
    /// Represents a finite sorted set of data values in which every element is comparable and equatable.
    /// </summary>
    /// <typeparam name="T">
    /// A type that is comparable and equatable.
    /// </typeparam>
    internal class SortedValueSet<T> : System.IEquatable<SortedValueSet<T>> where T : System.IComparable<T>, System.IEquatable<T>
    {
        /// <summary>
        /// An array of elements.
        /// </summary>
        private T[] values;
        /// <summary>
        /// Gets the elements.
        /// </summary>
        public T[] Items
        {
            get
            {
                // Returns the internal array itself, not a copy, and it is null for a set that
                // never held elements or was emptied.
                return values;
            }
        }
        /// <summary>
        /// True if there is no element in the set. Otherwise, false.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return values == null || values.Length == 0;
            }
        }

        public SortedValueSet()
        {
        }

        public SortedValueSet(T item)
        {
            values = new T[1];
            values[0] = item;
        }

        public SortedValueSet(System.Collections.Generic.IEnumerable<T> items)
        {
            // Copies the items in the given order without sorting. Union, IntersectWith and
            // ExceptWith assume ascending order, so callers must pass sorted items or use AddRange
            // with sorted set to false.
            values = System.Linq.Enumerable.ToArray(items);
        }

        /// <summary>
        /// Determines whether this instance and another specified object have the same value.
        /// </summary>
        public bool Equals(SortedValueSet<T> other)
        {
            if (other == null)
            {
                return false;
            }

            // Null and empty arrays count as the same set. Otherwise elements are compared
            // position by position, which gives set equality only while both arrays are sorted.
            if (values == null || values.Length == 0)
            {
                if (other.values == null || other.values.Length == 0)
                {
                    return true;
                }

                return false;
            }

            if (other.values == null || values.Length != other.values.Length)
            {
                return false;
            }

            for (int i = 0;i < values.Length;i++)
            {
                if (!values[i].Equals(other.values[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns a value indicating whether this instance is equal to a specified object.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as SortedValueSet<T>);
        }
        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // XOR of element hashes ignores order, so sets that compare equal also get equal hash
            // codes.
            int i = 0;
            if (values != null)
            {
                foreach (var item in values)
                {
                    i ^= item.GetHashCode();
                }
            }
            return i;
        }
        /// <summary>
        /// Inserts specified items into the set.
        /// </summary>
        /// <param name="items">
        /// The items to insert into the set.
        /// </param>
        /// <param name="sorted">
        /// true to indicate that <paramref name="items"/> are sorted. Otherwise, false.
        /// </param>
        public void AddRange(System.Collections.Generic.IEnumerable<T> items, bool sorted)
        {
            // Unsorted input is sorted with Array.Sort, which uses IComparable<T>, before the
            // merge.
            if (items != null && System.Linq.Enumerable.Any(items))
            {
                var other = new SortedValueSet<T>();
                other.values = System.Linq.Enumerable.ToArray(items);
                if (!sorted)
                {
                    System.Array.Sort(other.values);
                }
                Union(other);
            }
        }
        /// <summary>
        /// Unites the current set with the specified one.
        /// </summary>
        public void Union(SortedValueSet<T> other)
        {
            if (other == null ||
                other.values == null ||
                other.values.Length == 0)
            {
                return;
            }

            // An empty set takes a copy of the other's array rather than sharing it.
            if (values == null || values.Length == 0)
            {
                values = new T[other.values.Length];
                System.Array.Copy(other.values, 0, values, 0, other.values.Length);
                return;
            }

            // Merges the two sorted arrays in one pass and writes a shared element once. Example:
            // [1, 3, 5] with [2, 3, 6] adds 1, 2, 3 and 5 in the loop, and then 6 from the tail
            // loop.
            var list = new System.Collections.Generic.List<T>();
            int i = 0;
            int j = 0;
            do
            {
                var curItem = values[i];
                var otherItem = other.values[j];
                T item;
                int rel = curItem.CompareTo(otherItem);
                if (rel < 0)
                {
                    item = curItem;
                    i++;
                }
                else if (rel > 0)
                {
                    item = otherItem;
                    j++;
                }
                else
                {
                    item = curItem;
                    i++;
                    j++;
                }

                list.Add(item);
            } while (i < values.Length && j < other.values.Length);

            // Whichever array still has elements adds them unchanged; only one can have leftovers,
            // because the loop ran until one of them ended.
            if (i < values.Length)
            {
                for (int k = i;k < values.Length;k++)
                {
                    list.Add(values[k]);
                }
            }
            else if (j < other.values.Length)
            {
                for (int k = j;k < other.values.Length;k++)
                {
                    list.Add(other.values[k]);
                }
            }

            values = list.ToArray();
        }
        /// <summary>
        /// Intersects the set with the specified one.
        /// </summary>
        public void IntersectWith(SortedValueSet<T> other)
        {
            // An empty set stays as it is. A null or empty other empties this set by setting
            // values to null.
            if (values == null || values.Length == 0)
            {
                return;
            }

            if (other == null ||
                other.values == null ||
                other.values.Length == 0)
            {
                values = null;
                return;
            }

            // Walks both sorted arrays and keeps only elements found in both. Example: [1, 3, 5]
            // with [3, 5, 7] keeps 3 and 5.
            var list = new System.Collections.Generic.List<T>();

            var curItem = values[0];
            var otherItem = other.values[0];
            int curInd = 0;
            int otherInd = 0;
            while (true)
            {
                var rel = curItem.CompareTo(otherItem);
                if (rel == 0)
                {
                    list.Add(curItem);
                    curInd++;
                    otherInd++;
                    if (curInd == values.Length || otherInd == other.values.Length)
                    {
                        break;
                    }

                    curItem = values[curInd];
                    otherItem = other.values[otherInd];
                }
                else if (rel < 0)
                {
                    curInd++;
                    if (curInd == values.Length)
                    {
                        break;
                    }

                    curItem = values[curInd];
                }
                else
                {
                    otherInd++;
                    if (otherInd == other.values.Length)
                    {
                        break;
                    }

                    otherItem = other.values[otherInd];
                }
            }

            // A result with no elements is stored as null, which IsEmpty and Equals treat as
            // empty.
            if (list.Count > 0)
            {
                values = list.ToArray();
            }
            else
            {
                values = null;
            }
        }
        /// <summary>
        /// Removes the elements of the specified set from this set.
        /// </summary>
        /// <param name="other">The set whose elements are removed.</param>
        public void ExceptWith(SortedValueSet<T> other)
        {
            // There is nothing to remove when either set is empty.
            if (values == null || values.Length == 0 ||
                other == null || other.values == null || other.values.Length == 0)
            {
                return;
            }

            var list = new System.Collections.Generic.List<T>();

            var curItem = values[0];
            var otherItem = other.values[0];
            int curInd = 0;
            int otherInd = 0;
            // Records whether any element matched. If none did, the set is left as it is and the
            // partial list is thrown away.
            bool inter = false;
            while (true)
            {
                // Example: [1, 3, 5] minus [3] keeps 1; 3 matches and uses up the other set, and
                // the tail loop below adds 5, giving [1, 5].
                var rel = curItem.CompareTo(otherItem);
                if (rel == 0)
                {
                    inter = true;
                    curInd++;
                    otherInd++;
                    if (curInd == values.Length || otherInd == other.values.Length)
                    {
                        break;
                    }

                    curItem = values[curInd];
                    otherItem = other.values[otherInd];
                }
                else if (rel < 0)
                {
                    list.Add(curItem);
                    curInd++;
                    if (curInd == values.Length)
                    {
                        break;
                    }

                    curItem = values[curInd];
                }
                else
                {
                    otherInd++;
                    if (otherInd == other.values.Length)
                    {
                        break;
                    }

                    otherItem = other.values[otherInd];
                }
            }

            if (inter == false)
            {
                return;
            }

            // The loop can stop before the end of this set. Elements from curInd on are kept,
            // including one that was compared but not yet added when the other set ran out.
            if (curInd < values.Length)
            {
                for (int i = curInd;i < values.Length;i++)
                {
                    list.Add(values[i]);
                }
            }

            if (list.Count > 0)
            {
                values = list.ToArray();
            }
            else
            {
                values = null;
            }
        }
        /// <summary>
        /// Gets a copy of this set.
        /// </summary>
        public SortedValueSet<T> Clone()
        {
            // Copies the array, so the clone's array is separate, while elements of reference type
            // are shared.
            var result = new SortedValueSet<T>();
            if (values != null && values.Length > 0)
            {
                result.values = new T[values.Length];
                System.Array.Copy(values, 0, result.values, 0, values.Length);
            }
            return result;
        }
        /// <summary>
        /// Gets a list of elements in this set.
        /// </summary>
        public System.Collections.Generic.List<T> ToList()
        {
            // Returns a new list each time, empty when the array is null.
            if (values == null)
            {
                return new System.Collections.Generic.List<T>();
            }

            return System.Linq.Enumerable.ToList(values);
        }
    }
}
