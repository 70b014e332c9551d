/*
 * Serves as a worksheet facade for row and column layout, outline groups, merged ranges, and cell
 * value and display-text queries, delegating most work to two axis objects (ColumnAxis,
 * ColumnAxis2), CellData, CellValues and the workbook. Row lookups read ColumnAxis and column
 * lookups read ColumnAxis2, so both objects are shared state for nearly every method here.
 * Offset-to-index searches walk an axis from index 0, subtracting the rendered size of each
 * visible entry until the offset is used up, and GetCellRectangle builds on them. Merge and
 * unmerge edits run inside a calculation-engine scope. Value reads can turn serial numbers into
 * DateTime or TimeSpan according to the resolved per-cell format kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal partial class Worksheet3
    {
        /// <summary>
        /// Get-only auto property: it can be assigned only from a constructor or an initializer of
        /// this class.
        /// </summary>
        public bool IsActive { get; }

        /// <summary>
        /// Forwards to ColumnAxis2.SetHidden, passing true as the trailing argument; the overload
        /// below hands a whole batch of spans to the same axis in one call.
        /// </summary>
        public void SetRowHidden(int index, int count, bool hidden)
        {
            ColumnAxis2.SetHidden(index, count, hidden, true);
        }

        public void SetRowsHidden(IEnumerable<IndexSpan> ranges, bool hidden)
        {
            ColumnAxis2.SetHidden(ranges, hidden);
        }

        /// <summary>
        /// Forwards to ColumnAxis2.SetSize, while SetColumnWidth below calls ColumnAxis2.SetWidth
        /// on the same axis object.
        /// </summary>
        public void SetRowHeight(int index, int count, double value)
        {
            ColumnAxis2.SetSize(index, count, value);
        }

        public void SetColumnWidth(int index, int count, double value)
        {
            ColumnAxis2.SetWidth(index, count, value);
        }

        /// <summary>
        /// Returns ColumnAxis's size runs in the requested units as a RangeMap&lt;double&gt;, one
        /// entry per run of equal size rather than per index.
        /// </summary>
        public RangeMap<double> GetRowHeights(ExportFormat displayInflate)
        {
            return ColumnAxis.GetSizeRuns(displayInflate);
        }

        public double GetRowHeight(ExportFormat displayInflate, int index, bool isSheetView = true)
        {
            return ColumnAxis.GetRenderedSize(displayInflate, index, isSheetView);
        }

        /// <summary>
        /// Adds up GetRowHeight one index at a time, always in ExportFormat.Pdf units, so the cost
        /// grows with count and a count of zero or less returns 0. Example: rows 2 to 4 with
        /// heights 15, 15 and 20 give 50.
        /// </summary>
        public double SumRowHeights(int from, int count, bool isSheetView = true)
        {
            double _sum = 0;
            for (var i = 0; i < count; i++)
                _sum += GetRowHeight(ExportFormat.Pdf, from + i, isSheetView);
            return _sum;
        }

        /// <summary>The column side of GetRowHeight (the shapes place themselves with it).</summary>
        public double GetColumnWidth(ExportFormat displayInflate, int index, bool isSheetView = true)
        {
            return ColumnAxis2.GetRenderedSize(displayInflate, index, isSheetView);
        }

        /// <summary>The column side of SumRowHeights, in the given units.</summary>
        public double SumColumnWidths(ExportFormat displayInflate, int from, int count, bool isSheetView = true)
        {
            double _sum = 0;
            for (var i = 0; i < count; i++)
                _sum += GetColumnWidth(displayInflate, from + i, isSheetView);
            return _sum;
        }

        /// <summary>
        /// Works on ColumnAxis in a fixed order: it cuts the span out of FontRuns, applies the new
        /// size, then sets the hidden mark from the value. A size of 0 or less marks the span
        /// hidden and a positive size clears the mark, so setting a height of 0 hides the rows.
        /// </summary>
        public void SetRowHidden2(int index, int count, double value)
        {
            var axis = ColumnAxis;
            axis.FontRuns.Excise(index, count);
            axis.ApplySize(index, count, value);
            if (value <= 0)
                axis.SetHiddenMark(index, count, true);
            else
            {
                axis.SetHiddenMark(index, count, false);
            }
        }

        /// <summary>
        /// Walks rows from 0, subtracting each visible row's Pdf height from y. When
        /// IsBelowThreshold accepts the remainder, it returns the next row with offset 0; otherwise
        /// a negative remainder returns the current row and the distance into it. Example: rows of
        /// 15 with y = 20 leave 5, then -10, so it returns row 1 with yFirstrow = 5.
        /// </summary>
        public int FindRowAtOffset(double y, ExportFormat displayInflate, out double yFirstrow)
        {
            double _y = (double)y;
            // A non-positive RowCount becomes int.MaxValue, and that value is returned when the
            // offset lies past every row the loop scans.
            int rowCount = RowCount <= 0 ? int.MaxValue : RowCount;
            // The scan bound is the fixed count 1048576, not rowCount, so the loop never stops
            // early because of RowCount.
            for (int r = 0; r < 1048576; r++)
            {
                // A null hidden state is treated as visible; only an explicit true skips the row
                // and leaves y unchanged.
                bool? hide = ColumnAxis.GetHiddenState(r, 1);
                if (!hide.HasValue || !hide.Value)
                {
                    double h = GetRowHeight(ExportFormat.Pdf, r, true);
                    _y -= h;
                    if (NumericExtensions2.IsBelowThreshold(_y))
                    {
                        yFirstrow = 0;
                        return r + 1;
                    }
                    else if (_y < 0)
                    {
                        yFirstrow = (double)(_y + h);
                        return r;
                    }
                }
            }
            yFirstrow = 0;
            return rowCount;
        }

        /// <summary>
        /// Discards the offset inside the row and keeps only the index.
        /// </summary>
        public int FindRowIndex(double y, ExportFormat displayInflate)
        {
            double first;
            return FindRowAtOffset(y, displayInflate, out first);
        }

        public int FindColumnIndex(double x, ExportFormat displayInflate)
        {
            double first;
            return FindColumnAtOffset(x, displayInflate, out first);
        }

        /// <summary>
        /// Mirrors FindRowAtOffset on ColumnAxis2 and scans at most 16384 columns. For
        /// ExportFormat.Screen each width is converted with FormulaUtil.PointsToPixels before it is
        /// subtracted, so x must be given in the same units that the selected format produces.
        /// </summary>
        public int FindColumnAtOffset(double x, ExportFormat displayInflate, out double xFirstcolumn)
        {
            double xp = (double)x;
            GetDefaultSize(displayInflate);
            int colCount = ColumnCount <= 0 ? int.MaxValue : ColumnCount;
            for (int c = 0; c < 16384; c++)
            {
                bool? hide = ColumnAxis2.GetHiddenState(c, 1);
                if (!hide.HasValue || !hide.Value)
                {
                    double w = 0;
                    switch (displayInflate)
                    {
                        case ExportFormat.Screen:
                            w = FormulaUtil.PointsToPixels(GetColumnWidth(displayInflate, c), -1);
                            break;
                        default:
                            w = GetColumnWidth(displayInflate, c);
                            break;
                    }
                    xp -= w;
                    if (NumericExtensions2.IsBelowThreshold(xp))
                    {
                        xFirstcolumn = 0;
                        return c + 1;
                    }
                    else if (xp < 0)
                    {
                        xFirstcolumn = (double)(xp + w);
                        return c;
                    }
                }
            }
            xFirstcolumn = 0;
            return colCount;
        }

        /// <summary>
        /// Maps the top-left and bottom-right corners to indices and turns the index pairs into
        /// inclusive counts. Example: a top edge in row 2 and a bottom edge in row 5 give Row 2 and
        /// RowCount 4. An edge on which the threshold check fires in the lookup counts as the
        /// following index.
        /// </summary>
        public CellRange4 GetCellRectangle(DoubleRect bound, ExportFormat displayInflate)
        {
            int row0 = FindRowIndex(bound.Top, displayInflate);
            int col0 = FindColumnIndex(bound.Left, displayInflate);
            int row1 = FindRowIndex(bound.Bottom, displayInflate);
            int col1 = FindColumnIndex(bound.Right, displayInflate);
            return new CellRange4(row0, col0, row1 - row0 + 1, col1 - col0 + 1);
        }

        /// <summary>
        /// Without a workbook it falls back to defaultColumnWidth, scaled by 96/72 for Screen, so
        /// 72 becomes 96. With a workbook, Workbook2.GetPageWidth supplies the value instead.
        /// </summary>
        public double GetDefaultSize(ExportFormat displayInflate)
        {
            if (Workbook2 == null)
                return (displayInflate == ExportFormat.Screen) ?
                    defaultColumnWidth / 72d * 96d : defaultColumnWidth;

            return Workbook2.GetPageWidth(displayInflate);
        }

        /// <summary>
        /// Returns the nullable hidden state from ColumnAxis; the column version below reads
        /// ColumnAxis2. Callers in this class treat null as not hidden.
        /// </summary>
        public System.Nullable<bool> GetRowHiddenState(int index, int count)
        {
            return ColumnAxis.GetHiddenState(index, count);
        }

        public System.Nullable<bool> GetColumnHiddenState(int index, int count)
        {
            return ColumnAxis2.GetHiddenState(index, count);
        }

        /// <summary>
        /// Returns the HiddenRuns set rather than the axis itself: ColumnAxis's set when isRow is
        /// true, and ColumnAxis2's otherwise.
        /// </summary>
        public RangeSet GetAxis(bool isRow)
        {
            return isRow ? ColumnAxis.HiddenRuns : ColumnAxis2.HiddenRuns;
        }

        /// <summary>
        /// The isRow argument chooses the axis (true reads ColumnAxis, false reads ColumnAxis2),
        /// and a null state for the single index yields false.
        /// </summary>
        public bool IsRowHidden(int row, bool isRow)
        {
            bool? hide;
            if (!isRow)
            {
                hide = ColumnAxis2.GetHiddenState(row, 1);
                return hide.HasValue && hide.Value;
            }
            else
            {
                hide = ColumnAxis.GetHiddenState(row, 1);
                return hide.HasValue && hide.Value;
            }
        }

        /// <summary>
        /// Forwards to ColumnAxis.SetHidden with true as the trailing argument; SetHidden further
        /// down only flips the hidden mark and leaves sizes and FontRuns alone, unlike
        /// SetRowHidden2.
        /// </summary>
        public void SetColumnHidden(int index, int count, bool hidden)
        {
            ColumnAxis.SetHidden(index, count, hidden, true);
        }

        public void SetColumnsHidden(IEnumerable<IndexSpan> ranges, bool hidden)
        {
            ColumnAxis.SetHidden(ranges, hidden);
        }

        public void SetHidden(int index, int count, bool hidden)
        {
            ColumnAxis.SetHiddenMark(index, count, hidden);
        }

        /// <summary>
        /// Hands the run set, flag and edit kind straight to DrawingObjects.SelectShape.
        /// </summary>
        public void ApplyAxisChange(RangeSet list, bool set, EditKind action)
        {
            DrawingObjects.SelectShape(list, set, action);
        }

        /// <summary>
        /// Gathers boundary indices into a set, so duplicates collapse, and returns them ascending.
        /// Each style row block and each ColumnAxis2 size, hidden or group run adds its Start and
        /// End, and each summary index i adds i and i + 1; a summary at 7 adds 7 and 8. Because
        /// each flag is tested with (type &amp; flag) == flag, a combined value selects both
        /// sources.
        /// </summary>
        public List<int> GetUsedRanges(UsedRangeType type = UsedRangeType.All, RangeMap<int> usedStyleRange = null)
        {
            var rowPoints = new HashSet<int>();

            if ((type & UsedRangeType.Style) == UsedRangeType.Style)
            {
                // When the caller passes no map, the row blocks are fetched here; if that also
                // returns null, the style source adds nothing.
                if (usedStyleRange == null)
                    usedStyleRange = CellValues.GetRowBlocks();
                if (usedStyleRange != null)
                {
                    foreach (var r in usedStyleRange)
                    {
                        rowPoints.Add(r.End);
                        rowPoints.Add(r.Start);
                    }
                }
            }

            if ((type & UsedRangeType.Axis) == UsedRangeType.Axis)
            {
                foreach (var o in ColumnAxis2.SizeRuns)
                {
                    rowPoints.Add(o.Start);
                    rowPoints.Add(o.End);
                }

                foreach (var o in ColumnAxis2.HiddenRuns)
                {
                    rowPoints.Add(o.Start);
                    rowPoints.Add(o.End);
                }

                foreach (var o in ColumnAxis2.GroupLevels)
                {
                    rowPoints.Add(o.Start);
                    rowPoints.Add(o.End);
                }

                foreach (var o in ColumnAxis2.SummaryIndexSet)
                {
                    rowPoints.Add(o);
                    rowPoints.Add(o + 1);
                }
            }

            var points = rowPoints.ToList();
            points.Sort();
            return points;
        }

        /// <summary>
        /// Works like GetUsedRanges, except that neighbouring style blocks with equal tags are
        /// joined before their boundaries are collected, so gaps between blocks of the same tag add
        /// no boundaries of their own.
        /// </summary>
        public List<int> GetUsedRangeIndices(UsedRangeType type = UsedRangeType.All)
        {
            var rowPoints = new HashSet<int>();

            if ((type & UsedRangeType.Style) == UsedRangeType.Style)
            {
                RangeMap<int> usedStyleRange = CellValues.GetRowBlocks();
                if (usedStyleRange != null)
                {
                    // join the: after: a1:a2/50 before: a2+1/50, to: a1:a2/51.
                    for (int i = usedStyleRange.Count - 1; i > 0; i--)
                    {
                        if (usedStyleRange[i].Tag == usedStyleRange[i - 1].Tag)
                        {
                            int start = usedStyleRange[i - 1].End;
                            int count = usedStyleRange[i].Start - usedStyleRange[i - 1].End;
                            usedStyleRange.AssignAt(start, count, usedStyleRange[i - 1].Tag);
                        }
                    }

                    foreach (var r in usedStyleRange)
                    {
                        rowPoints.Add(r.End);
                        rowPoints.Add(r.Start);
                    }
                }
            }

            if ((type & UsedRangeType.Axis) == UsedRangeType.Axis)
            {
                foreach (var o in ColumnAxis2.SizeRuns)
                {
                    rowPoints.Add(o.Start);
                    rowPoints.Add(o.End);
                }

                foreach (var o in ColumnAxis2.HiddenRuns)
                {
                    rowPoints.Add(o.Start);
                    rowPoints.Add(o.End);
                }

                foreach (var o in ColumnAxis2.GroupLevels)
                {
                    rowPoints.Add(o.Start);
                    rowPoints.Add(o.End);
                }

                foreach (var o in ColumnAxis2.SummaryIndexSet)
                {
                    rowPoints.Add(o);
                    rowPoints.Add(o + 1);
                }
            }

            var points = rowPoints.ToList();
            points.Sort();
            return points;
        }

        /// <summary>
        /// Reads and writes ColumnAxis.IsSummaryAfter; IsCalculated below does the same for
        /// ColumnAxis2.
        /// </summary>
        public bool ColumnsHidden
        {
            get { return ColumnAxis.IsSummaryAfter; }
            set { ColumnAxis.IsSummaryAfter = value; }
        }

        public bool IsCalculated
        {
            get { return ColumnAxis2.IsSummaryAfter; }
            set { ColumnAxis2.IsSummaryAfter = value; }
        }

        /// <summary>
        /// Returns ColumnAxis.MaxOutlineLevel; ColumnCountValue below returns the same property of
        /// ColumnAxis2.
        /// </summary>
        public int FirstRow
        {
            get
            {
                return ColumnAxis.MaxOutlineLevel;
            }
        }

        public int ColumnCountValue
        {
            get
            {
                return ColumnAxis2.MaxOutlineLevel;
            }
        }

        /// <summary>
        /// Plain wrapper around the activeIndex field, with no range check.
        /// </summary>
        public int ActiveRange
        {
            get { return activeIndex; }
            set { activeIndex = value; }
        }

        /// <summary>
        /// True when the row is in ColumnAxis's summary index set; the column version asks
        /// ColumnAxis2.
        /// </summary>
        public bool IsHiddenByAutofilter(int row)
        {
            return ColumnAxis.IsSummaryIndex(row);
        }

        public bool IsHiddenByAutofilterCol(int col)
        {
            return ColumnAxis2.IsSummaryIndex(col);
        }

        /// <summary>
        /// Collapses the outline groups of both axes to the given levels. With the default
        /// arguments both axes go to level 0.
        /// </summary>
        public void ClearAxes(int rowLevel = 0, int columnLevel = 0)
        {
            ColumnAxis.CollapseGroupsTo(rowLevel);
            ColumnAxis2.CollapseGroupsTo(columnLevel);
        }

        /// <summary>
        /// Sorts ranges into row and column run sets: entire-row ranges add only rows,
        /// entire-column ranges add only columns, and any other range adds both. The entire-row
        /// test comes first, so a range that is both goes to rows only. Each axis then gets a
        /// single ApplyRuns call.
        /// </summary>
        public void ClearRanges(IEnumerable<CellRange4> ranges)
        {
            RangeSet rows = new RangeSet();
            RangeSet columns = new RangeSet();
            foreach (CellRange4 range in ranges)
            {
                if (range.IsEntireRow)
                {
                    rows.Add(range.Row, range.RowCount, true);
                }
                else if (range.IsEntireColumn)
                {
                    columns.Add(range.Column, range.ColumnCount, true);
                }
                else
                {
                    rows.Add(range.Row, range.RowCount, true);
                    columns.Add(range.Column, range.ColumnCount, true);
                }
            }
            ColumnAxis.ApplyRuns(rows);
            ColumnAxis2.ApplyRuns(columns);
        }

        /// <summary>
        /// Any range that is not an entire row inserts a run of its columns on ColumnAxis2 and
        /// returns. Only entire-row ranges insert rows on ColumnAxis.
        /// </summary>
        public void ClearRow(CellRange4 range)
        {
            if (!range.IsEntireRow)
            {
                ColumnAxis2.InsertIndexRun(range.Column, range.ColumnCount);
                return;
            }
            ColumnAxis.InsertIndexRun(range.Row, range.RowCount);
        }

        /// <summary>
        /// Removes index runs with the same row-or-column choice as ClearRow. It then finds the
        /// used data rectangle inside the range after the removal and tells CalculationOptions
        /// about it only when that rectangle is not empty.
        /// </summary>
        public void ClearColumn(CellRange4 range)
        {
            if (!range.IsEntireRow)
                ColumnAxis2.RemoveIndexRun(range.Column, range.ColumnCount);
            else
                ColumnAxis.RemoveIndexRun(range.Row, range.RowCount);

            CellRange4 used = GetUsedRange(UsedRangeType.Data, range, UsedRangeOptions.Default);
            if (!used.IsEmpty)
                CalculationOptions.NotifyRectChanged(used);
        }

        /// <summary>
        /// Entire columns that are not entire rows ask ColumnAxis2, and entire rows ask ColumnAxis;
        /// any other range throws InvalidOperationException.
        /// </summary>
        public int GetAxisSize(CellRange4 range)
        {
            if (range.IsEntireColumn && !range.IsEntireRow)
                return ColumnAxis2.FindRunIndex(range.Column);
            if (range.IsEntireRow)
                return ColumnAxis.FindRunIndex(range.Row);
            throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperation2);
        }

        /// <summary>
        /// Uses the same axis choice as GetAxisSize, but a range that is neither an entire row nor
        /// an entire column is silently ignored instead of throwing.
        /// </summary>
        public void SetAxisSize(CellRange4 range, int level)
        {
            if (range.IsEntireColumn && !range.IsEntireRow)
            {
                ColumnAxis2.SetIndexLevel(range.Column, range.ColumnCount, level);
                return;
            }
            if (range.IsEntireRow)
                ColumnAxis.SetIndexLevel(range.Row, range.RowCount, level);
        }

        /// <summary>
        /// Asks the chosen axis whether the index is a summary row: ColumnAxis when isRow is true,
        /// ColumnAxis2 otherwise.
        /// </summary>
        public bool GetAxisFlag(bool isRow, int index)
        {
            if (isRow)
                return ColumnAxis.IsSummaryRow(index);
            return ColumnAxis2.IsSummaryRow(index);
        }

        /// <summary>
        /// A row or column is collapsed when it is the summary of a collapsed outline group.
        /// </summary>
        public bool IsRowCollapsed(int row)
        {
            var group = ColumnAxis.FindGroupBySummary(row);
            return group != null && group.Collapsed;
        }

        /// <summary>
        /// Column counterpart on ColumnAxis2; an index that is not the summary of any group returns
        /// false.
        /// </summary>
        public bool IsColumnCollapsed(int column)
        {
            var group = ColumnAxis2.FindGroupBySummary(column);
            return group != null && group.Collapsed;
        }

        /// <summary>
        /// Only the first row or column of the range is used to find the group to collapse or
        /// expand. Afterwards, any used data inside the range is reported to CalculationOptions, as
        /// in ClearColumn.
        /// </summary>
        public void SetAxisFlag(CellRange4 range, bool value)
        {
            if (!range.IsEntireRow)
                ColumnAxis2.SetGroupCollapsed(range.Column, value);
            else
                ColumnAxis.SetGroupCollapsed(range.Row, value);

            CellRange4 used = GetUsedRange(UsedRangeType.Data, range, UsedRangeOptions.Default);
            if (!used.IsEmpty)
                CalculationOptions.NotifyRectChanged(used);
        }

        /// <summary>
        /// Records the range with CellData.TrackRange directly, without the ContainsAll check that
        /// MergeCells runs first.
        /// </summary>
        public void AddMerge(CellRange4 range)
        {
            CellData.TrackRange(range);
        }

        /// <summary>
        /// Returns every tracked range that intersects the given one; the explicit interface member
        /// below forwards here.
        /// </summary>
        public IEnumerable<CellRange4> GetAllMerges(CellRange4 range)
        {
            return CellData.GetRangesIntersecting(range);
        }

        IEnumerable<CellRange4> IWorksheet2.EnumerateOverlapping(CellRange4 range) => GetAllMerges(range);

        public IEnumerable<CellRange4> GetAllMerges()
        {
            return CellData.ArrayRanges;
        }

        public bool RemoveMerges(IEnumerable<CellRange4> ranges)
        {
            return CellData.TryRemoveRanges(ranges);
        }

        public CellRange4 GetMergeAt(int row, int column)
        {
            return CellData.GetRangeAt(row, column);
        }

        /// <summary>
        /// True only when DataTables.IsRangeFree and CellData.CanInsertRanges both accept the
        /// regions; because of &amp;&amp;, the second check is skipped once the first fails.
        /// </summary>
        public bool ContainsAll(IEnumerable<CellRange4> regions)
        {
            return DataTables.IsRangeFree(regions) && CellData.CanInsertRanges(regions);
        }

        /// <summary>
        /// The validation runs before any component is touched, so a rejected region list throws
        /// without changing the sheet. When copy is true, each region is replaced by single-row
        /// regions, one for each row index from FirstRow up to but not including EndRow, each with
        /// the region's full column span.
        /// </summary>
        public void MergeCells(IEnumerable<CellRange4> regions, bool copy = false)
        {
            using (Workbook2.CalculationEngine.CreateCalcScope(true, true))
            {
                if (!ContainsAll(regions))
                    throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperation2);
                if (copy)
                {
                    List<CellRange4> oc = new List<CellRange4>();
                    foreach (var r in regions)
                    {
                        for (int i = r.FirstRow; i < r.EndRow; i++)
                            oc.Add(new CellRange4(i, r.Column, 1, r.ColumnCount));
                    }
                    regions = oc;
                }
                // Each dependent collection (pictures, groups, styles, fills, borders, charts,
                // links, filters, shapes, rules and sparklines) is given the same region list, and
                // CellData.MoveRanges is called partway through this sequence.
                Pictures.RemoveOverlapping(regions);
                Groups.RemoveOverlapping(regions);
                CellData2.RemoveRange(regions);
                CellValues.ClearRangeSet(regions);
                CellStyles.RefreshRects(regions);
                CellFills.RefreshRects(regions);
                Borders.RefreshRects(regions);
                ChartObjects.RefreshRects(regions);
                CellLinks.RefreshRects(regions);
                Filters.SelectRanges(regions);
                Shapes2.ResetMergedRanges(regions);
                Cells2.SplitRuleRanges(regions);
                CellData.MoveRanges(regions);
                Errors.ClearSparklines(regions);
                // The Any guard keeps First from being called on an empty list. Selection changes
                // only when it overlaps a merged region: it then becomes the region list, with the
                // active cell at the first region's top-left.
                if (regions.Any())
                {
                    IntervalList selected = new RangeList(Selection.Cells).ToSet();
                    IntervalList merged = new RangeList(regions).ToSet();
                    selected.IntersectWith(merged);
                    if (!selected.IsEmpty)
                    {
                        CellRange4 first = regions.First();
                        Selection.Region = new IntPair { First = first.Row, Second = first.Column };
                        Selection.Cells = regions.ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Tracks the range, then applies a format with centred horizontal and vertical alignment
        /// and wrapped text. AppliedFlags names exactly those three parts, and ResetDefaults is
        /// called after they are set.
        /// </summary>
        public void CenterCell(CellRange4 range)
        {
            CellData.TrackRange(range);
            CellFormat3 format = new CellFormat3();
            format.Alignment = new CellAlignment2();
            format.Alignment.HorizontalAlign = HorizontalAlignment.Center;
            format.Alignment.VerticalAlign = VerticalAlignment.Center;
            format.Alignment.WrapText = true;
            format.Alignment.AppliedFlags = CellAlignmentParts.HAlignment | CellAlignmentParts.VAlignment | CellAlignmentParts.WrapText;
            format.ResetDefaults();
            CellValues.SetRangeFormat(range, format);
        }

        /// <summary>
        /// Runs inside a calculation scope whose second flag is false, whereas MergeCells passes
        /// true. It removes the ranges from CellData before resetting the covered cells.
        /// </summary>
        public void UnmergeCells(IEnumerable<CellRange4> ranges)
        {
            using (Workbook2.CalculationEngine.CreateCalcScope(true, false))
            {
                CellData.RemoveRanges(ranges);
                ClearBorders(ranges);
            }
        }

        /// <summary>
        /// For each range, calls RefreshValue with null on every cell except the top-left one.
        /// Example: Row 2, Column 3, RowCount 3, ColumnCount 2 resets (3,3) with 3 rows and 1
        /// column, then (2,4) with 3 rows and 1 column. A single-cell range is left alone.
        /// </summary>
        private void ClearBorders(IEnumerable<CellRange4> ranges)
        {
            foreach (CellRange4 range in ranges)
            {
                if (range.RowCount > 1)
                    RefreshValue(new CellRange4(range.Row + 1, range.Column, range.RowCount - 1, 1), null);
                if (range.ColumnCount > 1)
                    RefreshValue(new CellRange4(range.Row, range.Column + 1, range.RowCount, range.ColumnCount - 1), null);
            }
        }

        public CellRange4 GetMergeRange(CellRange4 range)
        {
            return CellData.GetRangeOverlap(range);
        }

        /// <summary>
        /// Returns null instead of an empty range when no tracked range holds the cell, unlike
        /// GetMergeAt.
        /// </summary>
        public System.Nullable<CellRange4> FindMerge(int row, int column)
        {
            return CellData.FindRange(row, column);
        }

        public void ClearMerges()
        {
            CellData.ResetRanges();
        }

        public ValueTypeFlags GetCellInfo(int row, int column)
        {
            return CellData.GetValueType(row, column);
        }

        public object GetCellValue(int row, int column)
        {
            return CellData.GetValue(row, column);
        }

        /// <summary>
        /// True when at least one range satisfies IsNamedRange. An empty sequence returns false,
        /// and the sequence may be enumerated twice.
        /// </summary>
        public bool HasAnyRange(IEnumerable<CellRange4> ranges)
        {
            return ranges.Any() && ranges.Any(IsNamedRange);
        }

        public bool HasAnyRange2(IEnumerable<CellRange4> ranges)
        {
            return ranges.Any() && ranges.Any(OverlapsAnyRange);
        }

        /// <summary>
        /// Scans every list in ArrayFormulaMap in order and returns the first range holding the
        /// cell, or CellRange4.Empty when none does. ContainsCell takes the column first.
        /// </summary>
        public CellRange4 FindCellRange(int row, int column)
        {
            foreach (List<CellRange4> ranges in CellData.ArrayFormulaMap.Values)
            {
                foreach (CellRange4 range in ranges)
                {
                    if (range.ContainsCell(column, row))
                        return range;
                }
            }
            return CellRange4.Empty;
        }

        /// <summary>
        /// The dirty-formula test takes precedence; otherwise all options go straight to
        /// CellData.GetFormattedText.
        /// </summary>
        public string GetDisplayText(int row, int column, bool? isPrint, bool useCache = false, bool includeRichText = false)
        {
            // Returns null for a cell that is marked dirty and has a formula (when any cell is
            // marked at all), so text is never shown for a result that has not been recalculated.
            if (!DirtyFlags.Cells.Spans.IsEmpty && DirtyFlags.Cells.GetValueAt(row, column) &&
                CellLayout.GetFormula(row, column) != null)
                return null;
            else
                return CellData.GetFormattedText(row, column, isPrint, useCache, includeRichText);
        }

        /// <summary>
        /// Returns CellData's formula id for the cell; IsCellHighlighted treats a negative id as
        /// none.
        /// </summary>
        public int GetStyleIndex(int row, int column)
        {
            return CellData.GetFormulaId(row, column);
        }

        public bool IsCellHighlighted(int row, int column)
        {
            int index = GetStyleIndex(row, column);
            // A negative id answers false before the calculation engine is consulted.
            if (index < 0)
                return false;
            // ho(id).fa chosen as GetCellRecord(id).IsPlainFormula: the engine's only record by formula
            // id, and its bool that tells a parsed formula (the paginator reads it as "has formula").
            return Workbook2.CalculationEngine.GetCellRecord(index).IsPlainFormula;
        }

        /// <summary>
        /// Both methods delegate to CellValues: this one returns GetRangeAddress for the list, and
        /// SetFormat writes the string with SetRangeText.
        /// </summary>
        public string GetFormat(IList<CellRange4> ranges)
        {
            return CellValues.GetRangeAddress(ranges);
        }

        public void SetFormat(IEnumerable<CellRange4> ranges, string format)
        {
            CellValues.SetRangeText(ranges, format);
        }

        /// <summary>
        /// Builds one bounding box from the data bounds and the style bounds, then intersects it
        /// with the normalized requested rectangle. Example: data in rows 2 to 10 and columns 0 to
        /// 3, with style in rows 0 to 5 and columns 1 to 6, gives used (0, 0, 11, 7). With no style
        /// spans, styleFirst stays int.MaxValue and styleLast 0, so the row bounds come from the
        /// data alone.
        /// </summary>
        public CellRange4 BuildUsedRange(int row, int column, int rowCount, int columnCount)
        {
            int dataFirst = int.MaxValue;
            int dataLast = 0;
            int dataStart = -1;
            int dataEnd = 0;
            CellData.GetBounds(out dataFirst, out dataLast, out dataStart, out dataEnd);

            int styleFirst = int.MaxValue;
            int styleLast = 0;
            int styleStart = -1;
            int styleEnd = 0;
            RunList<int> spans = CellValues.GetNormalizedSpans();
            if (spans != null && spans.Count > 0)
            {
                // Outer runs give the column extent and their segments give the row extent; End is
                // exclusive, hence the - 1 to get the last index.
                styleStart = spans[0].Start;
                styleEnd = spans[spans.Count - 1].End - 1;
                foreach (TypedTextSpan<int> run in spans)
                {
                    // Only the first and last segment of each run are read, so this relies on each
                    // run's segments being stored in ascending row order.
                    TaggedSpan<int> firstSegment = run.Values[0];
                    if (styleFirst > firstSegment.Start)
                        styleFirst = firstSegment.Start;
                    TaggedSpan<int> lastSegment = run.Values[run.Values.Count - 1];
                    if (styleLast < lastSegment.End - 1)
                        styleLast = lastSegment.End - 1;
                }
            }

            int startRow = Math.Min(dataFirst, styleFirst);
            int endRow = Math.Max(dataLast, styleLast);
            int startColumn = Math.Min(dataStart, styleStart);
            int endColumn = Math.Max(dataEnd, styleEnd);
            CellRange4 used = new CellRange4(startRow, startColumn, endRow - startRow + 1, endColumn - startColumn + 1);
            CellRange4 result = new CellRange4(row, column, rowCount, columnCount);
            result.Normalize();
            result.IntersectWith(used);
            return result;
        }

        /// <summary>
        /// Only positive kinds are examined. TimeSpan and DateTime kinds count as dates and Double
        /// does not. For Unknown, a double value is judged by the section info of the formatter
        /// built from the text CellData.GetFormula returns, through IsNegative.
        /// </summary>
        public bool IsDateCell(int row, int column)
        {
            int kind = CellValues.ResolvedFormats.GetValue(row, column);
            if (kind > 0)
            {
                switch ((ParsedValueKind)kind)
                {
                    case ParsedValueKind.Unknown:
                        object value = CellData.GetCellValue(row, column, true);
                        if (value is double)
                        {
                            double number = (double)value;
                            string format = CellData.GetFormula(row, column);
                            return CellValues.Sheet.GetFormatterOrDefault(format, Workbook2.Culture).GetSectionInfo().IsNegative(number);
                        }
                        return false;
                    case ParsedValueKind.TimeSpan:
                        return true;
                    case ParsedValueKind.DateTime:
                        return true;
                    case ParsedValueKind.Double:
                        return false;
                    default:
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Rewrites doubles in values in place, using the format kind of each cell. It returns at
        /// once when the resolved formats do not touch the range, and it calls RemoveRegion on the
        /// result of Clone, not on CellValues.ResolvedFormats. Cell offsets are measured from
        /// range.Row and range.Column into the values array.
        /// </summary>
        private void ApplyDateConversion(int row, int column, int rowCount, int columnCount, object[,] values)
        {
            CellRange4 range = new CellRange4(row, column, rowCount, columnCount);
            RunList<int> formats = CellValues.ResolvedFormats;
            if (!formats.Intersects(range))
                return;

            RunList<int> region = formats.Clone();
            region.RemoveRegion(range);
            for (int i = 0; i < region.Count; i++)
            {
                TypedTextSpan<int> run = region[i];
                for (int col = run.Start; col < run.End; col++)
                {
                    for (int j = 0; j < run.Values.Count; j++)
                    {
                        TaggedSpan<int> segment = run.Values[j];
                        for (int r = segment.Start; r < segment.End; r++)
                        {
                            int rowOffset = r - range.Row;
                            int columnOffset = col - range.Column;
                            object value = values[rowOffset, columnOffset];
                            if (!(value is double))
                                continue;

                            double number = (double)value;
                            // Numbers at or beyond these two limits are never converted and stay
                            // doubles.
                            if (number >= 2958466d || number <= -657435d)
                            {
                                values[rowOffset, columnOffset] = number;
                                continue;
                            }

                            // The kind is read from the full resolved map, not from the clone.
                            // TimeSpan maps 0.5 to 12 hours; DateTime goes through
                            // DateSerial.SerialToDateTime. For Unknown, IsZero picks TimeSpan,
                            // IsNegative picks DateTime, and otherwise the number stays.
                            switch ((ParsedValueKind)formats.GetValue(r, col))
                            {
                                case ParsedValueKind.TimeSpan:
                                    values[rowOffset, columnOffset] = TimeSpan.FromDays(number);
                                    break;
                                case ParsedValueKind.DateTime:
                                    values[rowOffset, columnOffset] = DateSerial.SerialToDateTime(number);
                                    break;
                                case ParsedValueKind.Unknown:
                                    string format = CellData.GetFormula(r, col);
                                    INumberFormatter formatter = CellValues.Sheet.GetFormatterOrDefault(format, Workbook2.Culture).GetSectionInfo();
                                    if (formatter.IsZero(number))
                                        values[rowOffset, columnOffset] = TimeSpan.FromDays(number);
                                    else if (formatter.IsNegative(number))
                                        values[rowOffset, columnOffset] = DateSerial.SerialToDateTime(number);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single-value form of the conversion in ApplyDateConversion, with the same limits and the
        /// same kind rules. Example: 1.25 in a TimeSpan-kind cell returns 1 day 6 hours; anything
        /// not converted comes back as the boxed double.
        /// </summary>
        public object GetNumberOrDefault(int row, int column, double value)
        {
            if (value >= 2958466d || value <= -657435d)
                return value;

            switch ((ParsedValueKind)CellValues.ResolvedFormats.GetValue(row, column))
            {
                case ParsedValueKind.TimeSpan:
                    return TimeSpan.FromDays(value);
                case ParsedValueKind.DateTime:
                    return DateSerial.SerialToDateTime(value);
                case ParsedValueKind.Unknown:
                    string format = CellData.GetFormula(row, column);
                    INumberFormatter formatter = CellValues.Sheet.GetFormatterOrDefault(format, Workbook2.Culture).GetSectionInfo();
                    if (formatter.IsZero(value))
                        return TimeSpan.FromDays(value);
                    if (formatter.IsNegative(value))
                        return DateSerial.SerialToDateTime(value);
                    break;
            }
            return value;
        }

        /// <summary>
        /// Only double values are candidates, and only when convertDates is set; evaluate goes to
        /// CellData unchanged.
        /// </summary>
        public object GetValue(int row, int column, bool convertDates = false, bool evaluate = true)
        {
            object value = CellData.GetCellValue(row, column, evaluate);
            if (value is double)
            {
                if (convertDates)
                    value = GetNumberOrDefault(row, column, (double)value);
            }
            return value;
        }

        /// <summary>
        /// A missing cell returns null, a formula cell returns the formula from CellLayout instead
        /// of its result, and any other cell returns its stored value.
        /// </summary>
        public object GetCellFormulaValue(int row, int column, bool option = false)
        {
            CellValue3 cell;
            cell = CellLayout.Cells.ResolveValue(row, column, false);
            if (null == cell)
                return null;
            else if (cell.Kind == ValueKind.Formula)
                return CellLayout.GetFormula(row, column);
            else
                return cell.GetValue();
        }

        public ObjectSlot GetCellStyle(int row, int column)
        {
            return CellData.GetCellInfo(row, column);
        }

        /// <summary>
        /// Lazy iterator: each range's grid is fetched only when enumeration reaches it, and values
        /// are yielded row by row. The evaluateFormulas flag is forwarded as GetValues'
        /// convertDates argument.
        /// </summary>
        public IEnumerable<object> GetRanges(IEnumerable<CellRange4> ranges, bool evaluateFormulas = false)
        {
            foreach (CellRange4 range in ranges)
            {
                object[,] valueGrid = GetValues(range.Row, range.Column, range.RowCount, range.ColumnCount, evaluateFormulas);
                int rowUpper = valueGrid.GetUpperBound(0);
                int columnUpper = valueGrid.GetUpperBound(1);
                for (int rowIndex = 0; rowIndex <= rowUpper; rowIndex++)
                {
                    for (int columnIndex = 0; columnIndex <= columnUpper; columnIndex++)
                        yield return valueGrid[rowIndex, columnIndex];
                }
            }
        }

        public object[,] GetValues(int row, int column, int rowCount, int columnCount, bool convertDates = false)
        {
            object[,] values = CellData.GetValueArray(row, column, rowCount, columnCount);
            if (convertDates)
                ApplyDateConversion(row, column, rowCount, columnCount, values);
            return values;
        }

        /// <summary>
        /// Collects only the visible column and row spans from the two axes and reads CellData by
        /// those spans, so hidden rows and columns contribute no values.
        /// </summary>
        public object[,] GetValuesByAxis(int row, int column, int rowCount, int columnCount, bool convertDates = false)
        {
            IEnumerable<IndexSpan> columns = ColumnAxis2.EnumerateVisibleRanges(column, columnCount, false);
            IEnumerable<IndexSpan> rows = ColumnAxis.EnumerateVisibleRanges(row, rowCount, false);
            object[,] values = CellData.GetValues(columns, rows);
            if (convertDates)
                ApplyDateConversion(row, column, rowCount, columnCount, values);
            return values;
        }

        /// <summary>
        /// The array is sized by the visible row and column totals. Each run covers run.Length
        /// columns and its segments stack rows from offset 0 down. Example: a run of length 2 with
        /// segments of 3 and 1 rows fills rows 0 to 2 with the first style and row 3 with the
        /// second, and the next run starts at column 2. Cells no run covers stay null.
        /// </summary>
        public CellFormat3[,] GetCellStyles(int row, int column, int rowCount, int columnCount)
        {
            List<IndexSpan> columns = ColumnAxis2.EnumerateVisibleRanges(column, columnCount, false).ToList();
            List<IndexSpan> rows = ColumnAxis.EnumerateVisibleRanges(row, rowCount, false).ToList();
            int totalColumns = columns.Sum(span => span.Length);
            CellFormat3[,] styles = new CellFormat3[rows.Sum(span => span.Length), totalColumns];
            RunList<int> runs = GetSortedRanges(columns, rows, false);
            if (!runs.IsEmpty)
            {
                int columnOffset = 0;
                int rowOffset = 0;
                foreach (TypedTextSpan<int> run in runs)
                {
                    rowOffset = 0;
                    foreach (TaggedSpan<int> segment in run.Values)
                    {
                        CellFormat3 style = Workbook2.GetSheetFormat(segment.Tag);
                        for (int r = 0; r < segment.Length; r++)
                        {
                            for (int c = 0; c < run.Length; c++)
                                styles[rowOffset + r, columnOffset + c] = style;
                        }
                        rowOffset += segment.Length;
                    }
                    columnOffset += run.Length;
                }
            }
            return styles;
        }

        /// <summary>
        /// Removes the inclusive interval start..end (end - start + 1 indices) from a set built
        /// from spans and returns the Count of what remains.
        /// </summary>
        private int GetAxisEnd(int start, int end, IList<IndexSpan> spans)
        {
            RangeSet set = new RangeSet(spans);
            set.ExceptWith(start, end - start + 1);
            return set.Count;
        }

        public string GetDisplayString(int row, int column, int rowCount, int columnCount)
        {
            return GetDisplayString(row, column, rowCount, columnCount, false);
        }

        /// <summary>
        /// Reads the top-left value. Null and the special object kinds give empty text, and with
        /// rawText a non-double returns ToString before any other check. For a larger range every
        /// cell must equal the top-left value by object.Equals; for example 5 and 6 give empty
        /// text.
        /// </summary>
        public string GetDisplayString(int row, int column, int rowCount, int columnCount, bool rawText)
        {
            object value = GetValue(row, column, false, true);
            if (value == null || value is BarcodeOptions2 || value is SparklineExValueInfo || value is RangeKey)
                return string.Empty;
            if (rawText && !(value is double))
                return value.ToString();

            if (rowCount > 1 || columnCount > 1)
            {
                object[,] values = GetValues(row, column, rowCount, columnCount, false);
                for (int r = 0; r < rowCount; r++)
                {
                    for (int c = 0; c < columnCount; c++)
                    {
                        if (!object.Equals(values[r, c], value))
                            return string.Empty;
                    }
                }
            }

            if (value is CalcError)
                return CalcErrorHelpers.ToDisplayText((CalcError)value);
            // A zero double shows as empty text unless the sheet view is set to show formulas.
            if (value is double && (double)value == 0d && !SheetView.ShowFormulas)
                return string.Empty;

            // Starts from sheet format 0, takes the first run's tag when any formats exist, and
            // drops to "General" as soon as the range holds a second, different format code. The
            // width passed to the formatter is the first column's Screen width.
            RunList<string> formats = GetNumberFormats(new CellRange4(row, column, rowCount, columnCount));
            string format = Workbook2.GetSheetFormat(0).FormatCode;
            if (!formats.IsEmpty)
            {
                format = formats[0].Values[0].Tag;
                foreach (KeyValuePair<string, IntervalList> pair in formats.GroupByValue())
                {
                    if (format != pair.Key)
                    {
                        format = null;
                        break;
                    }
                }
            }
            string code = string.IsNullOrEmpty(format) ? "General" : format;
            double width = GetColumnWidth(ExportFormat.Screen, column);
            return FormatValue(code, value, width);
        }

        /// <summary>
        /// Builds one list of strings per row. Null cells become empty strings; other cells use
        /// their calculated format, or sheet format 0 when none is found, with an empty code
        /// treated as "General". No column width is used here.
        /// </summary>
        public List<List<string>> GetDisplayStrings(int row, int column, int rowCount, int columnCount)
        {
            List<List<string>> result = new List<List<string>>();
            object[,] values = GetValues(row, column, rowCount, columnCount, false);
            IntervalList region = new IntervalList();
            region.AddRegion(new CellRange4(row, column, rowCount, columnCount));
            CellFormat3 defaultFormat = Workbook2.GetSheetFormat(0);
            RangeMap3<CellFormat3> formats = CalculateRanges(region, true, true, true, true, true, true);
            for (int r = 0; r < rowCount; r++)
            {
                List<string> line = new List<string>();
                for (int c = 0; c < columnCount; c++)
                {
                    if (values[r, c] == null)
                    {
                        line.Add("");
                    }
                    else
                    {
                        CellFormat3 format = formats.GetValue(row + r, column + c);
                        if (format == null)
                            format = defaultFormat;
                        string code = string.IsNullOrEmpty(format.FormatCode) ? "General" : format.FormatCode;
                        line.Add(FormatWithCulture(code, values[r, c]));
                    }
                }
                result.Add(line);
            }
            return result;
        }

        /// <summary>
        /// TryParseValue gets the first chance; otherwise the cached formatter lays the value out
        /// through FormatNumber with the given width.
        /// </summary>
        public string FormatValue(string format, object value, double width)
        {
            string text;
            if (TryParseValue(format, value, out text))
                return text;
            IFormatCache cache = CellValues.Sheet;
            InvariantFormats culture = Workbook2.Culture;
            return cache.GetFormatterOrDefault(format, culture).FormatNumber(value, width);
        }

        /// <summary>
        /// Yields text only when ValueConversion.IsNullValue accepts the value; the text is then
        /// Convert.ToString's result. If that call throws, the exception is swallowed and the
        /// method returns false with null text.
        /// </summary>
        public bool TryParseValue(string format, object value, out string text)
        {
            if (ValueConversion.IsNullValue(value))
            {
                try
                {
                    text = Convert.ToString(value);
                    return true;
                }
                catch (Exception)
                {
                }
            }
            text = null;
            return false;
        }

        /// <summary>
        /// Looks up the format code by position in the render layout's NumberFormats list, then
        /// formats the value with the given width.
        /// </summary>
        public string FormatValueByIndex(int index, object value, double width)
        {
            string format = Workbook2.RenderContext.Layout.NumberFormats[index].FormatCode;
            return FormatValue(format, value, width);
        }

        public string FormatWithCulture(string format, object value)
        {
            InvariantFormats culture = Workbook2.Culture;
            return FormatWithCulture(format, value, culture);
        }

        /// <summary>
        /// Same first step as FormatValue, but the formatter's FormatText is used with the given
        /// culture and no width.
        /// </summary>
        public string FormatWithCulture(string format, object value, InvariantFormats culture)
        {
            string text;
            if (TryParseValue(format, value, out text))
                return text;
            return CellValues.Sheet.GetFormatterOrDefault(format, culture).FormatText(value);
        }

        public string FormatWithIndex(int index, object value)
        {
            string format = Workbook2.RenderContext.Layout.NumberFormats[index].FormatCode;
            return FormatWithCulture(format, value);
        }

        public bool IsInMerge(int row, int column, int rowCount, int columnCount)
        {
            return CellData.HasValueInRange(row, column, rowCount, columnCount);
        }

        /// <summary>
        /// Collects the indices of icon-set rules and stop-if-true rules. With none, it returns
        /// null without reading the cell. Otherwise it evaluates only those rules against the
        /// cell's evaluated value and returns the icon set when the result carries one.
        /// </summary>
        public object GetRawValue(int row, int column)
        {
            IList<int> indexes = new List<int>();
            int count = Cells2.Rules.Count;
            for (int i = 0; i < count; i++)
            {
                ConditionalFormatRule2 rule = Cells2.Rules[i];
                if (rule is IconSetRule2 || rule.StopIfTrue)
                    indexes.Add(i);
            }
            if (indexes.Count == 0)
                return null;

            object value = GetValue(row, column, false, true);
            ConditionalFormatRule format = Cells2.GetCellFormatFromRules(indexes, row, column, value);
            if (format.IconSet.HasValue)
                return format.IconSet.Value;
            return null;
        }

        /// <summary>
        /// A non-positive count returns a new empty list. Formats are calculated for rows start
        /// through start + count - 1 across 16384 columns. buildnew is set through the ref argument
        /// to whether any center-continuous ranges exist, and this must happen before
        /// ProcessRowRuns receives it; the overflow spans resolved afterwards are returned.
        /// </summary>
        public List<CellStyleData> GetChartRanges(int start, int count, List<CellStyleData> last, List<CellStyleData> scene, ref bool buildnew)
        {
            if (count <= 0)
                return new List<CellStyleData>();
            RunList<int> changePoints, changePoints2;
            BuildMergeMask(start, count, out changePoints, out changePoints2);
            IntervalList screenstyle = new IntervalList();
            screenstyle.AddRegion(new CellRange4(start, 0, count, 16384));
            RangeMap3<CellFormat3> screenStyle = CalculateRanges(screenstyle, true, true, true, true, true, true);

            IntervalList _tempDynamic = GetCenterContinuousRanges(screenStyle);
            buildnew = !_tempDynamic.IsEmpty;
            ProcessRowRuns(buildnew, changePoints2, _tempDynamic, screenStyle, last, scene);
            return ResolveOverflowSpans(changePoints, _tempDynamic, last, screenStyle);
        }
    }
}
