/*
 * Stores a region's cells as a list of Line2 objects, one per column, each holding values by row
 * index. Writes grow the list on demand, so a column past the last written one has no line and
 * reads as null. Row-wise edits are applied to every line, while column-wise edits add, clear or
 * remove whole lines. Range arguments are clamped to the lines that exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
#nullable enable
namespace GrapeCity.Documents.Excel.Template
{
    class LineList
    {
        private List<Line2> lines = new List<Line2>();
        private int firstIndex;
        private int lineSize;
        private SheetRegion owner;

        public IList<Line2> Lines
        {
            get
            {
                return lines;
            }
        }

        public int FirstIndex
        {
            get
            {
                return firstIndex;
            }
            set
            {
                firstIndex = value;
            }
        }

        public int LineSize
        {
            get
            {
                return lineSize;
            }
            set
            {
                lineSize = value;
            }
        }

        public SheetRegion Owner
        {
            get
            {
                return owner;
            }
            private set
            {
                owner = value;
            }
        }

        public LineList(SheetRegion owner)
        {
            this.owner = owner;
            Owner = owner;
        }

        /// <summary>
        /// Removes rows row to row+rowCount-1 from each existing column in the column range,
        /// without moving later rows up.
        /// </summary>
        public void ClearBlock(int row, int column, int rowCount, int columnCount)
        {
            for (int i = column; i < Math.Min(column + columnCount, lines.Count); i++)
            {
                lines[i].DeleteRange(row, rowCount);
            }
        }

        public void ClearRange(int start, int count)
        {
            for (int end = Math.Min(start + count, lines.Count), j = start; j < end; j++)
            {
                lines[j].Clear();
            }
        }

        /// <summary>
        /// Empties the row range in every column but keeps later rows at their indices, so a gap
        /// remains.
        /// </summary>
        public void DeleteRange(int start, int count)
        {
            foreach (Line2 line in lines)
            {
                line.DeleteRange(start, count);
            }
        }

        public void RemoveLines(int start, int count)
        {
            // Clamped so that a range running past the end removes only existing lines; e.g. with
            // 5 lines, RemoveLines(3, 4) removes indices 3 and 4.
            int end = Math.Min(start + count, lines.Count);
            if (end > start)
            {
                lines.RemoveRange(start, end - start);
            }
        }

        /// <summary>
        /// Removes the row range in every column and moves later rows up by count.
        /// </summary>
        public void DeleteAndShiftRange(int start, int count)
        {
            foreach (Line2 line in lines)
            {
                line.DeleteAndShift(start, count);
            }
        }

        public object ReadCellValue(int row, int column)
        {
            if (column >= lines.Count)
            {
                return null;
            }
            return lines[column].ReadValue(row);
        }

        public void InsertLines(int index, int count)
        {
            // Lines at or past the end are only created later by writes, so there is nothing to
            // shift here.
            if (index >= lines.Count)
            {
                return;
            }
            Line2[] inserted = new Line2[count];
            for (int i = 0; i < count; i++)
            {
                inserted[i] = new Line2(this);
            }
            lines.InsertRange(index, inserted);
        }

        /// <summary>
        /// Opens a gap of count empty rows at start in every column by moving later rows down.
        /// </summary>
        public void ShiftRangeRight(int start, int count)
        {
            foreach (Line2 line in lines)
            {
                line.InsertGap(start, count);
            }
        }

        public void WriteCellValue(int row, int column, object value)
        {
            // Pads with empty lines so that lines[column] exists; e.g. writing column 3 into a
            // list of 1 line adds 3 lines.
            EnsureLineCount(column + 1);
            lines[column].WriteValue(row, value);
        }

        private void EnsureLineCount(int count)
        {
            while (lines.Count < count)
            {
                lines.Add(new Line2(this));
            }
        }

        /// <summary>
        /// Takes the row extent from the largest exclusive end over all lines, which is 0 when no
        /// line holds a value, and the column extent from the line count.
        /// </summary>
        public CellRange4 GetLinesExtent()
        {
            int maxIndex = 0;
            foreach (Line2 line in lines)
            {
                int lastIndex = line.GetLastIndex();
                if (maxIndex < lastIndex)
                {
                    maxIndex = lastIndex;
                }
            }
            return new CellRange4(0, 0, maxIndex, lines.Count);
        }
    }
}
