/*
 * Walks formula cells of a Worksheet5 column by column. An IntervalList gives column intervals,
 * and each interval's Formats give row areas. sheetIndex tracks the current row's storage index in
 * the current column's formula array, translated through that column's RangeShift runs. SetValue
 * or the span-taking FillRange places the cursor. HasRow then advances it row by row, moving to
 * the next area, column and interval as rows pass each area's end. When the stored range has
 * positive size, positions are kept relative to its top-left; otherwise offsets are absolute.
 * SetCellValue writes results back by entry Index.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Traverses the cells of the specified range of a worksheet.
    /// </summary>
    internal class RangeCursor : CalcContextBase
    {
        /// <summary>
        /// Set through an as-cast, so it is null when the sheet passed in is not a Worksheet5.
        /// </summary>
        public Worksheet5 Sheet2;
        /// <summary>
        /// Column intervals: each entry's Start and exclusive End bound columns, and its Formats
        /// list the row areas visited in each of those columns.
        /// </summary>
        private IntervalList intervals;
        /// <summary>
        /// intervalIndex selects the interval and spanIndex the area within its Formats; both are
        /// reset to zero when positioning and are advanced only by HasRow.
        /// </summary>
        private System.Int32 intervalIndex;
        private System.Int32 spanIndex;
        /// <summary>
        /// A range with positive row and column counts selects the relative-coordinate branch of
        /// HasRow; both FillRange overloads store CellRange4.Empty here.
        /// </summary>
        private CellRange4 range;
        public override IWorksheet3 Sheet
        {
            get
            {
                return Sheet2;
            }
        }
        public RangeCursor(IWorkbookModel workbook)
            : base(workbook)
        {
        }
        /// <summary>
        /// Positions the cursor at the first area of the first interval, taking its offsets from
        /// usedRange's top-left so positions are kept relative to it. spans must hold at least one
        /// interval with at least one area.
        /// </summary>
        public override void SetValue(IWorksheet3 sheet, CellRange4 usedRange, IntervalList spans)
        {
            Sheet2 = sheet as Worksheet5;
            range = usedRange;
            intervals = spans;
            intervalIndex = 0;
            spanIndex = 0;
            ColumnOffset = range.Column;
            RowOffset = range.Row;
            System.Int32 column = intervals[0].Start;
            this.area = intervals[0].Formats[0];
            System.Int32 row = this.area.Start;
            // The values land in these base fields as written: CurrentRow receives the range's row
            // count, RowAnchor its column count, ColumnAnchor the starting row relative to the
            // range and CurrentColumn the starting column relative to it.
            this.CurrentRow = usedRange.RowCount;
            this.RowAnchor = usedRange.ColumnCount;
            this.ColumnAnchor = (row - RowOffset);
            this.CurrentColumn = (column - ColumnOffset);
            // cells is the current column's formula array; it is reloaded only when traversal
            // changes column, because the areas of one column share it.
            this.cells = Sheet2.Columns[column].Formulas;
            // FindRunIndex finds the shift entry covering this row so the sheet row can be mapped to a
            // storage index through OldStart and NewStart.
            System.Int32 shiftIndex = Sheet2.Columns[column].FindRunIndex(row);
            RangeShift shift = Sheet2.Columns[column].Runs[shiftIndex];
            // For a run with OldStart 10 and NewStart 4, row 12 maps to storage index 6.
            this.sheetIndex = row - shift.OldStart + shift.NewStart;
            ExtraRowOffset = 0;
        }
        /// <summary>
        /// Starts like SetValue, but ColumnOffset and RowOffset hold the absolute column and row of
        /// the first area instead of a range origin. CurrentColumn, ColumnAnchor and the count
        /// fields keep their earlier values.
        /// </summary>
        public override void FillRange(IWorksheet3 sheet, GrapeCity.Documents.Excel.IntervalList spans)
        {
            Sheet2 = sheet as Worksheet5;
            range = GrapeCity.Documents.Excel.CellRange4.Empty;
            intervals = spans;
            intervalIndex = 0;
            spanIndex = 0;
            ColumnOffset = intervals[0].Start;
            this.area = intervals[0].Formats[0];
            RowOffset = area.Start;
            cells = Sheet2.Columns[ColumnOffset].Formulas;
            System.Int32 shiftIndex = Sheet2.Columns[ColumnOffset].FindRunIndex(RowOffset);
            RangeShift shift = Sheet2.Columns[ColumnOffset].Runs[shiftIndex];
            sheetIndex = RowOffset - shift.OldStart + shift.NewStart;
            ExtraRowOffset = 0;
        }
        /// <summary>
        /// Records only the sheet and an absolute cell position; intervals, area, cells and
        /// sheetIndex keep their previous values.
        /// </summary>
        public override void FillRange(IWorksheet3 sheet, System.Int32 row, System.Int32 column)
        {
            range = CellRange4.Empty;
            Sheet2 = sheet as Worksheet5;
            this.ColumnOffset = column;
            this.RowOffset = row;
            ExtraRowOffset = 0;
        }
        /// <summary>
        /// Writes one value into every formula entry whose Index equals index, in each column of
        /// each span (End exclusive), scanning entries up to the column's FormulaCount. Several
        /// entries may match, and each of them is updated. Array, and any kind without a case,
        /// leaves the cells unchanged.
        /// </summary>
        public override void SetCellValue(IntervalList spans, System.Int32 index, GrapeCity.Documents.Excel.CalcValue value)
        {
            switch (value.Type)
            {
                case ValueKind2.Empty:
                    for (System.Int32 i = 0; i < spans.Count; i++)
                    {
                        GrapeCity.Documents.Excel.TextSpan span = spans[i];
                        for (System.Int32 column = span.Start; column < span.End; column++)
                        {
                            // Formulas holds the column's cell entries and FormulaCount how many are in use;
                            // only the first FormulaCount entries are scanned.
                            GrapeCity.Documents.Excel.CellValue4[] values = Sheet2.Columns[column].Formulas;
                            System.Int32 count = Sheet2.Columns[column].FormulaCount;
                            for (System.Int32 k = 0; k < count; k++)
                            {
                                if (values[k].Index == index)
                                {
                                    values[k].SetEmpty();
                                }
                            }
                        }
                    }
                    break;
                case ValueKind2.Number:
                    System.Double number = value.NumberValue;
                    for (System.Int32 i = 0; i < spans.Count; i++)
                    {
                        GrapeCity.Documents.Excel.TextSpan span = spans[i];
                        for (System.Int32 column = span.Start; column < span.End; column++)
                        {
                            GrapeCity.Documents.Excel.CellValue4[] values = Sheet2.Columns[column].Formulas;
                            System.Int32 count = Sheet2.Columns[column].FormulaCount;
                            for (System.Int32 k = 0; k < count; k++)
                            {
                                if (values[k].Index == index)
                                {
                                    values[k].SetNumber(number);
                                }
                            }
                        }
                    }
                    break;
                case ValueKind2.Text:
                    // A negative TextIndex means the text has no string table id yet; it is added
                    // once here, before the loops, so every matched cell shares the same id.
                    System.Int32 textId = value.TextIndex;
                    if (textId < 0)
                    {
                        textId = Sheet2.Book.StringTable.Add(value.TextValue, false, false);
                    }
                    for (System.Int32 i = 0; i < spans.Count; i++)
                    {
                        GrapeCity.Documents.Excel.TextSpan span = spans[i];
                        for (System.Int32 column = span.Start; column < span.End; column++)
                        {
                            GrapeCity.Documents.Excel.CellValue4[] values = Sheet2.Columns[column].Formulas;
                            System.Int32 count = Sheet2.Columns[column].FormulaCount;
                            for (System.Int32 k = 0; k < count; k++)
                            {
                                if (values[k].Index == index)
                                {
                                    values[k].SetText(textId);
                                }
                            }
                        }
                    }
                    break;
                case ValueKind2.Logical:
                    System.Boolean logical = value.LogicalValue;
                    for (System.Int32 i = 0; i < spans.Count; i++)
                    {
                        GrapeCity.Documents.Excel.TextSpan span = spans[i];
                        for (System.Int32 column = span.Start; column < span.End; column++)
                        {
                            GrapeCity.Documents.Excel.CellValue4[] values = Sheet2.Columns[column].Formulas;
                            System.Int32 count = Sheet2.Columns[column].FormulaCount;
                            for (System.Int32 k = 0; k < count; k++)
                            {
                                if (values[k].Index == index)
                                {
                                    values[k].SetLogical(logical);
                                }
                            }
                        }
                    }
                    break;
                case ValueKind2.Error:
                    GrapeCity.Documents.Excel.CalcError error = value.ErrorValue;
                    for (System.Int32 i = 0; i < spans.Count; i++)
                    {
                        GrapeCity.Documents.Excel.TextSpan span = spans[i];
                        for (System.Int32 column = span.Start; column < span.End; column++)
                        {
                            GrapeCity.Documents.Excel.CellValue4[] values = Sheet2.Columns[column].Formulas;
                            System.Int32 count = Sheet2.Columns[column].FormulaCount;
                            for (System.Int32 k = 0; k < count; k++)
                            {
                                if (values[k].Index == index)
                                {
                                    values[k].SetError(error);
                                }
                            }
                        }
                    }
                    break;
                case ValueKind2.UserDefined:
                    System.Int32 userIndex = value.UserIndex;
                    // As with text, a value without an object table index is registered once
                    // before the loops, and all matched cells get that index.
                    if (userIndex < 0)
                    {
                        userIndex = Sheet2.Book.ObjectTable.Add(value.UserValue, 1);
                    }
                    for (System.Int32 i = 0; i < spans.Count; i++)
                    {
                        GrapeCity.Documents.Excel.TextSpan span = spans[i];
                        for (System.Int32 column = span.Start; column < span.End; column++)
                        {
                            GrapeCity.Documents.Excel.CellValue4[] values = Sheet2.Columns[column].Formulas;
                            System.Int32 count = Sheet2.Columns[column].FormulaCount;
                            for (System.Int32 k = 0; k < count; k++)
                            {
                                if (values[k].Index == index)
                                {
                                    values[k].SetUserDefined(userIndex);
                                }
                            }
                        }
                    }
                    break;
                case ValueKind2.Array:
                    break;
            }
        }
        /// <summary>
        /// Moves the cursor to row and returns false only after every area of every interval has
        /// been passed. Within an area, rows must arrive in increasing order. When row reaches
        /// area.End, the cursor steps to the next area and returns true positioned at that area's
        /// start, whatever row was requested.
        /// </summary>
        public override System.Boolean HasRow(System.Int32 row)
        {
            if (range.RowCount > 0 && range.ColumnCount > 0)
            {
                // area.End is exclusive.
                if (row < this.area.End)
                {
                    if (row > this.area.Start)
                    {
                        // RowOffset + ColumnAnchor is the absolute current row, so sheetIndex
                        // advances by the row distance; with RowOffset 5, ColumnAnchor 2 and row
                        // 10, it moves by 3 and ColumnAnchor becomes 5.
                        this.sheetIndex += row - (this.RowOffset + this.ColumnAnchor);
                        this.ColumnAnchor = row - this.range.Row;
                    }
                    else if (row >= 0)
                    {
                        // A non-negative row not greater than area.Start throws
                        // InvalidOperationException; a negative row returns true without moving.
                        throw new InvalidOperationException();
                    }
                    return true;
                }
                this.spanIndex = this.spanIndex + 1;
                // Formats.Count is the count of areas in the current column; passing it moves to the
                // next column.
                if (this.spanIndex >= this.intervals[this.intervalIndex].Formats.Count)
                {
                    this.CurrentColumn = this.CurrentColumn + 1;
                    // The column position is relative, so the offset is added back before
                    // comparing with the interval's exclusive End.
                    if (ColumnOffset + CurrentColumn >= this.intervals[this.intervalIndex].End)
                    {
                        this.intervalIndex = this.intervalIndex + 1;
                        if (this.intervalIndex >= this.intervals.Count)
                        {
                            return false;
                        }
                        // Jumps to the new interval's first column, which need not follow the
                        // previous interval's last one.
                        this.CurrentColumn = this.intervals[this.intervalIndex].Start - this.ColumnOffset;
                    }
                    this.spanIndex = 0;
                    cells = this.Sheet2.Columns[ColumnOffset + CurrentColumn].Formulas;
                }
                this.area = this.intervals[this.intervalIndex].Formats[this.spanIndex];
                // ColumnAnchor becomes the new area's first row relative to RowOffset. sheetIndex
                // is recomputed through the column's runs because the new area or column can map
                // to storage differently.
                this.ColumnAnchor = area.Start - this.RowOffset;
                System.Int32 shiftIndex = Sheet2.Columns[ColumnOffset + CurrentColumn].FindRunIndex(RowOffset + ColumnAnchor);
                RangeShift shift = Sheet2.Columns[ColumnOffset + CurrentColumn].Runs[shiftIndex];
                sheetIndex = RowOffset + ColumnAnchor - shift.OldStart + shift.NewStart;
                return true;
            }
            else
            {
                // Absolute-coordinate branch: RowOffset itself is the current row and ColumnOffset
                // the current column.
                ExtraRowOffset = 0;
                if (row < this.area.End)
                {
                    if (row > this.area.Start)
                    {
                        // With RowOffset 7 and row 9, sheetIndex moves forward by 2 and 9 becomes
                        // the current row.
                        sheetIndex += row - RowOffset;
                        RowOffset = row;
                    }
                    else if (row >= 0)
                    {
                        throw new InvalidOperationException();
                    }
                    return true;
                }
                spanIndex = spanIndex + 1;
                // Same order as the relative branch: next area, then next column, then next
                // interval, with false once the intervals run out.
                if (spanIndex >= intervals[intervalIndex].Formats.Count)
                {
                    ColumnOffset = ColumnOffset + 1;
                    if (ColumnOffset >= intervals[intervalIndex].End)
                    {
                        intervalIndex = intervalIndex + 1;
                        if (intervalIndex >= intervals.Count)
                        {
                            return false;
                        }
                        ColumnOffset = intervals[intervalIndex].Start;
                    }
                    spanIndex = 0;
                    cells = Sheet2.Columns[ColumnOffset].Formulas;
                }
                area = intervals[intervalIndex].Formats[spanIndex];
                RowOffset = area.Start;
                System.Int32 shiftIndex = Sheet2.Columns[ColumnOffset].FindRunIndex(RowOffset);
                RangeShift shift = Sheet2.Columns[ColumnOffset].Runs[shiftIndex];
                sheetIndex = RowOffset - shift.OldStart + shift.NewStart;
                return true;
            }
        }
        /// <summary>
        /// The copy gets the same worksheet and column formula array but its own position fields,
        /// so advancing it with HasRow leaves this cursor where it is.
        /// </summary>
        public override CalcContextBase Copy()
        {
            RangeCursor copy = new RangeCursor(this.Locale)
            {
                Sheet2 = this.Sheet2,
                intervals = this.intervals,
                intervalIndex = this.intervalIndex,
                spanIndex = this.spanIndex,
                range = this.range,
                ColumnOffset = this.ColumnOffset,
                RowOffset = this.RowOffset,
                area = this.area,
                ExtraRowOffset = this.ExtraRowOffset,
                sheetIndex = this.sheetIndex,
                columnCount = this.columnCount,
                cells = this.cells
            };
            copy.CurrentRow = this.CurrentRow;
            copy.RowAnchor = this.RowAnchor;
            copy.ColumnAnchor = this.ColumnAnchor;
            copy.CurrentColumn = this.CurrentColumn;
            copy.Options = this.Options;
            return copy;
        }
    }
}
