/*
 * Builds per-cell render records for a block of the worksheet and writes values, formulas, text
 * and error values into cells, marking the touched areas dirty and refreshing tables after each
 * write. BuildCells fills a grid indexed [column, row] in several passes: it first sets
 * coordinates and values from the spans, then layers on styles, computed formats, conditional
 * results, sparkline styles and comments, each pass reading only what earlier passes left. The
 * write methods mostly run inside a calculation scope and finish through RefreshCell. Range-format
 * queries go through CalculateRanges and MergeCellStyles, and GetBounds converts row and column
 * offsets into a rectangle by summing size runs.
 */
using GrapeCity.Documents.Excel.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal partial class Worksheet3 : TreeNode, Worksheet4, IWorksheet2, IFormulaContext, DrawingContext, IShapeInfo, CalcContext3
    {
        /// <summary>
        /// Returns a grid indexed [column, row] of size columnCount × rowCount. The spans from each
        /// axis are laid end to end, so grid position i maps to the i-th index covered by the
        /// spans, not to column + i. For example, column spans (2, length 1) and (5, length 2) put
        /// columns 2, 5 and 6 at grid columns 0, 1 and 2. Later passes read rowSpans[0] and
        /// columnSpans[0], so each axis must yield at least one span.
        /// </summary>
        public CellRecord[,] BuildCells(int row, int column, int rowCount, int columnCount)
        {
            var columnSpans = ColumnAxis2.EnumerateVisibleRanges(column, columnCount, true).ToList();
            var rowSpans = ColumnAxis.EnumerateVisibleRanges(row, rowCount, true).ToList();
            var cells = new CellRecord[columnCount, rowCount];

            for (int i = 0; i < columnCount; i++)
            {
                for (int j = 0; j < rowCount; j++)
                {
                    // Seeds every slot with its grid position, so slots not reached by the span
                    // walk below still know where they sit in the grid.
                    cells[i, j] = new CellRecord
                    {
                        RowSpan = j,
                        ColumnSpan = i
                    };
                }
            }

            // columnOffset tracks the grid column where the current span starts; it grows by each
            // span's length after that span is written.
            int columnOffset = 0;
            for (int spanIndex = 0; spanIndex < columnSpans.Count; spanIndex++)
            {
                for (int offset = 0; offset < columnSpans[spanIndex].Length; offset++)
                {
                    int columnIndex = columnSpans[spanIndex].Start + offset;
                    // Columns at or past the stored column count have no column store, so they go
                    // to the else branch, which records only Row and Column and leaves the value
                    // unset.
                    if (columnIndex < CellData.GetColumnCount(true))
                    {
                        var store = CellData.GetColumn(columnIndex, true);
                        int rowOffset = 0;
                        for (int rowSpanIndex = 0; rowSpanIndex < rowSpans.Count; rowSpanIndex++)
                        {
                            var rowSpan = rowSpans[rowSpanIndex];
                            // The buffer is one column wide and as tall as the row span, so
                            // FillValueArray reads the whole span for this column in one call
                            // instead of cell by cell.
                            var values = new object[rowSpan.Length, 1];
                            CellData.FillValueArray(rowSpan.Start, columnIndex, rowSpan.Length, store, values, 0, 0);
                            for (int k = 0; k < values.Length; k++)
                            {
                                var cell = cells[columnOffset + offset, rowOffset + k];
                                cell.Row = rowSpan.Start + k;
                                cell.Column = columnIndex;

                                // A text id at or above zero that has formatting runs takes
                                // precedence, so rich text replaces the plain value read into the
                                // buffer.
                                int textId = CellData.GetTextId(cell.Row, cell.Column);
                                if (textId >= 0 && CellData.Book.SharedFormulas.HasRuns(textId))
                                {
                                    cell.Value = CellData.Book.SharedFormulas.GetRuns(textId);
                                }
                                else
                                {
                                    cell.Value = values[k, 0];
                                }

                                // Only cells in the outline column carry outline shape info,
                                // looked up by the cell's real row rather than its grid row.
                                if (cell.Column == OutlineColumn.ColumnIndex)
                                {
                                    cell.ShapeInfo = GetColumnOutlineInfo(cell.Row);
                                }
                            }

                            for (int k = values.Length; k < rowSpan.Length; k++)
                            {
                                var cell = cells[columnOffset + offset, rowOffset + k];
                                cell.Row = rowSpan.Start + k;
                                cell.Column = columnIndex;
                                if (cell.Column == OutlineColumn.ColumnIndex)
                                {
                                    cell.ShapeInfo = GetColumnOutlineInfo(cell.Row);
                                }
                            }

                            // Moves the grid row cursor past this span, so the next span starts
                            // directly below it with no gap for the hidden indices between spans.
                            rowOffset += rowSpan.Length;
                        }
                    }
                    else
                    {
                        int rowOffset = 0;
                        for (int rowSpanIndex = 0; rowSpanIndex < rowSpans.Count; rowSpanIndex++)
                        {
                            for (int k = 0; k < rowSpans[rowSpanIndex].Length; k++)
                            {
                                var cell = cells[columnOffset + offset, rowOffset + k];
                                cell.Row = rowSpans[rowSpanIndex].Start + k;
                                cell.Column = columnIndex;
                            }

                            rowOffset += rowSpans[rowSpanIndex].Length;
                        }
                    }
                }
                columnOffset += columnSpans[spanIndex].Length;
            }

            // The three style lookups each run only when their backing field is set, so a sheet
            // without that data leaves the property at its default.
            for (int i = 0; i < columnCount; i++)
            {
                for (int j = 0; j < rowCount; j++)
                {
                    var cell = cells[i, j];
                    if (cellTypes != null)
                    {
                        cell.Style = CellStyles.ResolveValue(cell.Row, cell.Column, true);
                    }
                    if (cellFormulas != null)
                    {
                        cell.StyleInfo = CellLinks.ResolveValue(cell.Row, cell.Column, true);
                    }
                    if (cellBorders != null)
                    {
                        cell.Borders = CellFills.ResolveValue(cell.Row, cell.Column, true);
                    }
                }
            }

            // Builds one region for each pairing of a row span with a column span. For example, 2
            // row spans and 3 column spans give 6 regions, which together cover exactly the
            // visible block.
            IntervalList regions = new IntervalList();
            for (int i = 0; i < rowSpans.Count; i++)
            {
                for (int j = 0; j < columnSpans.Count; j++)
                {
                    regions.AddRegion(new CellRange4(rowSpans[i].Start, columnSpans[j].Start, rowSpans[i].Length, columnSpans[j].Length));
                }
            }
            // All six feature flags are true, so the merged formats include styles, formats,
            // borders, fills, conditions and tables.
            var formats = CalculateRanges(regions, true, true, true, true, true, true);
            int runOffset = 0;
            // The outer runs step across grid columns and each run's segments step down grid rows.
            // runOffset and segmentOffset turn run lengths into grid positions, and segment.Tag
            // indexes the shared format list.
            for (int i = 0; i < formats.Ranges.Count; i++)
            {
                var run = formats.Ranges[i];
                for (int j = 0; j < run.Length; j++)
                {
                    int segmentOffset = 0;
                    for (int k = 0; k < run.Values.Count; k++)
                    {
                        var segment = run.Values[k];
                        for (int m = 0; m < segment.Length; m++)
                        {
                            cells[j + runOffset, m + segmentOffset].Format = formats.Values[segment.Tag];
                        }

                        segmentOffset += segment.Length;
                    }
                }

                runOffset += run.Length;
            }

            // The conditional walk assumes conditions.Ranges is ordered by column and each run's
            // segments are ordered by row. That ordering is what lets the break statements stop
            // early and startRun and startSegment resume instead of rescanning from the start.
            var conditions = GetConditionalValues(row, column, rowCount, columnCount);
            if (!conditions.IsEmpty)
            {
                int startRun = 0;
                for (int i = 0; i < columnCount; i++)
                {
                    // The column is read from the first grid row, since every row in a grid column
                    // holds the same sheet column.
                    int cellColumn = cells[i, 0].Column;
                    for (int j = startRun; j < conditions.Ranges.Count; j++)
                    {
                        var run = conditions.Ranges[j];
                        if (cellColumn < run.Start)
                        {
                            break;
                        }

                        // A run covers columns from Start up to but not including End, and a
                        // segment covers rows in the same half-open way.
                        if (cellColumn < run.End)
                        {
                            int startSegment = 0;
                            for (int k = 0; k < rowCount; k++)
                            {
                                var cell = cells[i, k];
                                int cellRow = cell.Row;
                                for (int m = startSegment; m < run.Values.Count; m++)
                                {
                                    var segment = run.Values[m];
                                    if (cellRow < segment.Start)
                                    {
                                        break;
                                    }

                                    if (cellRow < segment.End)
                                    {
                                        var rule = conditions.Values[segment.Tag];
                                        if (rule.DataBar != null)
                                        {
                                            cell.Validation = rule.DataBar;
                                        }

                                        if (rule.IconSet.HasValue)
                                        {
                                            cell.AlignmentInfo = rule.IconSet;
                                        }

                                        // When a rule matches the cell, IsHidden is always set, to
                                        // false if the rule gives no HideText value, so any
                                        // earlier value is overwritten.
                                        if (rule.HideText.HasValue)
                                        {
                                            cell.IsHidden = rule.HideText.Value;
                                        }
                                        else
                                        {
                                            cell.IsHidden = false;
                                        }

                                        // Rows rise down a grid column, so the next row's search
                                        // can begin at the segment that matched this one.
                                        startSegment = m;
                                        break;
                                    }
                                }
                            }

                            startRun = j;
                        }
                    }
                }
            }

            // The query box runs from the first visible row and column to the end of the last
            // span, so it also covers hidden indices lying between spans.
            var sparklines = GetIconSets(rowSpans[0].Start, columnSpans[0].Start, rowSpans[rowSpans.Count - 1].End - rowSpans[0].Start, columnSpans[columnSpans.Count - 1].End - columnSpans[0].Start);
            if (sparklines != null)
            {
                for (int i = 0; i < columnCount; i++)
                {
                    for (int j = 0; j < rowCount; j++)
                    {
                        var cell = cells[i, j];
                        SparklineStyle style = null;
                        // A cell takes the first sparkline whose location is exactly this single
                        // cell. Cells with no match get a null LinkInfo at the end of the loop.
                        foreach (var pair in sparklines)
                        {
                            if (pair.Item2.Location.Equals(new CellRange4(cell.Row, cell.Column, 1, 1)))
                            {
                                var group = pair.Item1;
                                style = new SparklineStyle();
                                style.LineColor = group.LineColor;
                                style.MarkerColor = group.MarkerColor;
                                style.HighColor = group.FirstPointColor;
                                style.LowColor = group.LastPointColor;
                                style.FirstColor = group.HighPointColor;
                                style.LastColor = group.LowPointColor;
                                style.NegativeColor = group.NegativePointColor;
                                style.SparkType = group.SparkType;
                                style.MarkersColor = group.MarkersColor;
                                style.LineWeight = group.LineWidth;
                                style.ShowFirst = group.ShowFirst;
                                style.ShowLast = group.ShowLast;
                                style.ShowHigh = group.ShowHigh;
                                style.ShowLow = group.ShowLow;
                                style.ShowNegative = group.ShowNegative;
                                style.ShowMarkers = group.ShowMarkers;
                                style.DisplayBlanks = group.DisplayBlanks;
                                style.RightToLeft = group.RightToLeft;
                                style.ShowAxis = group.ShowAxis;
                                style.ShowHiddenData = group.ShowHiddenData;
                                style.DateAxis = group.Locked;

                                // When the group has a data tracker, its first and last index
                                // replace the item's row and column as the offsets used to resolve
                                // the group data range.
                                if (pair.Item1.DataTracker != null)
                                {
                                    style.Annotations = ResolveValues(pair.Item1.DataRange, pair.Item1.DataTracker.FirstIndex, pair.Item1.DataTracker.LastIndex, pair.Item1.ShowHiddenData);
                                }
                                else
                                {
                                    style.Annotations = ResolveValues(pair.Item1.DataRange, pair.Item2.Location.Row, pair.Item2.Location.Column, pair.Item1.ShowHiddenData);
                                }

                                // Tags hold the values of this item's own data range, resolved
                                // relative to the item's location.
                                style.Tags = ResolveValues(pair.Item2.DataRange, pair.Item2.Location.Row, pair.Item2.Location.Column, pair.Item1.ShowHiddenData);
                                double minValue = double.MinValue;
                                // Until a case sets it, minValue stays at double.MinValue. Group
                                // mode collects the data of every item in the group before taking
                                // the extreme, and custom mode uses the group's manual bound.
                                switch (group.AxisGroupMin)
                                {
                                    case "individual":
                                        minValue = MinMaxOf(style.Tags).Item1;
                                        break;
                                    case "group":
                                        var groupValues = new List<object>();
                                        for (int k = 0; k < group.Items.Count; k++)
                                        {
                                            var item = group.Items[k];
                                            groupValues.AddRange(ResolveValues(item.DataRange, item.Location.Row, item.Location.Column, group.ShowHiddenData));
                                        }

                                        minValue = MinMaxOf(groupValues).Item1;
                                        break;
                                    case "custom":
                                        minValue = group.ManualMin;
                                        break;
                                    default:
                                        break;
                                }

                                style.MinValue = minValue;
                                // Mirrors the minimum logic; with no recognised mode the bound
                                // stays at double.MaxValue.
                                double maxValue = double.MaxValue;
                                switch (group.AxisGroupMax)
                                {
                                    case "individual":
                                        maxValue = MinMaxOf(style.Tags).Item2;
                                        break;
                                    case "group":
                                        var groupValues = new List<object>();
                                        for (int k = 0; k < group.Items.Count; k++)
                                        {
                                            var item = group.Items[k];
                                            groupValues.AddRange(ResolveValues(item.DataRange, item.Location.Row, item.Location.Column, group.ShowHiddenData));
                                        }

                                        maxValue = MinMaxOf(groupValues).Item2;
                                        break;
                                    case "custom":
                                        maxValue = group.ManualMax;
                                        break;
                                    default:
                                        break;
                                }

                                style.MaxValue = maxValue;
                                break;
                            }
                        }

                        cell.LinkInfo = style;
                    }
                }
            }

            // Comments are filled only when charts is non-null, so otherwise every cell keeps its
            // default Comment.
            if (charts != null)
            {
                for (int i = 0; i < columnCount; i++)
                {
                    for (int j = 0; j < rowCount; j++)
                    {
                        var cell = cells[i, j];
                        cell.Comment = GetComment2(cell.Row, cell.Column);
                    }
                }
            }

            return cells;
        }

        /// <summary>
        /// Scans once and returns a tuple whose first item is the largest number and second the
        /// smallest. Null and CalcError entries are skipped, and strings count as 0. Given ["a", 3,
        /// null, -2], the result is (3, -2). With nothing countable it returns (double.MinValue,
        /// double.MaxValue).
        /// </summary>
        public Tuple<double, double> MinMaxOf(List<object> values)
        {
            double max = double.MinValue;
            double min = double.MaxValue;
            for (int i = 0; i < values.Count; i++)
            {
                object value = values[i];
                if (value != null)
                {
                    double number;
                    if (value is string)
                    {
                        number = 0;
                    }
                    else if (value is CalcError)
                    {
                        continue;
                    }
                    else
                    {
                        number = Convert.ToDouble(value);
                    }

                    if (number < min)
                    {
                        min = number;
                    }

                    if (number > max)
                    {
                        max = number;
                    }
                }
            }

            return new Tuple<double, double>(max, min);
        }

        /// <summary>
        /// A text value stored in the cell wins. Otherwise the first hyperlink whose target is
        /// exactly this single cell supplies its composed address, and null means neither was
        /// found.
        /// </summary>
        private string GetComment2(int row, int column)
        {
            string text = CellData.GetTextValue(row, column);
            if (text != null)
            {
                return text;
            }

            if (charts == null || charts.Links == null)
            {
                return null;
            }

            var range = new CellRange4(row, column, 1, 1);

            foreach (Hyperlink2 link in charts.Links)
            {
                if (link.TargetRange.Equals(range))
                {
                    return Hyperlink2.ComposeAddress(link);
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the cells a reference points to and flattens them row by row into a list. Hidden
        /// data is kept through GetValues or dropped through GetValuesByAxis depending on
        /// showHiddenData. A missing sheet yields an empty list.
        /// </summary>
        public List<object> ResolveValues(CellReference reference, int row, int column, bool showHiddenData)
        {
            object[,] values = null;
            // An absolute reference is read from this worksheet at its stored position, and row
            // and column are ignored.
            if (reference.IsAbsolute)
            {
                if (showHiddenData)
                {
                    values = GetValues(reference.Row, reference.Column, reference.RowCount, reference.ColumnCount, false);
                }
                else
                {
                    values = GetValuesByAxis(reference.Row, reference.Column, reference.RowCount, reference.ColumnCount, false);
                }
            }
            else
            {
                int firstRow = reference.Row, firstColumn = reference.Column, lastRow = reference.LastRow, lastColumn = reference.LastColumn, rowCount = reference.RowCount, columnCount = reference.ColumnCount;
                // For a range, each relative corner is shifted on its own and the counts are
                // rebuilt from the shifted corners. For example, a range on rows 0 to 4 with both
                // ends relative and row 10 becomes rows 10 to 14, so rowCount is 5.
                if (reference.IsRange)
                {
                    if (reference.IsRowRelative)
                    {
                        firstRow += row;
                    }

                    if (reference.IsColumnRelative)
                    {
                        firstColumn += column;
                    }

                    if (reference.IsLastRowRelative)
                    {
                        lastRow += row;
                    }

                    if (reference.IsLastColumnRelative)
                    {
                        lastColumn += column;
                    }

                    rowCount = lastRow - firstRow + 1;
                    columnCount = lastColumn - firstColumn + 1;
                }
                else
                {
                    // A single-cell reference only moves its top-left corner; RowCount and
                    // ColumnCount stay as stored.
                    if (reference.IsRowRelative)
                    {
                        firstRow += row;
                    }

                    if (reference.IsColumnRelative)
                    {
                        firstColumn += column;
                    }
                }

                // Relative references are resolved against the sheet named in the reference, which
                // may not be this one.
                Worksheet3 sheet = Workbook2.Sheets[reference.SheetName];
                if (sheet != null)
                {
                    if (showHiddenData)
                    {
                        values = sheet.GetValues(firstRow, firstColumn, rowCount, columnCount, false);
                    }
                    else
                    {
                        values = sheet.GetValuesByAxis(firstRow, firstColumn, rowCount, columnCount, false);
                    }
                }
            }

            List<object> result = new List<object>();
            if (values != null)
            {
                for (int i = 0; i < values.GetLength(0); i++)
                {
                    for (int j = 0; j < values.GetLength(1); j++)
                    {
                        result.Add(values[i, j]);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Each write path ends here so cell caches are marked dirty and tables overlapping the
        /// area refresh their state.
        /// </summary>
        void RefreshCell(int row, int column, int rowCount = 1, int columnCount = 1)
        {
            Cells2.MarkDirty(row, column, rowCount, columnCount);
            Tables.RefreshTable(row, column, rowCount, columnCount);
        }

        void RefreshRanges(IntervalList ranges)
        {
            foreach (CellRange4 range in ranges.EnumerateRegions())
            {
                Cells2.MarkDirty(range.Row, range.Column, range.RowCount, range.ColumnCount);
                Tables.RefreshTable(range.Row, range.Column, range.RowCount, range.ColumnCount);
            }
        }

        public void SetNumber(int row, int column, double value)
        {
            // The scalar setters run the store write and refresh inside one calculation scope,
            // opened with both flags false.
            using (Workbook2.CalculationEngine.CreateCalcScope(false, false))
            {
                CellData.SetNumber(row, column, value);
                RefreshCell(row, column);
            }
        }

        public void SetBoolean(int row, int column, bool value)
        {
            using (Workbook2.CalculationEngine.CreateCalcScope(false, false))
            {
                CellData.SetBoolean(row, column, value);
                RefreshCell(row, column);
            }
        }

        public void SetError(int row, int column, CalcError value)
        {
            using (Workbook2.CalculationEngine.CreateCalcScope(false, false))
            {
                CellData.SetError(row, column, value);
                RefreshCell(row, column);
            }
        }

        /// <summary>
        /// With refresh false the cells are neither marked dirty nor are tables refreshed, so the
        /// caller must refresh the area itself.
        /// </summary>
        public void SetText(int row, int column, string text, bool refresh = true, bool asText = false)
        {
            using (Workbook2.CalculationEngine.CreateCalcScope(false, false))
            {
                CellData.SetText(row, column, text, asText);

                if (refresh)
                {
                    RefreshCell(row, column);
                }
            }
        }

        public void SetFormula(int row, int column, string formula, bool calculate, bool validate, bool? dynamicArray = null)
        {
            SetFormulaRange(new CellRange4[] { new CellRange4(row, column, 1, 1) }, formula, calculate, validate, dynamicArray);
        }

        /// <summary>
        /// Writes one formula into every given range. An empty or null formula clears the content
        /// instead and returns early.
        /// </summary>
        public void SetFormulaRange(IEnumerable<CellRange4> ranges, string formula, bool calculate, bool validate, bool? dynamicArray = null)
        {
            using (Workbook2.CalculationEngine.CreateCalcScope(true, true))
            {
                if (string.IsNullOrEmpty(formula))
                {
                    UpdateRangeParts(ranges, WorksheetUpdateParts.Content, true);
                    return;
                }

                Workbook2.CalculationEngine.InvalidateCalc();
                string numberFormat, functionName;
                // The last argument is an empty range; SetArrayFormula in this file passes the
                // first range here instead.
                RunList<int> formulaCells = CellData.SetArrayFormula(ranges, formula, calculate, validate, dynamicArray, out numberFormat, out functionName, default(CellRange4));
                // A number format inferred from the formula is applied only to the cells that
                // actually received it.
                if (numberFormat != null)
                {
                    var format = new CellFormat3 { FormatCode = numberFormat, AppliedFlags = StyleParts.FormatCode };
                    CellValues.SetCellStyle(formulaCells.ToRanges(), format, false, false);
                }

                // Cells whose formula calls HYPERLINK also receive the text "Hyperlink".
                if (functionName == "HYPERLINK")
                {
                    CellValues.SetCellText(formulaCells.ToRanges(), "Hyperlink");
                }

                // Dirty rectangles for the ranges are cleared before the refresh, which then marks
                // them dirty through Cells2.
                DirtyFlags.Cells.RemoveRects(ranges);
                foreach (var range in ranges)
                {
                    RefreshCell(range.Row, range.Column, range.RowCount, range.ColumnCount);
                }
            }
        }

        /// <summary>
        /// Unlike SetFormulaRange, the write also goes to CellLayout and covers the expanded area:
        /// the ranges plus their dependency ranges and overlapping dirty rectangles. ranges.First()
        /// is passed as the anchor, so at least one range is required.
        /// </summary>
        public void SetArrayFormula(IEnumerable<CellRange4> ranges, string formula, bool calculate, bool validate, bool? dynamicArray = null)
        {
            using (Workbook2.CalculationEngine.CreateCalcScope(true, true))
            {
                if (string.IsNullOrEmpty(formula))
                {
                    UpdateRangeParts(ranges, WorksheetUpdateParts.Content, true);
                    return;
                }

                Workbook2.CalculationEngine.InvalidateCalc();
                CellLayout.SetFormula(ranges, formula);

                string numberFormat, functionName;
                var expanded = ExpandRange(ranges);

                RunList<int> formulaCells = CellData.SetArrayFormula(expanded, formula, calculate, validate, dynamicArray, out numberFormat, out functionName, ranges.First());

                // The expanded area is recorded as dirty rather than cleared, which is the
                // opposite of SetFormulaRange.
                DirtyFlags.Cells.Add(expanded, true);
                if (numberFormat != null)
                {
                    var format = new CellFormat3 { FormatCode = numberFormat, AppliedFlags = StyleParts.FormatCode };
                    CellValues.SetCellStyle(formulaCells.ToRanges(), format, false, false);
                }

                if (functionName == "HYPERLINK")
                {
                    CellValues.SetCellText(formulaCells.ToRanges(), "Hyperlink");
                }

                foreach (var range in expanded)
                {
                    RefreshCell(range.Row, range.Column, range.RowCount, range.ColumnCount);
                }
            }
        }

        /// <summary>
        /// Single-range form that goes through SetArrayFormulaRange and applies any inferred number
        /// format to the whole range with SetRangeStyle rather than to individual formula cells.
        /// </summary>
        public void SetFormulaCell(CellRange4 range, string formula, bool calculate, bool validate)
        {
            using (Workbook2.CalculationEngine.CreateCalcScope(true, true))
            {
                if (string.IsNullOrEmpty(formula))
                {
                    UpdateRangeParts(new CellRange4[] { range }, WorksheetUpdateParts.Content, true);
                    return;
                }

                string numberFormat;
                CellData.SetArrayFormulaRange(range, formula, calculate, validate, out numberFormat);
                if (numberFormat != null)
                {
                    var format = new CellFormat3 { FormatCode = numberFormat, AppliedFlags = StyleParts.FormatCode };
                    CellValues.SetRangeStyle(new CellRange4[] { range }, format, false);
                }

                RefreshCell(range.Row, range.Column, range.RowCount, range.ColumnCount);
            }
        }

        public void SetValue(int row, int column, object value, bool asText = false)
        {
            SetValues(new CellRange4[] { new CellRange4(row, column, 1, 1) }, value, asText, true);
        }

        /// <summary>
        /// Writes the value into the store first and then lets ApplyValueChange decide, based on
        /// whether the value is null, how the dirty state is updated before the final refresh.
        /// </summary>
        public void SetValues(IEnumerable<CellRange4> ranges, object value, bool asText = false, bool evaluate = true)
        {
            using (Workbook2.CalculationEngine.CreateCalcScope(true, true))
            {
                CellData.SetValues(ranges, value, asText, evaluate);
                ApplyValueChange(ranges, value);

                foreach (var range in ranges)
                {
                    RefreshCell(range.Row, range.Column, range.RowCount, range.ColumnCount);
                }
            }
        }

        /// <summary>
        /// A null value triggers RefreshValue on each range; any other value just clears the dirty
        /// rectangles of the ranges.
        /// </summary>
        void ApplyValueChange(IEnumerable<CellRange4> ranges, object value)
        {
            if (value == null)
            {
                foreach (var range in ranges)
                {
                    RefreshValue(range, value);
                }
            }
            else
            {
                DirtyFlags.Cells.RemoveRects(ranges);
            }
        }

        /// <summary>
        /// For a null value this scans from the range's top-left corner to the layout extent, where
        /// Item1 bounds rows and Item2 bounds columns. Formula cells are re-set from their
        /// formatted text and other non-null cells are pushed through NotifyCellChanged.
        /// </summary>
        void RefreshValue(CellRange4 range, object value)
        {
            if (value != null)
            {
                DirtyFlags.Cells.RemoveRects(new List<CellRange4> { range });
                return;
            }

            var extent = CellLayout.Cells.Cells.GetExtent();
            for (int column = range.Column; column < extent.Item2; column++)
            {
                for (int row = range.Row; row < extent.Item1; row++)
                {
                    var cellValue = CellLayout.Cells.Cells.GetValueAt(row, column);
                    if (cellValue != null)
                    {
                        if (cellValue.Kind == ValueKind.Formula)
                        {
                            // The formula is rebuilt as text in General format and set again;
                            // IsCalculated decides whether it is calculated right away.
                            SetFormula(row, column, ((IFormulaValues)CalculationOptions).GetFormattedCellText(cellValue.FormulaValue.Spec, row, column, null, FormulaFormat.General, true), Workbook2.IsCalculated, true);
                        }
                        else
                        {
                            NotifyCellChanged(row, column, cellValue.GetValue());
                        }
                    }
                }
            }
        }

        void RefreshSingleCell(int row, int column, object value)
        {
            RefreshValue(new CellRange4(row, column, 1, 1), value);
        }

        /// <summary>
        /// Writes the converted value to CellLayout for the given ranges and the raw value to
        /// CellData over the expanded area. A null value clears dirty rectangles only on the given
        /// ranges, while any other value marks the whole expanded area dirty.
        /// </summary>
        public void SetValuesInRange(IEnumerable<CellRange4> ranges, object value, bool asText = false, bool evaluate = true)
        {
            using (Workbook2.CalculationEngine.CreateCalcScope(true, true))
            {
                CellLayout.SetValues(ranges, ToCellData(value));
                var expanded = ExpandRange(ranges);
                foreach (var range in expanded)
                {
                    CellData.SetObjectValue(range.Row, range.Column, range.RowCount, range.ColumnCount, value, asText, evaluate);
                }

                if (value == null)
                {
                    DirtyFlags.Cells.RemoveRects(ranges);
                }
                else
                {
                    DirtyFlags.Cells.Add(expanded, true);
                }

                foreach (var range in expanded)
                {
                    RefreshCell(range.Row, range.Column, range.RowCount, range.ColumnCount);
                }
            }
        }

        /// <summary>
        /// LINQ Union keeps each distinct range once, so a range that is both a dependent and dirty
        /// appears a single time.
        /// </summary>
        IEnumerable<CellRange4> ExpandRange(IEnumerable<CellRange4> ranges)
        {
            var dependents = CellData.GetDependencyRanges(ranges);
            var dirty = DirtyFlags.Cells.FindRectsOf(ranges, true);
            return dependents.Union(dirty);
        }

        /// <summary>
        /// The range setters write straight to the store and refresh without opening a calculation
        /// scope.
        /// </summary>
        public void SetRangeNumber(int row, int column, int rowCount, int columnCount, double value)
        {
            CellData.SetNumbers(row, column, rowCount, columnCount, value);
            RefreshCell(row, column, rowCount, columnCount);
        }

        public void SetRangeBoolean(int row, int column, int rowCount, int columnCount, bool value)
        {
            CellData.SetBooleans(row, column, rowCount, columnCount, value);
            RefreshCell(row, column, rowCount, columnCount);
        }

        /// <summary>
        /// With parse false the text is stored as is. Otherwise it is read like typed input: empty
        /// adds a region, a leading apostrophe forces text ("'123" stores "123"), and a leading
        /// equals sign makes a formula that is not calculated or validated ("=A1" sets "A1"). After
        /// that it tries a number in the workbook culture, then a boolean, then an error literal,
        /// and falls back to text.
        /// </summary>
        public void SetRangeValue(int row, int column, int rowCount, int columnCount, string text, bool parse)
        {
            if (!parse)
            {
                SetRangeString(row, column, rowCount, columnCount, text);
                return;
            }

            if (string.IsNullOrEmpty(text))
            {
                AddRangeRegion(row, column, rowCount, columnCount, true);
                return;
            }

            if (text.StartsWith("'", StringComparison.Ordinal))
            {
                text = text.Substring(1);
                SetRangeString(row, column, rowCount, columnCount, text);
            }
            else if (text.StartsWith("=", StringComparison.Ordinal))
            {
                text = text.Substring(1);
                SetFormulaRange(new CellRange4[] { new CellRange4(row, column, rowCount, columnCount) }, text, false, false);
            }
            else
            {
                CalcError error = CalcError.None;
                double number = 0;
                if (ValueConversion.TryParseNumeric(ref error, text, out number, Workbook2.Culture))
                {
                    SetRangeNumber(row, column, rowCount, columnCount, number);
                }
                else if (bool.TryParse(text, out bool logical))
                {
                    SetRangeBoolean(row, column, rowCount, columnCount, logical);
                }
                else if (CalcErrorHelpers.TryParseErrorText(text, out error))
                {
                    SetRangeError(row, column, rowCount, columnCount, error);
                }
                else
                {
                    SetRangeString(row, column, rowCount, columnCount, text);
                }
            }
        }

        public void SetRangeError(int row, int column, int rowCount, int columnCount, CalcError value)
        {
            CellData.SetErrors(row, column, rowCount, columnCount, value);
            RefreshCell(row, column, rowCount, columnCount);
        }

        private void SetRangeString(int row, int column, int rowCount, int columnCount, string text)
        {
            CellData.SetTexts(row, column, rowCount, columnCount, text, false);
            RefreshCell(row, column, rowCount, columnCount);
        }

        /// <summary>
        /// Sums sizes over the inclusive index range from start to end, where the runs give
        /// consecutive segments of Length indexes that each have size Tag. For example, runs (3 ×
        /// 20) and (2 × 15) with start 2 and end 3 give 20 + 15 = 35. When end is below start, such
        /// as end −1, the result is 0.
        /// </summary>
        static double SumSpan(RangeMap<double> sizes, int start, int end)
        {
            int segmentStart = 0;
            int segmentEnd = 0;
            double total = 0;
            for (int i = 0; i < sizes.Count; i++)
            {
                segmentEnd += sizes[i].Length;
                if (start < segmentEnd && end >= segmentStart)
                {
                    int from = Math.Max(segmentStart, start);
                    int to = Math.Min(segmentEnd - 1, end);

                    total += sizes[i].Tag * (to - from + 1);
                }
                segmentStart = segmentEnd;
                // Segments lie in index order, so once a segment begins after end no later one can
                // overlap.
                if (end < segmentStart)
                {
                    break;
                }
            }

            return total;
        }

        /// <summary>
        /// Offsets mark inclusive first and last axis positions, with last being the next block's
        /// offset minus 1. Column sums are converted with PointsToPixels while row sums are
        /// returned without conversion; the two axes also read size runs for different export
        /// formats.
        /// </summary>
        public RectangleF GetBounds(int column, int columnCount, int row, int rowCount)
        {
            var columnSizes = ColumnAxis2.GetSizeRuns(ExportFormat.Screen);
            var rowSizes = ColumnAxis.GetSizeRuns(ExportFormat.Pdf);

            int firstColumn = ColumnAxis2.GetOffset(column);
            int lastColumn = ColumnAxis2.GetOffset(column + columnCount) - 1;
            int firstRow = ColumnAxis.GetOffset(row);
            int lastRow = ColumnAxis.GetOffset(row + rowCount) - 1;

            double x = FormulaUtil.PointsToPixels(SumSpan(columnSizes, 0, firstColumn - 1), -1);
            double width = FormulaUtil.PointsToPixels(SumSpan(columnSizes, firstColumn, lastColumn), -1);
            double y = SumSpan(rowSizes, 0, firstRow - 1);
            double height = SumSpan(rowSizes, firstRow, lastRow);

            return new RectangleF((float)x, (float)y, (float)width, (float)height);
        }

        /// <summary>
        /// Creates the sheet model on first use and sets this worksheet as its owner. The value is
        /// then written there before the cell is refreshed.
        /// </summary>
        public void NotifyCellChanged(int row, int column, object value)
        {
            if (sheetModel == null)
            {
                sheetModel = Workbook2.SheetModel.CreateWorksheet(this.Cells);
                sheetModel.Owner = this;
            }
            sheetModel.SetValue(row, column, value, 0);
            RefreshSingleCell(row, column, value);
        }

        /// <summary>
        /// The layout copy is always written, but the store is written and marked dirty only when
        /// it holds no value at that cell yet, so an existing stored value is kept.
        /// </summary>
        public void StoreCell(int row, int column, object value)
        {
            CellLayout.SetValue(row, column, ToCellData(value));

            if (CellData.GetCellValue(row, column, true) == null)
            {
                CellData.SetValue(row, column, value, 0);

                DirtyFlags.Cells.Add(row, column, true);
            }
        }

        /// <summary>
        /// Maps a CLR value to a cell value. Every numeric primitive and decimal becomes a double,
        /// and a char becomes its character code, so 'A' becomes 65. Null returns null rather than
        /// an empty cell value, and any other type is kept as ObjectValue.
        /// </summary>
        public CellValue3 ToCellData(object value)
        {
            var result = new CellValue3();
            if (value is int intValue)
            {
                result.NumberValue = intValue;
            }
            else if (value is double doubleValue)
            {
                result.NumberValue = doubleValue;
            }
            else if (value is string text)
            {
                result.TextValue = text;
            }
            else if (value is short || value is sbyte || value is long || value is uint || value is ushort || value is byte || value is ulong || value is float || value is decimal)
            {
                result.NumberValue = Convert.ToDouble(value);
            }
            else if (value is bool logical)
            {
                result.BoolValue = logical;
            }
            else if (value is CalcError error)
            {
                result.ErrorValue = error;
            }
            else if (value is char character)
            {
                result.NumberValue = character;
            }
            else if (value == null)
            {
                return null;
            }
            else
            {
                result.ObjectValue = value;
            }

            return result;
        }

        public CellRange4 GetActiveCell()
        {
            return CellData.ComputeUsedRange();
        }

        public CellRange4 GetMergedArea(CellRange4 range)
        {
            return CellData.ComputeUsedRangeIn(range, true);
        }

        public IntervalList GetUsedArea()
        {
            return CellData.GetUserDefinedCells();
        }

        /// <summary>
        /// Inside the area it returns the first cell in the top row, scanning left to right, whose
        /// value is non-null. If the area is empty or that row holds no values, it falls back to
        /// the range's top-left cell.
        /// </summary>
        public CellRange4 GetVisibleCell(CellRange4 range)
        {
            CellRange4 area = GetMergedArea(range);

            if (!area.IsEmpty)
            {
                for (int column = area.FirstColumn; column < area.EndColumn; column++)
                {
                    if (GetValue(area.FirstRow, column, false, true) != null)
                    {
                        return new CellRange4(area.FirstRow, column, 1, 1);
                    }
                }
            }

            return new CellRange4(range.Row, range.Column, 1, 1);
        }

        public IntervalList GetDrawingObjects()
        {
            return Tables.GetSelection();
        }

        public CellFormat3 GetRangeFormat(IEnumerable<CellRange4> ranges)
        {
            var list = ranges.ToList();

            // A single cell goes through the cached calculator; anything larger goes through
            // GetRangeStyles.
            if (list.Count == 1 && list[0].RowCount == 1 && list[0].ColumnCount == 1)
            {
                return GetCellFormat(list[0].Row, list[0].Column);
            }
            return CellValues.GetRangeStyles(ranges);
        }

        public CellFormat3 GetRangeFormatBuffer(IEnumerable<CellRange4> ranges)
        {
            return CellValues.GetRangeFormats(ranges);
        }

        public CellFormat3 GetRangeStyleBuffer(IEnumerable<CellRange4> ranges)
        {
            return CellValues.GetRangeValues(ranges);
        }

        /// <summary>
        /// The calculator is created on the first call and kept in the field. SetAllVisible(true)
        /// runs before every lookup.
        /// </summary>
        public CellFormat3 GetCellFormat(int row, int column)
        {
            CellData.ResetBook();

            if (calculator == null)
            {
                calculator = Workbook2.RenderContext.GetCellStyle(this);
            }

            calculator.SetAllVisible(true);
            return calculator.GetCellFormatAt(row, column);
        }

        public CellFormat3[,] GetCellFormatGrid(int row, int column, int rowCount, int columnCount)
        {
            return CellValues.GetCellBlock(row, column, rowCount, columnCount);
        }

        /// <summary>
        /// Returns an empty run list when there are no cell values, so callers need not check for
        /// null.
        /// </summary>
        RunList<int> GetSortedRanges(IList<IndexSpan> rows, IList<IndexSpan> columns, bool sorted = true)
        {
            if (CellValues != null)
            {
                return CellValues.GetCellsInRanges(rows, columns, sorted);
            }

            return new RunList<int>();
        }

        object Worksheet4.GetCellData(IntervalList regions, bool withStyles, bool withFormats, bool withBorders, bool withFills)
        {
            return CalculateRanges(regions, withStyles, withFormats, withBorders, withFills, true, true);
        }

        /// <summary>
        /// Starts from the first merged format and narrows it with Subsumes against each distinct
        /// format, stopping once no applied flags remain. With no formats at all it returns the
        /// sheet format at index 0.
        /// </summary>
        public CellFormat3 GetCommonFormat(IEnumerable<CellRange4> ranges)
        {
            IntervalList regions = new IntervalList();
            foreach (var range in ranges)
            {
                regions.AddRegion(range);
            }

            RangeMap3<CellFormat3> formats = CalculateRanges(regions);
            CellFormat3 common = Workbook2.GetSheetFormat(0);

            if (!formats.IsEmpty)
            {
                common = formats.Values[formats.Ranges[0].Values[0].Tag];
                // SetAllFeatures runs on both sides before comparing, so each feature is compared
                // rather than only the ones a format set explicitly.
                common.SetAllFeatures();

                foreach (var pair in formats.ToDictionary())
                {
                    CellFormat3 format = pair.Key;
                    format.SetAllFeatures();
                    common.Subsumes(format);

                    if (common.AppliedFlags == 0)
                    {
                        break;
                    }
                }
            }

            return common;
        }

        /// <summary>
        /// Every feature flag defaults to true. The map is created here and filled by
        /// MergeCellStyles, whose return value is passed back.
        /// </summary>
        public RangeMap3<CellFormat3> CalculateRanges(IntervalList regions, bool withStyles = true, bool withFormats = true, bool withBorders = true, bool withFills = true, bool withConditions = true, bool withTables = true)
        {
            var result = new RangeMap3<CellFormat3>();
            return MergeCellStyles(regions, ref result, withStyles, withFormats, withBorders, withFills, withConditions, withTables);
        }
    }
}
