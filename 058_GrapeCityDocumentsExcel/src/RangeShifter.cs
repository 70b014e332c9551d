using System;

namespace GrapeCity.Documents.Excel
{
    internal static class RangeShifter
    {
        /// <summary>
        /// Exclusive upper bound for row indexes: a rectangle starting at or past it becomes an
        /// error, and one ending past it is cut so that its end equals this value.
        /// </summary>
        private const int MaxRow = 1048576;
        /// <summary>
        /// Exclusive upper bound for column indexes, used the same way as MaxRow in the column
        /// checks and clamps.
        /// </summary>
        private const int MaxColumn = 16384;

        /// <summary>
        /// Resolves a reference to an absolute rectangle by adding rowOffset and colOffset (the
        /// formula's anchor) only to the parts flagged relative. LastRow and LastColumn are
        /// inclusive, hence the +1 on the counts. Example: a relative row 2 with an absolute column
        /// 3 and an anchor at row 10, column 4 gives top 12 and left 3, one row by one column.
        /// </summary>
        private static CellRange4 GetConditionalFormatRange(CellReference formatCondition, int rowOffset, int colOffset)
        {
            int top = formatCondition.Row;
            int left = formatCondition.Column;
            int bottom = formatCondition.LastRow;
            int right = formatCondition.LastColumn;
            if (formatCondition.IsRowRelative)
                top += rowOffset;
            if (formatCondition.IsColumnRelative)
                left += colOffset;
            // The end corner of a range carries its own relative flags, so the two corners of one
            // range can shift by different amounts.
            if (formatCondition.IsRange)
            {
                if (formatCondition.IsLastRowRelative)
                    bottom += rowOffset;
                if (formatCondition.IsLastColumnRelative)
                    right += colOffset;
            }
            else
            {
                // A non-range reference ignores LastRow and LastColumn and collapses onto its
                // resolved start cell.
                bottom = top;
                right = left;
            }
            // Counts come from the inclusive ends: top 4 and bottom 6 give a height of 3.
            return new CellRange4(top, left, bottom - top + 1, right - left + 1);
        }

        /// <summary>
        /// Updates references after affectedRowCount rows are inserted at row curRow. A rectangle
        /// starting at or below curRow moves down; one that curRow falls strictly inside grows; one
        /// ending before curRow keeps its place. Example: rows 5..9 (Row 5, RowCount 5) become rows
        /// 8..12 when three rows are inserted at row 2, rows 5..12 when they are inserted at row 7,
        /// and stay at 5..9 when they are inserted at row 10. Every reference is then clamped and
        /// rewritten against the possibly moved anchor.
        /// </summary>
        public static bool InsertRows(FormulaBody sheetData, int curRow, int affectedRowCount, IWorksheet3 oldWorkbook, IWorksheet3 newWorkbook,
            int rowOffset, int colOffset, bool offsetCond = true)
        {
            bool result = false;
            // r and c keep the anchor as passed, so each reference is resolved against the
            // anchor's position before the insert, while rowOffset may change just below.
            int r = rowOffset;
            int c = colOffset;
            // With offsetCond false the anchor never moves and only the references are shifted.
            if (offsetCond && curRow <= rowOffset)
            {
                rowOffset += affectedRowCount;
                result = true;
            }

            //modify conditional formatting ranges
            foreach (var dxc in sheetData.Parsed.GetNodes<CellRangeToken>())
            {
                CellReference v = dxc.Reference;
                CellRange4 rect = GetConditionalFormatRange(v, r, c);
                // A reference is shifted only if its SheetName equals oldWorkbook's name, or it
                // has no SheetName and newWorkbook's name equals oldWorkbook's; references with an
                // end sheet are not shifted, but all tokens still reach the bounds checks and the
                // rewrite below.
                if ((v.SheetName == null ? newWorkbook.Name.Equals(oldWorkbook.Name) : v.SheetName.Equals(oldWorkbook.Name)) && !v.HasEndSheet)
                {
                    // The insertion is at or above the rectangle's top, so the whole rectangle
                    // moves down by the inserted count.
                    if (curRow <= rect.FirstRow)
                    {
                        rect.Offset(0, affectedRowCount);
                        result = true;
                    }
                    else if (curRow < rect.EndRow)
                    {
                        // curRow lies strictly inside the rectangle, so it grows by the inserted
                        // rows instead of moving.
                        rect.RowCount += affectedRowCount;
                        result = true;
                    }
                }
                // A rectangle starting at or past MaxRow, or ending at or before row 0, becomes an
                // error reference and is not clamped or rewritten.
                if (rect.FirstRow >= MaxRow || rect.EndRow <= 0)
                {
                    v.Flags = ReferenceFlags.Error;
                    dxc.Reference = v;
                    result = true;
                }
                else
                {
                    // fix bottom
                    if (rect.FirstRow < 0)
                    {
                        // Clip the part above row 0 while keeping the end fixed: Row -2 with
                        // RowCount 5 becomes Row 0 with RowCount 3.
                        rect.RowCount = rect.EndRow;
                        rect.Row = 0;
                    }
                    if (rect.EndRow > MaxRow)
                    {
                        // Cut the rectangle so it ends at MaxRow: a rectangle starting at MaxRow -
                        // 2 keeps two rows.
                        rect.RowCount = MaxRow - rect.FirstRow;
                    }
                    // SetFromRectangle receives the possibly moved anchor, whereas the rectangle
                    // was resolved from the original anchor held in r and c.
                    v.SetFromRectangle(rect, rowOffset, colOffset);
                    dxc.Reference = v;
                }
            }

            // ResetCaches runs only when the anchor or at least one reference changed.
            if (result)
                sheetData.ResetCaches();
            return result;
        }

        /// <summary>
        /// Updates references after affectedRowCount rows starting at curRow are deleted, so rowEnd
        /// below is the first row that survives under the block. A rectangle wholly below the block
        /// moves up. One whose top is deleted loses those rows and restarts at curRow. One whose
        /// middle or bottom is deleted shrinks. One lying wholly inside the block becomes an error.
        /// The anchor moves up when it lies below the block.
        /// </summary>
        public static bool DeleteRows(FormulaBody sheetData, int curRow, int affectedRowCount, IWorksheet3 oldWorkbook, IWorksheet3 newWorkbook,
            int rowOffset, int colOffset, bool offsetCond = true)
        {
            // When offsetCond is set and the anchor row is one of the deleted rows, false is
            // returned before any reference is examined, and nothing changes.
            if (offsetCond && rowOffset >= curRow && rowOffset < curRow + affectedRowCount)
                return false;

            bool result = false;
            int r = rowOffset;
            int c = colOffset;
            // The anchor moves up only when it is at or past rowEnd; an anchor above the deleted
            // block stays where it is.
            if (offsetCond && curRow + affectedRowCount <= rowOffset)
            {
                rowOffset -= affectedRowCount;
                result = true;
            }

            //modify conditional formatting ranges
            int rowEnd = curRow + affectedRowCount;
            foreach (var dxc in sheetData.Parsed.GetNodes<CellRangeToken>())
            {
                CellReference v = dxc.Reference;
                CellRange4 rect = GetConditionalFormatRange(v, r, c);
                if ((v.SheetName == null ? newWorkbook.Name.Equals(oldWorkbook.Name) : v.SheetName.Equals(oldWorkbook.Name)) && !v.HasEndSheet)
                {
                    if (curRow <= rect.FirstRow)
                    {
                        // The whole deleted block lies above the rectangle's top, so the rectangle
                        // just moves up by the deleted count.
                        if (rowEnd <= rect.FirstRow)
                        {
                            rect.Offset(0, -affectedRowCount);
                            result = true;
                        }
                        else if (rowEnd < rect.EndRow)
                        {
                            // The top of the rectangle is deleted: drop those rows and move the
                            // rest up to curRow. Example: rows 5..9 with rows 3..6 deleted (curRow
                            // 3, rowEnd 7) give tmp 2, RowCount 3 and Row 3, so old rows 7..9 now
                            // sit at 3..5.
                            int tmp = rowEnd - rect.FirstRow;
                            rect.RowCount -= tmp;
                            rect.Row = curRow;
                            result = true;
                        }
                        else
                        {
                            // The deleted block covers every row of the rectangle, so the
                            // reference becomes an error, and continue skips the clamping and the
                            // rewrite.
                            v.Flags = ReferenceFlags.Error;
                            dxc.Reference = v;
                            result = true;
                            continue;
                        }
                    }
                    else if (curRow < rect.EndRow)
                    {
                        // The deletion starts inside the rectangle; only the overlapping rows are
                        // removed. Example: rows 5..9 with rows 7..12 deleted (rowEnd 13) give tmp
                        // = min(13, 10) - 7 = 3, leaving rows 5..6.
                        int tmp = Math.Min(rowEnd, rect.EndRow) - curRow;
                        rect.RowCount -= tmp;
                        result = true;
                    }
                }

                // This is the same bounds test and clamp as in InsertRows, applied to every token
                // that did not continue above.
                if (rect.FirstRow >= MaxRow || rect.EndRow <= 0)
                {
                    v.Flags = ReferenceFlags.Error;
                    dxc.Reference = v;
                    result = true;
                }
                else
                {
                    // fix bottom
                    if (rect.FirstRow < 0)
                    {
                        rect.RowCount = rect.EndRow;
                        rect.Row = 0;
                    }
                    if (rect.EndRow > MaxRow)
                    {
                        rect.RowCount = MaxRow - rect.FirstRow;
                    }
                    // Written against the anchor, which has moved up if it was below the deleted
                    // rows.
                    v.SetFromRectangle(rect, rowOffset, colOffset);
                    dxc.Reference = v;
                }
            }

            if (result)
                sheetData.ResetCaches();
            return result;
        }

        /// <summary>
        /// Column counterpart of InsertRows: curCol and affectedColCount take the place of the row
        /// arguments, the anchor column moves right when it is at or past curCol, and rectangles
        /// move right or widen. Only columns are checked against the bounds. Example: columns 3..4
        /// (Column 3, ColumnCount 2) become 5..6 when two columns are inserted at column 1, and
        /// 3..6 when they are inserted at column 4.
        /// </summary>
        public static bool InsertColumns(FormulaBody sheetData, int curCol, int affectedColCount, IWorksheet3 oldWorkbook, IWorksheet3 newWorkbook,
            int rowOffset, int colOffset, bool offsetCond = true)
        {
            bool result = false;
            int r = rowOffset;
            int c = colOffset;
            if (offsetCond && curCol <= colOffset)
            {
                colOffset += affectedColCount;
                result = true;
            }

            //modify conditional formatting ranges
            foreach (var dxc in sheetData.Parsed.GetNodes<CellRangeToken>())
            {
                CellReference v = dxc.Reference;
                CellRange4 rect = GetConditionalFormatRange(v, r, c);
                if ((v.SheetName == null ? newWorkbook.Name.Equals(oldWorkbook.Name) : v.SheetName.Equals(oldWorkbook.Name)) && !v.HasEndSheet)
                {
                    if (curCol <= rect.FirstColumn)
                    {
                        // Every Offset call in this class passes the column shift first and the
                        // row shift second.
                        rect.Offset(affectedColCount, 0);
                        result = true;
                    }
                    else if (curCol < rect.EndColumn)
                    {
                        // curCol is strictly inside the rectangle's columns, so it widens instead
                        // of moving.
                        rect.ColumnCount += affectedColCount;
                        result = true;
                    }
                }
                // A rectangle starting at or past MaxColumn, or ending at or before column 0,
                // becomes an error reference.
                if (rect.FirstColumn >= MaxColumn || rect.EndColumn <= 0)
                {
                    v.Flags = ReferenceFlags.Error;
                    dxc.Reference = v;
                    result = true;
                }
                else
                {
                    // fix right
                    if (rect.FirstColumn < 0)
                    {
                        // Clip columns left of 0 while keeping the right end: Column -1 with
                        // ColumnCount 4 becomes Column 0 with ColumnCount 3.
                        rect.ColumnCount = rect.EndColumn;
                        rect.Column = 0;
                    }
                    if (rect.EndColumn > MaxColumn)
                    {
                        // Cut the rectangle so it ends at MaxColumn.
                        rect.ColumnCount = MaxColumn - rect.FirstColumn;
                    }

                    // The anchor passed here has moved right by affectedColCount if it was at or
                    // past curCol.
                    v.SetFromRectangle(rect, rowOffset, colOffset);
                    dxc.Reference = v;
                }
            }

            if (result)
                sheetData.ResetCaches();
            return result;
        }

