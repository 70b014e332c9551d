/*
 * Presents a wrapped range as a sequence of single-column ranges. Enumerating it yields one
 * ColumnRangeSet per column, from left to right, and each one spans the wrapped range's full set
 * of rows. Count reports the number of columns, which is Width.
 */
using GrapeCity.SharpCells.MSApi;
using System.Collections;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class ColumnRangeSet : RangeWrapper
    {
        /// <summary>
        /// The enumerator starts before the first column, at -1. With Column 2 and Width 3,
        /// MoveNext succeeds three times, giving columns 2, 3 and 4, and then returns false.
        /// </summary>
        private class ColumnEnumerator : IEnumerator
        {
            private ColumnRangeSet range;
            private int firstRow;
            private int lastRow;
            private int currentColumn = -1;
            public ColumnEnumerator(ColumnRangeSet range)
            {
                this.range = range;
                firstRow = range.Row;
                // The last row is inclusive: Row 5 and Height 3 give rows 5 to 7. Both bounds are
                // captured once, here in the constructor.
                lastRow = range.Height + range.Row - 1;
            }
            public void Reset()
            {
                currentColumn = -1;
            }
            public object Current
            {
                get
                {
                    // Each read builds a new range for the current column.
                    return new ColumnRangeSet(Range.GetRange(range.Worksheet, firstRow, currentColumn, lastRow, currentColumn));
                }
            }
            public bool MoveNext()
            {
                if (currentColumn == -1)
                {
                    currentColumn = range.Column;
                    return true;
                }
                if (currentColumn < range.Column + range.Width - 1)
                {
                    currentColumn++;
                    return true;
                }
                return false;
            }
        }
        public ColumnRangeSet(Range range) : base(range)
        {
        }
        public override int Count => Width;
        public override IEnumerator GetEnumerator()
        {
            return new ColumnEnumerator(this);
        }
    }
}
