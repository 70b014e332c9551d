/*
 * Filters a worksheet column's rows by dynamic date or average rules, by conditional-format icons,
 * or by top/bottom ranking, and keeps the sheet's auto-filter range in step with edits to the
 * sheet. Each criterion class turns a set of half-open row spans into runs of accepted rows. It
 * stores those runs as one-column cell ranges so that a later GetMatchedValues call can read the
 * matched cell values or texts and cache them. FilterColumn pairs a criterion with a column offset
 * inside the filter range. SheetAutoFilter2 owns the AutoFilterColumn, which it creates on first
 * use. It moves, grows, shrinks or drops that range when rows or columns are added, removed,
 * hidden or copied, then reapplies the criteria and passes visible and hidden spans to the sheet.
 * For a criterion, FilterRanges has to run before GetMatchedValues can return anything but an
 * empty set.
 */
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Picks a row test from DynamicType and applies it to one column: a date-period number
    /// predicate, an above- or below-average criterion, or, for None, an equality comparison
    /// against an empty text value.
    /// </summary>
    internal class DynamicFilterCriteria : IPivotFilter2
    {
        /// <summary>
        /// One-column ranges of the rows accepted by the latest FilterRanges call; null until that
        /// method first runs and replaced as a whole on each call.
        /// </summary>
        private System.Collections.Generic.List<CellRange4> matchedRanges;
        /// <summary>
        /// Lazily built cache of the values in matchedRanges; FilterRanges resets it to null so the
        /// next GetMatchedValues call reads the new matches.
        /// </summary>
        private System.Collections.Generic.HashSet<object> matchedValues;
        private DynamicFilterType dynamicType;
        private string value1 = null;
        private string value2;
        public DynamicFilterType DynamicType
        {
            get
            {
                return this.dynamicType;
            }
            set
            {
                this.dynamicType = value;
            }
        }
        public string Value1
        {
            get
            {
                return this.value1;
            }
            set
            {
                this.value1 = value;
            }
        }
        public string Value2
        {
            get
            {
                return value2;
            }
            set
            {
                value2 = value;
            }
        }
        /*<inherit from="IPivotFilter2.Negate" />*/
        public bool Negate
        {
            get
            {
                return default(bool);
            }
            set
            {
            }
        }
        /*<inherit from="IPivotFilter2.Value" />*/
        public object Value
        {
            // Reports the dynamic type itself, boxed, as the filter's value, since these filters
            // carry no comparison operand.
            get
            {
                return DynamicType;
            }
        }
        /*<inherit from="IPivotFilter2.SecondValue" />*/
        public object SecondValue
        {
            get
            {
                return null;
            }
        }
        /*<inherit from="IPivotFilter2.Operator" />*/
        public AutoFilterOperator Operator
        {
            get
            {
                // The operator is Dynamic for every DynamicType; the kind of test is told apart
                // only through Value.
                return AutoFilterOperator.Dynamic;
            }
        }
        /// <summary>
        /// With no argument the type is None, which selects the empty-text comparison in
        /// FilterRanges.
        /// </summary>
        public DynamicFilterCriteria(DynamicFilterType type = DynamicFilterType.None)
        {
            DynamicType = type;
        }
        /*<inherit from="IPivotFilter2.FilterRanges(CalcContext3,int,IEnumerable<IndexSpan>)" />*/
        public System.Collections.Generic.IEnumerable<IndexSpan> FilterRanges(CalcContext3 context, int column, System.Collections.Generic.IEnumerable<IndexSpan> spans)
        {
            // Receives runs of consecutive accepted rows in the order the spans are visited; the
            // same list is returned and turned into matchedRanges.
            System.Collections.Generic.List<IndexSpan> result = new System.Collections.Generic.List<IndexSpan>();
            IRowFilter filter = null;
            NumberPredicate predicate = null;
            // minRow and maxRow bound all spans; spans are half-open, so a span's last row is End
            // - 1. For example, spans [3,5) and [8,10) give minRow 3 and maxRow 9, so one range of
            // 9 - 3 + 1 = 7 rows starts at row 3.
            int minRow = int.MaxValue;
            int maxRow = int.MinValue;
            System.Collections.Generic.IEnumerable<CellRange4> ranges;
            IndexSpan current;
            foreach (IndexSpan span in spans)
            {
                if (span.Start < minRow)
                {
                    minRow = span.Start;
                }

                if (span.End - 1 > maxRow)
                {
                    maxRow = span.End - 1;
                }
            }

            // The bounding range also covers rows in the gaps between spans, so the average
            // criterion sees every row from minRow to maxRow in this column, not only the rows
            // that spans list.
            ranges = new CellRange4[] { new CellRange4(minRow, column, maxRow - minRow + 1, 1) };
            new RangeList(ranges);
            {
                bool above;
                // Date cases only build a NumberPredicate here; it is wrapped into a row filter
                // after the switch, so the cases need no filter of their own.
                switch (DynamicType)
                {
                    case DynamicFilterType.None:
                        filter = new StringComparisonCriterion(CompareOp.EqualsTo, new ValidationCell(string.Empty, InvariantFormats.e, ValidationType.Custom));
                        break;
                    case DynamicFilterType.Today:
                        predicate = new NumberPredicate(DatePeriodTests.IsCurrentPeriod);
                        break;
                    case DynamicFilterType.Yesterday:
                        predicate = new NumberPredicate(DatePeriodTests.IsPriorPeriod);
                        break;
                    case DynamicFilterType.Tomorrow:
                        predicate = new NumberPredicate(DatePeriodTests.IsNextPeriod);
                        break;
                    case DynamicFilterType.ThisWeek:
                        predicate = new NumberPredicate(DatePeriodTests.IsInPastWeek);
                        break;
                    case DynamicFilterType.LastWeek:
                        predicate = new NumberPredicate(DatePeriodTests.IsInCurrentWeek);
                        break;
                    case DynamicFilterType.NextWeek:
                        predicate = new NumberPredicate(DatePeriodTests.IsInNextWeek);
                        break;
                    case DynamicFilterType.ThisMonth:
                        predicate = new NumberPredicate(DatePeriodTests.IsSameDate);
                        break;
                    case DynamicFilterType.LastMonth:
                        predicate = new NumberPredicate(DatePeriodTests.IsSameDateOneMonthEarlier);
                        break;
                    case DynamicFilterType.NextMonth:
                        predicate = new NumberPredicate(DatePeriodTests.IsSameDateOneMonthLater);
                        break;
                    case DynamicFilterType.ThisQuarter:
                        predicate = new NumberPredicate(DatePeriodTests.IsSameQuarterDay);
                        break;
                    case DynamicFilterType.LastQuarter:
                        predicate = new NumberPredicate(DatePeriodTests.IsSameQuarterDayEarlier);
                        break;
                    case DynamicFilterType.NextQuarter:
                        predicate = new NumberPredicate(DatePeriodTests.IsSameQuarterDayLater);
                        break;
                    case DynamicFilterType.ThisYear:
                        predicate = new NumberPredicate(DatePeriodTests.IsSameYear);
                        break;
                    case DynamicFilterType.LastYear:
                        predicate = new NumberPredicate(DatePeriodTests.IsPriorYear);
                        break;
                    case DynamicFilterType.NextYear:
                        predicate = new NumberPredicate(DatePeriodTests.IsNextYear);
                        break;
                    case DynamicFilterType.YearToDate:
                        predicate = new NumberPredicate(DatePeriodTests.IsYearToDateOrEarlier);
                        break;
                    case DynamicFilterType.Q1:
                        predicate = new NumberPredicate(DatePeriodTests.IsInFirstQuarter);
                        break;
                    case DynamicFilterType.Q2:
                        predicate = new NumberPredicate(DatePeriodTests.IsInSecondQuarter);
                        break;
                    case DynamicFilterType.Q3:
                        predicate = new NumberPredicate(DatePeriodTests.IsInThirdQuarter);
                        break;
                    case DynamicFilterType.Q4:
                        predicate = new NumberPredicate(DatePeriodTests.IsInFourthQuarter);
                        break;
                    case DynamicFilterType.M1:
                        predicate = new NumberPredicate(DatePeriodTests.IsJanuary);
                        break;
                    case DynamicFilterType.M2:
                        predicate = new NumberPredicate(DatePeriodTests.IsFebruary);
                        break;
                    case DynamicFilterType.M3:
                        predicate = new NumberPredicate(DatePeriodTests.IsMarch);
                        break;
                    case DynamicFilterType.M4:
                        predicate = new NumberPredicate(DatePeriodTests.IsApril);
                        break;
                    case DynamicFilterType.M5:
                        predicate = new NumberPredicate(DatePeriodTests.IsMay);
                        break;
                    case DynamicFilterType.M6:
                        predicate = new NumberPredicate(DatePeriodTests.IsJune);
                        break;
                    case DynamicFilterType.M7:
                        predicate = new NumberPredicate(DatePeriodTests.IsJuly);
                        break;
                    case DynamicFilterType.M8:
                        predicate = new NumberPredicate(DatePeriodTests.IsAugust);
                        break;
                    case DynamicFilterType.M9:
                        predicate = new NumberPredicate(DatePeriodTests.IsSeptember);
                        break;
                    case DynamicFilterType.M10:
                        predicate = new NumberPredicate(DatePeriodTests.IsOctober);
                        break;
                    case DynamicFilterType.M11:
                        predicate = new NumberPredicate(DatePeriodTests.IsNovember);
                        break;
                    case DynamicFilterType.M12:
                        predicate = new NumberPredicate(DatePeriodTests.IsDecember);
                        break;
                    case DynamicFilterType.AboveAverage:
                    case DynamicFilterType.BelowAverage:
                        // One AverageCriterion type serves both average cases; above is true only
                        // for AboveAverage, and the criterion gets the same bounding range that
                        // was built above.
                        above = DynamicType == DynamicFilterType.AboveAverage;
                        filter = new AverageCriterion(ranges, above, false, 0, CultureProviders.Default);
                        break;
                }

                // Every type except None and the two average types reaches this point, so the
                // predicate chosen by the switch becomes the row filter through
                // NumericPredicateAdapter.
                if (DynamicType != DynamicFilterType.AboveAverage && DynamicType != DynamicFilterType.BelowAverage && DynamicType != DynamicFilterType.None)
                {
                    filter = new NumericPredicateAdapter(predicate);
                }

                // current is the open run of accepted rows, and current.End is the row just past
                // it. For example, accepted rows 4, 5, 6 and 9 give (4,1), then (4,2), then (4,3).
                // Row 9 is not 7, so (4,3) is stored and (9,1) is opened, and the flush after the
                // loop stores (9,1).
                current = default(IndexSpan);
                foreach (IndexSpan span in spans)
                {
                    for (int row = span.Start; row < span.End; row++)
                    {
                        // Only rows inside spans are tested, each against the cell value in the
                        // target column; a rejected row does not close the run, but the next
                        // accepted row is then not adjacent and starts a new run.
                        if (filter != null && filter.Accept(context, row, column, context.GetValue(row, column, false, true), false))
                        {
                            // Runs join across span borders when the rows touch: spans [0,3) and
                            // [3,5) with every row accepted yield the single run (0,5).
                            if (row == current.End)
                            {
                                current.Length++;
                            }
                            else
                            {
                                // The Length test keeps the empty default span from being stored
                                // when the first accepted row opens a run.
                                if (current.Start >= 0 && current.Length != 0)
                                {
                                    result.Add(current);
                                }

                                current.Start = row;
                                current.Length = 1;
                            }
                        }
                    }
                }

                // The last open run is never closed inside the loop, so it is stored here.
                if (current.Start >= 0 && current.Length != 0)
                {
                    result.Add(current);
                }

                // Dropping the value cache ties GetMatchedValues to the ranges built just below;
                // without it an old set would be returned for the new match.
                this.matchedValues = null;
                this.matchedRanges = new System.Collections.Generic.List<CellRange4>();
                foreach (IndexSpan match in result)
                {
                    // Each run becomes a range of match.Length rows and one column at the filtered
                    // column.
                    this.matchedRanges.Add(new CellRange4()
                    {
                        Row = match.Start,
                        Column = column,
                        RowCount = match.Length,
                        ColumnCount = 1
                    });
                }

                return result;
            }
        }

        /*<inherit from="IPivotFilter2.GetMatchedValues(Worksheet4,bool)" />*/
        public System.Collections.Generic.HashSet<object> GetMatchedValues(Worksheet4 sheet, bool useText = false)
        {
            // The set is built once after each FilterRanges call; later calls return it unchanged,
            // so useText only matters on the first call after a filter run.
            if (this.matchedValues == null)
            {
                this.matchedValues = new System.Collections.Generic.HashSet<object>();
                // Before any FilterRanges call matchedRanges is null, and an empty set is cached
                // and returned.
                if (this.matchedRanges != null)
                {
                    // Text mode reads each matched cell's display text one by one; the HashSet
                    // keeps only distinct texts, so its size is not a row count.
                    if (useText)
                    {
                        foreach (CellRange4 range in this.matchedRanges)
                        {
                            for (int col = range.FirstColumn; col < range.EndColumn; col++)
                            {
                                for (int row = range.FirstRow; row < range.EndRow; row++)
                                {
                                    this.matchedValues.Add(sheet.GetText(row, col));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Value mode reads raw values for all matched ranges in one GetRanges
                        // call; equal values also collapse to one entry.
                        foreach (object value in sheet.GetRanges(this.matchedRanges, false))
                        {
                            this.matchedValues.Add(value);
                        }
                    }
                }
            }

            return this.matchedValues;
        }

        /*<inherit from="IPivotFilter2.Clone()" />*/
        public IPivotFilter2 Clone()
        {
            // MemberwiseClone copies every field, then both caches get new collections holding the
            // same elements, so a later FilterRanges on either object leaves the other's caches
            // alone.
            DynamicFilterCriteria copy = (DynamicFilterCriteria)MemberwiseClone();
            if (this.matchedRanges != null)
            {
                copy.matchedRanges = new System.Collections.Generic.List<CellRange4>();
                copy.matchedRanges.AddRange(this.matchedRanges);
            }

            if (this.matchedValues != null)
            {
                copy.matchedValues = new System.Collections.Generic.HashSet<object>();
                foreach (object value in this.matchedValues)
                {
                    copy.matchedValues.Add(value);
                }
            }

            return copy;
        }
    }

    /// <summary>
    /// Links a criterion to ColumnId, the column's zero-based offset from the first column of the
    /// filter range; FindColumnCells adds it to AutoFilter.Range.Column to get the sheet column.
    /// </summary>
    internal class FilterColumn
    {
        /// <summary>
        /// A null criterion means the column is not filtered; FilterMode turns true once any column
        /// in the filter has one.
        /// </summary>
        public IPivotFilter2 Criteria = null;
        public int ColumnId;
        /// <summary>
        /// Set to the opposite of keepMatches when SortRangeWithResults stores a criterion.
        /// </summary>
        public bool IsInverted = false;
        public FilterColumn Clone()
        {
            // The criterion is cloned through its own Clone, so the copy's matched caches are
            // separate from this column's.
            FilterColumn copy = (FilterColumn)MemberwiseClone();
            if (this.Criteria != null)
            {
                copy.Criteria = Criteria.Clone();
            }

            return copy;
        }
    }

    /// <summary>
    /// Holds the sheet's auto-filter state: a mode flag plus the AutoFilterColumn with the filter
    /// range and per-column criteria. The methods below move, resize or drop that range as rows and
    /// columns change, and reapply the criteria when needed.
    /// </summary>
    internal class SheetAutoFilter2 : TreeNode, IAutoFilterOperations, IAutoFilterHost
    {
        /// <summary>
        /// Created lazily by the AutoFilter getter and set back to null when AutoFilterMode is
        /// turned off.
        /// </summary>
        private AutoFilterColumn autoFilter;
        private bool autoFilterMode = false;
        /*<inherit from="IAutoFilterOperations.AutoFilterMode" />*/
        public bool AutoFilterMode
        {
            get
            {
                return this.autoFilterMode;
            }
            set
            {
                // Turning the mode off drops the whole filter object, so the next AutoFilter read
                // creates an empty one; turning it on keeps the current object.
                this.autoFilterMode = value;
                if (!value)
                {
                    this.autoFilter = null;
                }
            }
        }

        /*<inherit from="IAutoFilterOperations.FilterMode" />*/
        public bool FilterMode
        {
            get
            {
                // Reads the field rather than AutoFilter, so asking whether the sheet is filtered
                // never creates a filter object; with none it returns false.
                bool filtered = default(bool);
                if (this.autoFilter != null)
                {
                    foreach (FilterColumn column in this.autoFilter.Cells)
                    {
                        if (column.Criteria != null)
                        {
                            filtered = true;
                            break;
                        }
                    }
                }

                return filtered;
            }
        }

        /*<inherit from="IAutoFilterOperations.AutoFilter" />*/
        public AutoFilterColumn AutoFilter
        {
            get
            {
                // The getter never returns null: the first read creates an AutoFilterColumn and
                // makes this node its parent, so any read through this property (UsedRange
                // included) may allocate.
                if (this.autoFilter == null)
                {
                    this.autoFilter = new AutoFilterColumn();
                    ((TreeNode)this.autoFilter).Parent = this;
                }

                return this.autoFilter;
            }
            private set
            {
                this.autoFilter = value;
            }
        }

        /*<inherit from="IAutoFilterOperations.UsedRange" />*/
        public CellRange4 UsedRange
        {
            get
            {
                // Reading through AutoFilter creates an empty filter if none exists yet.
                return AutoFilter.Range;
            }
        }

        /*<inherit from="IAutoFilterOperations.GetUsedRange(CellRange4)" />*/
        public CellRange4 GetUsedRange(CellRange4 range)
        {
            // Narrows the given range to its overlap with the filter range and returns the
            // narrowed copy.
            range.IntersectWith(AutoFilter.Range);
            return range;
        }

        /*<inherit from="IAutoFilterOperations.SortRangeWithResults(Worksheet4,CellRange4,int,IPivotFilter2,bool,out IEnumerable<IndexSpan>,out IEnumerable<IndexSpan>,bool)" />*/
        public void SortRangeWithResults(Worksheet4 sheet, CellRange4 range, int columnOffset, IPivotFilter2 criteria, bool keepMatches, out System.Collections.Generic.IEnumerable<IndexSpan> visibleSpans, out System.Collections.Generic.IEnumerable<IndexSpan> hiddenSpans, bool includeHeader)
        {
            // An empty range is rejected before any filter state changes.
            if (range.IsEmpty)
            {
                throw new System.ArgumentException(Resources.ResourceStrings.ExceptionRangeEmpty2);
            }

            // A given range is adopted only when no filter range exists yet; after that, range
            // plays no further part, and columnOffset is checked against the existing range.
            if (AutoFilter.Range.IsEmpty)
            {
                // A merged area that reaches below the range stretches the range down to hold it.
                // For example, a range from row 5 with 5 rows (EndRow 10) and a merge with EndRow
                // 12 gets RowCount 12 - 5 = 7.
                foreach (CellRange4 merge in sheet.GetAllMerges(range))
                {
                    if (merge.EndRow > range.EndRow)
                    {
                        range.RowCount = merge.EndRow - range.FirstRow;
                    }
                }

                // With includeHeader, the row above becomes the header: Row goes down by one and
                // RowCount up by one, so the bottom edge stays put (Row 5, 7 rows becomes Row 4, 8
                // rows). At row 0 no row lies above, so a flag on the filter is set instead.
                if (includeHeader)
                {
                    if (range.Row == 0)
                    {
                        AutoFilter.Parent = true;
                    }
                    else
                    {
                        range.Row -= 1;
                        range.RowCount += 1;
                    }
                }

                AutoFilter.Range = range;
                AutoFilter.Cells = null;
            }

            // The check runs after a new range may have been stored, so the offset is measured
            // against that range, and on failure the new range stays in place.
            if (columnOffset < 0 || columnOffset >= AutoFilter.Range.ColumnCount)
            {
                throw new System.ArgumentOutOfRangeException("columnOffset", Resources.ResourceStrings.ExceptionFilterColumnIsOutOfRange2);
            }

            // The field is set directly, because only switching the mode off has side effects in
            // the setter.
            this.autoFilterMode = true;
            // Only the first FilterColumn whose ColumnId equals columnOffset receives the
            // criterion; if none matches, nothing is stored, but the filter is still reapplied.
            foreach (FilterColumn column in AutoFilter.Cells)
            {
                if (column.ColumnId == columnOffset)
                {
                    column.Criteria = criteria;
                    column.IsInverted = !keepMatches;
                    break;
                }
            }

            // The visible and hidden spans come from reapplying the criteria of all columns, not
            // only the one just set.
            AutoFilter.ApplyFilterRange(sheet, out visibleSpans, out hiddenSpans, includeHeader);
        }

        /*<inherit from="IAutoFilterOperations.FindColumnCells(int,Worksheet4,bool)" />*/
        public System.Collections.Generic.HashSet<object> FindColumnCells(int colId, Worksheet4 sheet, bool useText = false)
        {
            // colId is an offset within the filter range, valid from 0 to ColumnCount - 1.
            if (colId < 0 || colId >= AutoFilter.Range.ColumnCount)
            {
                throw new System.ArgumentOutOfRangeException("colId", Resources.ResourceStrings.ExceptionFilterColumnIsOutOfRange2);
            }

            IPivotFilter2 savedCriteria = null;
            FilterColumn target = null;
            System.Collections.Generic.IEnumerable<IndexSpan> visibleSpans, hiddenSpans;
            System.Collections.Generic.HashSet<object> values;
            // This column's criterion is set aside while the filter is reapplied, so the rows
            // counted as visible are those passed by every other column's criterion.
            foreach (FilterColumn column in AutoFilter.Cells)
            {
                if (column.ColumnId == colId)
                {
                    target = column;
                    savedCriteria = column.Criteria;
                    column.Criteria = null;
                    break;
                }
            }

            AutoFilter.ApplyFilter(sheet, out visibleSpans, out hiddenSpans);
            // The criterion goes back right after ApplyFilter, before any values are read, so the
            // stored filter is left as it was.
            if (target != null)
            {
                target.Criteria = savedCriteria;
            }

            values = new System.Collections.Generic.HashSet<object>();
            // With no visible rows, an empty set is returned.
            if (visibleSpans != null && System.Linq.Enumerable.Any(visibleSpans))
            {
                System.Collections.Generic.List<CellRange4> ranges = new System.Collections.Generic.List<CellRange4>();
                foreach (IndexSpan span in visibleSpans)
                {
                    // Spans give rows only; the sheet column is the filter's first column plus
                    // colId, so a filter starting at column 2 with colId 3 reads column 5.
                    ranges.Add(new CellRange4(span.Start, AutoFilter.Range.Column + colId, span.Length, 1));
                }

                // As in GetMatchedValues, the set holds distinct texts or values, not one entry
                // per row.
                if (useText)
                {
                    foreach (CellRange4 cellRange in ranges)
                    {
                        for (int col = cellRange.FirstColumn; col < cellRange.EndColumn; col++)
                        {
                            for (int row = cellRange.FirstRow; row < cellRange.EndRow; row++)
                            {
                                values.Add(sheet.GetText(row, col));
                            }
                        }
                    }
                }
                else
                {
                    foreach (object value in sheet.GetRanges(ranges, false))
                    {
                        values.Add(value);
                    }
                }
            }

            return values;
        }

        /*<inherit from="IAutoFilterOperations.SortByColumn(int,Worksheet4)" />*/
        public void SortByColumn(int colId, Worksheet4 sheet)
        {
            if (colId < 0 || colId >= AutoFilter.Range.ColumnCount)
            {
                throw new System.ArgumentOutOfRangeException("colId", Resources.ResourceStrings.ExceptionFilterColumnIsOutOfRange2);
            }

            System.Collections.Generic.IEnumerable<IndexSpan> visibleSpans, hiddenSpans;
            // The criterion of column colId is removed for good, then the remaining criteria are
            // applied again.
            foreach (FilterColumn column in AutoFilter.Cells)
            {
                if (column.ColumnId == colId)
                {
                    column.Criteria = null;
                    break;
                }
            }

            visibleSpans = null;
            hiddenSpans = null;
            AutoFilter.ApplyFilter(sheet, out visibleSpans, out hiddenSpans);
            // Visible spans are shown before hidden spans are hidden, so each row ends in the
            // state the new filter result gives it.
            sheet.SetColumnsHidden(visibleSpans, false);
            sheet.SetColumnsHidden(hiddenSpans, true);
        }

        /*<inherit from="IAutoFilterOperations.SortRange(Worksheet4)" />*/
        public void SortRange(Worksheet4 sheet)
        {
            // Without a filter range there is nothing to clear; the AutoFilter read here also
            // makes sure the field is set before the direct field access below.
            if (AutoFilter.Range.IsEmpty)
            {
                return;
            }

            IndexSpan rows;
            rows = default(IndexSpan);
            // The data rows start one below the header row and end at the filter range's EndRow: a
            // range with Row 4 and EndRow 12 gives rows [5,12).
            rows.Start = AutoFilter.Range.Row + 1;
            rows.End = AutoFilter.Range.EndRow;
            // Every column's criterion is cleared, while the filter range and its columns stay.
            foreach (FilterColumn column in this.autoFilter.Cells)
            {
                column.Criteria = null;
            }

            // All data rows are shown at once, since no criterion is left to hide any of them.
            sheet.SetColumnsHidden(new IndexSpan[] { rows }, false);
            // Looks for data cells in the data rows across columns starting at 0; if any are
            // found, that rectangle is reported to the calculation options as changed.
            CellRange4 usedRange = sheet.GetUsedRange(UsedRangeType.Data, new CellRange4(rows.Start, 0, rows.Length, 16384), UsedRangeOptions.Default);
            if (!usedRange.IsEmpty)
            {
                sheet.CalculationOptions.NotifyRectChanged(usedRange);
            }
        }

        /*<inherit from="IAutoFilterOperations.HideRows(int,int)" />*/
        public void HideRows(int row, int count)
        {
            // Moves or grows the filter range by count rows relative to row. For a range with Row
            // 10 and 10 rows: row 8, count 3 gives Row 13; row 15 gives RowCount 13; row 20 or
            // later leaves it as is. A row equal to the header row moves the whole range.
            CellRange4 filterRange = AutoFilter.Range;
            if (row <= filterRange.FirstRow)
            {
                filterRange.Row += count;
            }
            else if (row < filterRange.EndRow)
            {
                filterRange.RowCount += count;
            }

            AutoFilter.Range = filterRange;
        }

        /*<inherit from="IAutoFilterOperations.ApplyFilterAt(int,int,Worksheet4)" />*/
        public void ApplyFilterAt(int row, int count, Worksheet4 sheet)
        {
            // Handles count rows taken out from row onward. If the header row is among them, the
            // filter is dropped. When the removal ends before the range's end, rows from row up to
            // EndRow - count are shown: a range with rows [10,20) and 5 rows removed from row 8
            // shows [8,15).
            CellRange4 filterRange = AutoFilter.Range;
            if (filterRange.FirstRow >= row && filterRange.FirstRow < row + count)
            {
                AutoFilterMode = false;
                if (row + count < filterRange.EndRow)
                {
                    sheet.SetColumnsHidden(new IndexSpan[] { new IndexSpan { Start = row, End = filterRange.EndRow - count } }, false);
                }
            }
            else
            {
                // This branch is reached only when the header survives, so row < FirstRow means
                // the whole block lies above the range, which moves up by count.
                if (row < filterRange.FirstRow)
                {
                    filterRange.Row -= count;
                }
                else if (row < filterRange.EndRow)
                {
                    // A block inside the range shrinks it by count. A block running past the end
                    // cuts the range off at row: for rows [10,20), removing 10 rows at 15 leaves
                    // RowCount 5.
                    if (row + count <= filterRange.EndRow)
                    {
                        filterRange.RowCount -= count;
                    }
                    else
                    {
                        filterRange.RowCount = row - filterRange.FirstRow;
                    }
                }

                AutoFilter.Range = filterRange;
            }
        }

        /*<inherit from="IAutoFilterOperations.ShowRows(int,int)" />*/
        public void ShowRows(int column, int count)
        {
            // Works like HideRows but on columns, and it also keeps the per-column entries aligned
            // with the widened range.
            CellRange4 filterRange = AutoFilter.Range;
            if (column <= filterRange.FirstColumn)
            {
                filterRange.Column += count;
            }
            else if (column < filterRange.EndColumn)
            {
                filterRange.ColumnCount += count;
                foreach (FilterColumn filterColumn in AutoFilter.Cells)
                {
                    // Ids at or right of the insertion offset shift by count before the new
                    // entries go in, so ids stay unique. For a range over columns 3..7 and 2
                    // columns at column 5, the offset is 2, ids 2, 3 and 4 become 4, 5 and 6, and
                    // new entries with ids 2 and 3 are added.
                    if (filterColumn.ColumnId >= column - filterRange.FirstColumn)
                    {
                        filterColumn.ColumnId += count;
                    }
                }

                for (int offset = 0; offset < count; offset++)
                {
                    // The offset also serves as the list index, which relies on Cells holding one
                    // entry per column in ColumnId order.
                    int index = column - filterRange.FirstColumn + offset;
                    AutoFilter.Cells.Insert(index, new FilterColumn { ColumnId = index });
                }
            }

            AutoFilter.Range = filterRange;
        }

        /*<inherit from="IAutoFilterOperations.ClearFilterAt(int,int,Worksheet4)" />*/
        public void ClearFilterAt(int column, int count, Worksheet4 sheet)
        {
            System.Collections.Generic.IEnumerable<IndexSpan> visibleSpans = null;
            System.Collections.Generic.IEnumerable<IndexSpan> hiddenSpans = null;
            // Handles count columns taken out from column onward. Removals wholly right of the
            // range do nothing, removals wholly left of it move the range left, removals covering
            // it drop the filter, and partial overlaps trim the range and its column entries.
            CellRange4 filterRange = AutoFilter.Range;
            if (column < filterRange.EndColumn)
            {
                if (column + count <= filterRange.FirstColumn)
                {
                    filterRange.Column -= count;
                    AutoFilter.Range = filterRange;
                }
                else if (column <= filterRange.FirstColumn && column + count >= filterRange.EndColumn)
                {
                    AutoFilterMode = false;
                    // Once the filter is dropped, all of its former rows are passed to the sheet
                    // as visible.
                    visibleSpans = new IndexSpan[] { new IndexSpan { Start = filterRange.FirstRow, End = filterRange.EndRow } };
                }
                else
                {
                    int firstRemoved = -1;
                    int lastRemoved = -1;
                    if (column < filterRange.FirstColumn)
                    {
                        // The removal starts left of the range and ends inside it. For a range
                        // over columns 5..9 (EndColumn 10), 3 columns removed at column 3 take
                        // offset 0..0, leave ColumnCount 10 - 6 = 4, and the range starts at
                        // column 3.
                        firstRemoved = 0;
                        lastRemoved = column + count - filterRange.FirstColumn - 1;
                        filterRange.ColumnCount = filterRange.EndColumn - (column + count);
                        filterRange.Column = column;
                    }
                    else if (column + count > filterRange.EndColumn)
                    {
                        // The removal starts inside and runs past the end. For the same range, 4
                        // columns at column 8 take offsets 3..4 and leave ColumnCount 3.
                        firstRemoved = column - filterRange.FirstColumn;
                        lastRemoved = filterRange.ColumnCount - 1;
                        filterRange.ColumnCount = column - filterRange.FirstColumn;
                    }
                    else
                    {
                        // The removal lies wholly inside. For the same range, 2 columns at column
                        // 6 take offsets 1..2 and ColumnCount drops from 5 to 3.
                        firstRemoved = column - filterRange.FirstColumn;
                        lastRemoved = column + count - filterRange.FirstColumn - 1;
                        filterRange.ColumnCount -= count;
                    }

                    bool removed = default(bool);
                    // The list is walked backwards so RemoveAt never shifts entries not yet
                    // visited. Entries after the removed block move down by the block's width,
                    // which keeps ids contiguous.
                    for (int index = this.autoFilter.Cells.Count - 1; index >= 0; index--)
                    {
                        FilterColumn filterColumn = this.autoFilter.Cells[index];
                        if (firstRemoved <= filterColumn.ColumnId && filterColumn.ColumnId <= lastRemoved)
                        {
                            this.autoFilter.Cells.RemoveAt(index);
                            removed = true;
                        }
                        else if (filterColumn.ColumnId > lastRemoved)
                        {
                            filterColumn.ColumnId -= lastRemoved - firstRemoved + 1;
                        }
                    }

                    if (this.autoFilter.Range.ColumnCount == 0)
                    {
                        AutoFilterMode = false;
                        visibleSpans = new IndexSpan[] { new IndexSpan { Start = filterRange.FirstRow, End = filterRange.EndRow } };
                    }
                    else
                    {
                        AutoFilter.Range = filterRange;
                        // The filter is reapplied only when an entry was dropped; if entries were
                        // only renumbered, visibility is unchanged.
                        if (removed)
                        {
                            AutoFilter.ApplyFilter(sheet, out visibleSpans, out hiddenSpans);
                        }
                    }
                }

                // Visible spans are shown and hidden spans hidden; either may be null when there
                // is nothing to pass.
                sheet.SetColumnsHidden(visibleSpans, false);
                sheet.SetColumnsHidden(hiddenSpans, true);
            }
        }

        /*<inherit from="IAutoFilterOperations.SetRangeHidden(CellRange4,bool)" />*/
        public bool SetRangeHidden(CellRange4 range, bool isColumn)
        {
            // Returns false when the range's edges would cut through the filter area in the way
            // tested below, otherwise true; ApplyRangeFilter uses it as its gate. Because && binds
            // tighter than ||, each test is "first edge strictly inside" or "last edge strictly
            // inside".
            CellRange4 filterRange = AutoFilter.Range;
            if (isColumn)
            {
                // Column case: the range ends no later than one past the filter's first column,
                // and its top or bottom edge falls inside the filter's rows.
                if (range.EndColumn <= filterRange.FirstColumn + 1)
                {
                    if (range.FirstRow > filterRange.FirstRow && range.FirstRow < filterRange.EndRow - 1 || range.EndRow > filterRange.FirstRow && range.EndRow < filterRange.EndRow)
                    {
                        return false;
                    }
                }
            }
            else if (range.EndRow <= filterRange.FirstRow || range.FirstRow == filterRange.FirstRow)
            {
                // Row case: the range lies wholly above the filter or starts on its header row,
                // and its left or right edge falls strictly inside the filter's columns. For
                // filter columns 2..6, a range above it over columns 4..8 starts at 4, inside
                // (2,7), so false is returned.
                if (range.FirstColumn > filterRange.FirstColumn && range.FirstColumn < filterRange.EndColumn || range.EndColumn > filterRange.FirstColumn && range.EndColumn < filterRange.EndColumn)
                {
                    return false;
                }
            }

            return true;
        }

        /*<inherit from="IAutoFilterOperations.SetRangeShown(CellRange4,bool)" />*/
        public bool SetRangeShown(CellRange4 range, bool isColumn)
        {
            // Only row ranges wholly above the filter are checked, for left or right edges
            // strictly inside its columns; every column range passes.
            CellRange4 filterRange = AutoFilter.Range;
            if (!isColumn && range.EndRow <= filterRange.FirstRow)
            {
                if (range.FirstColumn > filterRange.FirstColumn && range.FirstColumn < filterRange.EndColumn || range.EndColumn > filterRange.FirstColumn && range.EndColumn < filterRange.EndColumn)
                {
                    return false;
                }
            }

            return true;
        }

        /*<inherit from="IAutoFilterOperations.ApplyRangeFilter(int,int,int,int,bool)" />*/
        public void ApplyRangeFilter(int row, int column, int rowCount, int columnCount, bool shiftColumns)
        {
            // The block is described as a CellRange4 so that the gate and the position tests below
            // can use range edges.
            CellRange4 range = new CellRange4()
            {
                Row = row,
                RowCount = rowCount,
                Column = column,
                ColumnCount = columnCount
            };
            // shiftColumns is passed as the gate's isColumn flag, so it chooses both the gate's
            // test and the branch below.
            if (this.SetRangeHidden(range, shiftColumns))
            {
                CellRange4 filterRange = AutoFilter.Range;
                if (shiftColumns)
                {
                    // Columns move the filter only when the block spans all filter rows. A block
                    // at or left of the first column moves the range right by its width, since
                    // Offset takes the column delta first; a block inside widens it.
                    if (range.FirstRow <= filterRange.FirstRow && range.EndRow >= filterRange.EndRow)
                    {
                        if (range.FirstColumn <= filterRange.FirstColumn)
                        {
                            filterRange.Offset(range.ColumnCount, 0);
                        }
                        else if (range.FirstColumn < filterRange.EndColumn)
                        {
                            filterRange.ColumnCount += range.ColumnCount;
                            foreach (FilterColumn filterColumn in AutoFilter.Cells)
                            {
                                // Ids are renumbered and new empty entries inserted in the same
                                // way as in ShowRows, using offset as the list index.
                                if (filterColumn.ColumnId >= range.FirstColumn - filterRange.FirstColumn)
                                {
                                    filterColumn.ColumnId += range.ColumnCount;
                                }
                            }

                            for (int offset = 0; offset < range.ColumnCount; offset++)
                            {
                                int index = range.FirstColumn - filterRange.FirstColumn + offset;
                                AutoFilter.Cells.Insert(index, new FilterColumn { ColumnId = index });
                            }
                        }
                    }
                }
                else if (range.FirstColumn <= filterRange.FirstColumn && range.EndColumn >= filterRange.EndColumn)
                {
                    // Rows move the filter only when the block spans all filter columns: at or
                    // above the header the range moves down, and inside it grows.
                    if (range.FirstRow <= filterRange.FirstRow)
                    {
                        filterRange.Offset(0, range.RowCount);
                    }
                    else if (range.FirstRow < filterRange.EndRow)
                    {
                        filterRange.RowCount += range.RowCount;
                    }
                }

                AutoFilter.Range = filterRange;
            }
        }

        /*<inherit from="IAutoFilterOperations.GetFilteredCells(int,int,int,int,bool)" />*/
        public System.Collections.Generic.IEnumerable<IndexSpan> GetFilteredCells(int row, int column, int rowCount, int columnCount, bool shiftColumns)
        {
            // The block is described as a CellRange4 so that the gate and the tests below can use
            // its edges.
            CellRange4 range = new CellRange4()
            {
                Row = row,
                RowCount = rowCount,
                Column = column,
                ColumnCount = columnCount
            };
            if (this.SetRangeShown(range, shiftColumns))
            {
                CellRange4 filterRange = AutoFilter.Range;
                CellRange4 headerRange = filterRange;
                headerRange.RowCount = 1;
                // The header is the filter's first row. If the block holds it, the filter is
                // dropped, and the rows still below are returned as one span: for filter rows
                // [10,20) and a block over rows 8..12 (5 rows), [8,15) is returned. If the block
                // reaches the filter's end, null is returned.
                if (range.Contains(headerRange))
                {
                    AutoFilterMode = false;
                    if (range.EndRow >= filterRange.EndRow)
                    {
                        return null;
                    }
                    else
                    {
                        return new IndexSpan[] { new IndexSpan { Start = range.FirstRow, End = filterRange.EndRow - range.RowCount } };
                    }
                }
                else
                {
                    if (shiftColumns)
                    {
                        // Only a block covering all filter rows and lying wholly left of the range
                        // moves it, left by the block's width.
                        if (range.FirstRow <= filterRange.FirstRow && range.EndRow >= filterRange.EndRow && range.EndColumn <= filterRange.FirstColumn)
                        {
                            filterRange.Offset(-range.ColumnCount, 0);
                        }
                    }
                    else if (range.FirstColumn <= filterRange.FirstColumn && range.EndColumn >= filterRange.EndColumn)
                    {
                        // Rows are handled only when the block spans all filter columns. A block
                        // above the header moves the range up only when it ends before the header,
                        // since blocks reaching the header were handled earlier.
                        if (range.FirstRow < filterRange.FirstRow)
                        {
                            if (range.EndRow <= filterRange.FirstRow)
                            {
                                filterRange.Offset(0, -range.RowCount);
                            }
                        }
                        else if (range.FirstRow < filterRange.EndRow)
                        {
                            // A block starting inside shrinks the range by its overlap. For filter
                            // rows [10,20) and a block over rows 15..24, min(25,20) - 15 = 5 rows
                            // go, leaving RowCount 5.
                            int removedRows = System.Math.Min(range.EndRow, filterRange.EndRow) - range.FirstRow;
                            filterRange.RowCount -= removedRows;
                        }
                    }

                    AutoFilter.Range = filterRange;
                }
            }

            // Spans are returned only when the header was removed with rows left below it; every
            // other path returns null.
            return null;
        }

        /*<inherit from="IAutoFilterOperations.Copy(CellRange4,CellRange4,IAutoFilterOperations)" />*/
        public void Copy(CellRange4 source, CellRange4 destination, IAutoFilterOperations target)
        {
        }

        /*<inherit from="IAutoFilterOperations.Copy(CellRange4,int,int,IAutoFilterOperations)" />*/
        public void Copy(CellRange4 source, int destRow, int destColumn, IAutoFilterOperations target)
        {
        }

        /*<inherit from="IAutoFilterOperations.CopyFilterSettings(CellRange4,int,int,Worksheet4,Worksheet4)" />*/
        public void CopyFilterSettings(CellRange4 source, int destRow, int destColumn, Worksheet4 sourceSheet, Worksheet4 targetSheet)
        {
            // Deltas from the source's top-left cell to the destination: copying from row 2,
            // column 1 to (5,4) gives rowDelta 3 and columnDelta 3.
            int rowDelta = destRow - source.Row;
            int columnDelta = destColumn - source.Column;
            CellRange4 filterRange = AutoFilter.Range;
            // When the source touches this sheet's filter, action is taken only if the source
            // holds the whole filter range.
            if (source.Intersects(filterRange))
            {
                if (source.Contains(filterRange))
                {
                    if (sourceSheet == targetSheet)
                    {
                        // A same-sheet move with a non-zero delta clears the sheet's filter, then
                        // sets the range at its new place; Offset takes the column delta first.
                        if (rowDelta != 0 || columnDelta != 0)
                        {
                            sourceSheet.ClearAutoFilter();
                            filterRange.Offset(columnDelta, rowDelta);
                            AutoFilter.Range = filterRange;
                        }
                    }
                    else
                    {
                        // A copy to another sheet clears the source sheet's filter and turns the
                        // mode off here; this method does not set up a filter on the target.
                        sourceSheet.ClearAutoFilter();
                        AutoFilterMode = false;
                    }
                }
            }
            else
            {
                // When the source misses this filter, the target sheet's filter is reached through
                // its NamedRanges object cast to IAutoFilterOperations.
                IAutoFilterOperations targetFilter = (IAutoFilterOperations)targetSheet.NamedRanges;
                CellRange4 targetRange = targetFilter.AutoFilter.Range;
                CellRange4 destination = source;
                destination.Row = destRow;
                destination.Column = destColumn;
                // The destination has the source's size at (destRow, destColumn); if it covers the
                // target's whole filter range, that filter is cleared.
                if (!targetRange.IsEmpty && destination.Contains(targetRange))
                {
                    targetSheet.ClearAutoFilter();
                    targetFilter.AutoFilterMode = false;
                }
            }
        }

        /*<inherit from="IAutoFilterOperations.GetFilterInfo(TreeNode)" />*/
        public SheetAutoFilter2 GetFilterInfo(TreeNode parent)
        {
            // Builds a separate node under the given parent with the same mode; the field is read
            // directly, so this instance never gains a filter as a side effect.
            SheetAutoFilter2 copy = new SheetAutoFilter2();
            copy.Parent = parent;
            copy.autoFilterMode = this.autoFilterMode;
            if (this.autoFilter != null)
            {
                // The cloned filter is parented to the copy, so its node links stay inside the
                // copied tree.
                copy.autoFilter = this.autoFilter.Clone();
                ((TreeNode)copy.autoFilter).Parent = copy;
            }

            return copy;
        }
    }

    /// <summary>
    /// Matches rows by the icon selection stored as a cell's raw value. With the NoIcon operator it
    /// keeps rows with no icon; with any other operator it keeps rows whose icon set and index both
    /// equal the configured ones.
    /// </summary>
    internal class IconFilterCriteria : IPivotFilter2
    {
        private readonly AutoFilterOperator operatorType;
        private System.Collections.Generic.List<CellRange4> matchedRanges;
        private System.Collections.Generic.HashSet<object> matchedValues;
        /// <summary>
        /// A negative index means no icon is chosen; together with IconNoIcons, it makes every
        /// operator except NoIcon return no rows.
        /// </summary>
        public int iconIndex = -1;
        
        private IconSetType2 iconSet = IconSetType2.IconNoIcons;
        public IconSetType2 IconSet
        {
            get
            {
                return this.iconSet;
            }
            set
            {
                this.iconSet = value;
            }
        }
        /*<inherit from="IPivotFilter2.Negate" />*/
        public bool Negate
        {
            get
            {
                return default(bool);
            }
            set
            {
            }
        }
        /*<inherit from="IPivotFilter2.Value" />*/
        public object Value
        {
            get
            {
                // A new IconSetSelection is built on each read from the current set and index.
                return new IconSetSelection
                {
                    IconSet = IconSet,
                    IconIndex = iconIndex
                };
            }
        }
        /*<inherit from="IPivotFilter2.SecondValue" />*/
        public object SecondValue
        {
            get
            {
                return null;
            }
        }
        /*<inherit from="IPivotFilter2.Operator" />*/
        public AutoFilterOperator Operator
        {
            get
            {
                // Fixed at construction, because operatorType is readonly.
                return this.operatorType;
            }
        }
        public IconFilterCriteria(IconSetType2 set = IconSetType2.IconNoIcons, int index = -1, AutoFilterOperator filterOperator = AutoFilterOperator.Icon)
        {
            IconSet = set;
            this.iconIndex = index;
            this.operatorType = filterOperator;
        }
        /*<inherit from="IPivotFilter2.FilterRanges(CalcContext3,int,IEnumerable<IndexSpan>)" />*/
        public System.Collections.Generic.IEnumerable<IndexSpan> FilterRanges(CalcContext3 context, int column, System.Collections.Generic.IEnumerable<IndexSpan> spans)
        {
            System.Collections.Generic.List<IndexSpan> result = new System.Collections.Generic.List<IndexSpan>();
            if (this.Operator != AutoFilterOperator.NoIcon)
            {
                // This early exit returns an empty list before the matched ranges are rebuilt, so
                // the caches keep what an earlier call stored.
                if (IconSet == IconSetType2.IconNoIcons || this.iconIndex < 0)
                {
                    return result;
                }
            }

            IndexSpan current;
            current = default(IndexSpan);
            foreach (IndexSpan span in spans)
            {
                for (int row = span.Start; row < span.End; row++)
                {
                    bool matched = default(bool);
                    // The raw value holds the cell's icon selection; null means the cell shows no
                    // icon.
                    object icon = context.GetRawValue(row, column);
                    if (this.Operator == AutoFilterOperator.NoIcon)
                    {
                        if (icon == null)
                        {
                            matched = true;
                        }
                    }
                    else
                    {
                        if (icon == null)
                        {
                            // A row without an icon is skipped; as with rejected rows, the gap
                            // splits runs through the adjacency test below.
                            continue;
                        }

                        // Every non-null raw value is cast straight to IconSetSelection, so cells
                        // in this column must hold either null or that type.
                        IconSetSelection selection = (IconSetSelection)icon;
                        if (selection.IconSet == IconSet && selection.IconIndex == this.iconIndex)
                        {
                            matched = true;
                        }
                    }

                    // Accepted rows join the open run when adjacent and otherwise close it and
                    // open a new one, just as in the dynamic filter.
                    if (matched)
                    {
                        if (row == current.End)
                        {
                            current.Length++;
                        }
                        else
                        {
                            if (current.Start >= 0 && current.Length != 0)
                            {
                                result.Add(current);
                            }

                            current.Start = row;
                            current.Length = 1;
                        }
                    }
                }
            }

            if (current.Start >= 0 && current.Length != 0)
            {
                result.Add(current);
            }

            // The caches are rebuilt from the new runs so that GetMatchedValues reflects this
            // call.
            this.matchedValues = null;
            this.matchedRanges = new System.Collections.Generic.List<CellRange4>();
            foreach (IndexSpan match in result)
            {
                this.matchedRanges.Add(new CellRange4()
                {
                    Row = match.Start,
                    Column = column,
                    RowCount = match.Length,
                    ColumnCount = 1
                });
            }

            return result;
        }

        /*<inherit from="IPivotFilter2.GetMatchedValues(Worksheet4,bool)" />*/
        public System.Collections.Generic.HashSet<object> GetMatchedValues(Worksheet4 sheet, bool useText = false)
        {
            // Cached after the first call following FilterRanges; a different useText later does
            // not rebuild the set.
            if (this.matchedValues == null)
            {
                this.matchedValues = new System.Collections.Generic.HashSet<object>();
                if (this.matchedRanges != null)
                {
                    if (useText)
                    {
                        foreach (CellRange4 range in this.matchedRanges)
                        {
                            for (int col = range.FirstColumn; col < range.EndColumn; col++)
                            {
                                for (int row = range.FirstRow; row < range.EndRow; row++)
                                {
                                    this.matchedValues.Add(sheet.GetText(row, col));
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (object value in sheet.GetRanges(this.matchedRanges, false))
                        {
                            this.matchedValues.Add(value);
                        }
                    }
                }
            }

            return this.matchedValues;
        }

        /*<inherit from="IPivotFilter2.Clone()" />*/
        public IPivotFilter2 Clone()
        {
            // The caches get their own collections, while the operator, set and index are copied
            // as values.
            IconFilterCriteria copy = (IconFilterCriteria)MemberwiseClone();
            if (this.matchedRanges != null)
            {
                copy.matchedRanges = new System.Collections.Generic.List<CellRange4>();
                copy.matchedRanges.AddRange(this.matchedRanges);
            }

            if (this.matchedValues != null)
            {
                copy.matchedValues = new System.Collections.Generic.HashSet<object>();
                foreach (object value in this.matchedValues)
                {
                    copy.matchedValues.Add(value);
                }
            }

            return copy;
        }
    }

    /// <summary>
    /// Keeps the top or bottom N items or N percent of a column through TopBottomCriterion; in
    /// direct-selection mode it instead picks values in ranked order until their sum reaches
    /// itemCount.
    /// </summary>
    internal class Top10FilterCriteria : IPivotFilter2
    {
        private System.Collections.Generic.List<CellRange4> matchedRanges;
        private System.Collections.Generic.HashSet<object> matchedValues;
        /// <summary>
        /// Together with isTop, isPercent picks one of the four top/bottom operators reported by
        /// Operator.
        /// </summary>
        public bool isPercent = false;
        public bool isTop = true;
        /// <summary>
        /// The N of the filter, -1 by default. It is rounded to an int for TopBottomCriterion and
        /// used as a running-sum target in direct selection.
        /// </summary>
        public double itemCount = -1;
        private double threshold;
        private bool isDirectSelection = false;
        public double Threshold
        {
            get
            {
                return threshold;
            }
            set
            {
                threshold = value;
            }
        }
        /*<inherit from="IPivotFilter2.Negate" />*/
        public bool Negate
        {
            get
            {
                return default(bool);
            }
            set
            {
            }
        }
        /*<inherit from="IPivotFilter2.Value" />*/
        public object Value
        {
            get
            {
                // Value is itemCount boxed as a double, even though the constructor takes an int.
                return itemCount;
            }
        }
        /*<inherit from="IPivotFilter2.SecondValue" />*/
        public object SecondValue
        {
            get
            {
                return null;
            }
        }
        /*<inherit from="IPivotFilter2.Operator" />*/
        public AutoFilterOperator Operator
        {
            get
            {
                if (isTop)
                {
                    if (this.isPercent)
                    {
                        return AutoFilterOperator.Top10Percent;
                    }
                    else
                    {
                        return AutoFilterOperator.Top10Items;
                    }
                }

                if (this.isPercent)
                {
                    return AutoFilterOperator.Bottom10Percent;
                }
                else
                {
                    return AutoFilterOperator.Bottom10Items;
                }
            }
        }

        /// <summary>
        /// The int count is widened to double; top and percent set the operator and the ranking
        /// direction.
        /// </summary>
        public Top10FilterCriteria(int count = -1, bool percent = false, bool top = true)
        {
            itemCount = count;
            this.isPercent = percent;
            isTop = top;
        }

        public bool IsDirectSelection
        {
            get
            {
                return isDirectSelection;
            }

            set
            {
                isDirectSelection = value;
            }
        }
        /*<inherit from="IPivotFilter2.FilterRanges(CalcContext3,int,IEnumerable<IndexSpan>)" />*/
        public System.Collections.Generic.IEnumerable<IndexSpan> FilterRanges(CalcContext3 context, int column, System.Collections.Generic.IEnumerable<IndexSpan> spans)
        {
            // Direct selection returns its spans without rebuilding matchedRanges or
            // matchedValues.
            if (IsDirectSelection)
            {
                return this.SelectCumulative(context, column, spans);
            }

            System.Collections.Generic.List<IndexSpan> result = new System.Collections.Generic.List<IndexSpan>();
            // The bounding rows are found the same way as in the dynamic filter, so the ranking
            // also covers rows in the gaps between spans.
            int minRow = int.MaxValue;
            int maxRow = int.MinValue;
            TopBottomCriterion criterion;
            IndexSpan current;
            foreach (IndexSpan span in spans)
            {
                if (span.Start < minRow)
                {
                    minRow = span.Start;
                }

                if (span.End - 1 > maxRow)
                {
                    maxRow = span.End - 1;
                }
            }

            // The bottom flag is the opposite of isTop. Convert.ToInt32 rounds itemCount to the
            // nearest integer, with halves going to the even neighbour, so 2.5 becomes 2.
            criterion = new TopBottomCriterion(new RangeList(new CellRange4[] { new CellRange4(minRow, column, maxRow - minRow + 1, 1) }), this.isPercent, !this.isTop, System.Convert.ToInt32(this.itemCount));
            current = default(IndexSpan);
            foreach (IndexSpan span in spans)
            {
                for (int row = span.Start; row < span.End; row++)
                {
                    // Each row in spans is tested against the ranked range; accepted rows are
                    // grouped into runs as in the other criteria.
                    if (criterion.Accept(context, row, column, context.GetValue(row, column, false, true), false))
                    {
                        if (row == current.End)
                        {
                            current.Length++;
                        }
                        else
                        {
                            if (current.Start >= 0 && current.Length != 0)
                            {
                                result.Add(current);
                            }

                            current.Start = row;
                            current.Length = 1;
                        }
                    }
                }
            }

            if (current.Start >= 0 && current.Length != 0)
            {
                result.Add(current);
            }

            // The run list is turned into one-column ranges and the value cache is cleared, so
            // GetMatchedValues reads the new matches.
            this.matchedValues = null;
            this.matchedRanges = new System.Collections.Generic.List<CellRange4>();
            foreach (IndexSpan match in result)
            {
                this.matchedRanges.Add(new CellRange4()
                {
                    Row = match.Start,
                    Column = column,
                    RowCount = match.Length,
                    ColumnCount = 1
                });
            }

            return result;
        }

        /// <summary>
        /// Works on the full list returned by context.GetNumbers(null); the returned spans are
        /// positions in that list, not sheet rows.
        /// </summary>
        private System.Collections.Generic.IEnumerable<IndexSpan> SelectCumulative(CalcContext3 context, int column, System.Collections.Generic.IEnumerable<IndexSpan> spans)
        {
            System.Collections.Generic.List<double> values = System.Linq.Enumerable.ToList(context.GetNumbers(null));
            System.Collections.Generic.List<int> order;
            if (this.isTop)
            {
                // Positions are sorted by value, descending for top and ascending for bottom; LINQ
                // ordering is stable, so equal values keep their list order.
                order = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Range(0, System.Linq.Enumerable.Count(values)), (position) =>
                {
                    return values[position];
                }));
            }
            else
            {
                order = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.Range(0, System.Linq.Enumerable.Count(values)), (position) =>
                {
                    return values[position];
                }));
            }

            double total = 0;
            RangeSet selected = new RangeSet();
            // Values are summed in ranked order until the total reaches itemCount, and the value
            // that crosses it is included. For values [5,1,8,3] with top and itemCount 10, the
            // order is 2, 0, 3, 1 and the total goes 8, then 13, so positions 2 and 0 are chosen.
            // If the target is never reached, every position is chosen.
            foreach (int index in order)
            {
                total += values[index];
                selected.InsertMerge(index, 1);
                if (total >= this.itemCount)
                {
                    break;
                }
            }

            return System.Linq.Enumerable.ToList(selected);
        }

        /*<inherit from="IPivotFilter2.GetMatchedValues(Worksheet4,bool)" />*/
        public System.Collections.Generic.HashSet<object> GetMatchedValues(Worksheet4 sheet, bool useText = false)
        {
            // Filled from matchedRanges on first use, which only the non-direct path rebuilds;
            // later calls return the cached set unchanged.
            if (this.matchedValues == null)
            {
                this.matchedValues = new System.Collections.Generic.HashSet<object>();
                if (this.matchedRanges != null)
                {
                    if (useText)
                    {
                        foreach (CellRange4 range in this.matchedRanges)
                        {
                            for (int col = range.FirstColumn; col < range.EndColumn; col++)
                            {
                                for (int row = range.FirstRow; row < range.EndRow; row++)
                                {
                                    this.matchedValues.Add(sheet.GetText(row, col));
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (object value in sheet.GetRanges(this.matchedRanges, false))
                        {
                            this.matchedValues.Add(value);
                        }
                    }
                }
            }

            return this.matchedValues;
        }

        /*<inherit from="IPivotFilter2.Clone()" />*/
        public IPivotFilter2 Clone()
        {
            // Besides the caches, the clone shares nothing mutable: isPercent, isTop, itemCount
            // and the other fields are copied as values.
            Top10FilterCriteria copy = (Top10FilterCriteria)MemberwiseClone();
            if (this.matchedRanges != null)
            {
                copy.matchedRanges = new System.Collections.Generic.List<CellRange4>();
                copy.matchedRanges.AddRange(this.matchedRanges);
            }

            if (this.matchedValues != null)
            {
                copy.matchedValues = new System.Collections.Generic.HashSet<object>();
                foreach (object value in this.matchedValues)
                {
                    copy.matchedValues.Add(value);
                }
            }

            return copy;
        }
    }
}
