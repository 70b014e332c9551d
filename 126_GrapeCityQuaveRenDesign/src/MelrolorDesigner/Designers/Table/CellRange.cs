/*
 * Derives the smallest row and column rectangle that encloses a list of spanned items, and tests
 * whether those items fill that rectangle with no gaps. The list constructor sets both the bounds
 * and Cells, and CheckShape relies on both, so a range built from the four-integer constructor has
 * null Cells and cannot be checked.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.MelrolorDesigner.Designers.Table
{
    internal class CellRange
    {
        public int StartColumn { get; set; }
        public int EndColumn { get; set; }
        public int StartRow { get; set; }
        public int EndRow { get; set; }
        public List<atn> Cells { get; set; }

        public CellRange(int startColumn, int endColumn, int startRow, int endRow)
        {
            StartColumn = startColumn;
            EndColumn = endColumn;
            StartRow = startRow;
            EndRow = endRow;
        }

        public CellRange(List<atn> cells)
        {
            // An empty list gives bounds of -1. CheckShape then builds a 1x1 mask that nothing
            // marks, so it returns false.
            if (!cells.Any())
            {
                StartColumn = -1;
                EndColumn = -1;
                StartRow = -1;
                EndRow = -1;
                Cells = cells;
                return;
            }
            // Minimums start at int.MaxValue and maximums at -1, so the first item always replaces
            // them.
            int minRow = int.MaxValue;
            int minColumn = int.MaxValue;
            int maxRow = -1;
            int maxColumn = -1;
            foreach (atn cell in cells)
            {
                minRow = cell.FirstRow < minRow ? cell.FirstRow : minRow;
                minColumn = cell.FirstColumn < minColumn ? cell.FirstColumn : minColumn;
                maxRow = cell.LastRow > maxRow ? cell.LastRow : maxRow;
                maxColumn = cell.LastColumn > maxColumn ? cell.LastColumn : maxColumn;
            }
            StartColumn = minColumn;
            EndColumn = maxColumn;
            StartRow = minRow;
            EndRow = maxRow;
            Cells = cells;
        }

        public bool CheckShape()
        {
            int columnShift = StartColumn;
            int rowShift = StartRow;
            // The mask is zero-based, so each item's position is shifted by the range's start row
            // and column.
            bool[,] cellRangeMask = new bool[EndRow - StartRow + 1, EndColumn - StartColumn + 1];
            foreach (atn i in Cells)
            {
                int startColumn = i.FirstColumn - columnShift;
                int startRow = i.FirstRow - rowShift;
                int rowSpan = i.LastRow - i.FirstRow + 1;
                int columnSpan = i.LastColumn - i.FirstColumn + 1;
                for (int row = 0; row < rowSpan; row++)
                {
                    for (int column = 0; column < columnSpan; column++)
                    {
                        cellRangeMask[startRow + row, startColumn + column] = true;
                    }
                }
            }
            // Any unmarked slot is a gap, while overlapping items still pass. For example, items
            // spanning row 0 columns 0-1 and row 1 column 0 give a 2x2 mask whose row 1 column 1
            // stays false.
            foreach (var x in cellRangeMask)
            {
                if (!x)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
