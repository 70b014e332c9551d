/*
 * Tracks the bounds of a merged range and shifts them when a column is inserted or deleted or a
 * row is deleted. Each method returns true when the changed index lies inside the range and false
 * when it lies before or after it.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
    /// <summary>
    ///     Wrapper for the merged range.
    /// </summary>
    internal class CellRange : ICellRange
    {
        public CellRange(int startRowNumber, int startColumnNumber, int endRowNumber, int endColumnNumber)
        {
            StartRowNumber = startRowNumber;
            StartColumnNumber = startColumnNumber;
            EndRowNumber = endRowNumber;
            EndColumnNumber = endColumnNumber;
        }

        public int StartColumnNumber { get; private set; }
        public int StartRowNumber { get; private set; }

        public int EndColumnNumber { get; private set; }
        public int EndRowNumber { get; private set; }

        public bool InsertColumn(int columnNumber)
        {
            // A change after the last column leaves the bounds alone.
            if (columnNumber > this.EndColumnNumber)
                return false;
            // An insert at or after the start widens the range: columns 3 to 5 with an insert at 4
            // become 3 to 6 and return true, while an insert at 2 moves them to 4 to 6 and returns
            // false.
            var startsBeforeInserted = columnNumber >= this.StartColumnNumber;
            if (!startsBeforeInserted)
                this.StartColumnNumber += 1;
            this.EndColumnNumber += 1;
            return startsBeforeInserted;
        }

        public bool DeleteColumn(int columnNumber)
        {
            if (columnNumber > this.EndColumnNumber)
                return false;
            // A delete at 4 on columns 3 to 5 gives 3 to 4, and a delete at 2 gives 2 to 4 and
            // returns false.
            var startsBeforeInserted = columnNumber >= this.StartColumnNumber;
            if (!startsBeforeInserted)
                this.StartColumnNumber -= 1;
            this.EndColumnNumber -= 1;
            return startsBeforeInserted;
        }

        public bool DeleteRow(int rowNumber)
        {
            if (rowNumber > this.EndRowNumber)
                return false;
            // Rows follow the same rule as DeleteColumn.
            var startsBeforeInserted = rowNumber >= this.StartRowNumber;
            if (!startsBeforeInserted)
                this.StartRowNumber -= 1;
            this.EndRowNumber -= 1;
            return startsBeforeInserted;
        }
    }
}
