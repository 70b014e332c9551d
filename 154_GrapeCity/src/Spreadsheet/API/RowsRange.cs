/*
 * Exposes a rectangular block of whole rows of a worksheet through IRange, where a negative start
 * row stands for every row of the sheet. Most row settings, such as hidden state, merge policy and
 * resizability, are read from the first row but written across the whole range. Before writing, a
 * negative start is expanded to the span 0 through the last row. Indexers treat their arguments as
 * offsets from the first row and return null when the result leaves the sheet. Outline members
 * delegate to the layout manager's row outline, and on a row-header sub-worksheet Hidden reads
 * from the owner sheet and ignores writes.
 */
using System;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Common;
using GrapeCity.CalcEngine;
using GrapeCity.Documents.Common;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Core;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Spreadsheet.API
{
    sealed class RowsRange : Range, IAreas, IRange
    {
        public RowsRange(
           Worksheet worksheet,
           int row, int column, int row2, int column2)
           : base(worksheet, row, column, row2, column2, true)
        {
        }

        IRange IRange.EntireColumn
        {
            get
            {
                // A -1 row pair stands for all rows while keeping this range's columns; EntireRow
                // below does the same with -1 columns.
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

        IRange IRange.Rows
        {
            get
            {
                // The range is already a rows view, so it returns itself rather than a new object.
                return this;
            }
        }

        IRange IRange.Columns
        {
            get
            {
                int column = _column;
                int column2 = _column2;
                // A negative start column means all columns, so it is turned into the explicit
                // span 0 to columnCount - 1 before the columns view is built.
                if(column < 0)
                {
                    column = 0;
                    column2 = _worksheet._columnCount-1;
                }
                return new ColumnsRange(_worksheet, _row, column, _row2, column2);
            }
        }

        long IRange.Count
        {
            get
            {
                // With a negative start row (all rows) this is the sheet's row count, otherwise
                // row2 - row + 1. For example, rows 3 to 7 count as 5.
                if (_row < 0)
                    return _worksheet._rowCount;
                return ( _row2 - _row + 1 );
            }
        }

        bool IRange.Hidden
        {
            get
            {
                int row = _row;
                Worksheet worksheet = _worksheet;
                var subWorksheet = worksheet as SubWorksheet;
                // A row-header sub-worksheet keeps no row visibility of its own, so the owner
                // sheet is asked instead.
                if (subWorksheet != null && subWorksheet.SubType == WorksheetSubType.RowHeader)
                {
                    worksheet = subWorksheet._ownerWorksheet;                
                }
                // Only the first row is consulted; when all rows are selected, the layout
                // manager's default hidden flag answers instead.
                if (row < 0)
                    return worksheet._layoutManager.DefaultRowHidden;

                return worksheet._layoutManager.GetRowAxisVisibility().Get(row);
            }
            set
            {
                Worksheet worksheet = _worksheet;
                var subWorksheet = worksheet as SubWorksheet;
                // Writes made through a row-header sub-worksheet are ignored.
                if (subWorksheet != null && subWorksheet.SubType == WorksheetSubType.RowHeader)
                {
                    return; 
                }
                int row1 = _row;
                int row2 = _row2;
                int count = worksheet._rowCount - 1;
                if (row1 < 0)
                {
                    row1 = 0;
                    row2 = count;
                }
                // Only hiding is gated by ActionManager.CanRemoveRowColumn; unhiding always goes
                // ahead.
                if (value && !ActionManager.CanRemoveRowColumn(worksheet, row1, row2, true, false))
                {
                    return;
                }

                worksheet._layoutManager.SetRowHidden(row1, row2, value, true);
            }
        }

        MergePolicy IRange.MergePolicy
        {
            get
            {
                // The getter reports the first row's policy only, and a negative _row is passed on
                // unchanged.
                return GetAffectedAxisWorksheet()._layoutManager.GetRowMergePolicy(_row);
            }
            set
            {
                Worksheet worksheet = GetAffectedAxisWorksheet();
                int row = _row;
                int row2 = _row2;
                int count = worksheet._rowCount - 1;
                // All rows are expanded to an explicit span; on a 100-row sheet this is rows 0 to
                // 99.
                if (row < 0)
                {
                    row = 0;
                    row2 = count;
                }
                worksheet._layoutManager.SetRowMergePolicy(row, row2, value);
                // The layout change is made first, and the UI is notified with the Layout category
                // afterwards.
                worksheet.NotifyUIManager(row, -1, row, -1, ActionCategory.Layout, true);
            }
        }

        bool IRange.Resizable
        {
            get
            {
                return GetAffectedAxisWorksheet()._layoutManager.GetRowResizable(_row);
            }
            set
            {
                Worksheet worksheet = GetAffectedAxisWorksheet();
                int row = _row;
                int row2 = _row2;
                int count = worksheet._rowCount - 1;
                if (row < 0)
                {
                    row = 0;
                    row2 = count;
                }
                worksheet._layoutManager.SetRowResizable(row, row2, value);
                worksheet.NotifyUIManager(row, -1, row, -1, ActionCategory.Layout, true);
            }
        }

        int IRange.ColumnWidth
        {
            get
            {
                return -1;
            }
            set
            {
            }
        }

        IRange IRange.this[int index]
        {
            get
            {
                // The index is an offset from the first row, or from row 0 when all rows are
                // selected. On a range starting at row 5, index 2 gives row 7, and a result
                // outside 0 to rowCount - 1 gives null.
                int row = _row;
                if (row < 0)
                    row = 0;

                Worksheet sheet = _worksheet;
                index += row;
                if (index < 0 || index >= sheet._rowCount)
                    return null;
                return new RowsRange(sheet, index, _column, index, _column2);
            }
        }

        IRange IAreas.this[int index]
        {
            get
            {
                // The range forms a single area, so only index 0 resolves.
                if (index == 0)
                    return this;
                return null;
            }
        }

        IRange IRange.this[int row1, int row2]
        {
            get
            {
                int row = _row;
                if (row < 0)
                    row = 0;

                Worksheet sheet = _worksheet;
                // Both ends are shifted by the first row, then the low end is checked against 0
                // and the high end against the row count. On a range starting at row 4, (1, 3)
                // gives rows 5 to 7.
                if ((row1 += row) < 0 ||
                    (row2 += row) >= sheet._rowCount)
                    return null;
                return new RowsRange(sheet, row1, _column, row2, _column2);
            }
        }

        IRange IRange.this[string reference]
        {
            get
            {
                if (String.IsNullOrEmpty(reference))
                    return null;
                RangeReference rr = default(RangeReference);
                // The reference is parsed relative to row 0, column 0 and then shifted onto this
                // range.
                if (FormulaEngine.TryParseA1ReferenceInternal(reference, 0, 0, ref rr))
                {
                    // References for which IsLetterOnly is true, and references that name a
                    // column, are rejected.
                    if (rr.IsLetterOnly() ||
                        rr.Column != -1)
                        return null;
                    // A reference that has only a start row becomes a one-row span.
                    if (rr.Row >= 0 && rr.Row2 < 0)
                        rr._bottomRight._row = rr.Row;
                    Worksheet sheet = _worksheet;
                    int s = _row;
                    if (s < 0)
                        s = 0;
                    int r, r2;
                    // For example, with the range starting at row 10 and a parsed span of rows 1
                    // to 3, rows 11 to 13 are returned.
                    if ((r = s + rr.Row) < 0 ||
                        (r2 = s + rr.Row2) >= sheet._rowCount)
                        return null;
                    return new RowsRange(sheet, r, _column, r2, _column2);
                }
                return null;
            }
        }

        public override bool Group()
        {
            return _worksheet._layoutManager.RowOutline.Group(_row, _row2);
        }
        bool IRange.Group(double? start, double? end, double? by, PivotGroupPeriods[] periods)
        {
            return false;
        }

        public override bool Ungroup()
        {
            return _worksheet._layoutManager.RowOutline.Ungroup(_row, _row2);
        }

        bool IRange.Summary
        {
            get
            {
                var layoutManager = _worksheet._layoutManager;
                var outline = layoutManager._rowOutline;
                // The result is false when no row outline exists; otherwise the outline decides
                // from the first row and from whether the SummaryBelow option bit is set.
                return outline != null && outline.IsSummary(_row, (layoutManager.OutlineOptions & OutlineOptions.SummaryBelow) != 0);
            }
        }

        int IRange.OutlineLevel
        {
            get
            {
                return GetOutlineLevel();
            }
            set
            {
                // Levels of zero or less are ignored.
                if (value <= 0)
                    return;
                this.SetOutlineLevel(value);
            }
        }

        internal override int GetOutlineLevel()
        {
            // The outline stores levels from zero, so a stored level of 2 is reported as 3; with
            // no outline, every row reports 1.
            if(_worksheet._layoutManager._rowOutline == null)
                return 1;
            return _worksheet._layoutManager._rowOutline.GetOutlineLevel(_row)+1;
        }

        bool? IRange.ShowDetail
        {
            get
            {
                // Detail state is defined only for a single row. Multi-row ranges report null, and
                // a single row with no outline reports true.
                if (_row == _row2)
                {
                    var outline = _worksheet._layoutManager._rowOutline;
                    return outline != null ? outline.GetDetail(_row) : true;
                }
                return null;
            }
            set
            {
                // A null value is passed on as false.
                _worksheet._layoutManager.RowOutline.SetDetail(
                    _row, _row2, value.HasValue && value.Value, true, true);
            }
        }
        internal override Outline GetOutLine(
            out bool isRowOutline, out int startIndex, out int endIndex)
        {
            // Gives the base class the row outline and this range's row span, so the shared
            // outline logic works on rows.
            isRowOutline = true;
            startIndex = _row;
            endIndex = _row2;
            return _worksheet._layoutManager.RowOutline;
        }


    }
}