        /// <summary>
        /// Column counterpart of DeleteRows for the columns from curCol up to colEnd - 1.
        /// Rectangles to the right of the block move left, partly covered ones shrink, and fully
        /// covered ones become errors. The anchor column moves left when it is at or past colEnd.
        /// As in InsertColumns, only columns are clamped.
        /// </summary>
        public static bool DeleteColumns(FormulaBody sheetData, int curCol, int affectedColCount, IWorksheet3 oldWorkbook, IWorksheet3 newWorkbook,
            int rowOffset, int colOffset, bool offsetCond = true)
        {
            // An anchor column inside the deleted block makes the method return false without
            // touching any reference.
            if (offsetCond && colOffset >= curCol && colOffset < curCol + affectedColCount)
                return false;

            bool result = false;
            int r = rowOffset;
            int c = colOffset;
            // Only an anchor at or beyond colEnd moves; one left of curCol keeps its column.
            if (offsetCond && curCol + affectedColCount <= colOffset)
            {
                colOffset -= affectedColCount;
                result = true;
            }

            //modify conditional formatting ranges
            int colEnd = curCol + affectedColCount;
            foreach (var dxc in sheetData.Parsed.GetNodes<CellRangeToken>())
            {
                CellReference v = dxc.Reference;
                CellRange4 rect = GetConditionalFormatRange(v, r, c);
                if ((v.SheetName == null ? newWorkbook.Name.Equals(oldWorkbook.Name) : v.SheetName.Equals(oldWorkbook.Name)) && !v.HasEndSheet)
                {
                    if (curCol <= rect.FirstColumn)
                    {
                        if (colEnd <= rect.FirstColumn)
                        {
                            // The deleted columns all lie left of the rectangle, so it slides left
                            // by their count.
                            rect.Offset(-affectedColCount, 0);
                            result = true;
                        }
                        else if (colEnd < rect.EndColumn)
                        {
                            // The left part of the rectangle is deleted. Example: columns 4..8
                            // with columns 2..5 deleted (colEnd 6) give tmp 2, ColumnCount 3 and
                            // Column 2, so old columns 6..8 sit at 2..4.
                            int tmp = colEnd - rect.FirstColumn;
                            rect.ColumnCount -= tmp;
                            rect.Column = curCol;
                            result = true;
                        }
                        else
                        {
                            // Every column of the rectangle is deleted; continue bypasses the
                            // bounds checks and the rewrite.
                            v.Flags = ReferenceFlags.Error;
                            dxc.Reference = v;
                            result = true;
                            continue;
                        }
                    }
                    else if (curCol < rect.EndColumn)
                    {
                        // The deletion begins inside the rectangle; Math.Min caps the removed
                        // count at the rectangle's right end when the block runs past it.
                        int tmp = Math.Min(colEnd, rect.EndColumn) - curCol;
                        rect.ColumnCount -= tmp;
                        result = true;
                    }
                }

                // The bounds test and column clamp are shared by all tokens that reached this
                // point.
                if (rect.FirstColumn >= MaxColumn || rect.EndColumn <= 0)
                {
                    v.Flags = ReferenceFlags.Error;
                    dxc.Reference = v;
                    result = true;
                }
                else
                {
                    // fix right
                    if (rect.FirstColumn < 0)
                    {
                        rect.ColumnCount = rect.EndColumn;
                        rect.Column = 0;
                    }
                    if (rect.EndColumn > MaxColumn)
                    {
                        rect.ColumnCount = MaxColumn - rect.FirstColumn;
                    }
                    v.SetFromRectangle(rect, rowOffset, colOffset);
                    dxc.Reference = v;
                }
            }

            if (result)
                sheetData.ResetCaches();
            return result;
        }

        /// <summary>
        /// Handles an atomicRowCount by atomicColCount block inserted at (atomicRow, atomicCol),
        /// where existing cells shift right when insertShiftsRight is true and down otherwise. A
        /// rectangle is adjusted only when the band of shifted cells spans all of its rows (right
        /// shift) or all of its columns (down shift). It then moves by the inserted size, or grows
        /// when the insertion point lies strictly inside it. A rectangle that shares only part of
        /// its extent with the band keeps its position, and both axes are clamped afterwards.
        /// </summary>
        public static bool InsertCells(FormulaBody sheetData,
            int atomicRow, int atomicCol, int atomicRowCount, int atomicColCount, bool insertShiftsRight, IWorksheet3 oldWorkbook, IWorksheet3 newWorkbook,
            int rowOffset, int colOffset, bool offsetCond = true)
        {
            //insert/delete cells shifts conditional formatting down/right
            var point = new CellRange4() { Row = atomicRow, Column = atomicCol, RowCount = atomicRowCount, ColumnCount = atomicColCount };
            // point is widened into the band of cells that move: for a right shift it covers the
            // inserted rows from atomicCol to the last column, and for a down shift the inserted
            // columns from atomicRow to the last row. Example: atomicCol 10 gives ColumnCount
            // MaxColumn - 10.
            if (insertShiftsRight)
            {
                point.ColumnCount = MaxColumn - atomicCol;
            }
            else
            {
                point.RowCount = MaxRow - atomicRow;
            }
            bool result = false;
            int r = rowOffset;
            int c = colOffset;
            // ContainsCell is given the column before the row; the anchor moves with the shifted
            // cells only when it lies inside the band.
            if (offsetCond && point.ContainsCell(colOffset, rowOffset))
            {
                if (insertShiftsRight)
                {
                    colOffset += atomicColCount;
                }
                else
                {
                    rowOffset += atomicRowCount;
                }
                result = true;
            }

            foreach (var dxc in sheetData.Parsed.GetNodes<CellRangeToken>())
            {
                CellReference v = dxc.Reference;
                CellRange4 rect = GetConditionalFormatRange(v, r, c);
                if ((v.SheetName == null ? newWorkbook.Name.Equals(oldWorkbook.Name) : v.SheetName.Equals(oldWorkbook.Name)) && !v.HasEndSheet)
                {
                    if (insertShiftsRight)
                    {
                        // The band must cover every row of the rectangle and start before its
                        // right end; a rectangle that shares only some rows with the band is not
                        // adjusted.
                        if (point.FirstRow <= rect.FirstRow && point.EndRow >= rect.EndRow && point.FirstColumn < rect.EndColumn)
                        {
                            // An insertion column strictly inside the rectangle widens it, and one
                            // at or left of its first column moves it. Example: columns 5..9 with
                            // two columns inserted at column 7 become 5..11, and with two inserted
                            // at column 3 they become 7..11.
                            if (point.FirstColumn > rect.FirstColumn)
                            {
                                rect.ColumnCount += atomicColCount;
                            }
                            else
                            {
                                rect.Offset(atomicColCount, 0);
                            }
                            result = true;
                        }
                    }
                    else
                    {
                        // This is the down-shift mirror of the test above, with columns deciding
                        // coverage and rows deciding position.
                        if (point.FirstColumn <= rect.FirstColumn && point.EndColumn >= rect.EndColumn && point.FirstRow < rect.EndRow)
                        {
                            if (point.FirstRow > rect.FirstRow)
                            {
                                rect.RowCount += atomicRowCount;
                            }
                            else
                            {
                                rect.Offset(0, atomicRowCount);
                            }
                            result = true;
                        }
                    }
                }

                // Rows are tested and clamped first, and the column test runs only when the rows
                // survive, so either axis alone can turn the reference into an error.
                if (rect.FirstRow >= MaxRow || rect.EndRow <= 0)
                {
                    v.Flags = ReferenceFlags.Error;
                    dxc.Reference = v;
                    result = true;
                }
                else
                {
                    // fix bottom
                    if (rect.FirstRow < 0)
                    {
                        rect.RowCount = rect.EndRow;
                        rect.Row = 0;
                    }
                    if (rect.EndRow > MaxRow)
                    {
                        rect.RowCount = MaxRow - rect.FirstRow;
                    }

                    // fix right
                    if (rect.FirstColumn >= MaxColumn || rect.EndColumn <= 0)
                    {
                        v.Flags = ReferenceFlags.Error;
                        dxc.Reference = v;
                        result = true;
                    }
                    else
                    {
                        if (rect.FirstColumn < 0)
                        {
                            rect.ColumnCount = rect.EndColumn;
                            rect.Column = 0;
                        }
                        if (rect.EndColumn > MaxColumn)
                        {
                            rect.ColumnCount = MaxColumn - rect.FirstColumn;
                        }
                        // The rectangle is written against the anchor as moved above.
                        v.SetFromRectangle(rect, rowOffset, colOffset);
                        dxc.Reference = v;
                    }
                }
            }

            if (result)
                sheetData.ResetCaches();
            return result;
        }

