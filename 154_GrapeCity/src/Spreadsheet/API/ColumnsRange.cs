/*
 * Represents a block of whole columns on a worksheet, with _column < 0 meaning every column of the
 * sheet. Column indexers and reference lookups are relative to the block's first column and return
 * new ColumnsRange objects, with null for anything outside the sheet. Hidden, merge policy,
 * resizability and outline grouping go to the worksheet's layout manager, and most setters then
 * notify the UI. Each setter first turns the all-columns case into 0 through the last column.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.API
{
    internal sealed class ColumnsRange : Range, IAreas, IRange
    {
        public ColumnsRange(Worksheet worksheet, int row, int column, int row2, int column2) :
            base(worksheet, row, column, row2, column2, true)
        {
        }

        #region IRange members

        /// <summary>
        /// Row -1 makes the result span all rows of these columns.
        /// </summary>
        IRange IRange.EntireColumn
        {
            get
            {
                return new Range(_worksheet, -1, _column, -1, _column2, true);
            }
        }

        IRange IRange.EntireRow
        {
            get
            {
                return new Range(_worksheet, _row, -1, _row2, -1, true);
            }
        }

        IRange IRange.Cells
        {
            get
            {
                return new Range(_worksheet, _row, _column, _row2, _column2, true);
            }
        }

        /// <summary>
        /// An unbounded row span is made explicit, from 0 to the last row.
        /// </summary>
        IRange IRange.Rows
        {
            get
            {
                var row = _row;
                var row2 = _row2;
                if (row < 0)
                {
                    row = 0;
                    row2 = _worksheet._rowCount - 1;
                }
                return new RowsRange(_worksheet, row, _column, row2, _column2);
            }
        }

        IRange IRange.Columns
        {
            get
            {
                return this;
            }
        }

        long IRange.Count
        {
            get
            {
                // The all-columns case counts every column of the sheet; otherwise the count is
                // inclusive, so columns 2 through 4 give 3.
                return _column < 0 ? _worksheet._columnCount : _column2 - _column + 1;
            }
        }

        /// <summary>
        /// Only the first column is looked up. Column header and footer sub-sheets read it from
        /// their owning worksheet, and the all-columns case reports false.
        /// </summary>
        bool IRange.Hidden
        {
            get
            {
                var index = _column;
                var worksheet = (Worksheet)_worksheet;

                switch (_worksheet)
                {
                    case SubWorksheet subWorksheet when (subWorksheet.SubType == WorksheetSubType.ColumnHeader || subWorksheet.SubType == WorksheetSubType.ColumnFooter):
                        {
                            worksheet = subWorksheet._ownerWorksheet;
                            break;
                        }
                }

                return index >= 0 ? worksheet._layoutManager.GetColumnAxisVisibility().Get(index) : false;
            }
            // Ignored on column header and footer sub-sheets. Hiding first asks ActionManager
            // whether the columns may be removed and quits on refusal; unhiding skips that check.
            set
            {
                var worksheet = _worksheet;

                switch (_worksheet)
                {
                    case SubWorksheet subWorksheet when (subWorksheet.SubType == WorksheetSubType.ColumnHeader || subWorksheet.SubType == WorksheetSubType.ColumnFooter):
                        {
                            return;
                        }
                }

                int column, column2;
                column = _column;
                column2 = _column2;

                if (column < 0)
                {
                    column = 0;
                    column2 = worksheet._columnCount - 1;
                }

                if (value)
                {
                    if (!ActionManager.CanRemoveRowColumn(worksheet, column, column2, false, false))
                    {
                        return;
                    }
                }

                worksheet._layoutManager.SetColumnHidden(column, column2, value, true);

                var workbookSet = worksheet._workbookSet;
                var isUIManagerAttached = workbookSet._isUIManagerAttached;
                if (isUIManagerAttached)
                {
                    // Row -1 to -1 invalidates the full height of the affected columns.
                    workbookSet._uiManager.Invalidate(worksheet, -1, column, -1, column2, ActionCategory.Layout, null);
                }
            }
        }

        MergePolicy IRange.MergePolicy
        {
            get
            {
                var affectedAxisWorksheet = GetAffectedAxisWorksheet();
                // Only the first column's policy is read.
                return affectedAxisWorksheet._layoutManager.GetColumnMergePolicy(_column);
            }
            set
            {
                var affectedAxisWorksheet = GetAffectedAxisWorksheet();
                var column = _column;
                var column2 = _column2;

                if (column < 0)
                {
                    column = 0;
                    column2 = affectedAxisWorksheet._columnCount - 1;
                }

                affectedAxisWorksheet._layoutManager.SetColumnMergePolicy(column, column2, value);
                affectedAxisWorksheet.NotifyUIManager(-1, column, -1, column2, ActionCategory.Layout, true, false);
            }
        }

        bool IRange.Resizable
        {
            get
            {
                var affectedAxisWorksheet = GetAffectedAxisWorksheet();
                return affectedAxisWorksheet._layoutManager.GetColumnResizable(_column);
            }
            set
            {
                var affectedAxisWorksheet = GetAffectedAxisWorksheet();
                var column = _column;
                var column2 = _column2;

                if (column < 0)
                {
                    column = 0;
                    column2 = affectedAxisWorksheet._columnCount - 1;
                }

                affectedAxisWorksheet._layoutManager.SetColumnResizable(column, column2, value);
                affectedAxisWorksheet.NotifyUIManager(-1, column, -1, column2, ActionCategory.Layout, true, false);
            }
        }

        /// <summary>
        /// Row height does not apply to a column range: reads give -1 and writes are ignored.
        /// </summary>
        int IRange.RowHeight
        {
            get
            {
                return -1;
            }
            set
            {
            }
        }

        /// <summary>
        /// The index is an offset from the first column, or from 0 for all columns, and it may go
        /// past the block's own end. Columns 2..4 with index 1 give column 3; index 5 gives column
        /// 7. The result keeps this range's row bounds.
        /// </summary>
        IRange IRange.this[int index]
        {
            get
            {
                var column = _column;
                if (column < 0)
                {
                    column = 0;
                }
#pragma warning disable IDE0054 // Use compound assignment
                var worksheet = _worksheet;
                var column1 = index + column;
                index = column1;
                if (column1 < 0 || index >= worksheet._columnCount)
                {
                    return null;
                }
#pragma warning restore IDE0054 // Use compound assignment

                return new ColumnsRange(worksheet, _row, index, _row2, index);
            }
        }

        /// <summary>
        /// A column range is one area, so only index 0 returns anything.
        /// </summary>
        IRange IAreas.this[int index]
        {
            get
            {
                if (index != 0)
                {
                    return null;
                }

                return this;
            }
        }

        /// <summary>
        /// Both arguments are offsets from the first column. The result is null when the start
        /// falls before column 0 or the end falls past the last sheet column.
        /// </summary>
        IRange IRange.this[int column1, int column2]
        {
            get
            {
                var column = _column;
                if (column < 0)
                {
                    column = 0;
                }

                var worksheet = _worksheet;
                if ((column1 = column1 + column) < 0
                    || (column2 = column2 + column) >= worksheet._columnCount)
                {
                    return null;
                }

                return new ColumnsRange(worksheet, _row, column1, _row2, column2);
            }
        }

        IRange IRange.this[string reference]
        {
            get
            {
                if (string.IsNullOrEmpty(reference))
                {
                    return null;
                }

                var rangeRef = default(RangeReference);
                if (FormulaEngine.TryParseA1ReferenceInternal(reference, 0, 0, ref rangeRef))
                {
#pragma warning disable IDE0042
                    // Only column-only references are accepted; anything with a row part gives
                    // null.
                    if (rangeRef.Row != -1)
                    {
                        return null;
                    }

                    // A single-column reference has no right edge, so it is closed on its own
                    // column.
                    if (rangeRef.Column >= 0 && rangeRef.Column2 < 0)
                    {
                        rangeRef._bottomRight._column = rangeRef.Column;
                    }

                    var worksheet = _worksheet;
                    var column = _column;
                    if (column < 0)
                    {
                        column = 0;
                    }

                    int column1, column2;
                    // The parsed columns are offsets from this range's first column: a parsed
                    // column 1 over a range starting at column 2 gives column 3.
                    if ((column1 = column + rangeRef.Column) < 0 || (column2 = column + rangeRef.Column2) >= worksheet._columnCount)
                    {
                        return null;
                    }
#pragma warning restore IDE0042
                    return new ColumnsRange(worksheet, _row, column1, _row2, column2);
                }

                return null;
            }
        }

        public override bool Group()
        {
            var worksheet = _worksheet;
            return worksheet._layoutManager.ColumnOutline.Group(_column, _column2);
        }

        /// <summary>
        /// Always returns false for columns; the arguments are not used.
        /// </summary>
        bool IRange.Group(double? start, double? end, double? by, GrapeCity.Spreadsheet.PivotTables.PivotGroupPeriods[] periods)
        {
            return false;
        }
        public override bool Ungroup()
        {
            var worksheet = _worksheet;
            return worksheet._layoutManager.ColumnOutline.Ungroup(_column, _column2);
        }

        bool IRange.Summary
        {
            get
            {
                var worksheet = _worksheet;
                var layoutMgr = worksheet._layoutManager;
                var outline = layoutMgr._columnOutline;
                // True only when a column outline exists and the first column is a summary.
                // Whether summaries sit to the right comes from the SummaryRight option.
                return (outline != null && outline.IsSummary(_column, (layoutMgr.OutlineOptions & OutlineOptions.SummaryRight) != 0));
            }
        }

        int IRange.OutlineLevel
        {
            get
            {
                return GetOutlineLevel();
            }
            // Levels of 0 or below are ignored.
            set
            {
                if (value <= 0)
                {
                    return;
                }
                SetOutlineLevel(value);
            }
        }

        /// <summary>
        /// Reports one more than the outline's level for the first column, so a sheet without a
        /// column outline reports 1.
        /// </summary>
        internal override int GetOutlineLevel()
        {
            var worksheet = _worksheet;
            if (worksheet._layoutManager._columnOutline == null)
            {
                return 1;
            }
            return worksheet._layoutManager._columnOutline.GetOutlineLevel(_column) + 1;
        }

        bool? IRange.ShowDetail
        {
            get
            {
                // Answers only for a single column, and gives true when there is no outline; a
                // span of several columns gives null.
                if (_column == _column2)
                {
                    var worksheet = _worksheet;
                    return worksheet._layoutManager._columnOutline == null ? true : worksheet._layoutManager.ColumnOutline.GetDetail(_column);
                }

                return null;
            }
            set
            {
                var worksheet = _worksheet;
                // Both null and false collapse the detail; only true expands it.
                worksheet._layoutManager.ColumnOutline.SetDetail(_column, _column2, (value == true) ? true : false, true, true);
            }
        }

        /// <summary>
        /// Describes this range to shared outline code as a column outline over _column through
        /// _column2.
        /// </summary>
        internal override Outline GetOutLine(out bool isRowOutline, out int startIndex, out int endIndex)
        {
            isRowOutline = false;
            startIndex = _column;
            endIndex = _column2;
            var worksheet = _worksheet;
            return worksheet._layoutManager.ColumnOutline;
        }

        #endregion
    }
}
