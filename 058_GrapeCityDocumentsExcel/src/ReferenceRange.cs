/*
 * Evaluates one rectangular cell reference on a single worksheet for the formula calculator.
 * Transpose resolves the reference's relative edges against the owning RangeCursor's row and
 * column offsets into absolute bounds, and builds one CellRangeCursor per column that exists on
 * the sheet. Stepping members walk those column cursors through RowCursor, ColumnCursor and
 * CurrentColumnData, and so share one position. Aggregate, count and lookup members hand each
 * column cursor the area's FirstRow and RowCount, or a row index shifted by RowAdjustment.
 * ErrorValue2 and hasError are set by Transpose when no sheet resolves and cut most members short;
 * members that index Columns need Transpose to have run with a rebuild first.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GrapeCity.Documents.Excel
{
    // Reference to a single area on one worksheet
    internal class ReferenceRange : CalcReferenceBase
    {
        #region fields

        /// <summary>
        /// The reference being evaluated. Clone reassigns it, and GetChildren rewrites it through
        /// SetFromRectangle, so it can change after construction.
        /// </summary>
        public CellReference Reference; // reference

        /// <summary>
        /// Holds the result of Sheet3. It is cleared when the cursor changes and at the start of
        /// every Transpose, so the sheet is found again against the current cursor.
        /// </summary>
        protected Worksheet5 CachedSheet; // sheet

        /// <summary>
        /// Cursor exposed as IsEmptyCell and Owner. It supplies RowOffset, ExtraRowOffset,
        /// ColumnOffset and Sheet2 to every offset and sheet lookup in this class.
        /// </summary>
        private RangeCursor cursor; // enclosing token
        /// <summary>
        /// When true, Transpose adds ExtraRowOffset into RowStart and RowEnd for relative rows, and
        /// EffectiveRowOffset then leaves that offset out.
        /// </summary>
        private bool useExtraOffset;

        /// <summary>
        /// RowStart and RowEnd are absolute rows after Transpose and may be in either order;
        /// ColumnStart is always the left edge because Transpose swaps columns; RowCursor and
        /// ColumnCursor are the stepping position, also exposed as Flags and Level; ExtraState is
        /// only carried over by Clone.
        /// </summary>
        protected int RowStart, RowEnd, ColumnStart, ColumnSpan, ExtraState, RowCursor, ColumnCursor;

        /// <summary>
        /// One cursor per sheet column, where Columns[i] serves column ColumnStart + i. It can be
        /// shorter than ColumnSpan when Transpose clips the right edge to the sheet's column count,
        /// so code that indexes it checks Columns.Length rather than ColumnCount.
        /// </summary>
        protected CellRangeCursor[] Columns;
        /// <summary>
        /// Cursor of the column at ColumnCursor, or null when that column lies past Columns or no
        /// columns exist.
        /// </summary>
        protected CellRangeCursor CurrentColumnData;
        /// <summary>
        /// Last valid cursor indexes, set by Reset from RowCount and ColumnCount; ResetCursor keeps
        /// them, so a value set by TrimToUsedRange survives the end of a pass.
        /// </summary>
        protected int MaxRowCursor, MaxColumnCursor;
        /// <summary>
        /// Makes the first call to a stepping method return true without moving, so the top-left
        /// cell is visited.
        /// </summary>
        protected bool isAtStart;
        /// <summary>
        /// Set by Transpose when no sheet resolves; GetValueFor, GetRange, CountCells, ToArray and
        /// the criteria sum then report an error without touching Columns.
        /// </summary>
        protected bool hasError;
        /// <summary>
        /// Holds a #REF error when no sheet resolved, otherwise cleared. It is also what GetValue
        /// and GetCell return for a position that has no column cursor.
        /// </summary>
        protected CalcValue ErrorValue2;

        #endregion
        #region ctor

        /// <summary>
        /// Only validates and stores; bounds and column cursors are left unset until Transpose
        /// runs.
        /// </summary>
        protected ReferenceRange(CellReference reference, bool useExtraOffset)
        {
            this.useExtraOffset = useExtraOffset;
            this.Reference = reference;
            // If the column (number or number+offset) not relative then it
            // must point to something
            if (!Reference.IsRowRelative && Reference.Row < 0)
                throw new ArgumentException(nameof(reference));
            if (!Reference.IsColumnRelative && Reference.Column < 0)
                throw new ArgumentException(nameof(reference));
            // Only a multi-cell reference is checked for its last row and column; a single cell
            // has no second corner to validate.
            if (reference.IsRange)
            {
                if (!Reference.IsLastRowRelative && Reference.LastRow < 0)
                    throw new ArgumentException(nameof(reference));
                if (!Reference.IsLastColumnRelative && Reference.LastColumn < 0)
                    throw new ArgumentException(nameof(reference));
            }
        }

        #endregion
        #region CalcReferenceBase Members

        /// <summary>
        /// Exposes the same worksheet as Sheet3, including its caching and its null result for a
        /// read-only book.
        /// </summary>
        public override IWorksheet3 Sheet
        {
            get { return Sheet3; }
        }

        #endregion
        #region Properties

        /// <summary>
        /// Transpose never swaps rows, so a reference whose Row is below its LastRow stays
        /// descending. Example: absolute Row 9 and LastRow 2 give RowStart 9, RowEnd 2, TopRow 2,
        /// BottomRow 9.
        /// </summary>
        private bool IsAscending
        {
            get { return RowStart <= RowEnd; }
        }

        /// <summary>
        /// The top edge comes from Row when ascending and from LastRow when descending, so the
        /// relative flag of whichever field forms the top decides whether ExtraRowOffset applies.
        /// </summary>
        private bool StartUsesOffset // whether the top should use the enclosing token
        {
            get { return IsAscending ? Reference.IsRowRelative : Reference.IsLastRowRelative; }
        }

        /// <summary>
        /// Mirror of StartUsesOffset for the bottom edge.
        /// </summary>
        private bool EndUsesOffset
        {
            get { return IsAscending ? Reference.IsLastRowRelative : Reference.IsRowRelative; }
        }

        /// <summary>
        /// Setting a different cursor drops CachedSheet, because a reference with no sheet name
        /// resolves against the cursor's own sheet.
        /// </summary>
        public RangeCursor IsEmptyCell
        {
            get { return cursor; }
            set
            {
                if (cursor != value)
                {
                    cursor = value;
                    CachedSheet = null;
                }
            }
        }

        /// <summary>
        /// The setter casts with as, so a context that is not a RangeCursor leaves the cursor null.
        /// </summary>
        public override CalcContext2 Owner
        {
            get
            {
                return IsEmptyCell;
            }
            set
            {
                IsEmptyCell = value as RangeCursor;
            }
        }

        public override ReferenceKind2 RefKind
        {
            get { return ReferenceKind2.Reference; }
        }

        /// <summary>
        /// True when the area covers more than one row or more than one column, and false for a
        /// single cell.
        /// </summary>
        public override bool HasSingleArea
        {
            get
            {
                return RowCount > 1 || ColumnCount > 1;
            }
        }

        /// <summary>
        /// Reports whether the reference is absolute; cell contents play no part.
        /// </summary>
        public override bool IsEmpty
        {
            get { return Reference.IsAbsolute; }
        }

        /// <summary>
        /// Reports the reference's IsRowSpanFixed flag; cell contents play no part.
        /// </summary>
        public override bool IsFormula
        {
            get
            {
                return Reference.IsRowSpanFixed;
            }
        }

        /// <summary>
        /// Yields the single reference; replacing the ranges is refused with
        /// InvalidOperationException.
        /// </summary>
        public override IEnumerable<CellReference> Ranges
        {
            get
            {
                yield return Reference;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        public override int AreaCount
        {
            get { return 1; }
        }

        /// <summary>
        /// When the area is exactly 1048576 rows tall or 16384 columns wide, it asks the sheet for
        /// its used range and pulls the row end or the column bound in to it. Transpose overwrites
        /// RowEnd and Reset overwrites MaxColumnCursor, so this has effect only when called after
        /// both.
        /// </summary>
        public void TrimToUsedRange()
        {
            var allRows = RowCount == 1048576;
            var allColumns = ColumnCount == 16384;
            if (allRows || allColumns)
            {
                // The query spans the whole grid, so the used range comes back in absolute sheet
                // coordinates.
                var used = Sheet3.GetUsedRange(new CellRange4(0, 0, 1048576, 16384));
                if (allRows)
                    RowEnd = used.EndRow;
                if (allColumns)
                    MaxColumnCursor = used.EndColumn;
            }
        }

        public override int BaseIndex
        {
            get { return 0; }
        }

        /// <summary>
        /// Flags and Level expose the current stepping position as row and column.
        /// </summary>
        public override int Flags
        {
            get { return RowCursor; }
        }

        public override int Level
        {
            get { return ColumnCursor; }
        }

        // return top coordinate
        public int FirstRow
        {
            // Example: relative Row 3, RowOffset 10, ExtraRowOffset 2 and useExtraOffset false
            // give RowStart 13, and FirstRow adds the 2 to return 15.
            get
            {
                int row = TopRow;
                if (StartUsesOffset)
                    row += IsEmptyCell.ExtraRowOffset;
                return row;
            }
        }

        // return left coordinate
        public int FirstColumn
        {
            // No extra offset is applied to columns, and Transpose has already placed ColumnStart
            // on the left edge.
            get { return ColumnStart; }
        }

        // return bottom coordinate
        public int LastRow
        {
            // Same rule as FirstRow for the bottom edge; with only one edge relative, a nonzero
            // ExtraRowOffset moves only that edge and so changes RowCount.
            get
            {
                int row = BottomRow;
                if (EndUsesOffset)
                    row += IsEmptyCell.ExtraRowOffset;
                return row;
            }
        }

        /// <summary>
        /// Example: FirstRow 15 and LastRow 19 give 5.
        /// </summary>
        public override int RowCount
        {
            get { return LastRow - FirstRow + 1; }
        }

        /// <summary>
        /// Full width from Transpose before any clipping to the sheet, so it may exceed
        /// Columns.Length; the gap is treated as empty columns.
        /// </summary>
        public override int ColumnCount
        {
            get { return ColumnSpan; }
        }

        public int TopRow
        {
            get { return IsAscending ? RowStart : RowEnd; }
        }

        public int BottomRow
        {
            get { return IsAscending ? RowEnd : RowStart; }
        }

        /// <summary>
        /// SheetIndex 0 with no name means the cursor's own sheet, and a name means a lookup by
        /// name in the same book. Any other index goes through GetSheetAt, where a sheet that is
        /// not a Worksheet5, or that belongs to a read-only book, yields null. A null result is not
        /// kept, so the next call tries again.
        /// </summary>
        public Worksheet5 Sheet3
        {
            get
            {
                if (CachedSheet != null)
                    return CachedSheet;
                if (Reference.SheetIndex == 0)
                {
                    if (string.IsNullOrEmpty(Reference.SheetName))
                        return CachedSheet = IsEmptyCell.Sheet2;
                    else
                        CachedSheet = IsEmptyCell.Sheet2.Book.FindWorksheet(Reference.SheetName, true);
                    return CachedSheet;
                }
                else
                {
                    CachedSheet = IsEmptyCell.Sheet2.Book.GetSheetAt(Reference.SheetIndex, Reference.SheetName) as Worksheet5;
                    // A sheet of a read-only (linked) book is discarded, so callers see a null sheet.
                    if (CachedSheet != null && CachedSheet.Book != null && CachedSheet.Book.IsReadOnlyBook)
                        CachedSheet = null;
                    return CachedSheet;
                }
            }
        }

        /// <summary>
        /// Shift added to area-relative row indexes before they are handed to column cursors,
        /// keeping Find, GetCell and the lookups aligned with FirstRow.
        /// </summary>
        private int RowAdjustment
        {
            get { return StartUsesOffset ? IsEmptyCell.ExtraRowOffset : 0; }
        }

        /// <summary>
        /// Adds ExtraRowOffset to RowCursor only when the top edge is relative and useExtraOffset
        /// is false; with useExtraOffset true, Transpose has already folded it into RowStart.
        /// Example: RowCursor 2, ExtraRowOffset 1, relative top and useExtraOffset false give 3.
        /// </summary>
        protected int EffectiveRowOffset
        {
            get
            {
                return StartUsesOffset ? useExtraOffset ? RowCursor : RowCursor + IsEmptyCell.ExtraRowOffset : RowCursor;
            }
        }

        #endregion
        #region Methods

        public override string ToString()
        {
            return Reference.ToString();
        }

        /// <summary>
        /// Factory for the plain type; derived types build their copies through CreateView instead.
        /// </summary>
        public static ReferenceRange Create(CellReference reference, bool useExtraOffset)
        {
            return new ReferenceRange(reference, useExtraOffset);
        }

        /// <summary>
        /// Rewinds to the top-left and recomputes the bounds from the current RowCount and
        /// ColumnCount. SaveState is called on the first column cursor, as TryGetValue and
        /// TryGetNumber do for each column they move to.
        /// </summary>
        public override void Reset()
        {
            RowCursor = 0; // start at top-left
            ColumnCursor = 0;
            MaxRowCursor = RowCount - 1;
            MaxColumnCursor = ColumnCount - 1;
            if (Columns != null && Columns.Length > 0)
            {
                CurrentColumnData = Columns[0];
                CurrentColumnData.SaveState();
            }
            else
                CurrentColumnData = null;
            isAtStart = true;
        }

        /// <summary>
        /// Same rewind as Reset but keeps MaxRowCursor and MaxColumnCursor. Used when a pass runs
        /// out of cells or a search stops early, so the next pass starts again at the top-left.
        /// </summary>
        private void ResetCursor()
        {
            RowCursor = 0;
            ColumnCursor = 0;
            if (Columns != null && Columns.Length > 0)
            {
                CurrentColumnData = Columns[0];
                CurrentColumnData.SaveState();
            }
            else
                CurrentColumnData = null;
            isAtStart = true;
        }

        /// <summary>
        /// Steps in row-major order. Example for 2 rows by 3 columns: (0,0), (0,1), (0,2), (1,0),
        /// (1,1), (1,2), then false with the cursor rewound. Once ErrorValue2 holds an error, every
        /// call after the first returns false.
        /// </summary>
        public override bool IsNumericValue()
        {
            if (isAtStart)
            {
                isAtStart = false;
                return true;
            }

            if (ErrorValue2.Type == ValueKind2.Error)
                return false; // never go any further

            if (ColumnCursor < MaxColumnCursor)
                ColumnCursor++;
            else if (RowCursor < MaxRowCursor)
            {
                RowCursor++;
                ColumnCursor = 0;
            }
            else
            {
                ResetCursor();
                return false; // run out of cells
            }

            // A column past the clipped Columns array has no cursor, so CurrentColumnData becomes
            // null for it.
            if (Columns != null && ColumnCursor < Columns.Length)
                CurrentColumnData = Columns[ColumnCursor];
            else
                CurrentColumnData = null;

            return true;
        }

        /// <summary>
        /// Steps in column-major order. Example for 2 rows by 3 columns: (0,0), (1,0), (0,1),
        /// (1,1), (0,2), (1,2), then false with the cursor rewound. Unlike IsNumericValue it does
        /// not check ErrorValue2.
        /// </summary>
        public override bool IsTextValue()
        {
            if (isAtStart)
            {
                isAtStart = false;
                return true;
            }

            if (RowCursor < MaxRowCursor)
                RowCursor++;
            else if (ColumnCursor < MaxColumnCursor)
            {
                // CurrentColumnData only changes here, when the walk moves to a new column.
                ColumnCursor++;
                if (Columns != null && ColumnCursor < Columns.Length)
                    CurrentColumnData = Columns[ColumnCursor];
                else
                    CurrentColumnData = null;
                RowCursor = 0;
            }
            else
            {
                ResetCursor();
                return false; // run out of cells
            }

            return true;
        }

        /// <summary>
        /// Visits cells that the column cursors report through MoveNext, which advances RowCursor
        /// within the current column. When a column is used up it moves right and restarts
        /// RowCursor at -1 for the new column. CurrentColumnData must already be set by Reset,
        /// because the first call returns true without consulting it.
        /// </summary>
        private bool MoveNextCell()
        {
            if (Columns == null || Columns.Length == 0)
                return false;
            if (isAtStart)
            {
                isAtStart = false;
                return true;
            }
            while (true)
            {
                if (CurrentColumnData.MoveNext(ref RowCursor))
                    return true;

                ColumnCursor++;
                if (ColumnCursor >= Columns.Length)
                    break;

                CurrentColumnData = Columns[ColumnCursor];
                RowCursor = -1;
            }

            ResetCursor();
            return false;
        }

        // Return the first error in the area or none
        public override CalcError GetError(bool checkAll)
        {
            // An error stored by Transpose wins without scanning the columns.
            if (this.ErrorValue2.Type == ValueKind2.Error)
                return ErrorValue2.ErrorValue;

            CalcError error = CalcError.None;
            int errorRow = Int32.MaxValue;
            // Check for errors from left to right so that we can short-circuit
            for (int i = 0; i < Columns.Length; i++)
            {
                if (Columns[i].TryGetError(ref error, ref errorRow, checkAll)
                        && errorRow == FirstRow)
                {
                    break; // got an error, no need to go any further
                }
            }
            return error;
        }

        /// <summary>
        /// Reads values from the current column until it has none, then moves right and calls
        /// SaveState on the next column. At the end ColumnCursor is past Columns and
        /// CurrentColumnData stays on the last column, so Reset is needed before another pass.
        /// </summary>
        public override bool TryGetValue(out CalcValue value)
        {
            if (CurrentColumnData == null)
            {
                value = default(CalcValue);
                return false;
            }
            while (true)
            {
                if (CurrentColumnData.TryNextValue(out value))
                    return true;

                ColumnCursor++;
                if (ColumnCursor >= Columns.Length)
                    break;

                CurrentColumnData = Columns[ColumnCursor];
                CurrentColumnData.SaveState();
            }
            value = default(CalcValue);
            return false;
        }

        /// <summary>
        /// Same walk as TryGetValue but asks each column cursor for numbers only.
        /// </summary>
        public override bool TryGetNumber(out double value)
        {
            if (CurrentColumnData == null)
            {
                value = 0;
                return false;
            }
            while (true)
            {
                if (CurrentColumnData.TryNextNumber(out value))
                    return true;

                ColumnCursor++;
                if (ColumnCursor >= Columns.Length)
                    break;

                CurrentColumnData = Columns[ColumnCursor];
                CurrentColumnData.SaveState();
            }
            return false;
        }

        /// <summary>
        /// A stored error is copied into error only when no earlier error was recorded. Otherwise
        /// cells are read through TryGetResult and any non-number, an error cell included, is
        /// skipped until a number is found or the cells run out.
        /// </summary>
        public override bool TryGetNumberWithError(ref CalcError error, out double value)
        {
            if (ErrorValue2.Type == ValueKind2.Error)
            {
                if (error == CalcError.None)
                    error = ErrorValue2.ErrorValue;
                value = 0;
                return false;
            }
            CalcValue cell;
            while (TryGetResult(out cell))
            {
                if (cell.Type == ValueKind2.Number)
                {
                    value = cell.NumberValue;
                    return true;
                }
            };
            value = 0;
            return false;
        }

        /// <summary>
        /// A stored error comes back as the value with false. Otherwise MoveNextCell advances the
        /// cursor and empty cells are skipped, so true always carries a non-empty value read at
        /// EffectiveRowOffset.
        /// </summary>
        public override bool TryGetResult(out CalcValue value)
        {
            if (ErrorValue2.Type == ValueKind2.Error)
            {
                value = ErrorValue2;
                return false;
            }
            while (MoveNextCell())
            {
                value = CurrentColumnData.GetValue(EffectiveRowOffset);
                if (value.Type != ValueKind2.Empty)
                    return true;
            }
            value = default(CalcValue);
            return false;
        }

        // Get the content if this is a single cell
        public override CalcValue GetValue()
        {
            // With no current column, the stored error is returned, or an empty default when none
            // is stored.
            return CurrentColumnData == null ? ErrorValue2 : CurrentColumnData.GetValue(EffectiveRowOffset);
        }

        /// <summary>
        /// Picks the one cell matching the cursor's position. A single cell returns itself. A
        /// single column needs the cursor's row between FirstRow and LastRow. A single row needs
        /// the cursor's column inside the area. Anything else, or a position outside, yields
        /// #VALUE; an unresolved sheet yields #REF.
        /// </summary>
        public override CalcValue GetValueFor(EvalContext context)
        {
            if (hasError)
            {
                return new CalcValue { ErrorValue = CalcError.Ref };
            }

            if (ColumnCount == 1)
            {
                // single column
                if (RowCount == 1)
                {
                    // single cell
                    return Columns == null || Columns.Length == 0 ? default(CalcValue) : Columns[0].GetValue(EffectiveRowOffset);
                }
                // Example: FirstRow 5, LastRow 9, TopRow 5 and a cursor row of 7 read Columns[0]
                // at index 2.
                int row = IsEmptyCell.RowOffset + IsEmptyCell.ExtraRowOffset;
                if (row >= FirstRow && row <= LastRow)
                {
                    return Columns == null || Columns.Length == 0 ? default(CalcValue) : Columns[0].GetValue(row - TopRow);
                }
                else
                {
                    return new CalcValue { ErrorValue = CalcError.Value };
                }
            }
            else if (RowCount == 1)
            {
                // single row
                int column = IsEmptyCell.ColumnOffset - ColumnStart;
                if (column >= 0 && column < ColumnCount)
                {
                    return column >= Columns.Length ? default(CalcValue) : Columns[column].GetValue(EffectiveRowOffset);
                }
                else
                {
                    return new CalcValue { ErrorValue = CalcError.Value };
                }
            }
            else
            {
                // range of cells
                return new CalcValue { ErrorValue = CalcError.Value };
            }
        }

        /// <summary>
        /// Only area 0 exists, and it is this object.
        /// </summary>
        public override CalcReferenceBase GetArea(int areaIndex)
        {
            if (areaIndex != 0)
                throw new ArgumentOutOfRangeException(nameof(areaIndex));
            return this;
        }

        /// <summary>
        /// Searches one column (inColumn) or one row for the first cell of the given kind. Row
        /// positions are area-relative and are shifted by RowAdjustment on the way in and back on
        /// the way out. Along a row, start greater than end scans right to left, the bound is
        /// clamped to the last existing column, and the result is an index into Columns. Not found
        /// gives -1 with an empty value.
        /// </summary>
        public override int Find(ValueKind2 kind, bool inColumn, int index, int start, int end, out CalcValue value)
        {
            if (inColumn)
            {
                if (index < Columns.Length)
                {
                    int found = Columns[index].FindFirstOfKind(kind, RowAdjustment + start, RowAdjustment + end, out value);
                    // A negative result from the column cursor is passed through without removing
                    // the shift.
                    if (found < 0)
                        return found;
                    return found - RowAdjustment;
                }
            }
            else
            {
                if (start <= end)
                {
                    end = Math.Min(end, Columns.Length - 1);
                    for (int column = start; column <= end; column++)
                    {
                        value = Columns[column].GetValue(RowAdjustment + index);
                        if (value.Type == kind)
                        {
                            return column;
                        }
                    }
                }
                else
                {
                    start = Math.Min(start, Columns.Length - 1);
                    for (int column = start; column >= end; column--)
                    {
                        value = Columns[column].GetValue(RowAdjustment + index);
                        if (value.Type == kind)
                        {
                            return column;
                        }
                    }
                }
            }

            value = default(CalcValue);
            return -1;
        }

        /// <summary>
        /// Finds the position of a value down one column or along one row of the area. Text is
        /// resolved through Context first. With matchType 2 wildcards become a regex, and a regex
        /// is built only when the pattern differs from the text, so text without wildcards is
        /// compared directly. Results are relative: rows to FirstRow, columns to ColumnStart.
        /// </summary>
        public override int FindLookupIndex(CalcValue value, bool inColumn, int index, int matchType, bool forward)
        {
            Regex regex = null;
            if (value.Type == ValueKind2.Text)
            {
                value.TextValue = value.GetText(Context);
                string pattern = value.TextValue;
                if (matchType == 2)
                    pattern = ValueConversion.WildcardToRegex(value.TextValue);
                if (pattern != value.TextValue)
                    regex = new Regex(pattern, RegexOptions.CultureInvariant);
            }

            if (inColumn)
            {
                // search down a column
                if (Columns.Length > 0)
                {
                    // Moves the requested index by the gap between ColumnStart and the first
                    // column cursor's own column before indexing Columns.
                    index += ColumnStart - Columns[0].Column;
                    if (index >= 0 && index < Columns.Length)
                    {
                        // The row search runs from FirstRow to LastRow + 1, end exclusive.
                        // Example: FirstRow 10 and a hit on row 13 return 3.
                        int row;
                        if (regex != null)
                            row = Columns[index].FindFirstMatch(regex, FirstRow, LastRow + 1, forward);
                        else
                            row = Columns[index].FindValueIndex(value, FirstRow, LastRow + 1, matchType, forward);
                        if (row >= 0)
                            return row - FirstRow;
                    }
                }
                else if (value.Type == ValueKind2.Empty)
                    return 0;  // "zero" cells connote a single empty cell
            }
            else
            {
                // search along a row
                if (regex != null)
                {
                    for (int i = 0; i < Columns.Length; i++)
                    {
                        // With forward false, the columns are taken from right to left.
                        int column = forward ? i : Columns.Length - 1 - i;
                        CalcValue cell = Columns[column].GetValue(RowAdjustment + index);
                        if (cell.Type == ValueKind2.Text)
                        {
                            string text = cell.GetText(Context);
                            if (regex.IsMatch(text))
                                return Columns[column].Column - ColumnStart;
                        }
                    }
                }
                else
                    return FindApproximateIndex(value, index, matchType, forward);
            }
            return -1;
        }

        // Look along the given row for the first empty cell.
        // If matchType is -1, look instead for the cell holding the largest value
        // (numbers rank below text, text below logical values).
        // Return the index of the cell or -1 for no matches.
        public int FindMatchIndex(int row, int matchType = 0, bool forward = true)
        {
            object best = null; // the largest cell found so far
            int bestIndex = -1; // the index of the largest cell
            for (int i = 0; i < Columns.Length; i++)
            {
                int column = forward ? i : Columns.Length - 1 - i;
                CalcValue cell = Columns[column].GetValue(RowAdjustment + row);
                if (cell.Type == ValueKind2.Error)
                    continue;
                if (cell.Type == ValueKind2.Empty)
                {
                    // blank?
                    return column;
                }
                if (matchType != -1)
                    continue;
                if (cell.Type == ValueKind2.Number)
                {
                    if (best == null || best is double)
                    {
                        double number = cell.NumberValue;
                        if (best == null || (double)best < number)
                        {
                            best = number;
                            bestIndex = column;
                        }
                    }
                }
                else if (cell.Type == ValueKind2.Text)
                {
                    if (best == null || best is double || best is string)
                    {
                        string text = cell.GetText(Context);
                        if (!(best is string) || string.Compare(text, (string)best, System.StringComparison.OrdinalIgnoreCase) > 0)
                        {
                            best = text;
                            bestIndex = column;
                        }
                    }
                }
                else if (cell.Type == ValueKind2.Logical)
                {
                    bool logical = cell.LogicalValue;
                    if (best == null || !(best is bool) || ((!(bool)best) & logical))
                    {
                        best = logical;
                        bestIndex = column;
                    }
                }
            }
            return bestIndex; // -1 if nothing matched
        }

        // Look along the given row for a cell that holds the value given.
        // If matchType is 0, only an exact match counts.
        // If matchType is -1, otherwise take the closest cell < value.
        // If matchType is +1, otherwise take the closest cell > value.
        // Return the column of the cell (exact match first) or -1 for no matches.
        public int FindApproximateIndex(CalcValue value, int row, int matchType = 0, bool forward = true)
        {
            // An empty search value becomes a search for blank cells, or for the largest cell with
            // matchType -1.
            if (value.Type == ValueKind2.Empty)
            {
                return FindMatchIndex(row, matchType, forward);
            }
            
            object best = null; // the closest cell to the value we're looking for
            int bestColumn = -1; // the column of the closest cell
            for (int i = 0; i < Columns.Length; i++)
            {
                int column = forward ? i : Columns.Length - 1 - i;
                CalcValue cell = Columns[column].GetValue(RowAdjustment + row);
                switch (value.Type)
                {
                    case ValueKind2.Number:
                        if (cell.Type == ValueKind2.Number)
                        {
                            double target = value.NumberValue;
                            double number = cell.NumberValue;
                            if (number == target)
                                return Columns[column].Column - ColumnStart;
                            if (matchType == 1 && number > target && (best == null || number < (double)best))
                            {
                                // >= + closest match so far
                                best = number;
                                bestColumn = Columns[column].Column - ColumnStart;
                            }
                            else if (matchType == -1 && number < target && (best == null || number > (double)best))
                            {
                                // <= + closest match so far
                                best = number;
                                bestColumn = Columns[column].Column - ColumnStart;
                            }
                        }
                        break;
                    case ValueKind2.Text:
                        if (cell.Type == ValueKind2.Text)
                        {
                            string text = cell.GetText(Context);
                            // Text is ordered ordinally and ignoring case, for both the exact test
                            // and the nearest-neighbour tests below.
                            int comparison = System.String.Compare(text, value.TextValue, StringComparison.OrdinalIgnoreCase);
                            if (comparison == 0)
                                return Columns[column].Column - ColumnStart;
                            if (matchType == 1 && comparison > 0 && (best == null || System.String.Compare(text, (string)best, StringComparison.OrdinalIgnoreCase) < 0))
                            {
                                // >= + closest match so far
                                best = text;
                                bestColumn = Columns[column].Column - ColumnStart;
                            }
                            else if (matchType == -1 && comparison < 0 && (best == null || System.String.Compare(text, (string)best, StringComparison.OrdinalIgnoreCase) > 0))
                            {
                                // <= + closest match so far
                                best = text;
                                bestColumn = Columns[column].Column - ColumnStart;
                            }
                        }
                        break;
                    case ValueKind2.Logical:
                        if (cell.Type == ValueKind2.Logical)
                        {
                            bool target = value.LogicalValue;
                            bool logical = cell.LogicalValue;
                            if (logical == target)
                                return Columns[column].Column - ColumnStart;
                            // With logical values there are only two candidates, so the first cell
                            // on the wanted side of the target is returned at once instead of
                            // tracking a best value.
                            if (matchType == 1 && logical && !target)
                                return Columns[column].Column - ColumnStart;
                            if (matchType == -1 && !logical && target)
                                return Columns[column].Column - ColumnStart;
                        }
                        break;
                }
            }
            return matchType != 0 ? bestColumn : -1;
        }

        /// <summary>
        /// True only when both values have the same kind and are equal; text compares ordinally
        /// ignoring case, and a target of any other kind, such as empty or error, never matches.
        /// </summary>
        public bool ValuesEqual(CalcValue target, CalcValue cell)
        {
            switch (target.Type)
            {
                case ValueKind2.Number:
                    if (cell.Type == ValueKind2.Number && cell.NumberValue == target.NumberValue)
                        return true;
                    break;
                case ValueKind2.Text:
                    if (cell.Type == ValueKind2.Text)
                    {
                        string text = cell.GetText(Context);
                        if (String.Equals(target.TextValue, text, StringComparison.OrdinalIgnoreCase))
                            return true;
                    }
                    break;
                case ValueKind2.Logical:
                    if (cell.Type == ValueKind2.Logical && cell.LogicalValue == target.LogicalValue)
                        return true;
                    break;
            }
            return false;
        }

        /// <summary>
        /// Row and column are relative to the area; positions at or past RowCount or ColumnCount
        /// throw. A column inside ColumnCount but past the clipped Columns array returns
        /// ErrorValue2, which is empty unless an error is stored.
        /// </summary>
        public override CalcValue GetCell(int row, int column)
        {
            if (row >= RowCount || column >= ColumnCount)
                throw new ArgumentOutOfRangeException();
            return column < Columns.Length ? Columns[column].GetValue(RowAdjustment + row) : ErrorValue2;
        }

        /// <summary>
        /// Only area 0 is accepted.
        /// </summary>
        public override CalcValue GetCell(int row, int column, int area)
        {
            if (area != 0)
                throw new ArgumentOutOfRangeException(nameof(area));
            return GetCell(row, column);
        }

        // Return the sum of the numbers in the masked cells of the area
        public override double GetNumber(ref CalcError error, IntervalList mask, out int count)
        {
            if (error != CalcError.None)
            {
                count = 0;
                return 0;
            }
            if (ErrorValue2.Type == ValueKind2.Error)
            {
                if (error == CalcError.None)
                    error = ErrorValue2.ErrorValue;
                count = 0;
                return 0;
            }
            if (Columns.Length == 0)
            {
                count = 0;
                return 0;
            }
            mask.Translate(FirstRow, ColumnStart, 0, 0);
            double sum = 0;
            count = 0;
            int errorRow = Int32.MaxValue;
            int firstColumn = Columns[0].Column;
            int endColumn = Columns[(Columns.Length - 1)].Column + 1;

            foreach (TextSpan span in mask)
            {
                if (span.Start >= endColumn)
                    break; // past the last column of this reference
                if (span.End <= firstColumn)
                    continue;

                // Clips each span to the existing columns. Example: columns 4 to 6 (endColumn 7)
                // and a span from 2 to 5 sum column 4 only.
                int start = Math.Max(span.Start, firstColumn);
                int end = Math.Min(span.End, endColumn);
                for (int column = start; column < end; column++)
                {
                    Columns[(column - firstColumn)].SumRanges(ref error, ref errorRow, span.Formats, ref sum, ref count);
                }
            }
            mask.Translate(-FirstRow, -ColumnStart, 0, 0);

            return sum;
        }

        // Return the sum of all the numbers in the area and their count
        public override double GetNumber(ref CalcError error, out int count, bool sumOnly = true)
        {
            if (error != CalcError.None)
            {
                count = 0;
                return 0;
            }
            if (ErrorValue2.Type == ValueKind2.Error)
            {
                if (error == CalcError.None)
                    error = ErrorValue2.ErrorValue;
                count = 0;
                return 0;
            }

            double sum = 0;
            count = 0;
            int errorRow = Int32.MaxValue;
            for (int i = 0; i < Columns.Length; i++)
            {
                Columns[i].SumRange(ref error, ref errorRow, FirstRow, RowCount, ref sum, ref count);
            }
            return sum;
        }

        // Return the sum of the numbers meeting the criteria; for an error criteria report the first matching error
        public override double GetNumber(ref CalcError error, CompareOp op, object criteria, out int count)
        {
            count = 0;
            if (hasError)
            {
                if (error == CalcError.None)
                    error = CalcError.Value;
                return 0;
            }
            if (criteria is double)
            {
                double sum = 0;
                for (int i = 0; i < Columns.Length; i++)
                {
                    int matched;
                    sum += Columns[i].SumIf(FirstRow, RowCount, op, (double)criteria, out matched);
                    count += matched;
                }
                return sum;
            }
            else if (criteria is CalcError && error == CalcError.None)
            {
                CalcError target = (CalcError)criteria;
                // Reset rewinds the shared stepping position, so any pass already in progress on
                // this object loses its place.
                Reset();
                while (IsNumericValue())
                {
                    if (ValueType == ValueKind2.Error)
                    {
                        bool isMatch = false;
                        switch (op)
                        {
                            case CompareOp.EqualsTo:
                                isMatch = (ErrorValue == target);
                                break;
                            case CompareOp.NotEqualsTo:
                                isMatch = (ErrorValue != target);
                                break;
                            case CompareOp.GreaterThan:
                                isMatch = (ErrorValue > target);
                                break;
                            case CompareOp.GreaterThanOrEqualsTo:
                                isMatch = (ErrorValue >= target);
                                break;
                            case CompareOp.LessThan:
                                isMatch = (ErrorValue < target);
                                break;
                            case CompareOp.LessThanOrEqualsTo:
                                isMatch = (ErrorValue <= target);
                                break;
                        }
                        if (isMatch)
                        {
                            error = ErrorValue;
                            ResetCursor();
                            break;
                        }
                    }
                }
            }
            return 0;
        }

        // Return the area as an array of numbers
        public override double[,] ToArray(ref CalcError error)
        {
            var res = new double[RowCount, ColumnCount];
            if (error != CalcError.None)
                return res;
            if (hasError)
            {
                if (error == CalcError.None)
                    error = CalcError.Value;
                return res;
            }
            int ccount = Int32.MaxValue;
            int top = FirstRow;
            int height = RowCount;
            for (int x = 0; x < Columns.Length; x++)
            {
                double[] rslt = Columns[x].ToDoubleArray(top, height, ref error, ref ccount);
                if ((error != CalcError.None) && (ccount == 0))
                    return res;
                for (int i = 0; i < height; i++)
                {
                    res[i, x] = rslt[i];
                }
            }
            return res;
        }

        /// <summary>
        /// Builds a value matrix of the area. An unresolved sheet gives a 1 by 1 #REF matrix. Cells
        /// holding anything other than a number, text, logical or error stay empty.
        /// </summary>
        public override CellMatrix GetRange(int area = 0, AllocationKind allocation = AllocationKind.None)
        {
            CheckArea(area);

            if (hasError)
            {
                var refError = new CellMatrix(1, 1, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                refError[0, 0] = new CalcValue { ErrorValue = CalcError.Ref };
                return refError;
            }

            var reqpart = new CellRange4(FirstRow, FirstColumn, RowCount, ColumnCount);
            var res = new CellMatrix(RowCount, ColumnCount, default(CalcValue), ArrayOptions.Default, allocation);

            // see if this reference is a column or row reference, and if so, still
            // oonstrain it to the used range
            CellRange4 usedArea = reqpart;
            
            // Areas over 100 rows or columns are narrowed to the sheet's used part, so whole-row
            // or whole-column references do not read large empty regions.
            if (reqpart.RowCount > 100 || reqpart.ColumnCount > 100)
                usedArea = Sheet3.GetUsedRange(reqpart);

            if (usedArea.IsEmpty == false)
            {
                object[,] vals = Sheet3.GetValueArray(usedArea.Row, usedArea.Column, usedArea.RowCount, usedArea.ColumnCount);

                // offX is a row offset and offY a column offset into the result. Example: an area
                // starting at row 0, column 0, whose used part starts at row 3, column 2, writes
                // its first value at [3, 2].
                int offX = Math.Max(0, usedArea.Row - reqpart.Row);
                int offY = Math.Max(0, usedArea.Column - reqpart.Column);

                for (int i = 0; i < usedArea.RowCount; i++)
                {
                    int x = offX + i;

                    for (int j = 0; j < usedArea.ColumnCount; j++)
                    {
                        int y = offY + j;

                        object cell = vals[i, j];

                        if (cell is double)
                        {
                            res[x, y] = new CalcValue { NumberValue = (double)cell };
                        }
                        else if (cell is string)
                        {
                            res[x, y] = new CalcValue { TextValue = (string)cell };
                        }
                        else if (cell is bool)
                        {
                            res[x, y] = new CalcValue { LogicalValue = (bool)cell };
                        }
                        else if (cell is CalcError)
                        {
                            res[x, y] = new CalcValue { ErrorValue = (CalcError)cell };
                        }
                    }
                }
            }
            return res;
        }

        // Count the cells that meet the criteria
        public override int CountMatches(ref CalcError error, CompareOp op, object criteria)
        {
            if (ErrorValue2.Type == ValueKind2.Error)
            {
                if (error == CalcError.None)
                    error = CalcError.Value;
                return 0;
            }

            bool immInvertResult = false;
            if (op == CompareOp.NotEqualsTo)
            {
                immInvertResult = true;
                op = CompareOp.EqualsTo;
            }

            int count = 0;
            if (op == CompareOp.EqualsTo && Object.Equals(criteria, System.String.Empty))
            {
                count = this.CountCells(CriteriaTypeFlags.Empty | CriteriaTypeFlags.EmptyText);
            }
            else
            {
                for (int i = 0; i < Columns.Length; i++)
                {
                    count += Columns[i].CountMatching(FirstRow, RowCount, op, criteria, Owner.Culture, ref error);
                }
            }

            if (immInvertResult)
            {
                return this.CountCells(CriteriaTypeFlags.All) - count;
            }
            
            return count;
        }

        /// <summary>
        /// All returns RowCount times ColumnCount without reading cells, the clipped columns
        /// included. An unresolved sheet counts 0 for any narrower request.
        /// </summary>
        public override int CountCells(CriteriaTypeFlags kinds = CriteriaTypeFlags.All)
        {
            if (kinds == CriteriaTypeFlags.All)
                return RowCount * ColumnCount;
            if (hasError)
                return 0;

            // Only test for empty text if the xsheet has empty text cells, otherwise
            // all reference to text (other than no-empty) should count as Text
            if (((kinds & CriteriaTypeFlags.Text) != 0) && ((kinds & CriteriaTypeFlags.Text) != CriteriaTypeFlags.Text) && !Sheet3.Book.StringTable.HasEmptyText)
            {
                // With no empty text anywhere in the book, non-empty text is the same as all text,
                // so the request is widened. A request that names only part of the text bits
                // otherwise has all text bits cleared.
                if (((kinds & CriteriaTypeFlags.NonEmptyText) == CriteriaTypeFlags.NonEmptyText))
                {
                    kinds |= CriteriaTypeFlags.Text;
                }
                else
                {
                    kinds &= ~(CriteriaTypeFlags.Text | CriteriaTypeFlags.EmptyText);
                }
            }
            int count = 0;
            for (int i = 0; i < Columns.Length; i++)
            {
                count += Columns[i].CountKind(FirstRow, RowCount, kinds);
            }
            // Clipped columns past Columns hold nothing, so they count as empty. Example:
            // ColumnSpan 5, 3 cursors and RowCount 4 add 8.
            if (((kinds & CriteriaTypeFlags.Empty) == CriteriaTypeFlags.Empty) && ColumnCount > Columns.Length)
            {
                count += (ColumnCount - Columns.Length) * RowCount;
            }
            return count;
        }

        /// <summary>
        /// Returns, relative to the area, the masked cells meeting the criterion, one span per
        /// matching column with its matching rows. NotEqualsTo is matched as EqualsTo and then
        /// taken as the mask minus the matches. An empty-string criterion also adds masked cells
        /// absent from the sheet's user-defined cells. The caller's mask is moved into sheet
        /// coordinates and back, so it ends where it started.
        /// </summary>
        public override IntervalList FindMatch(IntervalList mask, CompareOp op, object criteria)
        {
            bool invert = false;
            if (op == CompareOp.NotEqualsTo)
            {
                invert = true;
                op = CompareOp.EqualsTo;
            }

            IntervalList res = new IntervalList();
            if (Columns.Length != 0)
            {
                mask.Translate(FirstRow, ColumnStart, 0, 0);

                int firstColumn = Columns[0].Column;
                int endColumn = Columns[(Columns.Length - 1)].Column + 1;

                foreach (TextSpan span in mask)
                {
                    if (span.Start >= endColumn)
                        break; // past the last column of this reference
                    if (span.End <= firstColumn)
                        continue;

                    int start = Math.Max(span.Start, firstColumn);
                    int end = Math.Min(span.End, endColumn);
                    for (int column = start; column < end; column++)
                    {
                        RangeSet rows = Columns[(column - firstColumn)].ApplyCriteria(span.Formats, op, criteria, Owner.Culture);
                        if (rows != null && rows.Count > 0)
                        {
                            TextSpan found = new TextSpan();
                            found.Start = column;
                            found.End = column + 1;
                            found.Formats = rows;
                            res.Add(found, true);
                        }
                    }
                }
                mask.Translate(-FirstRow, -ColumnStart, 0, 0);
            }
            if (!res.IsEmpty)
            {
                // The matches were collected in sheet coordinates and are moved back to
                // area-relative positions.
                res.Translate(-FirstRow, -ColumnStart, 0, 0);
            }

            if (op == CompareOp.EqualsTo && criteria is string && (string)criteria == string.Empty)
            {
                IntervalList userCells = Sheet3.GetUserDefinedCells();
                // A copy of the mask is used so that removing the user-defined cells leaves the
                // caller's mask unchanged.
                IntervalList blanks = mask.Clone();
                blanks.Translate(FirstRow, ColumnStart, 0, 0);
                blanks.ExceptWith(userCells);
                blanks.Translate(-FirstRow, -ColumnStart, 0, 0);
                res.UnionWith(blanks);
            }

            if (invert)
            {
                var tmp = mask.Clone();
                tmp.ExceptWith(res);
                return tmp;
            }

            return res;
        }

        // Return the greatest value in the area of type number suitable for averages and sums.
        public override double GetNumberOrZero(ref CalcError error, bool includeAll)
        {
            if (ErrorValue2.ErrorValue != CalcError.None)
            {
                if (error == CalcError.None)
                    error = ErrorValue2.ErrorValue;
                return double.NaN;
            }
            double result = double.NaN;
            for (int i = 0; i < Columns.Length; i++)
            {
                double value = Columns[i].MaxValue(ref error, EffectiveRowOffset, RowCount, includeAll);
                if (!double.IsNaN(value))
                {
                    if (double.IsNaN(result) || result < value)
                        result = value;
                    if (error != CalcError.None)
                        return 0;
                }
            }
            return result;
        }

        // Return the smallest value in the area of type number suitable for averages and sums.
        public override double GetNumberOrDefault(ref CalcError error, bool includeAll)
        {
            if (ErrorValue2.Type == ValueKind2.Error)
            {
                if (error == CalcError.None)
                    error = ErrorValue2.ErrorValue;
                return double.NaN;
            }
            double result = double.NaN;
            for (int i = 0; i < Columns.Length; i++)
            {
                double value = Columns[i].MinValue(ref error, EffectiveRowOffset, RowCount, includeAll);
                if (!double.IsNaN(value))
                {
                    if (double.IsNaN(result) || result > value)
                        result = value;
                    if (error != CalcError.None)
                        return 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Same values as GetRawValue, with every null-like entry turned into #VALUE.
        /// </summary>
        public override object GetObject()
        {
            return ReplaceNullValues(GetSheetValues());
        }

        /// <summary>
        /// No sheet gives a #REF error object, a single cell gives its value, and a larger area
        /// gives a two-dimensional array starting at FirstRow and ColumnStart.
        /// </summary>
        private object GetSheetValues()
        {
            return Sheet3 == null ? CalcError.Ref : (RowCount == 1 && ColumnCount == 1) ? Sheet3.GetCellValue(FirstRow, ColumnStart, true) : Sheet3.GetValueArray(FirstRow, ColumnStart, RowCount, ColumnCount);
        }

        /// <summary>
        /// Resolves the reference against the cursor's current offsets and returns the span within
        /// which that resolution holds. Rows are always recomputed. Columns and column cursors are
        /// rebuilt only when rebuild is passed or Sheet3.Calculator.di is true, so the first call
        /// must rebuild before any member indexes Columns.
        /// </summary>
        public override IndexSpan Transpose(bool rebuild)
        {
            CachedSheet = null;
            if (Reference.IsRowRelative)
            {
                // Example: RowOffset 10 and Row -2 give 8. Rows are left unwrapped here because
                // the span below is computed from the raw values.
                RowStart = useExtraOffset ? IsEmptyCell.RowOffset + IsEmptyCell.ExtraRowOffset + Reference.Row : IsEmptyCell.RowOffset + Reference.Row;
            }
            else
            {
                RowStart = Reference.Row;
            }
            if (Reference.IsLastRowRelative)
            {
                RowEnd = useExtraOffset ? IsEmptyCell.RowOffset + IsEmptyCell.ExtraRowOffset + Reference.LastRow : IsEmptyCell.RowOffset + Reference.LastRow;
            }
            else
            {
                RowEnd = Reference.LastRow;
            }
            if (rebuild || (Sheet3 != null && Sheet3.Calculator.di))
            {
                rebuild = true;
            }
            if (rebuild)
            {
                if (Reference.IsColumnRelative)
                {
                    // Example: ColumnOffset 2 and Column -5 give -3, which wraps to 16381.
                    ColumnStart = Wrap(IsEmptyCell.ColumnOffset + Reference.Column, 16384);
                }
                else
                {
                    ColumnStart = Reference.Column;
                }
                int lastColumn;
                if (Reference.IsLastColumnRelative)
                {
                    lastColumn = Wrap(IsEmptyCell.ColumnOffset + Reference.LastColumn, 16384);
                }
                else
                {
                    lastColumn = Reference.LastColumn;
                }
                // Swapping puts ColumnStart on the left edge. Example: columns 7 and 3 give
                // ColumnStart 3, lastColumn 7 and ColumnSpan 5.
                if (ColumnStart > lastColumn)
                {
                    int swap = ColumnStart;
                    ColumnStart = lastColumn;
                    lastColumn = swap;
                }
                ColumnSpan = lastColumn - ColumnStart + 1;
                if (Sheet3 != null)
                {
                    // EnsureBuilt runs before the column cursors locate their ranges below.
                    Sheet3.SpillManager.EnsureBuilt();

                    // need to check columns and rows so that dependencies on range 1:9 work also
                    if (lastColumn >= Sheet3.ColumnCount && lastColumn >= Sheet3.GetColumnCount(true))
                        lastColumn = Sheet3.GetColumnCount(true) - 1;

                    hasError = false;
                    ErrorValue2.Clear();
                }
                else
                {
                    // With no sheet, lastColumn -1 makes the column count non-positive, so Columns
                    // ends empty and #REF is stored.
                    lastColumn = -1;
                    hasError = true;
                    ErrorValue2.ErrorValue = CalcError.Ref;
                }
                int columnCount = lastColumn - ColumnStart + 1;
                if (columnCount <= 0)
                {
                    Columns = new CellRangeCursor[0];
                    // An empty area reports a span from 0 to int.MaxValue.
                    return new IndexSpan
                    {
                        End = int.MaxValue
                    };
                }
                // Cursors are reused when the width is unchanged; each new cursor gets this object
                // as its Context.
                if (Columns == null || Columns.Length != columnCount)
                {
                    Columns = new CellRangeCursor[columnCount];
                    for (int i = 0; i < columnCount; i++)
                    {
                        Columns[i] = new CellRangeCursor
                        {
                            Context = this
                        };
                    }
                }
            }
            int start = 0;
            int end = Int32.MaxValue;
            // For a relative edge, -Row and 1048576 - LastRow are the row offsets at which
            // RowStart would drop below 0 or RowEnd would reach 1048576. Example: relative Row 3
            // and LastRow 5 give start -3, later clamped to 0, and end 1048571.
            if (RowEnd < 0)
            {
                end = -Reference.LastRow;
            }
            else if (RowStart < 0)
            {
                end = -Reference.Row; // above the sheet
            }
            else if (RowEnd < 1048576)
            {
                if (Reference.IsRowRelative)
                {
                    start = 0 - Reference.Row;
                }
                if (Reference.IsLastRowRelative)
                {
                    end = 1048576 - Reference.LastRow;
                }
            }
            else if (RowStart < 1048576)
            {
                start = 1048576 - Reference.LastRow;
            }
            else
            {
                start = 1048576 - Reference.Row;
            }
            // Out-of-grid rows now wrap. Example: -1 becomes 1048575.
            RowStart = Wrap(RowStart, 1048576);
            RowEnd = Wrap(RowEnd, 1048576);
            if (start < 0)
            {
                start = 0;
            }
            bool locatedFirst = false;
            bool locatedLast = false;
            for (int i = 0; i < Columns.Length; i++)
            {
                // Each column locates its ranges from TopRow to BottomRow + 1, end exclusive, at
                // absolute column ColumnStart + i, sharing the two located flags. Its span narrows
                // the overall one by the larger start and the smaller end.
                IndexSpan span = Columns[i].LocateRanges(IsEmptyCell.RowOffset, TopRow, ColumnStart + i, BottomRow + 1, ref locatedFirst, ref locatedLast, rebuild);
                if (span.Start > start)
                {
                    start = span.Start;
                }
                if (span.End < end)
                {
                    end = span.End;
                }
            }
            if (Columns.Length > 0)
            {
                // CurrentColumnData is pointed at the first column, but the stepping position and
                // SaveState are left for Reset.
                CurrentColumnData = Columns[0];
            }
            else
            {
                CurrentColumnData = null;
            }
            return new IndexSpan
            {
                Start = start,
                End = end
            };
        }

        /// <summary>
        /// C# % keeps the sign of the dividend, so a negative remainder is moved up by size.
        /// Examples: Wrap(-3, 16384) is 16381 and Wrap(16390, 16384) is 6.
        /// </summary>
        private static int Wrap(int value, int size)
        {
            value %= size;
            return (value < 0) ? (value + size) : value;
        }

        /// <summary>
        /// Derived types override this so Clone produces an object of their own type.
        /// </summary>
        protected virtual ReferenceRange CreateView(CellReference reference)
        {
            return new ReferenceRange(reference, useExtraOffset);
        }

        /// <summary>
        /// Copies the resolved bounds, error state and cached sheet. Column cursors are cloned one
        /// by one and repointed at the clone, and the cursor is copied, so the clone shares no
        /// mutable cursor with the source. Stepping state is not copied, so the clone needs Reset
        /// before it is walked.
        /// </summary>
        public override CalcReferenceBase Clone()
        {
            ReferenceRange clone = CreateView(Reference);
            clone.Reference = Reference;
            clone.RowStart = RowStart;
            clone.RowEnd = RowEnd;
            clone.ColumnStart = ColumnStart;
            clone.ColumnSpan = ColumnSpan;
            clone.ExtraState = ExtraState;
            clone.hasError = hasError;
            clone.ErrorValue2 = ErrorValue2;
            clone.CachedSheet = CachedSheet;
            if (cursor != null)
            {
                clone.cursor = cursor.Copy() as RangeCursor;
            }
            if (Columns != null)
            {
                int count = Columns.Length;
                clone.Columns = new CellRangeCursor[count];
                for (int i = 0; i < count; i++)
                {
                    clone.Columns[i] = Columns[i].Clone();
                    clone.Columns[i].Context = clone;
                }
            }
            return clone;
        }

        /// <summary>
        /// Values as the sheet returns them, with no replacement of null-like entries.
        /// </summary>
        public override object GetRawValue()
        {
            return GetSheetValues();
        }
#endregion
        #region Helpers

        /// <summary>
        /// Arrays are changed in place; a null-like scalar is replaced by #VALUE and anything else
        /// is returned as is.
        /// </summary>
        private static object ReplaceNullValues(object value)
        {
            if (value is object[,])
            {
                var arr = (object[,])value;
                for (var i = 0; i <= arr.GetUpperBound(0); ++i)
                    for (var j = 0; j <= arr.GetUpperBound(1); ++j)
                        if (ValueConversion.IsNullValue(arr[i, j]))
                        {
                            arr[i, j] = CalcError.Value;
                        }
            }
            else
                if (ValueConversion.IsNullValue(value))
            {
                value = CalcError.Value;
            }

            return value;
        }
        #endregion

        #region dependency
        /// <summary>
        /// Splits the area into child references along the given orientation, each with this
        /// object's Owner and already resolved by Transpose(true). The rectangle for the context's
        /// offsets is first written back into Reference, so this object's own reference is updated
        /// as a side effect.
        /// </summary>
        public override CalcReferenceBase[] GetChildren(Orientation3 orientation, EvalContext context)
        {
            // Both calls use RowOffset plus ExtraRowOffset, so the rectangle round-trips to the
            // same offsets.
            CellRange4 area = Reference.GetRectangle(context.RowOffset + context.ExtraRowOffset, context.ColumnOffset);
            Reference.SetFromRectangle(area, context.RowOffset + context.ExtraRowOffset, context.ColumnOffset);
            List<CellReference> list = Reference.Explode(orientation);
            CalcReferenceBase[] array = new CalcReferenceBase[list.Count];
            for (int i = 0; i < array.Length; i++)
            {
                CalcReferenceBase child = new ReferenceRange(list[i], useExtraOffset);
                child.Owner = Owner;
                child.Transpose(true);
                array[i] = child;
            }
            return array;
        }
        #endregion
    }
}