        /// <summary>
        /// Handles deleting the atomicRowCount by atomicColCount block at (atomicRow, atomicCol),
        /// where the cells beyond it shift left when deleteShiftsLeft is true and up otherwise.
        /// union is assigned from point and stretched to the sheet edge in the shift direction,
        /// covering the deleted cells and every cell that slides into their place. Rectangles whose
        /// rows (left shift) or columns (up shift) fall inside the band are narrowed, moved or
        /// turned into errors. Rectangles whose full width (left shift) or full height (up shift)
        /// lies in the deleted block lose the rows or columns that the band overlaps instead.
        /// </summary>
        public static bool DeleteCells(FormulaBody sheetData,
            int atomicRow, int atomicCol, int atomicRowCount, int atomicColCount, bool deleteShiftsLeft, IWorksheet3 oldWorkbook, IWorksheet3 newWorkbook,
            int rowOffset, int colOffset, bool offsetCond = true)
        {
            //insert/delete cells shifts conditional formatting down/right
            var point = new CellRange4() { Row = atomicRow, Column = atomicCol, RowCount = atomicRowCount, ColumnCount = atomicColCount };
            // point still describes only the deleted block here; when offsetCond is set and the
            // anchor is one of its cells, false is returned and nothing changes.
            if (offsetCond && point.ContainsCell(colOffset, rowOffset))
                return false;

            var union = point;
            if (deleteShiftsLeft)
            {
                union.ColumnCount = MaxColumn - atomicCol;
            }
            else
            {
                union.RowCount = MaxRow - atomicRow;
            }
            bool result = false;
            int r = rowOffset;
            int c = colOffset;
            // Anchors inside the deleted block already returned above, so an anchor found in union
            // is one of the cells that slide into the gap, and it moves back by the deleted count.
            if (offsetCond && union.ContainsCell(colOffset, rowOffset))
            {
                if (deleteShiftsLeft)
                {
                    colOffset -= atomicColCount;
                }
                else
                {
                    rowOffset -= atomicRowCount;
                }
                result = true;
            }

            foreach (var dxc in sheetData.Parsed.GetNodes<CellRangeToken>())
            {
                CellReference v = dxc.Reference;
                CellRange4 rect = GetConditionalFormatRange(v, r, c);
                if ((v.SheetName == null ? newWorkbook.Name.Equals(oldWorkbook.Name) : v.SheetName.Equals(oldWorkbook.Name)) && !v.HasEndSheet)
                {
                    if (deleteShiftsLeft)
                    {
                        // For a left shift, the first case requires the deleted block to be at
                        // least as tall as the rectangle.
                        if (point.RowCount >= rect.RowCount)
                        {
                            // The band must start before the rectangle's right end to reach it at
                            // all.
                            if (union.FirstColumn < rect.EndColumn)
                            {
                                // The band spans every row of the rectangle, so its columns are
                                // cut or slid as a unit.
                                if (union.FirstRow <= rect.FirstRow && union.EndRow >= rect.EndRow)
                                {
                                    if (union.FirstColumn > rect.FirstColumn)
                                    {
                                        // The deletion begins inside the rectangle: tmp counts the
                                        // rectangle's columns from union's first column up to the
                                        // nearer of point's and the rectangle's right ends, and
                                        // those columns are removed.
                                        int tmp = Math.Min(point.EndColumn, rect.EndColumn) - union.FirstColumn;
                                        rect.ColumnCount -= tmp;
                                    }
                                    else
                                    {
                                        // The deletion starts at or left of the rectangle; tmp is
                                        // the number of its leading columns that are deleted, and
                                        // zero or less means the whole deletion lies to its left.
                                        int tmp = Math.Min(point.EndColumn, rect.EndColumn) - rect.FirstColumn;
                                        if (tmp <= 0)
                                        {
                                            // None of the rectangle's columns are deleted, so it
                                            // slides left by the deleted width.
                                            rect.Offset(-atomicColCount, 0);
                                        }
                                        else
                                        {
                                            rect.ColumnCount -= tmp;
                                            // No columns remain, so the reference becomes an
                                            // error, and continue skips the bounds checks.
                                            if (rect.ColumnCount <= 0)
                                            {
                                                v.Flags = ReferenceFlags.Error;
                                                dxc.Reference = v;
                                                result = true;
                                                continue;
                                            }
                                            // The surviving columns start where the deletion
                                            // started.
                                            rect.Column = point.FirstColumn;
                                        }
                                    }
                                    result = true;
                                }
                                else if (point.ColumnCount >= rect.ColumnCount && point.FirstColumn <= rect.FirstColumn && point.EndColumn >= rect.EndColumn)
                                {
                                    // Otherwise the deleted columns cover all of the rectangle's
                                    // columns, so the rows shared with the band are removed
                                    // instead of shifting columns. When the band starts below the
                                    // rectangle's top, tmp is the number of shared rows, and only
                                    // a positive count shrinks the rectangle.
                                    if (union.FirstRow > rect.FirstRow)
                                    {
                                        int tmp = Math.Min(rect.EndRow, union.EndRow) - union.FirstRow;
                                        if (tmp > 0)
                                        {
                                            rect.RowCount -= tmp;
                                            result = true;
                                        }
                                    }
                                    else
                                    {
                                        // The band starts at or above the rectangle's top, so tmp
                                        // rows at its top are removed and the rectangle restarts
                                        // at union's end row.
                                        int tmp = union.EndRow - rect.FirstRow;
                                        if (tmp > 0)
                                        {
                                            rect.RowCount -= tmp;
                                            rect.Row = union.EndRow;
                                            result = true;
                                        }
                                    }
                                }
                            }
                        }
                        else if (point.ColumnCount >= rect.ColumnCount && point.FirstColumn <= rect.FirstColumn && point.EndColumn >= rect.EndColumn)
                        {
                            // Here the deleted block is shorter than the rectangle, so only the
                            // row-trimming case applies.
                            if (union.FirstRow > rect.FirstRow)
                            {
                                int tmp = Math.Min(rect.EndRow, union.EndRow) - union.FirstRow;
                                // Rows are removed here only when the band reaches or passes the
                                // rectangle's bottom, so a band lying strictly inside its rows
                                // leaves it unchanged.
                                if (tmp > 0 && union.EndRow >= rect.EndRow)
                                {
                                    rect.RowCount -= tmp;
                                    result = true;
                                }
                            }
                            else
                            {
                                int tmp = union.EndRow - rect.FirstRow;
                                if (tmp > 0)
                                {
                                    rect.RowCount -= tmp;
                                    rect.Row = union.EndRow;
                                    result = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // For an up shift, the case analysis is repeated with rows and columns
                        // exchanged, starting with a block at least as wide as the rectangle.
                        if (point.ColumnCount >= rect.ColumnCount)
                        {
                            if (union.FirstRow < rect.EndRow)
                            {
                                if (union.FirstColumn <= rect.FirstColumn && union.EndColumn >= rect.EndColumn)
                                {
                                    if (union.FirstRow > rect.FirstRow)
                                    {
                                        // The deleted rows begin inside the rectangle; the rows up
                                        // to the nearer of point's and the rectangle's ends are
                                        // removed.
                                        int tmp = Math.Min(point.EndRow, rect.EndRow) - union.FirstRow;
                                        rect.RowCount -= tmp;
                                    }
                                    else
                                    {
                                        // The deletion starts at or above the rectangle; tmp is
                                        // the number of its leading rows that are deleted, and
                                        // zero or less means the rectangle just moves up.
                                        int tmp = Math.Min(point.EndRow, rect.EndRow) - rect.FirstRow;
                                        if (tmp <= 0)
                                        {
                                            rect.Offset(0, -atomicRowCount);
                                        }
                                        else
                                        {
                                            rect.RowCount -= tmp;
                                            // No rows remain: the reference becomes an error, and
                                            // the clamp is skipped.
                                            if (rect.RowCount <= 0)
                                            {
                                                v.Flags = ReferenceFlags.Error;
                                                dxc.Reference = v;
                                                result = true;
                                                continue;
                                            }
                                            // The surviving rows start at the first deleted row.
                                            rect.Row = point.FirstRow;
                                        }
                                    }
                                    result = true;
                                }
                                else if (point.RowCount >= rect.RowCount && point.FirstRow <= rect.FirstRow && point.EndRow >= rect.EndRow)
                                {
                                    // The deleted rows cover all of the rectangle's rows, so the
                                    // columns shared with the band are cut out; only a positive
                                    // overlap counts.
                                    if (union.FirstColumn > rect.FirstColumn)
                                    {
                                        int tmp = Math.Min(rect.EndColumn, union.EndColumn) - union.FirstColumn;
                                        if (tmp > 0)
                                        {
                                            rect.ColumnCount -= tmp;
                                            result = true;
                                        }
                                    }
                                    else
                                    {
                                        // The band starts at or left of the rectangle, so its
                                        // leading columns are removed and it restarts at union's
                                        // end column.
                                        int tmp = union.EndColumn - rect.FirstColumn;
                                        if (tmp > 0)
                                        {
                                            rect.ColumnCount -= tmp;
                                            rect.Column = union.EndColumn;
                                            result = true;
                                        }
                                    }
                                }
                            }
                        }
                        else if (point.RowCount >= rect.RowCount && point.FirstRow <= rect.FirstRow && point.EndRow >= rect.EndRow)
                        {
                            if (union.FirstColumn > rect.FirstColumn)
                            {
                                int tmp = Math.Min(rect.EndColumn, union.EndColumn) - union.FirstColumn;
                                // A column trim happens here only when the band reaches or passes
                                // the rectangle's right end.
                                if (tmp > 0 && union.EndColumn >= rect.EndColumn)
                                {
                                    rect.ColumnCount -= tmp;
                                    result = true;
                                }
                            }
                            else
                            {
                                int tmp = union.EndColumn - rect.FirstColumn;
                                if (tmp > 0)
                                {
                                    rect.ColumnCount -= tmp;
                                    rect.Column = union.EndColumn;
                                    result = true;
                                }
                            }
                        }
                    }
                }

                // All cases fall through to the same row test and clamp, then the column test and
                // clamp, then the rewrite against the possibly moved anchor.
                if (rect.FirstRow >= MaxRow || rect.EndRow <= 0)
                {
                    v.Flags = ReferenceFlags.Error;
                    dxc.Reference = v;
                    result = true;
                }
                else
                {
                    // fix bottom
                    if (rect.FirstRow < 0)
                    {
                        rect.RowCount = rect.EndRow;
                        rect.Row = 0;
                    }
                    if (rect.EndRow > MaxRow)
                    {
                        rect.RowCount = MaxRow - rect.FirstRow;
                    }

                    // fix right
                    if (rect.FirstColumn >= MaxColumn || rect.EndColumn <= 0)
                    {
                        v.Flags = ReferenceFlags.Error;
                        dxc.Reference = v;
                        result = true;
                    }
                    else
                    {
                        if (rect.FirstColumn < 0)
                        {
                            rect.ColumnCount = rect.EndColumn;
                            rect.Column = 0;
                        }
                        if (rect.EndColumn > MaxColumn)
                        {
                            rect.ColumnCount = MaxColumn - rect.FirstColumn;
                        }
                        v.SetFromRectangle(rect, rowOffset, colOffset);
                        dxc.Reference = v;
                    }
                }
            }

            if (result)
                sheetData.ResetCaches();
            return result;
        }

        /// <summary>
        /// Handles a row insert for the references held by a ViewState2, whose Value is cast to
        /// ArrayFormulaAnalyzer; a Value of another type makes the cast throw InvalidCastException.
        /// There is no anchor, so each rectangle comes straight from the reference's stored Row,
        /// Column, RowCount and ColumnCount. References whose SheetName equals workbook's name move
        /// or grow as in InsertRows. Every absolute sheet-qualified reference is then row-clamped
        /// and written back.
        /// </summary>
        public static bool InsertRowsByName(ViewState2 sheetData, int curRow, int affectedRowCount, IWorksheet3 workbook)
        {
            bool result = false;

            //modify formatting ranges
            foreach (var dataxc in ((ArrayFormulaAnalyzer)sheetData.Value).GetNodes<CellRangeToken>())
            {
                CellReference pvo = dataxc.Reference;
                // References without a sheet name, or that are not absolute, are skipped entirely,
                // including the bounds checks.
                if (!string.IsNullOrEmpty(pvo.SheetName) && pvo.IsAbsolute)
                {
                    CellRange4 rect = new CellRange4(pvo.Row, pvo.Column, pvo.RowCount, pvo.ColumnCount);
                    // A reference naming another sheet is not shifted but still goes through the
                    // row checks below.
                    if (pvo.SheetName.Equals(workbook.Name))
                    {
                        if (curRow <= rect.FirstRow)
                        {
                            rect.Offset(0, affectedRowCount);
                            result = true;
                        }
                        else if (curRow < rect.EndRow)
                        {
                            rect.RowCount += affectedRowCount;
                            result = true;
                        }
                    }
                    if (rect.FirstRow >= MaxRow || rect.EndRow <= 0)
                    {
                        pvo.Flags = ReferenceFlags.Error;
                        dataxc.Reference = pvo;
                        result = true;
                    }
                    else
                    {
                        // fix bottom
                        if (rect.FirstRow < 0)
                        {
                            rect.RowCount = rect.EndRow;
                            rect.Row = 0;
                        }
                        if (rect.EndRow > MaxRow)
                        {
                            rect.RowCount = MaxRow - rect.FirstRow;
                        }

                        // Row and Column are written only when HasRow or HasColumn is set on the
                        // reference; ExpandTo then applies both counts.
                        if (pvo.HasRow)
                            pvo.Row = rect.Row;
                        if (pvo.HasColumn)
                            pvo.Column = rect.Column;
                        pvo.ExpandTo(rect.RowCount, rect.ColumnCount);
                        dataxc.Reference = pvo;
                    }
                }
            }

            // Refresh plays the role that ResetCaches has in the FormulaBody methods and runs only
            // after a change.
            if (result)
                sheetData.Refresh();
            return result;
        }

        /// <summary>
        /// Handles a row delete for absolute sheet-qualified references of a ViewState2. It follows
        /// the same cases as DeleteRows, with rowEnd as the first row after the deleted block.
        /// There is no anchor, so there is no early return and no anchor shift.
        /// </summary>
        public static bool DeleteRowsByName(ViewState2 sheetData, int curRow, int affectedRowCount, IWorksheet3 workbook)
        {
            bool result = false;

            //modify formatting ranges
            int rowEnd = curRow + affectedRowCount;
            foreach (var dataxc in ((ArrayFormulaAnalyzer)sheetData.Value).GetNodes<CellRangeToken>())
            {
                CellReference pvo = dataxc.Reference;
                if (!string.IsNullOrEmpty(pvo.SheetName) && pvo.IsAbsolute)
                {
                    CellRange4 rect = new CellRange4(pvo.Row, pvo.Column, pvo.RowCount, pvo.ColumnCount);
                    if (pvo.SheetName.Equals(workbook.Name))
                    {
                        if (curRow <= rect.FirstRow)
                        {
                            if (rowEnd <= rect.FirstRow)
                            {
                                rect.Offset(0, -affectedRowCount);
                                result = true;
                            }
                            else if (rowEnd < rect.EndRow)
                            {
                                // The top of the rectangle is deleted: the rest is kept and
                                // restarts at curRow, as in DeleteRows.
                                int tmp = rowEnd - rect.FirstRow;
                                rect.RowCount -= tmp;
                                rect.Row = curRow;
                                result = true;
                            }
                            else
                            {
                                // The whole rectangle is deleted, so the reference becomes an
                                // error, skipping the clamp and the write-back.
                                pvo.Flags = ReferenceFlags.Error;
                                dataxc.Reference = pvo;
                                result = true;
                                continue;
                            }
                        }
                        else if (curRow < rect.EndRow)
                        {
                            // The deletion starts inside the rectangle, and at most the rows up to
                            // its end are removed.
                            int tmp = Math.Min(rowEnd, rect.EndRow) - curRow;
                            rect.RowCount -= tmp;
                            result = true;
                        }
                    }

                    if (rect.FirstRow >= MaxRow || rect.EndRow <= 0)
                    {
                        pvo.Flags = ReferenceFlags.Error;
                        dataxc.Reference = pvo;
                        result = true;
                    }
                    else
                    {
                        // fix bottom
                        if (rect.FirstRow < 0)
                        {
                            rect.RowCount = rect.EndRow;
                            rect.Row = 0;
                        }
                        if (rect.EndRow > MaxRow)
                        {
                            rect.RowCount = MaxRow - rect.FirstRow;
                        }

                        // Only the parts the reference actually has are overwritten before
                        // ExpandTo resizes it.
                        if (pvo.HasRow)
                            pvo.Row = rect.Row;
                        if (pvo.HasColumn)
                            pvo.Column = rect.Column;

                        pvo.ExpandTo(rect.RowCount, rect.ColumnCount);
                        dataxc.Reference = pvo;
                    }
                }
            }

            if (result)
                sheetData.Refresh();
            return result;
        }

        /// <summary>
        /// Column counterpart of InsertRowsByName. Rectangles on workbook's sheet move right when
        /// they start at or after curCol, and widen when curCol lies strictly inside them. Only
        /// columns are checked against the bounds.
        /// </summary>
        public static bool InsertColumnsByName(ViewState2 sheetData, int curCol, int affectedColCount, IWorksheet3 workbook)
        {
            bool result = false;

            //modify formatting ranges
            foreach (var dataxc in ((ArrayFormulaAnalyzer)sheetData.Value).GetNodes<CellRangeToken>())
            {
                CellReference pvo = dataxc.Reference;
                if (!string.IsNullOrEmpty(pvo.SheetName) && pvo.IsAbsolute)
                {
                    CellRange4 rect = new CellRange4(pvo.Row, pvo.Column, pvo.RowCount, pvo.ColumnCount);
                    if (pvo.SheetName.Equals(workbook.Name))
                    {
                        if (curCol <= rect.FirstColumn)
                        {
                            rect.Offset(affectedColCount, 0);
                            result = true;
                        }
                        else if (curCol < rect.EndColumn)
                        {
                            rect.ColumnCount += affectedColCount;
                            result = true;
                        }
                    }

                    // A rectangle pushed entirely past the last column, or ending at or before
                    // column 0, becomes an error.
                    if (rect.FirstColumn >= MaxColumn || rect.EndColumn <= 0)
                    {
                        pvo.Flags = ReferenceFlags.Error;
                        dataxc.Reference = pvo;
                        result = true;
                    }
                    else
                    {
                        // fix right
                        if (rect.FirstColumn < 0)
                        {
                            rect.ColumnCount = rect.EndColumn;
                            rect.Column = 0;
                        }
                        if (rect.EndColumn > MaxColumn)
                        {
                            rect.ColumnCount = MaxColumn - rect.FirstColumn;
                        }

                        if (pvo.HasRow)
                            pvo.Row = rect.Row;
                        if (pvo.HasColumn)
                            pvo.Column = rect.Column;
                        pvo.ExpandTo(rect.RowCount, rect.ColumnCount);
                        dataxc.Reference = pvo;
                    }
                }
            }

            if (result)
                sheetData.Refresh();
            return result;
        }

        /// <summary>
        /// Column counterpart of DeleteRowsByName for columns curCol up to colEnd - 1. Rectangles
        /// slide left, narrow, or become errors when every column is deleted, and only columns are
        /// clamped.
        /// </summary>
        public static bool DeleteColumnsByName(ViewState2 sheetData, int curCol, int affectedColCount, IWorksheet3 workbook)
        {
            bool result = false;

            //modify formatting ranges
            int colEnd = curCol + affectedColCount;
            foreach (var dataxc in ((ArrayFormulaAnalyzer)sheetData.Value).GetNodes<CellRangeToken>())
            {
                CellReference pvo = dataxc.Reference;
                if (!string.IsNullOrEmpty(pvo.SheetName) && pvo.IsAbsolute)
                {
                    CellRange4 rect = new CellRange4(pvo.Row, pvo.Column, pvo.RowCount, pvo.ColumnCount);
                    if (pvo.SheetName.Equals(workbook.Name))
                    {
                        if (curCol <= rect.FirstColumn)
                        {
                            if (colEnd <= rect.FirstColumn)
                            {
                                rect.Offset(-affectedColCount, 0);
                                result = true;
                            }
                            else if (colEnd < rect.EndColumn)
                            {
                                // The left part is deleted: e.g. columns 4..8 with columns 2..5
                                // removed become columns 2..4.
                                int tmp = colEnd - rect.FirstColumn;
                                rect.ColumnCount -= tmp;
                                rect.Column = curCol;
                                result = true;
                            }
                            else
                            {
                                // Every column is deleted; continue skips the clamp and the
                                // write-back.
                                pvo.Flags = ReferenceFlags.Error;
                                dataxc.Reference = pvo;
                                result = true;
                                continue;
                            }
                        }
                        else if (curCol < rect.EndColumn)
                        {
                            // The deletion begins inside the rectangle; Math.Min stops at its
                            // right end.
                            int tmp = Math.Min(colEnd, rect.EndColumn) - curCol;
                            rect.ColumnCount -= tmp;
                            result = true;
                        }
                    }

                    if (rect.FirstColumn >= MaxColumn || rect.EndColumn <= 0)
                    {
                        pvo.Flags = ReferenceFlags.Error;
                        dataxc.Reference = pvo;
                        result = true;
                    }
                    else
                    {
                        // fix right
                        if (rect.FirstColumn < 0)
                        {
                            rect.ColumnCount = rect.EndColumn;
                            rect.Column = 0;
                        }
                        if (rect.EndColumn > MaxColumn)
                        {
                            rect.ColumnCount = MaxColumn - rect.FirstColumn;
                        }

                        if (pvo.HasRow)
                            pvo.Row = rect.Row;
                        if (pvo.HasColumn)
                            pvo.Column = rect.Column;
                        pvo.ExpandTo(rect.RowCount, rect.ColumnCount);
                        dataxc.Reference = pvo;
                    }

                }
            }

            if (result)
                sheetData.Refresh();
            return result;
        }

        /// <summary>
        /// InsertCells without an anchor: point is widened into the band of cells that move.
        /// References whose SheetName equals workbook's name are moved or widened when the band
        /// spans all their rows (right shift) or all their columns (down shift). Both axes are then
        /// clamped for every absolute sheet-qualified reference.
        /// </summary>
        public static bool InsertCellsByName(ViewState2 sheetData,
            int atomicRow, int atomicCol, int atomicRowCount, int atomicColCount, bool insertShiftsRight, IWorksheet3 workbook)
        {
            //insert/delete cells shifts conditional formatting down/right
            var point = new CellRange4() { Row = atomicRow, Column = atomicCol, RowCount = atomicRowCount, ColumnCount = atomicColCount };
            if (insertShiftsRight)
            {
                point.ColumnCount = MaxColumn - atomicCol;
            }
            else
            {
                point.RowCount = MaxRow - atomicRow;
            }
            bool result = false;
            foreach (var dataxc in ((ArrayFormulaAnalyzer)sheetData.Value).GetNodes<CellRangeToken>())
            {
                CellReference pvo = dataxc.Reference;
                if (!string.IsNullOrEmpty(pvo.SheetName) && pvo.IsAbsolute)
                {
                    CellRange4 rect = new CellRange4(pvo.Row, pvo.Column, pvo.RowCount, pvo.ColumnCount);
                    if (pvo.SheetName.Equals(workbook.Name))
                    {
                        if (insertShiftsRight)
                        {
                            // The band must cover all rows of the rectangle and start before its
                            // right end; otherwise the rectangle is not shifted.
                            if (point.FirstRow <= rect.FirstRow && point.EndRow >= rect.EndRow && point.FirstColumn < rect.EndColumn)
                            {
                                if (point.FirstColumn > rect.FirstColumn)
                                {
                                    rect.ColumnCount += atomicColCount;
                                }
                                else
                                {
                                    rect.Offset(atomicColCount, 0);
                                }
                                result = true;
                            }
                        }
                        else
                        {
                            if (point.FirstColumn <= rect.FirstColumn && point.EndColumn >= rect.EndColumn && point.FirstRow < rect.EndRow)
                            {
                                // An insertion row strictly inside the rectangle grows it; one at
                                // or above its top moves it down.
                                if (point.FirstRow > rect.FirstRow)
                                {
                                    rect.RowCount += atomicRowCount;
                                }
                                else
                                {
                                    rect.Offset(0, atomicRowCount);
                                }
                                result = true;
                            }
                        }
                    }

                    // The row test comes first; the column test and clamp only run for rectangles
                    // whose rows are valid.
                    if (rect.FirstRow >= MaxRow || rect.EndRow <= 0)
                    {
                        pvo.Flags = ReferenceFlags.Error;
                        dataxc.Reference = pvo;
                        result = true;
                    }
                    else
                    {
                        // fix bottom
                        if (rect.FirstRow < 0)
                        {
                            rect.RowCount = rect.EndRow;
                            rect.Row = 0;
                        }
                        if (rect.EndRow > MaxRow)
                        {
                            rect.RowCount = MaxRow - rect.FirstRow;
                        }
                        if (rect.FirstColumn >= MaxColumn || rect.EndColumn <= 0)
                        {
                            pvo.Flags = ReferenceFlags.Error;
                            dataxc.Reference = pvo;
                            result = true;
                        }
                        else
                        {
                            // fix right
                            if (rect.FirstColumn < 0)
                            {
                                rect.ColumnCount = rect.EndColumn;
                                rect.Column = 0;
                            }
                            if (rect.EndColumn > MaxColumn)
                            {
                                rect.ColumnCount = MaxColumn - rect.FirstColumn;
                            }

                            // Only the parts present on the reference are overwritten; ExpandTo
                            // then sets the size.
                            if (pvo.HasRow)
                                pvo.Row = rect.Row;
                            if (pvo.HasColumn)
                                pvo.Column = rect.Column;
                            pvo.ExpandTo(rect.RowCount, rect.ColumnCount);
                            dataxc.Reference = pvo;
                        }
                    }
                }
            }

            if (result)
                sheetData.Refresh();
            return result;
        }

        /// <summary>
        /// DeleteCells without an anchor and without the early return for an anchor in the deleted
        /// block. union is assigned from point and stretched to the sheet edge in the shift
        /// direction, and the same cases decide whether a rectangle slides, narrows, loses rows or
        /// columns, or becomes an error. Only absolute references naming workbook's sheet are
        /// adjusted, but every absolute sheet-qualified reference is clamped.
        /// </summary>
        public static bool DeleteCellsByName(ViewState2 sheetData,
            int atomicRow, int atomicCol, int atomicRowCount, int atomicColCount, bool deleteShiftsLeft, IWorksheet3 workbook)
        {
            //insert/delete cells shifts conditional formatting down/right
            var point = new CellRange4() { Row = atomicRow, Column = atomicCol, RowCount = atomicRowCount, ColumnCount = atomicColCount };
            var union = point;
            if (deleteShiftsLeft)
            {
                union.ColumnCount = MaxColumn - atomicCol;
            }
            else
            {
                union.RowCount = MaxRow - atomicRow;
            }

            bool result = false;
            foreach (var dataxc in ((ArrayFormulaAnalyzer)sheetData.Value).GetNodes<CellRangeToken>())
            {
                CellReference pvo = dataxc.Reference;
                if (!string.IsNullOrEmpty(pvo.SheetName) && pvo.IsAbsolute)
                {
                    CellRange4 rect = new CellRange4(pvo.Row, pvo.Column, pvo.RowCount, pvo.ColumnCount);
                    if (pvo.SheetName.Equals(workbook.Name))
                    {
                        if (deleteShiftsLeft)
                        {
                            // For a left shift, the first case requires the deleted block to be at
                            // least as tall as the rectangle.
                            if (point.RowCount >= rect.RowCount)
                            {
                                if (union.FirstColumn < rect.EndColumn)
                                {
                                    if (union.FirstRow <= rect.FirstRow && union.EndRow >= rect.EndRow)
                                    {
                                        if (union.FirstColumn > rect.FirstColumn)
                                        {
                                            // The deletion begins inside the rectangle's columns;
                                            // the columns from union's start to the nearer right
                                            // end are removed.
                                            int tmp = Math.Min(point.EndColumn, rect.EndColumn) - union.FirstColumn;
                                            rect.ColumnCount -= tmp;
                                        }
                                        else
                                        {
                                            int tmp = Math.Min(point.EndColumn, rect.EndColumn) - rect.FirstColumn;
                                            if (tmp <= 0)
                                            {
                                                // No columns of the rectangle are deleted, so it
                                                // slides left by the deleted width.
                                                rect.Offset(-atomicColCount, 0);
                                            }
                                            else
                                            {
                                                rect.ColumnCount -= tmp;
                                                if (rect.ColumnCount <= 0)
                                                {
                                                    // Nothing is left of the rectangle, so it becomes an
                                                    // error and the clamp is skipped.
                                                    pvo.Flags = ReferenceFlags.Error;
                                                    dataxc.Reference = pvo;
                                                    result = true;
                                                    continue;
                                                }
                                                rect.Column = point.FirstColumn;
                                            }
                                        }
                                        result = true;
                                    }
                                    else if (point.ColumnCount >= rect.ColumnCount && point.FirstColumn <= rect.FirstColumn && point.EndColumn >= rect.EndColumn)
                                    {
                                        // The deleted columns cover the rectangle's columns, so
                                        // the rows shared with the band are cut out; only a
                                        // positive overlap changes it.
                                        if (union.FirstRow > rect.FirstRow)
                                        {
                                            int tmp = Math.Min(rect.EndRow, union.EndRow) - union.FirstRow;
                                            if (tmp > 0)
                                            {
                                                rect.RowCount -= tmp;
                                                result = true;
                                            }
                                        }
                                        else
                                        {
                                            int tmp = union.EndRow - rect.FirstRow;
                                            if (tmp > 0)
                                            {
                                                rect.RowCount -= tmp;
                                                rect.Row = union.EndRow;
                                                result = true;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (point.ColumnCount >= rect.ColumnCount && point.FirstColumn <= rect.FirstColumn && point.EndColumn >= rect.EndColumn)
                            {
                                if (union.FirstRow > rect.FirstRow)
                                {
                                    // Here any positive overlap removes rows, whether or not the
                                    // band reaches the rectangle's bottom.
                                    int tmp = Math.Min(rect.EndRow, union.EndRow) - union.FirstRow;
                                    if (tmp > 0)
                                    {
                                        rect.RowCount -= tmp;
                                        result = true;
                                    }
                                }
                                else
                                {
                                    // The band starts at or above the top, so the rectangle loses
                                    // its leading rows and restarts at union's end row.
                                    int tmp = union.EndRow - rect.FirstRow;
                                    if (tmp > 0)
                                    {
                                        rect.RowCount -= tmp;
                                        rect.Row = union.EndRow;
                                        result = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // For an up shift, the same case analysis applies with rows and
                            // columns exchanged.
                            if (point.ColumnCount >= rect.ColumnCount)
                            {
                                if (union.FirstRow < rect.EndRow)
                                {
                                    if (union.FirstColumn <= rect.FirstColumn && union.EndColumn >= rect.EndColumn)
                                    {
                                        if (union.FirstRow > rect.FirstRow)
                                        {
                                            // The deleted rows begin inside the rectangle and are
                                            // removed up to the nearer end.
                                            int tmp = Math.Min(point.EndRow, rect.EndRow) - union.FirstRow;
                                            rect.RowCount -= tmp;
                                        }
                                        else
                                        {
                                            int tmp = Math.Min(point.EndRow, rect.EndRow) - rect.FirstRow;
                                            if (tmp <= 0)
                                            {
                                                // No rows are deleted, so the rectangle moves up by
                                                // the deleted height.
                                                rect.Offset(0, -atomicRowCount);
                                            }
                                            else
                                            {
                                                rect.RowCount -= tmp;
                                                if (rect.RowCount <= 0)
                                                {
                                                    // No rows remain, so the reference becomes an error.
                                                    pvo.Flags = ReferenceFlags.Error;
                                                    dataxc.Reference = pvo;
                                                    result = true;
                                                    continue;
                                                }
                                                rect.Row = point.FirstRow;
                                            }
                                        }
                                        result = true;
                                    }
                                    else if (point.RowCount >= rect.RowCount && point.FirstRow <= rect.FirstRow && point.EndRow >= rect.EndRow)
                                    {
                                        // The deleted rows cover the rectangle's rows, so the
                                        // shared columns are cut out instead.
                                        if (union.FirstColumn > rect.FirstColumn)
                                        {
                                            int tmp = Math.Min(rect.EndColumn, union.EndColumn) - union.FirstColumn;
                                            if (tmp > 0)
                                            {
                                                rect.ColumnCount -= tmp;
                                                result = true;
                                            }
                                        }
                                        else
                                        {
                                            int tmp = union.EndColumn - rect.FirstColumn;
                                            if (tmp > 0)
                                            {
                                                rect.ColumnCount -= tmp;
                                                rect.Column = union.EndColumn;
                                                result = true;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (point.RowCount >= rect.RowCount && point.FirstRow <= rect.FirstRow && point.EndRow >= rect.EndRow)
                            {
                                if (union.FirstColumn > rect.FirstColumn)
                                {
                                    // Any positive column overlap is removed, whether or not the
                                    // band reaches the rectangle's right end.
                                    int tmp = Math.Min(rect.EndColumn, union.EndColumn) - union.FirstColumn;
                                    if (tmp > 0)
                                    {
                                        rect.ColumnCount -= tmp;
                                        result = true;
                                    }
                                }
                                else
                                {
                                    int tmp = union.EndColumn - rect.FirstColumn;
                                    if (tmp > 0)
                                    {
                                        rect.ColumnCount -= tmp;
                                        rect.Column = union.EndColumn;
                                        result = true;
                                    }
                                }
                            }
                        }
                    }

                    // Shared tail: row test and clamp, then column test and clamp, then write-back
                    // through HasRow, HasColumn and ExpandTo.
                    if (rect.FirstRow >= MaxRow || rect.EndRow <= 0)
                    {
                        pvo.Flags = ReferenceFlags.Error;
                        dataxc.Reference = pvo;
                        result = true;
                    }
                    else
                    {
                        // fix bottom
                        if (rect.FirstRow < 0)
                        {
                            rect.RowCount = rect.EndRow;
                            rect.Row = 0;
                        }
                        if (rect.EndRow > MaxRow)
                        {
                            rect.RowCount = MaxRow - rect.FirstRow;
                        }

                        if (rect.FirstColumn >= MaxColumn || rect.EndColumn <= 0)
                        {
                            pvo.Flags = ReferenceFlags.Error;
                            dataxc.Reference = pvo;
                            result = true;
                        }
                        else
                        {
                            // fix right
                            if (rect.FirstColumn < 0)
                            {
                                rect.ColumnCount = rect.EndColumn;
                                rect.Column = 0;
                            }
                            if (rect.EndColumn > MaxColumn)
                            {
                                rect.ColumnCount = MaxColumn - rect.FirstColumn;
                            }

                            if (pvo.HasRow)
                                pvo.Row = rect.Row;
                            if (pvo.HasColumn)
                                pvo.Column = rect.Column;
                            pvo.ExpandTo(rect.RowCount, rect.ColumnCount);
                            dataxc.Reference = pvo;
                        }
                    }
                }
            }

            if (result)
                sheetData.Refresh();
            return result;
        }

        /// <summary>
        /// Only marks errors. When a range moves from oldRange to newRange and the formula's anchor
        /// lies in oldRange, each relative reference is resolved, shifted by the same row and
        /// column distance, and marked as an error if the result leaves the sheet. Valid references
        /// are not rewritten and the anchor is not changed, so true means at least one reference
        /// became an error.
        /// </summary>
        public static bool MoveRange(FormulaBody sheetData,
            CellRange4 oldRange, CellRange4 newRange, IWorksheet3 oldWorkbook, IWorksheet3 newWorkbook,
            int rowOffset, int colOffset)
        {
            bool result = false;
            int rr = newRange.Row - oldRange.Row;
            int rc = newRange.Column - oldRange.Column;
            // There is no sheet change and no shift, so nothing can move.
            if (oldWorkbook == newWorkbook && rr == 0 && rc == 0)
                return result;

            // References of a formula whose anchor is outside the moved range are not examined.
            if (oldRange.ContainsCell(colOffset, rowOffset))
            {
                int r = rowOffset;
                int c = colOffset;
                foreach (var dxc in sheetData.Parsed.GetNodes<CellRangeToken>())
                {
                    CellReference v = dxc.Reference;
                    if (v.IsRelative)
                    {
                        // Unlike GetConditionalFormatRange, the anchor is added to both Row and
                        // Column whenever IsRelative holds, without checking which parts are
                        // relative.
                        CellRange4 rect = new CellRange4() { Row = v.Row, Column = v.Column, RowCount = v.RowCount, ColumnCount = v.ColumnCount };
                        rect.Row += r;
                        rect.Column += c;
                        rect.Offset(rc, rr);
                        // boundrect spans the whole sheet from row 0 and column 0, with MaxRow
                        // rows and MaxColumn columns.
                        CellRange4 boundrect = new CellRange4() { Row = 0, Column = 0, RowCount = MaxRow, ColumnCount = MaxColumn };
                        if (!boundrect.Contains(rect))
                        {
                            result = true;
                            v.Flags = ReferenceFlags.Error;
                            dxc.Reference = v;
                        }
                    }
                }
            }

            if (result)
                sheetData.ResetCaches();
            return result;
        }

        /// <summary>
        /// Rewrites references after the cells of oldRange on oldWorkbook are moved to newRange on
        /// newWorkbook. currentWorkbook's name is used to place references that have no SheetName.
        /// Each reference on either sheet is classified by which of its corners lie in oldRange and
        /// newRange: fully inside oldRange it moves with the cells, fully inside newRange it
        /// becomes an error, and partial overlaps go to AdjustPartialMove. onlySingleCF lets the
        /// anchor follow the cells, and syncRefName controls the sheet names of unqualified
        /// references after such a move.
        /// </summary>
        public static bool AdjustBorderRanges(FormulaBody sheetData,
            CellRange4 oldRange, CellRange4 newRange, IWorksheet3 oldWorkbook, IWorksheet3 newWorkbook, IWorksheet3 currentWorkbook,
            int rowOffset, int colOffset, bool onlySingleCF = true, bool syncRefName = true)
        {
            bool result = false;
            int rr = newRange.Row - oldRange.Row;
            int rc = newRange.Column - oldRange.Column;
            // There is no sheet change and no shift, so false is returned at once.
            if (oldWorkbook == newWorkbook && rr == 0 && rc == 0)
                return result;

            int r = rowOffset;
            int c = colOffset;
            bool anchorMoved = false;
            if (onlySingleCF)
            {
                // An anchor inside oldRange on currentWorkbook moves by the same distance.
                // anchorMoved later lets a partially moved edge follow the formula to the other
                // sheet, and it triggers the sheet-name fix-up.
                if (oldWorkbook == currentWorkbook && oldRange.ContainsCell(colOffset, rowOffset))
                {
                    rowOffset += rr;
                    colOffset += rc;
                    anchorMoved = true;
                    result = true;
                }
                else if (newWorkbook == currentWorkbook && newRange.ContainsCell(colOffset, rowOffset))
                {
                    // The anchor lies inside the destination range on currentWorkbook, so this
                    // formula's references are left as they are, and false is returned.
                    return result;
                }
            }

            ArrayFormulaAnalyzer parsed;
            // Any exception while reading Parsed ends the call with the current result, which is
            // already true if the anchor moved; ResetCaches is not called on this path.
            try
            {
                parsed = sheetData.Parsed;
            }
            catch (Exception)
            {
                return result;
            }

            // sameSheet separates a move within one sheet from a move between two sheets, which
            // changes how corners are counted below.
            bool sameSheet = oldWorkbook == newWorkbook;
            //modify formatting ranges
            foreach (var dxc in parsed.GetNodes<CellRangeToken>())
            {
                CellReference v = dxc.Reference;
                // References with a positive SheetIndex are skipped entirely, with no bounds
                // checks and no rewrite.
                if (v.SheetIndex > 0)
                    continue;

                // The rectangle is resolved against the anchor as it was before any move.
                CellRange4 rect = GetConditionalFormatRange(v, r, c);
                // inOldSheet: the reference names oldWorkbook, or has no name while
                // currentWorkbook has oldWorkbook's name, and it has no end sheet.
                bool inOldSheet = (v.SheetName == null ? currentWorkbook.Name.Equals(oldWorkbook.Name) : v.SheetName.Equals(oldWorkbook.Name)) && !v.HasEndSheet;
                // A reference on the destination sheet (named, or unnamed in a formula of that
                // sheet) is also classified, because cells pasted there can cover or overwrite it.
                // Only SheetIndex 0 reaches this test, since positive indexes were skipped above.
                if (inOldSheet || v.SheetIndex == 0 && (v.SheetName == null ? currentWorkbook.Name.Equals(newWorkbook.Name) : v.SheetName.Equals(newWorkbook.Name)))
                {
                    BorderEdges2 oldEdges;
                    BorderEdges2 newEdges;
                    // Each corner is flagged in oldEdges if it is in oldRange, or else in newEdges
                    // if it is in newRange.
                    ClassifyCorners(rect, oldRange, newRange, out oldEdges, out newEdges);
                    // Across sheets only the range on the reference's own sheet applies, so the
                    // other edge set is cleared.
                    if (!sameSheet)
                    {
                        if (inOldSheet)
                            newEdges = BorderEdges2.None;
                        else
                            oldEdges = BorderEdges2.None;
                    }
                    int oldCount = CountCorners(oldEdges);
                    int newCount = CountCorners(newEdges);
                    // All counted corners are inside oldRange: the rectangle moves by the full
                    // distance and, across sheets, takes newWorkbook's name.
                    if (oldCount == 4)
                    {
                        rect.Row += rr;
                        rect.Column += rc;
                        if (!sameSheet)
                            v.SheetName = newWorkbook.Name;
                        result = true;
                    }
                    else if (newCount == 4)
                    {
                        // All counted corners are inside newRange: the reference becomes an error
                        // and skips the clamp and the rewrite.
                        v.Flags = ReferenceFlags.Error;
                        dxc.Reference = v;
                        result = true;
                        continue;
                    }
                    else
                    {
                        bool moveToNewSheet;
                        // Partial overlap: the helper reports whether it changed the rectangle
                        // and, through moveToNewSheet, whether the reference should now name
                        // newWorkbook.
                        if (AdjustPartialMove(ref rect, oldRange, newRange, oldEdges, newEdges, oldCount, newCount, rr, rc, sameSheet, anchorMoved, out moveToNewSheet))
                            result = true;
                        if (moveToNewSheet)
                            v.SheetName = newWorkbook.Name;
                    }
                }

                // Every token that did not continue is tested and clamped on rows, then on
                // columns.
                if (rect.FirstRow >= MaxRow || rect.EndRow <= 0)
                {
                    v.Flags = ReferenceFlags.Error;
                    dxc.Reference = v;
                    result = true;
                }
                else
                {
                    // fix bottom
                    if (rect.FirstRow < 0)
                    {
                        rect.RowCount = rect.EndRow;
                        rect.Row = 0;
                    }
                    if (rect.EndRow > MaxRow)
                    {
                        rect.RowCount = MaxRow - rect.FirstRow;
                    }

                    if (rect.FirstColumn >= MaxColumn || rect.EndColumn <= 0)
                    {
                        v.Flags = ReferenceFlags.Error;
                        dxc.Reference = v;
                        result = true;
                    }
                    else
                    {
                        // fix right
                        if (rect.FirstColumn < 0)
                        {
                            rect.ColumnCount = rect.EndColumn;
                            rect.Column = 0;
                        }
                        if (rect.EndColumn > MaxColumn)
                        {
                            rect.ColumnCount = MaxColumn - rect.FirstColumn;
                        }

                        // After the anchor has moved to another sheet, an unqualified reference
                        // takes oldWorkbook's name when syncRefName is set, and a SheetIndex 0
                        // reference naming newWorkbook otherwise loses its name.
                        if (anchorMoved && !sameSheet)
                        {
                            if (syncRefName && v.SheetName == null)
                            {
                                v.SheetName = oldWorkbook.Name;
                            }
                            else if (v.SheetIndex == 0 && v.SheetName == newWorkbook.Name)
                            {
                                v.SheetName = null; //unset/remove ref name
                            }
                        }
                        // The anchor passed here has moved by rr and rc when anchorMoved is set.
                        v.SetFromRectangle(rect, rowOffset, colOffset);
                        dxc.Reference = v;
                    }
                }
            }

            if (result)
                sheetData.ResetCaches();
            return result;
        }

        /// <summary>
        /// Counts the set bits among the four lowest bits of edges; higher bits are ignored. A
        /// value with only bits 0 and 2 set gives 2. The callers treat a count of 4 as a full move
        /// or a full overwrite and send other counts to AdjustPartialMove.
        /// </summary>
        private static int CountCorners(BorderEdges2 edges)
        {
            int bits = (int)edges;
            int count = 0;
            for (int index = 0; index < 4; index++)
            {
                if ((bits & 1) == 1)
                    count++;
                bits >>= 1;
            }
            return count;
        }

        /// <summary>
        /// Anchorless counterpart of AdjustBorderRanges for a ViewState2. Only absolute references
        /// with a sheet name are considered, and those naming oldWorkbook or newWorkbook are
        /// classified the same way. Partial overlaps go to AdjustPartialMove with anchorMoved
        /// false, so an edge moving to another sheet is trimmed to the part outside oldRange and
        /// its sheet name stays unchanged. currentWorkbook is not read here.
        /// </summary>
        public static bool AdjustBorderRangesByName(ViewState2 sheetData,
            CellRange4 oldRange, CellRange4 newRange, IWorksheet3 oldWorkbook, IWorksheet3 newWorkbook, IWorksheet3 currentWorkbook)
        {
            bool result = false;
            int rr = newRange.Row - oldRange.Row;
            int rc = newRange.Column - oldRange.Column;
            if (oldWorkbook == newWorkbook && rr == 0 && rc == 0)
                return result;

            bool sameSheet = oldWorkbook == newWorkbook;
            foreach (var dataxc in ((ArrayFormulaAnalyzer)sheetData.Value).GetNodes<CellRangeToken>())
            {
                CellReference pvo = dataxc.Reference;
                if (!string.IsNullOrEmpty(pvo.SheetName) && pvo.IsAbsolute)
                {
                    CellRange4 rect = new CellRange4(pvo.Row, pvo.Column, pvo.RowCount, pvo.ColumnCount);
                    string sheetName = pvo.SheetName;
                    // Only references on the source or destination sheet are classified; string ==
                    // compares by value.
                    if (sheetName == oldWorkbook.Name || sheetName == newWorkbook.Name)
                    {
                        BorderEdges2 oldEdges;
                        BorderEdges2 newEdges;
                        ClassifyCorners(rect, oldRange, newRange, out oldEdges, out newEdges);
                        if (!sameSheet)
                        {
                            // Across sheets only the edges in the range on the reference's own
                            // sheet are kept.
                            if (sheetName == oldWorkbook.Name)
                                newEdges = BorderEdges2.None;
                            else
                                oldEdges = BorderEdges2.None;
                        }
                        int oldCount = CountCorners(oldEdges);
                        int newCount = CountCorners(newEdges);
                        if (oldCount == 4)
                        {
                            // A fully moved reference follows the cells, including taking
                            // newWorkbook's name across sheets.
                            rect.Row += rr;
                            rect.Column += rc;
                            if (!sameSheet)
                                pvo.SheetName = newWorkbook.Name;
                            result = true;
                        }
                        else if (newCount == 4)
                        {
                            // Fully covered by the destination, the reference becomes an error and
                            // skips the tail.
                            pvo.Flags = ReferenceFlags.Error;
                            dataxc.Reference = pvo;
                            result = true;
                            continue;
                        }
                        else if (AdjustPartialMove(ref rect, oldRange, newRange, oldEdges, newEdges, oldCount, newCount, rr, rc, sameSheet, false, out _))
                        {
                            result = true;
                        }
                    }

                    // Every absolute sheet-qualified reference is clamped on rows and then on
                    // columns before the write-back.
                    if (rect.FirstRow >= MaxRow || rect.EndRow <= 0)
                    {
                        pvo.Flags = ReferenceFlags.Error;
                        dataxc.Reference = pvo;
                        result = true;
                    }
                    else
                    {
                        // fix bottom
                        if (rect.FirstRow < 0)
                        {
                            rect.RowCount = rect.EndRow;
                            rect.Row = 0;
                        }
                        if (rect.EndRow > MaxRow)
                        {
                            rect.RowCount = MaxRow - rect.FirstRow;
                        }

                        if (rect.FirstColumn >= MaxColumn || rect.EndColumn <= 0)
                        {
                            pvo.Flags = ReferenceFlags.Error;
                            dataxc.Reference = pvo;
                            result = true;
                        }
                        else
                        {
                            // fix right
                            if (rect.FirstColumn < 0)
                            {
                                rect.ColumnCount = rect.EndColumn;
                                rect.Column = 0;
                            }
                            if (rect.EndColumn > MaxColumn)
                            {
                                rect.ColumnCount = MaxColumn - rect.FirstColumn;
                            }

                            if (pvo.HasRow)
                                pvo.Row = rect.Row;
                            if (pvo.HasColumn)
                                pvo.Column = rect.Column;
                            pvo.ExpandTo(rect.RowCount, rect.ColumnCount);
                            dataxc.Reference = pvo;
                        }
                    }
                }
            }

            if (result)
                sheetData.Refresh();
            return result;
        }

        /// <summary>
        /// Tests rect's four corner cells, each using an inclusive last row or column (Row +
        /// RowCount - 1), against oldRange and then newRange, and sets the matching corner flag in
        /// oldEdges or newEdges. A corner lying in both ranges is counted only in oldEdges. If
        /// either set contains every flag of DownDiagonal or of UpDiagonal, that set is replaced by
        /// All.
        /// </summary>
        private static void ClassifyCorners(CellRange4 rect, CellRange4 oldRange, CellRange4 newRange, out BorderEdges2 oldEdges, out BorderEdges2 newEdges)
        {
            oldEdges = BorderEdges2.None;
            newEdges = BorderEdges2.None;
            // IntPair holds the row in First and the column in Second.
            MarkCorner(new IntPair() { First = rect.Row, Second = rect.Column },
                BorderEdges2.LeftTop, oldRange, newRange, ref oldEdges, ref newEdges);
            MarkCorner(new IntPair() { First = rect.Row + rect.RowCount - 1, Second = rect.Column },
                BorderEdges2.LeftBottom, oldRange, newRange, ref oldEdges, ref newEdges);
            MarkCorner(new IntPair() { First = rect.Row, Second = rect.Column + rect.ColumnCount - 1 },
                BorderEdges2.RightTop, oldRange, newRange, ref oldEdges, ref newEdges);
            MarkCorner(new IntPair() { First = rect.Row + rect.RowCount - 1, Second = rect.Column + rect.ColumnCount - 1 },
                BorderEdges2.RightBottom, oldRange, newRange, ref oldEdges, ref newEdges);

            if ((oldEdges & BorderEdges2.DownDiagonal) == BorderEdges2.DownDiagonal || (oldEdges & BorderEdges2.UpDiagonal) == BorderEdges2.UpDiagonal)
                oldEdges = BorderEdges2.All;
            if ((newEdges & BorderEdges2.DownDiagonal) == BorderEdges2.DownDiagonal || (newEdges & BorderEdges2.UpDiagonal) == BorderEdges2.UpDiagonal)
                newEdges = BorderEdges2.All;
        }

        private static void MarkCorner(IntPair corner, BorderEdges2 flag, CellRange4 oldRange, CellRange4 newRange,
            ref BorderEdges2 oldEdges, ref BorderEdges2 newEdges)
        {
            // ContainsCell is given the column (Second) before the row (First). oldRange is
            // checked first, so where the two ranges overlap the corner goes to oldEdges.
            if (oldRange.ContainsCell(corner.Second, corner.First))
                oldEdges |= flag;
            else if (newRange.ContainsCell(corner.Second, corner.First))
                newEdges |= flag;
        }

        /// <summary>
        /// Picks the edge adjustment for a rectangle whose corners are split between oldRange,
        /// newRange and neither. For a diagonal move (both shifts non-zero), no old corner uses
        /// ShrinkAwayFromNewRange and one old corner uses BuildCornerRange. Two old corners with no
        /// new ones return false on one sheet and go to MoveEdgeToOtherSheet across sheets; other
        /// splits are trimmed to oldRange and shifted. A straight move uses ShiftEdgeWithinSheet or
        /// MoveEdgeToOtherSheet when no corner is in newRange, and ShiftEdgeOverOldRange when both
        /// ranges hold corners.
        /// </summary>
        private static bool AdjustPartialMove(ref CellRange4 rect, CellRange4 oldRange, CellRange4 newRange,
            BorderEdges2 oldEdges, BorderEdges2 newEdges, int oldCount, int newCount,
            int rowShift, int columnShift, bool sameSheet, bool anchorMoved, out bool moveToNewSheet)
        {
            moveToNewSheet = false;
            // Nothing is done when at most one corner is counted in all, or exactly one lies in
            // newRange; for example, one old corner and none new return false.
            if (oldCount + newCount <= 1 || newCount == 1)
                return false;

            if (rowShift != 0 && columnShift != 0)
            {
                // A same-sheet diagonal move of a two-corner overlap leaves the rectangle as it
                // is.
                if (oldCount == 2 && newCount == 0)
                {
                    if (sameSheet)
                        return false;
                    moveToNewSheet = MoveEdgeToOtherSheet(ref rect, oldEdges, oldRange, rowShift, columnShift, anchorMoved);
                    return true;
                }
                if (oldCount == 0)
                    return ShrinkAwayFromNewRange(ref rect, newEdges, newRange);
                // With one old corner, newCount is at least 2 here, since the sum exceeds 1 and
                // newCount 1 has already returned.
                if (oldCount == 1)
                {
                    rect = BuildCornerRange(rect, oldRange, newRange, oldEdges, newEdges, rowShift, columnShift);
                    return true;
                }
                // The remaining diagonal splits have two or three old corners: the part inside
                // oldRange is kept and moved by both shifts.
                ShrinkInsideOldRange(ref rect, oldEdges, oldRange);
                rect.Row += rowShift;
                rect.Column += columnShift;
                return true;
            }

            // A straight move with one old corner and two new corners is left unchanged.
            if (oldCount == 1 && newCount == 2)
                return false;
            if (oldCount == 0)
                return ShrinkAwayFromNewRange(ref rect, newEdges, newRange);
            // With no corner in newRange, the old edge slides with the move within a sheet; across
            // sheets it is trimmed or carried over.
            if (newCount == 0)
            {
                if (sameSheet)
                    return ShiftEdgeWithinSheet(ref rect, oldEdges, oldRange, newRange, rowShift, columnShift);
                moveToNewSheet = MoveEdgeToOtherSheet(ref rect, oldEdges, oldRange, rowShift, columnShift, anchorMoved);
                return true;
            }
            // Both ranges hold corners, so the edge is stretched or cut over oldRange.
            ShiftEdgeOverOldRange(ref rect, oldEdges, oldRange, newRange, rowShift, columnShift);
            return true;
        }

        /// <summary>
        /// With the anchor moved, keeps the part of rect inside oldRange and shifts it by the move,
        /// returning true so that the caller renames the reference to the new sheet. Without it,
        /// keeps only the part outside oldRange and returns false, leaving the sheet name alone.
        /// </summary>
        private static bool MoveEdgeToOtherSheet(ref CellRange4 rect, BorderEdges2 oldEdges, CellRange4 oldRange,
            int rowShift, int columnShift, bool anchorMoved)
        {
            if (anchorMoved)
            {
                ShrinkInsideOldRange(ref rect, oldEdges, oldRange);
                rect.Offset(columnShift, rowShift);
                return true;
            }
            ShrinkOutsideOldRange(ref rect, oldEdges, oldRange);
            return false;
        }

        /// <summary>
        /// Cuts rect down to its part inside oldRange, choosing the side from oldEdges; any value
        /// other than TopEdge, RightEdge or BottomEdge is handled as the left edge. Example for
        /// TopEdge: rows 10..19 (Row 10, RowCount 10), with oldRange ending before row 15, become
        /// rows 10..14.
        /// </summary>
        private static void ShrinkInsideOldRange(ref CellRange4 rect, BorderEdges2 oldEdges, CellRange4 oldRange)
        {
            if (oldEdges == BorderEdges2.TopEdge)
            {
                rect.RowCount = oldRange.EndRow - rect.FirstRow;
            }
            else if (oldEdges == BorderEdges2.RightEdge)
            {
                rect.ColumnCount = rect.EndColumn - oldRange.FirstColumn;
                rect.Column = oldRange.FirstColumn;
            }
            else if (oldEdges == BorderEdges2.BottomEdge)
            {
                rect.RowCount = rect.EndRow - oldRange.FirstRow;
                rect.Row = oldRange.FirstRow;
            }
            else
            {
                rect.ColumnCount = oldRange.EndColumn - rect.FirstColumn;
            }
        }

        /// <summary>
        /// Mirror of ShrinkInsideOldRange that keeps the part of rect outside oldRange. With the
        /// same TopEdge numbers, rows 10..19 and oldRange ending before row 15 become rows 15..19.
        /// </summary>
        private static void ShrinkOutsideOldRange(ref CellRange4 rect, BorderEdges2 oldEdges, CellRange4 oldRange)
        {
            if (oldEdges == BorderEdges2.TopEdge)
            {
                rect.RowCount = rect.EndRow - oldRange.EndRow;
                rect.Row = oldRange.EndRow;
            }
            else if (oldEdges == BorderEdges2.RightEdge)
            {
                rect.ColumnCount = oldRange.FirstColumn - rect.FirstColumn;
            }
            else if (oldEdges == BorderEdges2.BottomEdge)
            {
                rect.RowCount = oldRange.FirstRow - rect.FirstRow;
            }
            else
            {
                rect.ColumnCount = rect.EndColumn - oldRange.EndColumn;
                rect.Column = oldRange.EndColumn;
            }
        }

        /// <summary>
        /// Removes from rect the side covered by newRange, as named by newEdges, and returns true;
        /// an edge that is not TopEdge, RightEdge or BottomEdge is handled as the left one. If rect
        /// and newRange share that outer boundary (for example the same first row for TopEdge), it
        /// returns false and changes nothing. Example for TopEdge: rows 10..19 with newRange rows
        /// 8..12 become rows 13..19.
        /// </summary>
        private static bool ShrinkAwayFromNewRange(ref CellRange4 rect, BorderEdges2 newEdges, CellRange4 newRange)
        {
            if (newEdges == BorderEdges2.TopEdge)
            {
                if (newRange.FirstRow != rect.FirstRow)
                {
                    rect.RowCount = rect.EndRow - newRange.EndRow;
                    rect.Row = newRange.EndRow;
                    return true;
                }
            }
            else if (newEdges == BorderEdges2.RightEdge)
            {
                if (newRange.EndColumn != rect.EndColumn)
                {
                    rect.ColumnCount = newRange.FirstColumn - rect.FirstColumn;
                    return true;
                }
            }
            else if (newEdges == BorderEdges2.BottomEdge)
            {
                if (newRange.EndRow != rect.EndRow)
                {
                    rect.RowCount = newRange.FirstRow - rect.FirstRow;
                    return true;
                }
            }
            else if (newRange.FirstColumn != rect.FirstColumn)
            {
                rect.ColumnCount = rect.EndColumn - newRange.EndColumn;
                rect.Column = newRange.EndColumn;
                return true;
            }
            return false;
        }

        /// <summary>
        /// For a same-sheet move with no corner in newRange, moves the edge of rect named by
        /// oldEdges by the shift while the opposite edge stays. It acts only when the matching
        /// shift is non-zero and newRange reaches past the rectangle's far side. If the edge sat
        /// exactly on oldRange's edge and the block moved wholly past its old place, the edge stops
        /// at oldRange's far boundary. It returns false when no case applies.
        /// </summary>
        private static bool ShiftEdgeWithinSheet(ref CellRange4 rect, BorderEdges2 oldEdges, CellRange4 oldRange, CellRange4 newRange,
            int rowShift, int columnShift)
        {
            if (oldEdges == BorderEdges2.TopEdge)
            {
                if (rowShift != 0 && newRange.FirstRow < rect.EndRow)
                {
                    int top = rect.FirstRow + rowShift;
                    // Example: rect rows 10..19, oldRange rows 10..12 and newRange rows 15..17
                    // (rowShift 5) first give top 15, but rect and oldRange share row 10 and 13 <=
                    // 15, so top becomes 13 and the result is rows 13..19.
                    if (rect.FirstRow == oldRange.FirstRow && oldRange.EndRow <= newRange.FirstRow)
                        top = oldRange.EndRow;
                    rect.RowCount = rect.EndRow - top;
                    rect.Row = top;
                    return true;
                }
            }
            else if (oldEdges == BorderEdges2.RightEdge)
            {
                if (columnShift != 0 && newRange.EndColumn > rect.FirstColumn)
                {
                    int right = rect.EndColumn + columnShift;
                    // A right edge that sat on oldRange's edge, after a block moved wholly left of
                    // its old place, stops at oldRange's first column instead of following the
                    // full shift.
                    if (rect.EndColumn == oldRange.EndColumn && oldRange.FirstColumn >= newRange.EndColumn)
                        right = oldRange.FirstColumn;
                    rect.ColumnCount = right - rect.FirstColumn;
                    return true;
                }
            }
            else if (oldEdges == BorderEdges2.BottomEdge)
            {
                if (rowShift != 0 && newRange.EndRow > rect.FirstRow)
                {
                    int bottom = rect.EndRow + rowShift;
                    // A bottom edge on oldRange's edge, after a block moved wholly above its old
                    // place, stops at oldRange's first row.
                    if (rect.EndRow == oldRange.EndRow && oldRange.FirstRow >= newRange.EndRow)
                        bottom = oldRange.FirstRow;
                    rect.RowCount = bottom - rect.FirstRow;
                    return true;
                }
            }
            else if (columnShift != 0 && newRange.FirstColumn < rect.EndColumn)
            {
                int left = rect.FirstColumn + columnShift;
                // A left edge on oldRange's edge, after a block moved wholly right of its old
                // place, stops at oldRange's end column.
                if (rect.FirstColumn == oldRange.FirstColumn && oldRange.EndColumn <= newRange.FirstColumn)
                    left = oldRange.EndColumn;
                rect.ColumnCount = rect.EndColumn - left;
                rect.Column = left;
                return true;
            }
            return false;
        }

        /// <summary>
        /// On a straight move, recomputes the side of rect named by oldEdges when its corners are
        /// split between oldRange and newRange. Each case checks where that edge would land after
        /// the shift relative to oldRange's far boundary. It then keeps either the span from rect's
        /// edge to that boundary or the span between the two ranges.
        /// </summary>
        private static void ShiftEdgeOverOldRange(ref CellRange4 rect, BorderEdges2 oldEdges, CellRange4 oldRange, CellRange4 newRange,
            int rowShift, int columnShift)
        {
            if (oldEdges == BorderEdges2.TopEdge)
            {
                // Example: rect rows 10..14, oldRange rows 8..12 and rowShift 2 give 12 < 13, so
                // RowCount becomes 3 and Row becomes 12, giving rows 12..14. With rect rows
                // 10..13, oldRange rows 8..11 and newRange rows 10..13, 12 is not below 12, so the
                // else case gives rows 12..13.
                if (rect.FirstRow + rowShift < oldRange.EndRow)
                {
                    rect.RowCount = oldRange.EndRow - rect.FirstRow;
                    rect.Row += rowShift;
                }
                else
                {
                    rect.RowCount = newRange.EndRow - oldRange.EndRow;
                    rect.Row = oldRange.EndRow;
                }
            }
            else if (oldEdges == BorderEdges2.RightEdge)
            {
                if (rect.EndColumn + columnShift > oldRange.FirstColumn)
                    rect.ColumnCount = rect.EndColumn - oldRange.FirstColumn;
                else
                    rect.ColumnCount = oldRange.FirstColumn - newRange.FirstColumn;
                // In the right-edge case the rectangle always starts at newRange's first column,
                // whichever count was chosen.
                rect.Column = newRange.FirstColumn;
            }
            else if (oldEdges == BorderEdges2.BottomEdge)
            {
                if (rect.EndRow + rowShift > oldRange.FirstRow)
                    rect.RowCount = rect.EndRow - oldRange.FirstRow;
                else
                    rect.RowCount = oldRange.FirstRow - newRange.FirstRow;
                // In the bottom-edge case the rectangle always starts at newRange's first row.
                rect.Row = newRange.FirstRow;
            }
            else if (rect.FirstColumn + columnShift < oldRange.EndColumn)
            {
                rect.ColumnCount = oldRange.EndColumn - rect.FirstColumn;
                rect.Column += columnShift;
            }
            else
            {
                rect.ColumnCount = newRange.EndColumn - oldRange.EndColumn;
                rect.Column = oldRange.EndColumn;
            }
        }

        /// <summary>
        /// Builds a new rectangle for a diagonal move in which one corner of rect, named by
        /// oldEdges, lies in oldRange and newEdges names the side covered by newRange. The moved
        /// corner's new row or column is combined with the fixed opposite side through Math.Abs and
        /// Math.Min, so the span comes out positive whichever way the shift goes. Example for
        /// LeftTop with RightEdge: Row 10, RowCount 5 and rowShift -3 give row 7 and rowCount |7 -
        /// 14| + 1 = 8, so rows 7..14; rowShift 8 gives rows 14..18.
        /// </summary>
        private static CellRange4 BuildCornerRange(CellRange4 rect, CellRange4 oldRange, CellRange4 newRange,
            BorderEdges2 oldEdges, BorderEdges2 newEdges, int rowShift, int columnShift)
        {
            int row;
            int column;
            int rowCount;
            int columnCount;
            if (oldEdges == BorderEdges2.LeftTop)
            {
                row = rect.Row + rowShift;
                column = rect.Column + columnShift;
                if (newEdges == BorderEdges2.RightEdge)
                {
                    rowCount = Math.Abs(row - (rect.EndRow - 1)) + 1;
                    columnCount = oldRange.EndColumn - rect.FirstColumn;
                    row = Math.Min(row, rect.EndRow - 1);
                }
                else
                {
                    rowCount = oldRange.EndRow - rect.FirstRow;
                    columnCount = Math.Abs(column - (rect.EndColumn - 1)) + 1;
                    column = Math.Min(column, rect.EndColumn - 1);
                }
            }
            else if (oldEdges == BorderEdges2.RightTop)
            {
                if (newEdges == BorderEdges2.LeftEdge)
                {
                    row = rect.Row + rowShift;
                    // The new left column is newRange's end column, so the columns covered by
                    // newRange are dropped.
                    column = newRange.EndColumn;
                    rowCount = Math.Abs(row - (rect.EndRow - 1)) + 1;
                    columnCount = rect.EndColumn - newRange.EndColumn;
                    row = Math.Min(row, rect.EndRow - 1);
                }
                else
                {
                    row = rect.Row;
                    column = rect.EndColumn - 1 + columnShift;
                    // The height runs from rect's top up to newRange's first row.
                    rowCount = newRange.FirstRow - rect.FirstRow;
                    columnCount = Math.Abs(column - rect.FirstColumn) + 1;
                    column = Math.Min(column, rect.FirstColumn);
                }
            }
            else if (oldEdges == BorderEdges2.RightBottom)
            {
                if (newEdges == BorderEdges2.LeftEdge)
                {
                    row = rect.EndRow - 1 + rowShift;
                    column = newRange.FirstColumn;
                    rowCount = Math.Abs(row - rect.Row) + 1;
                    columnCount = rect.EndColumn - oldRange.FirstColumn;
                    row = Math.Min(row, rect.Row);
                }
                else
                {
                    row = newRange.FirstRow;
                    column = rect.EndColumn - 1 + columnShift;
                    rowCount = rect.EndRow - oldRange.FirstRow;
                    columnCount = Math.Abs(column - rect.FirstColumn) + 1;
                    column = Math.Min(column, rect.FirstColumn);
                }
            }
            else if (newEdges == BorderEdges2.RightEdge)
            {
                // This is the remaining case, where oldEdges is none of LeftTop, RightTop or
                // RightBottom; this branch and the one below choose only by newEdges.
                row = rect.EndRow - 1 + rowShift;
                column = rect.FirstColumn;
                rowCount = Math.Abs(row - rect.Row) + 1;
                columnCount = newRange.FirstColumn - rect.FirstColumn;
                row = Math.Min(row, rect.Row);
            }
            else
            {
                // The rectangle starts just below newRange and keeps the rows from there to its
                // own end.
                row = newRange.EndRow;
                column = rect.FirstColumn + columnShift;
                rowCount = rect.EndRow - newRange.EndRow;
                columnCount = Math.Abs(column - (rect.EndColumn - 1)) + 1;
                column = Math.Min(column, rect.EndColumn - 1);
            }
            return new CellRange4() { Row = row, Column = column, RowCount = rowCount, ColumnCount = columnCount };
        }
    }
}
