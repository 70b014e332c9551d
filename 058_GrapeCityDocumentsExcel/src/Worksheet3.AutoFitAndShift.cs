/*
 * Adjusts column widths and row heights to fit measured cell text, reorders a block of cells by
 * sort keys, and checks sheet names. It also maps ranges onto visible indices and inserts or
 * deletes rows and columns across the sheet's many per-cell stores. Auto-fit has two steps:
 * MeasureColumnWidths or MeasureAutoFitBounds builds a RangeMap of new sizes, then AutoFitColumns
 * or ApplyAutoFitRows writes those sizes to the axes. All text is measured through
 * Workbook2.CurrentRenderObject cast to IValueFactory. In this file ColumnAxis is indexed by row
 * (InsertRows calls ColumnAxis.InsertAt) and ColumnAxis2 by column. Insert and delete first run a
 * CanXxx check, then update each store, fix pane offsets, repeat on the linked sheet and finally
 * call Workbook2.ApplyLayout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel
{
    internal partial class Worksheet3 : TreeNode, Worksheet4, IWorksheet2, IFormulaContext, DrawingContext, IShapeInfo, CalcContext3
    {
        #region Public

        /// <summary>
        /// Creates the DrawingChangeNotifier lazily on first read and returns that same instance on
        /// every later read.
        /// </summary>
        public IDrawingSession DrawingObjects
        {
            get
            {
                if (drawingCollection == null) drawingCollection = new DrawingChangeNotifier();
                return drawingCollection;
            }
        }

        /// <summary>
        /// These properties pass straight through to the two axes and hold no state of their own.
        /// </summary>
        public bool ColumnAxisHasCustomSizes { get => ColumnAxis.HasCustomSizes; }
        public bool AreRowsLocked { get => ColumnAxis2.HasCustomSizes; }
        /// <summary>
        /// RowMinSize and DefaultColumnWidth2 read and write the same ColumnAxis2.SizeValue, so
        /// setting one changes what the other returns.
        /// </summary>
        public double RowMinSize
        {
            get => ColumnAxis2.SizeValue;
            set => ColumnAxis2.SizeValue = value;
        }
        public double DefaultColumnWidth2
        {
            get => ColumnAxis2.SizeValue;
            set => ColumnAxis2.SizeValue = value;
        }
        public double RowPadding
        {
            get => ColumnAxis2.SizeInPixels;
            set => ColumnAxis2.SizeInPixels = value;
        }
        public double ColumnSize
        {
            get => ColumnAxis.SizeValue;
            set => ColumnAxis.SizeValue = value;
        }
        /// <summary>
        /// Backed by plain fields that start at 20 and 40. They are separate from the axis sizes,
        /// so changing them does not resize any row or column.
        /// </summary>
        public double DefaultColumnWidth { get => columnWidthDefault; set => columnWidthDefault = value; }
        public double DefaultRowHeight { get => rowHeightDefault; set => rowHeightDefault = value; }
        public bool ColumnsAutoFit
        {
            get => ColumnAxis.UsesCustomDefault;
            set => ColumnAxis.UsesCustomDefault = value;
        }

        /// <summary>
        /// Reads and writes the dirty field directly, with no other effect.
        /// </summary>
        public bool IsLocked5 { get => dirty; set => dirty = value; }

        /// <summary>
        /// Passes through to CellData.ChangeSet, so assigning a list replaces the change set
        /// itself.
        /// </summary>
        public IntervalList Selection2
        {
            get => CellData.ChangeSet;
            set => CellData.ChangeSet = value;
        }

        /// <summary>
        /// Created empty on first read. After ResetUniqueNames sets the field to null, the next
        /// read starts a new empty set.
        /// </summary>
        public HashSet<string> UniqueNames
        {
            get
            {
                if (reservedNames == null) reservedNames = new HashSet<string>();
                return reservedNames;
            }
        }

        public void ResetUniqueNames()
        {
            reservedNames = null;
        }
        #endregion

        #region Resizing

        /// <summary>
        /// Column fits widths only and Row fits heights only. Any other kind does both, with
        /// columns first, so the row pass measures wrapped text against the new column widths
        /// (MeasureAutoFitBounds reads ColumnAxis2.GetRenderedSize). includeMerged affects only the
        /// row pass.
        /// </summary>
        public void AutoFitRanges(IList<CellRange4> ranges, RangeKind kind, bool includeMerged)
        {
            if (kind == RangeKind.Column)
            {
                AutoFitColumns(ranges);
            }
            else if (kind == RangeKind.Row)
            {
                ApplyAutoFitRows(ranges, includeMerged);
            }
            else
            {
                // Both Column and Row
                AutoFitColumns(ranges);
                ApplyAutoFitRows(ranges, includeMerged);
            }
        }
        /// <summary>
        /// Writes each measured width span to the column axis and marks the same span in
        /// ColumnAxis2.WrapRuns. An empty list returns at once.
        /// </summary>
        private void AutoFitColumns(IList<CellRange4> ranges)
        {
            // AutoFit column widths
            if (ranges.Count == 0) return;
            // Only columns with at least one measurable cell appear in the map, so every other
            // column keeps its width.
            RangeMap<double> widths = MeasureColumnWidths(ranges);
            foreach (TaggedSpan<double> span in widths)
            {
                double width = span.Tag;
                // Widths are capped at 255. For example, a measured 300 is stored as 255.
                if (width > 255d)
                    width = 255d;

                ColumnAxis2.SetSize(span.Start, span.Length, width);
                ColumnAxis2.WrapRuns.InsertMerge(span.Start, span.Length);
            }
        }

        /// <summary>
        /// autofit the width of the specified columns
        /// </summary>
        /// <param name="ranges">columns that need to be auto-fit</param>
        /// <returns>Map that contains columns to be resized and their new width</returns>
        public RangeMap<double> MeasureColumnWidths(IList<CellRange4> ranges)
        {
            // AutoFit column widths
            RangeMap<double> widths = new RangeMap<double>();
            // Only cells inside the data used range are measured. Cells outside it never widen a
            // column.
            CellRange4 usedRange = GetUsedRange(UsedRangeType.Data, null, UsedRangeOptions.Default);
            // The union of all requested ranges, clipped to the used range, is used to resolve
            // cell formats once for every range instead of once per range.
            IntervalList regions = new IntervalList();
            foreach (CellRange4 range in ranges)
                regions.AddRegion(range);

            regions.KeepOnly(usedRange);
            RangeMap3<CellFormat3> formats = CalculateRanges(regions, true, true, true, true, true, true);
            foreach (CellRange4 range in ranges)
            {
                // Clips the range to the used range before the loops, so rows and columns without
                // data are not visited.
                range.IntersectWith(usedRange);

                // For each column the result is the largest width of any qualifying cell in it.
                // The width starts at 0 for every column.
                for (int column = range.Column; column < range.Column + range.ColumnCount; column++)
                {
                    double maxWidth = 0;
                    for (int row = range.Row; row < range.Row + range.RowCount; row++)
                    {
                        double width;
                        string text = GetText(row, column);
                        CellFormat3 format = formats.GetValue(row, column);
                        bool justified = IsJustifiedAlignment(format);
                        int indent = format.Alignment == null ? 0 : format.Alignment.IndentLevel;
                        CellRange4 merge = GetMergeAt(row, column);

                        // Skips empty cells and cells inside a merge that spans more than one
                        // column, because their text is laid out across several columns.
                        if (!string.IsNullOrEmpty(text) && merge.ColumnCount <= 1)
                        {
                            int textId = CellData.GetTextId(row, column);
                            FontStyle2 font = format.Font;
                            // Rich-text cells are measured run by run, so differently styled parts
                            // of the text get their own font metrics.
                            if (textId >= 0 && Workbook2.CellFormats.HasRuns(textId))
                            {
                                List<RichTextRun> runs = Workbook2.CellFormats.GetRuns(textId);
                                // For wrapped or justified text, the width is estimated as the
                                // text spread over the lines that fit in the current row height.
                                // If the column is already wider than that, the cell adds nothing.
                                // If every cell in a column is skipped this way, maxWidth stays 0
                                // and the column keeps its width.
                                if (justified)
                                {
                                    width = MeasureWrappedHeight(row, text, font, indent, runs);
                                    if (ColumnAxis2.SizeRuns.ValueAt(column) > width)
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    width = MeasureTextWidth(text, font, indent, runs);
                                }
                            }
                            else
                            {
                                if (!justified)
                                {
                                    // The conditional format of the cell (cellStore2) decides: a cell
                                    // that shows an icon set gets two extra digits added to the text
                                    // before measuring, which leaves room for the icon.
                                    if (cellStore2.GetCellFormat(row, column).IconSet.HasValue)
                                    {
                                        text = "00" + text;
                                    }

                                    // Measures the text on a single line with the cell's font and
                                    // indent.
                                    width = MeasureTextWidth(text, font, indent);
                                }
                                else
                                {
                                    // Uses the same line-spreading estimate as the rich-text
                                    // branch, but without runs.
                                    width = MeasureWrappedHeight(row, text, font, indent);
                                    if (ColumnAxis2.SizeRuns.ValueAt(column) > width)
                                    {
                                        continue;
                                    }
                                }
                            }
                            if (width > maxWidth)
                                maxWidth = width;
                        }
                    }
                    // A column enters the map only if it has a positive width, so an all-empty or
                    // fully skipped column is left out.
                    if (maxWidth > 0)
                        widths.SetPoint(column, maxWidth, true);
                }
            }
            return widths;
        }
        /// <summary>
        /// Returns the measured text width plus the indent, in units of GetDefaultSize(Pdf). For
        /// example, with a unit of 7, an indent of 2 and a text width of 35, the result is (14 +
        /// 35) / 7 = 7. ScaleForScreen then adjusts it.
        /// </summary>
        private double MeasureTextWidth(string text, FontStyle2 font, int indent, List<RichTextRun> runs = null)
        {
            DoubleSize size = ((IValueFactory)Workbook2.CurrentRenderObject).CreateTypedValue(text, font, runs, false, 0d);
            double unit = GetDefaultSize(ExportFormat.Pdf);
            double width = (unit * indent + size.Width) / unit;
            return ScaleForScreen(width);
        }

        /// <summary>
        /// Returns a width even though it measures height first. The row's current height divided
        /// by (text height × CharWidthFactor), rounded down and at least 1, gives the number of
        /// lines. The text width is divided by that count and the indent is added. For example, a
        /// row of 45, a product of 15 and a text width of 120 give 3 lines and 40 before indent.
        /// </summary>
        private double MeasureWrappedHeight(int row, string text, FontStyle2 font, int indent, List<RichTextRun> runs = null)
        {
            DoubleSize size = ((IValueFactory)Workbook2.CurrentRenderObject).CreateTypedValue(text, font, runs, false, 0d);
            int lines = (int)System.Math.Floor(ColumnAxis.SizeRuns.ValueAt(row) / (size.Height * Worksheet3.CharWidthFactor));
            // A row shorter than one line would give 0 lines and a division by zero, so the
            // minimum is 1.
            if (lines == 0) lines = 1;

            double unit = GetDefaultSize(ExportFormat.Pdf);
            double width = (unit * indent + size.Width / lines) / unit;
            return ScaleForScreen(width);
        }

        /// <summary>
        /// Changes the value only in Pdf output mode, where it adds value / GetDefaultSize(Screen).
        /// For example, 10 with a screen default of 8 becomes 11.25. Other modes return the value
        /// unchanged.
        /// </summary>
        private double ScaleForScreen(double value)
        {
            if (Workbook2.OutputModeValue == ExportFormat.Pdf)
                value += value / GetDefaultSize(ExportFormat.Screen);

            return value;
        }

        // The print switches IPageSetup.BestFitRows / BestFitColumns (PageSetupAdapter keeps them in
        // these two fields of the sheet's page setup).
        public bool IsLockedForEdit()
        {
            // Returns false when the sheet has no page setup object; the same holds for
            // IsLockedForFormat.
            return PageSetup.Setup != null && PageSetup.Setup.useFirstPageNumber;
        }

        public bool IsLockedForFormat()
        {
            return PageSetup.Setup != null && PageSetup.Setup.fitToPage;
        }

        /// <summary>
        /// autofit the height of the specified rows
        /// </summary>
        /// <param name="ranges">rows that need to be auto-fit</param>
        public void ApplyAutoFitRows(IList<CellRange4> ranges, bool includeMerged)
        {
            // An empty list returns before any measuring or axis notification.
            if (ranges.Count == 0) return;

            // Item1 holds the new row heights and Item2, for the same rows, whether the tallest
            // cell was a merge spanning several columns.
            Tuple<RangeMap<double>, RangeMap<bool>> result = MeasureAutoFitBounds(ranges, includeMerged);
            RangeMap<double> heights = result.Item1;
            foreach (TaggedSpan<double> span in heights)
            {
                // Font runs on the resized rows are removed along with the size change.
                ColumnAxis.SizeRuns.AssignAt(span.Start, span.Length, span.Tag);
                ColumnAxis.RemoveFontRuns(span.Start, span.Length);
                // If includeMerged is set and the row's height came from a multi-column merge, the
                // rows are marked in ColumnAxis.WrapRuns. Otherwise the mark is removed.
                // mergedRows has an entry for every row in heights, so ValueAt here always finds
                // one.
                if (includeMerged && result.Item2.ValueAt(span.Start))
                {
                    ColumnAxis.WrapRuns.InsertMerge(span.Start, span.Length);
                }
                else
                {
                    // unmark manually resized
                    ColumnAxis.WrapRuns.Remove(span.Start, span.Length);
                }
            }
            // Runs once after all spans are written, so listeners see the final heights.
            ApplyAxisChange(heights.ToSpanList(), true, EditKind.Resize);
        }

        /// <summary>
        /// Alignment set to wrap, Distributed or Justify, in either direction, counts as wrapping
        /// for both width and height measuring. A null alignment counts as no wrapping.
        /// </summary>
        private bool IsJustifiedAlignment(CellFormat3 format)
        {
            return format.Alignment != null && (format.Alignment.WrapText
                || format.Alignment.HorizontalAlign == HorizontalAlignment.Distributed
                || format.Alignment.HorizontalAlign == HorizontalAlignment.Justify
                || format.Alignment.VerticalAlign == VerticalAlignment.Distributed
                || format.Alignment.VerticalAlign == VerticalAlignment.Justify);
        }

        /// <summary>
        /// Builds each row's height as the tallest measured cell across the requested columns. It
        /// also records whether that tallest cell spans several columns.
        /// </summary>
        public Tuple<RangeMap<double>, RangeMap<bool>> MeasureAutoFitBounds(IList<CellRange4> ranges, bool includeMerged)
        {
            RangeMap<double> heights = new RangeMap<double>();
            RangeMap<bool> mergedRows = new RangeMap<bool>();
            CellRange4 usedRange = GetUsedRange(UsedRangeType.Data, null, UsedRangeOptions.Default);
            IntervalList regions = new IntervalList();
            foreach (CellRange4 range in ranges)
                regions.AddRegion(range);

            RangeMap3<CellFormat3> formats = CalculateRanges(regions, true, true, true, true, true, true);

            foreach (CellRange4 range in ranges)
            {
                // Each range is clipped to the data used range. A range that falls entirely
                // outside it is skipped.
                range.IntersectWith(usedRange);
                if (!range.IsEmpty)
                {
                    // Display strings are fetched once per range as a row-major grid. They are
                    // indexed relative to the range origin below.
                    List<List<string>> texts = GetDisplayStrings(range.Row, range.Column, range.RowCount, range.ColumnCount);
                    for (int row = range.Row; row < range.Row + range.RowCount; row++)
                    {
                        double maxHeight = 0;
                        bool merged = false;
                        for (int column = range.Column; column < range.Column + range.ColumnCount; column++)
                        {
                            string text = texts[row - range.Row][column - range.Column];
                            CellRange4 merge = GetMergeAt(row, column);
                            // Skips empty cells and cells inside a merge that spans more than one
                            // row, because their height is shared across rows.
                            if (!string.IsNullOrEmpty(text) && merge.RowCount <= 1)
                            {
                                int textId = CellData.GetTextId(row, column);
                                CellFormat3 format = formats.GetValue(row, column);
                                // Only unrotated text is measured. Rotated cells add nothing to
                                // the row height.
                                if (format.Alignment.TextRotation == 0)
                                {
                                    FontStyle2 font = format.Font;
                                    ValueTypeFlags valueType = GetCellInfo(row, column);
                                    // Logical, numeric and error values stay on one line even
                                    // under wrap or justify alignment. Only other value types
                                    // wrap.
                                    bool wrap = IsJustifiedAlignment(format) && (valueType != ValueTypeFlags.Logical && valueType != ValueTypeFlags.Number && valueType != ValueTypeFlags.Error);
                                    // A wrapped cell inside a multi-column merge is measured only
                                    // when includeMerged is set. Unwrapped cells and single-column
                                    // cells are always measured.
                                    if (includeMerged || merge.ColumnCount <= 1 || !wrap)
                                    {
                                        // Formula cells are checked by their computed value. A
                                        // numeric, boolean or error result turns wrapping off, in
                                        // the same way as literal values of those types.
                                        if (valueType == ValueTypeFlags.Formula)
                                        {
                                            var value = GetValue(row, column, false, true);
                                            if (value is bool ||
                                                value is CalcError ||
                                                value is int ||
                                                value is double ||
                                                value is short ||
                                                value is sbyte ||
                                                value is long ||
                                                value is uint ||
                                                value is ushort ||
                                                value is byte ||
                                                value is ulong ||
                                                value is float ||
                                                value is decimal
                                                )
                                            {
                                                wrap = false;
                                            }
                                        }

                                        double width = 0;
                                        CellFormat3 nextFormat = format;
                                        // For wrapped text the available width is the sum of the
                                        // visible columns the text can use: the merge, a run of
                                        // CenterContinuous cells, or just the cell's own column.
                                        if (wrap)
                                        {
                                            int endColumn = column;
                                            if (merge.ColumnCount > 1)
                                            {
                                                // endColumn is exclusive. For example, column 3 with
                                                // a merge 2 columns wide gives columns 3 and 4.
                                                endColumn += merge.ColumnCount;
                                            }
                                            else if (nextFormat.Alignment != null && nextFormat.Alignment.HorizontalAlign == HorizontalAlignment.CenterContinuous)
                                            {
                                                // The run extends through the following empty
                                                // CenterContinuous cells. It stops before the first
                                                // column with a null or different format, or with
                                                // content. For example, with text in column 2,
                                                // column 3 empty and CenterContinuous, and column 4
                                                // General, columns 2 and 3 are summed.
                                                while (nextFormat.Alignment != null && nextFormat.Alignment.HorizontalAlign == HorizontalAlignment.CenterContinuous)
                                                {
                                                    endColumn++;
                                                    nextFormat = formats.GetValue(row, endColumn);
                                                    if (nextFormat == null || GetCellInfo(row, endColumn) != ValueTypeFlags.None)
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                endColumn += 1;
                                            }

                                            for (int index = column; index < endColumn; index++)
                                            {
                                                // Hidden columns add no width. A null hidden state
                                                // is treated as visible.
                                                bool? hidden = ColumnAxis2.GetHiddenState(index, 1);
                                                if (!hidden.HasValue || !hidden.Value)
                                                    width += ColumnAxis2.GetRenderedSize(ExportFormat.Pdf, index, false);
                                            }

                                            // Moves the loop past the spanned columns so they are
                                            // not measured again as separate cells.
                                            column = endColumn - 1;
                                        }
                                        else
                                        {
                                            // MeasureTextHeight ignores this width when wrap is
                                            // false, because it passes 0 as the wrap width in that
                                            // case.
                                            width += ColumnAxis2.GetRenderedSize(ExportFormat.Pdf, column, false);
                                        }
                                        // The indent narrows the wrap width. For example, an
                                        // indent of 2 with a default size of 7 removes 14.
                                        if (format.Alignment != null)
                                        {
                                            if (format.Alignment.IndentLevel > 0)
                                            {
                                                // minus left indent from total width
                                                width -= GetDefaultSize(ExportFormat.Pdf) * format.Alignment.IndentLevel;
                                            }
                                        }
                                        double height;
                                        if (textId >= 0 && Workbook2.CellFormats.HasRuns(textId))
                                        {
                                            List<RichTextRun> runs = Workbook2.CellFormats.GetRuns(textId);
                                            height = MeasureTextHeight(text, font, width, wrap, runs);
                                        }
                                        else
                                            height = MeasureTextHeight(text, font, width, wrap);

                                        // The merged flag follows the current tallest cell only.
                                        // When two cells tie, the earlier one decides.
                                        if (height > maxHeight)
                                        {
                                            maxHeight = height;
                                            merged = merge.ColumnCount > 1;
                                        }
                                    }
                                }
                            }
                        }
                        // Rows with no measurable cell are left out of both maps, so their height
                        // stays as it is.
                        if (maxHeight > 0)
                        {
                            heights.SetPoint(row, maxHeight, true);
                            mergedRows.SetPoint(row, merged, true);
                        }
                    }
                }
            }

            return new Tuple<RangeMap<double>, RangeMap<bool>>(heights, mergedRows);
        }

        /// <summary>
        /// Returns the height of the laid-out text plus a margin of one third of a single line of
        /// that font, divided by 0.96. When Workbook2.LayoutFlags is enabled the divisor is 1
        /// instead. For example, a height of 15 and a line of 15 give (15 + 5) / 0.96 ≈ 20.83.
        /// </summary>
        private double MeasureTextHeight(string text, FontStyle2 font, double width, bool wrap, List<RichTextRun> runs = null)
        {
            double scale = Workbook2.LayoutFlags != null && Workbook2.LayoutFlags.Enabled ? 1f : 0.96f;
            // Carriage returns are removed, so a CRLF line break counts as one line.
            text = text.Replace("\r", "");
            DoubleSize size = ((IValueFactory)Workbook2.CurrentRenderObject).CreateTypedValue(text, font, runs, false, wrap ? width : 0);
            // Add right margin in proportion with font size:
            DoubleSize lineSize = ((IValueFactory)Workbook2.CurrentRenderObject).CreateNumberValue(font.Name, font.Size, font.Bold, font.Italic);
            double margin = lineSize.Height / 3;
            double height = size.Height;
            if (text != null)
            {
                // A trailing line feed creates an empty last line that measuring does not count,
                // so one line height is added for it.
                if ('\n'.Equals(text.Last()))
                    height += lineSize.Height;
            }

            if (!wrap)
            {
                // Short single-line text returns ColumnSize (ColumnAxis.SizeValue) instead of a
                // measured value. Wrapped text always gets the measured height.
                if (height <= 11)
                {
                    // Minimal row default height =11
                    return ColumnSize;
                }
                return (height + margin) / scale;
            }
            return (height + margin) / scale;
        }
        #endregion

        #region Modification
        /// <summary>
        /// The default constructor creates an ordinary cell sheet by passing CellKind.Cell.
        /// </summary>
        public Worksheet3() : this(CellKind.Cell)
        {

        }

        private bool autoFit = true;
        private bool calculateOnOpen = true;
        private bool recalcEnabled = true;
        private Visibility visibility = Visibility.Visible;
        public NumberParser NumberParser = new NumberParser();
        public DateTimeParser DateParser = new DateTimeParser();
        public Dictionary<string, int> nameIndex = new Dictionary<string, int>();
        internal List<string> Tags = new List<string>();
        private int activeIndex = -1;
        private Dictionary<string, object> customData = new Dictionary<string, object>();
        public Dictionary<string, byte[]> imageData = new Dictionary<string, byte[]>();
        public List<DataGroup> Shapes3 = new List<DataGroup>();
        public List<CellInfo2> shapes2 = new List<CellInfo2>();

        /// <summary>
        /// Start values for DefaultColumnWidth and DefaultRowHeight.
        /// </summary>
        private double columnWidthDefault = 20;
        private double rowHeightDefault = 40;

        public Worksheet3(CellKind kind)
        {
            cellKind = kind;
        }

        /// <summary>
        /// Moves each edge of the range onto a visible index. The ends are exclusive: the last
        /// included index (End - 1) is mapped and then 1 is added back, so the result keeps
        /// exclusive ends.
        /// </summary>
        public CellRange4 ToVisibleRange(CellRange4 range)
        {
            int firstColumn = ColumnAxis2.GetVisibleStart(range.FirstColumn);
            int endColumn = ColumnAxis2.GetVisibleEnd(range.EndColumn - 1) + 1;
            int firstRow = ColumnAxis.GetVisibleStart(range.FirstRow);
            int endRow = ColumnAxis.GetVisibleEnd(range.EndRow - 1) + 1;
            return new CellRange4(firstRow, firstColumn, endRow - firstRow, endColumn - firstColumn);
        }

        /// <summary>
        /// Maps source onto visible indices first. Each edge is then moved by the count
        /// CountVisibleBetween reports from the source edge to the matching target edge.
        /// </summary>
        public CellRange4 ToVisibleRange(CellRange4 target, CellRange4 source)
        {
            source = ToVisibleRange(source);
            int firstColumn = source.FirstColumn + ColumnAxis2.CountVisibleBetween(source.FirstColumn, target.FirstColumn);
            int endColumn = source.EndColumn + ColumnAxis2.CountVisibleBetween(source.EndColumn, target.EndColumn);
            int firstRow = source.FirstRow + ColumnAxis.CountVisibleBetween(source.FirstRow, target.FirstRow);
            int endRow = source.EndRow + ColumnAxis.CountVisibleBetween(source.EndRow, target.EndRow);
            return new CellRange4(firstRow, firstColumn, endRow - firstRow, endColumn - firstColumn);
        }

        /// <summary>
        /// Cuts the text at its first null character. For example, "ab\0cd" becomes "ab", and text
        /// without one is returned unchanged.
        /// </summary>
        private string TrimAtNull(string text)
        {
            int index = text.IndexOf('\0');
            if (index >= 0)
                return text.Substring(0, index);
            return text;
        }

        /// <summary>
        /// Throws an ArgumentException whose message ends with the rejected name.
        /// </summary>
        private void ValidateSheetName(string name)
        {
            if (!IsValidSheetName(name))
                throw new ArgumentException(ResourceStrings.ExceptionInvalidSheetName2 + name);
        }

        /// <summary>
        /// A valid name has 1 to 31 characters, contains none of * / : ? [ \ ], and does not start
        /// or end with an apostrophe. For example, "Q1:Sales" is rejected because of the colon.
        /// When Workbook2.Culture.cb is true, the full-width forms are checked as well.
        /// </summary>
        private bool IsValidSheetName(string name)
        {
            if (string.IsNullOrEmpty(name) || name.Length > 31)
                return false;
            bool checkFullWidth = Workbook2.Culture.cb;
            foreach (char ch in name)
            {
                switch (ch)
                {
                    case '*':
                    case '/':
                    case ':':
                    case '?':
                    case '[':
                    case '\\':
                    case ']':
                        return false;
                }
            }
            if (name.StartsWith("'", StringComparison.Ordinal) || name.EndsWith("'", StringComparison.Ordinal))
                return false;
            if (checkFullWidth && !IsValidFullWidthSheetName(name))
                return false;
            return true;
        }

        /// <summary>
        /// Rejects the full-width forms of the forbidden characters, plus the yen sign. It also
        /// rejects a full-width apostrophe or a right single quotation mark at either end of the
        /// name.
        /// </summary>
        private static bool IsValidFullWidthSheetName(string name)
        {
            foreach (char ch in name)
            {
                switch (ch)
                {
                    case '＊':
                    case '／':
                    case '：':
                    case '？':
                    case '［':
                    case '＼':
                    case '］':
                    case '￥':
                        return false;
                }
            }
            if (name.StartsWith("＇", StringComparison.Ordinal) || name.StartsWith("’", StringComparison.Ordinal))
                return false;
            if (name.EndsWith("＇", StringComparison.Ordinal) || name.EndsWith("’", StringComparison.Ordinal))
                return false;
            return true;
        }

        public void ShiftRange(int row, int column, int rowCount, int columnCount, RowOrColumn orientation, bool matchCase, SortCondition[] conditions, bool ignoreProtection = false)
        {
            // Only a table's own sort (TableSort passes true) may touch a table; any other sort block
            // that intersects a table is rejected before any argument checks run.
            if (!ignoreProtection && IntersectsTable(new CellRange4(row, column, rowCount, columnCount)))
                throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperation2);
            // CheckShiftArguments throws on keys that are too wide or on merges that cannot be
            // sorted; otherwise it returns true and the sort goes on.
            if (!CheckShiftArguments(ref row, ref column, ref rowCount, ref columnCount, orientation, ref conditions, ignoreProtection))
                return;

            // Hidden lines and every line after the first in each merge are passed to the sorter
            // as fixed, so the sort leaves them where they are.
            IList<int> fixedIndices = GetShiftedIndices(row, column, rowCount, columnCount, orientation);
            int start, count;
            // Columns orientation reorders rows, so the sorted axis starts at row. Rows
            // orientation reorders columns.
            if (orientation == RowOrColumn.Columns)
            {
                start = row;
                count = rowCount;
            }
            else
            {
                start = column;
                count = columnCount;
            }

            SortCondition[] keys = conditions.Select(LambdaCache.Instance.CloneRecord).ToArray();
            MultiKeySorter sorter = new MultiKeySorter(keys, this, orientation, matchCase, row, column, rowCount, columnCount) { SortContext = Workbook2.Culture };
            // sorted[i] is the original index that ends up at position i within the block.
            int[] sorted = sorter.Sort(start, count, fixedIndices);
            // Inverts the permutation so that order[original - start] gives each line's new
            // position. For example, with start 10 and sorted [12, 10, 11], order is [1, 2, 0].
            int[] order = new int[count];
            for (int i = 0; i < count; i++)
                order[sorted[i] - start] = i;

            // Every store receives the same permutation, so values, flags, styles, links and fills
            // move together. An empty block skips the moves but is still invalidated below.
            if (order.Length != 0)
            {
                bool byColumns = orientation == RowOrColumn.Columns;
                CellData.MoveCells(row, column, rowCount, columnCount, byColumns, order);
                DirtyFlags.ShiftCells(row, column, rowCount, columnCount, byColumns, order);
                CellValues.ApplyIndexedRange(row, column, rowCount, columnCount, byColumns, order);
                Filters.SelectRange(row, column, rowCount, columnCount, byColumns, order);
                Pivots.ShiftCells(row, column, rowCount, columnCount, byColumns, order);
                Sparklines.ShiftCells(row, column, rowCount, columnCount, byColumns, order);
                CellStyles.ShiftCells(row, column, rowCount, columnCount, byColumns, order);
                CellLinks.ShiftCells(row, column, rowCount, columnCount, byColumns, order);
                CellFills.ShiftCells(row, column, rowCount, columnCount, byColumns, order);
            }
            // Invalidates calculation and marks the whole block changed and dirty after the move,
            // so dependent formulas and renderers pick up the new order.
            CalculationOptions.Invalidate();
            CalculationOptions.NotifyRectChanged(new CellRange4(row, column, rowCount, columnCount));
            Cells2.MarkDirty(row, column, rowCount, columnCount);
        }

        private bool CheckShiftArguments(ref int row, ref int column, ref int rowCount, ref int columnCount, RowOrColumn orientation, ref SortCondition[] conditions, bool ignoreProtection)
        {
            // A column-oriented sort (rows reordered) takes keys of one column each, and a
            // row-oriented sort keys of one row each; a key wider than that throws.
            if (orientation == RowOrColumn.Columns)
            {
                // A key is checked against the sort direction: HasColumnSpan for Columns
                // orientation and HasRowSpan otherwise. One offending key rejects the whole call.
                if (conditions.Any(LambdaCache.Instance.HasColumnSpan))
                    throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperation2);
            }
            else if (conditions.Any(LambdaCache.Instance.HasRowSpan))
            {
                throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperation2);
            }

            CellRange4 range = new CellRange4(row, column, rowCount, columnCount);
            // Merges in the block are the only other reason for refusal, and they raise
            // NotSupportedException instead of InvalidOperationException.
            if (!IsShiftAllowed(orientation, range))
                throw new NotSupportedException(ResourceStrings.ExceptionNotSupportedSortMerge2);
            return true;
        }

        /// <summary>
        /// An unprotected sheet, or a block with no merges, is always allowed. Otherwise every
        /// merge must be the same size as the first, and together they must cover exactly the
        /// block. For example, a 4×2 block holding two 2×2 merges is allowed, while a 2×2 merge
        /// next to a 1×2 merge is not.
        /// </summary>
        private bool IsShiftAllowed(RowOrColumn orientation, CellRange4 range)
        {
            if (!IsProtected2)
                return true;

            IEnumerable<CellRange4> merges = GetAllMerges(range);
            if (merges.Count() == 0)
                return true;

            CellRange4 union = CellRange4.Empty;
            CellRange4 first = CellRange4.Empty;
            bool isFirst = true;
            foreach (CellRange4 merge in merges)
            {
                if (isFirst)
                {
                    isFirst = false;
                    first = merge;
                    union = merge;
                }
                else
                {
                    if (merge.RowCount != first.RowCount || merge.ColumnCount != first.ColumnCount)
                        return false;
                    union.ExpandToInclude(merge);
                }
            }
            return union.Equals(range);
        }

        /// <summary>
        /// Builds the list of fixed lines for ShiftRange: hidden lines and the non-first lines of
        /// each merge. For row-wise reordering, columns where ColumnAxis2.FindRunIndex is above 0
        /// are added too. A hidden line inside a merge can appear twice.
        /// </summary>
        private IList<int> GetShiftedIndices(int row, int column, int rowCount, int columnCount, RowOrColumn orientation)
        {
            IList<int> indices = new List<int>();
            if (orientation == RowOrColumn.Columns)
            {
                for (int i = 0; i < rowCount; i++)
                {
                    bool? hidden = ColumnAxis.GetHiddenState(i + row, 1);
                    if (hidden == true)
                        indices.Add(row + i);
                }
                foreach (CellRange4 merge in GetAllMerges(new CellRange4(row, column, rowCount, columnCount)))
                {
                    for (int offset = 1; offset < merge.RowCount; offset++)
                        indices.Add(merge.Row + offset);
                }
            }
            else
            {
                for (int i = 0; i < columnCount; i++)
                {
                    int index = column + i;
                    bool? hidden = ColumnAxis2.GetHiddenState(index, 1);
                    if (hidden == true)
                        indices.Add(index);
                    else if (ColumnAxis2.FindRunIndex(i + column) > 0)
                        indices.Add(index);
                }
                foreach (CellRange4 merge in GetAllMerges(new CellRange4(row, column, rowCount, columnCount)))
                {
                    for (int offset = 1; offset < merge.ColumnCount; offset++)
                        indices.Add(merge.Column + offset);
                }
            }
            return indices;
        }

        public bool CanInsertCellAt(int index, int count)
        {
            // All four stores must agree, and && stops at the first refusal. Once the sheet
            // agrees, the answer is delegated down the PreviousSheet chain, so one refusal
            // anywhere blocks the insert. InsertRows uses this check.
            bool allowed = CellData.CanInsertRows(index, count) && CellValues.IsRowHidden(index, count) && Tables.IsRowInTable(index, count) && DataTables.IsColumnRangeFree(index, count);
            if (allowed && PreviousSheet != null)
                return PreviousSheet.CanInsertCellAt(index, count);
            return allowed;
        }

        public bool CanDeleteCellAt(int index, int count)
        {
            // Checked by DeleteRows, with the same store-by-store and PreviousSheet chaining as
            // CanInsertCellAt.
            bool allowed = CellData.CanInsertRowRange(index, count) && Tables.ContainsCell(index, count) && DataTables.CanInsertColumns(index, count);
            if (allowed && PreviousSheet != null)
                return PreviousSheet.CanDeleteCellAt(index, count);
            return allowed;
        }

        public bool CanInsertRowsAt(int index, int count)
        {
            // Checked by InsertColumns. It follows the NextSheet chain instead of PreviousSheet.
            bool allowed = CellData.CanInsertColumns(index, count) && CellValues.IsColumnHidden(index, count) && Tables.IsHeaderCell(index, count) && DataTables.IsRowRangeFree(index, count);
            if (allowed && NextSheet != null)
                return NextSheet.CanInsertRowsAt(index, count);
            return allowed;
        }

        public bool CanDeleteRowsAt(int index, int count)
        {
            // Chains along NextSheet like CanInsertRowsAt.
            bool allowed = CellData.CanInsertColumnRange(index, count) && Tables.IsTotalsCell(index, count) && DataTables.CanInsertRows(index, count);
            if (allowed && NextSheet != null)
                return NextSheet.CanDeleteRowsAt(index, count);
            return allowed;
        }

        public bool CanInsertRange(CellRange4 range, bool shiftDown)
        {
            // Checks only this sheet, with no chaining to linked sheets. The four stores must all
            // agree.
            return CellData.CanResizeRange(range, shiftDown) && Tables.TryAddTable(range, shiftDown) && DataTables.CanDeleteCells(range, shiftDown) && NamedRanges.SetRangeHidden(range, shiftDown);
        }

        public bool CanDeleteRange(CellRange4 range, bool shiftUp)
        {
            // Checks only this sheet like CanInsertRange; all four stores must agree.
            return CellData.CanResizeRangeChecked(range, shiftUp) && Tables.TryRemoveTable(range, shiftUp) && DataTables.CanInsertCells(range, shiftUp) && NamedRanges.SetRangeShown(range, shiftUp);
        }

        /// <summary>
        /// Inserts count rows at row in every store. When the insert lands on the first or end row
        /// of a table body, conditional formats and validations that cover the body's bottom rows
        /// are extended onto the new rows. The same call is then repeated on the PreviousSheet
        /// chain.
        /// </summary>
        public void InsertRows(int row, int count, bool skipCheck = false)
        {
            if (!skipCheck && !CanInsertCellAt(row, count))
                throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperation2);

            List<Tuple<ConditionalFormatRule2, CellRange4>> formatExtensions = null;
            List<Tuple<DataValidation3, CellRange4>> validationExtensions = null;
            // Only the first table whose body starts or ends at row is handled. The break at the
            // end of its block leaves the table loop.
            if (tableManager != null)
            {
                foreach (TableModel table in Tables.Tables)
                {
                    CellRange4 body = table.DataBodyRange;
                    if (row == body.FirstRow || row == body.EndRow)
                    {
                        bool atTop = row == body.FirstRow;
                        if (cellStore2 != null)
                        {
                            foreach (ConditionalFormatRule2 rule in Cells2.Rules)
                            {
                                foreach (CellRange4 area in rule.Range.EnumerateRegions())
                                {
                                    // A rule area qualifies when it ends at the body's end row and
                                    // lies within the body's columns. When inserting at the top,
                                    // it must also start at the body's first row. Only the first
                                    // qualifying area of each rule is taken.
                                    if ((!atTop || area.FirstRow == body.FirstRow)
                                        && area.EndRow == body.EndRow && area.FirstColumn >= body.FirstColumn && area.EndColumn <= body.EndColumn)
                                    {
                                        // The added block keeps the area's columns, clipped to the
                                        // body, but covers exactly the new rows.
                                        CellRange4 added = area;
                                        added.IntersectWith(body);
                                        added.RowCount = count;
                                        added.Row = row;
                                        if (formatExtensions == null)
                                            formatExtensions = new List<Tuple<ConditionalFormatRule2, CellRange4>>();
                                        formatExtensions.Add(new Tuple<ConditionalFormatRule2, CellRange4>(rule, added));
                                        break;
                                    }
                                }
                            }
                        }
                        // Without a data service, validations are not collected. Any conditional
                        // formats already collected are still applied later.
                        if (dataService == null)
                            break;

                        foreach (DataValidation3 validation in Shapes2.Rules)
                        {
                            foreach (CellRange4 area in validation.Range2.ToSet().EnumerateRegions())
                            {
                                if ((!atTop || area.FirstRow == body.FirstRow)
                                    && area.EndRow == body.EndRow && area.FirstColumn >= body.FirstColumn && area.EndColumn <= body.EndColumn)
                                {
                                    CellRange4 added = area;
                                    added.IntersectWith(body);
                                    added.RowCount = count;
                                    added.Row = row;
                                    if (validationExtensions == null)
                                        validationExtensions = new List<Tuple<DataValidation3, CellRange4>>();
                                    validationExtensions.Add(new Tuple<DataValidation3, CellRange4>(validation, added));
                                    break;
                                }
                            }
                        }
                        break;
                    }
                }
            }

            // Every store is shifted before the rule extensions are applied, because the added
            // blocks describe rows in their positions after the insert.
            CellData.InsertRows(row, count);
            CellLayout.ClearRange(row, count);
            DirtyFlags.RemoveColumnSpans(row, count);
            CellValues.HideRowAt(row, count);
            Filters.SelectRow(row, count);
            Pivots.RemoveColumnSpans(row, count);
            Sparklines.RemoveColumnSpans(row, count);
            CellStyles.RemoveColumnSpans(row, count);
            CellFills.RemoveColumnSpans(row, count);
            Borders.RemoveColumnSpans(row, count);
            ChartObjects.RemoveColumnSpans(row, count);
            OutlineHolder.InsertRows(row, count);
            Cache.AddRowBreak(row, count);
            CellLinks.RemoveColumnSpans(row, count);
            Tags2.RemoveColumnSpans(row, count);
            Shapes2.InsertRows(row, count);
            Cells2.NotifyRowsInserted(row, count);
            ColumnAxis.InsertAt(row, count);
            NamedRanges.HideRows(row, count);
            Tables.InsertRows(row, count);
            CellData2.InsertRows(row, count);
            Pictures.ShiftRows(row, count);
            Groups.ShiftRows(row, count);
            Errors.ExtendDown(row, count);
            DataTables.RowCount(row, count);
            PageSetup.ShiftRowBreaks(row, count);
            Workbook2.ObjectHelper.InsertColumns(row, count, this);
            // The pending edit is shifted with the rows and dropped if its range becomes empty.
            if (PendingEdit != null)
            {
                PendingEdit.InsertRows(row, count);
                if (PendingEdit.Range.IsEmpty)
                    PendingEdit = null;
            }

            foreach (SheetView2 view in ColumnStore.Views)
            {
                if (view.PaneState != null)
                {
                    // Pane offsets and anchors below the insert move down by count. The anchor row
                    // is capped at 1048575, so an anchor at 1048570 plus 10 becomes 1048575.
                    if (row < view.PaneState.RowOffset)
                        view.PaneState.RowOffset += count;
                    if (row < view.PaneState.Anchor.First)
                    {
                        view.PaneState.Anchor = new IntPair
                        {
                            First = Math.Min(view.PaneState.Anchor.First + count, 1048575),
                            Second = view.PaneState.Anchor.Second
                        };
                    }
                }
            }

            if (formatExtensions != null)
            {
                foreach (Tuple<ConditionalFormatRule2, CellRange4> extension in formatExtensions)
                {
                    // Each extended rule gets the union of its existing range and the new block as
                    // its applied range.
                    IntervalList areas = extension.Item1.Range;
                    areas.AddRegion(extension.Item2);
                    extension.Item1.AppliesTo = RangeList.FromSet(areas);
                }
            }
            if (validationExtensions != null)
            {
                foreach (Tuple<DataValidation3, CellRange4> extension in validationExtensions)
                {
                    IntervalList areas = extension.Item1.Range2.ToSet();
                    areas.AddRegion(extension.Item2);
                    extension.Item1.Range2 = RangeList.FromSet(areas);
                }
            }

            // The linked sheet repeats the insert with the same skipCheck. ApplyLayout therefore
            // runs once per sheet in the chain.
            if (PreviousSheet != null)
                PreviousSheet.InsertRows(row, count, skipCheck);
            Workbook2.ApplyLayout();
        }

        /// <summary>
        /// Deletes count rows at row from every store in the same order as InsertRows, but without
        /// extending table rules. The same call is then repeated on the PreviousSheet chain.
        /// </summary>
        public void DeleteRows(int row, int count, bool skipCheck = false)
        {
            if (!skipCheck && !CanDeleteCellAt(row, count))
                throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperation2);

            CellData.DeleteRows(row, count);
            CellLayout.RemoveRange(row, count);
            DirtyFlags.InsertColumnSpans(row, count);
            CellValues.ShowRowAt(row, count);
            Filters.DeselectCell(row, count);
            Pivots.InsertColumnSpans(row, count);
            Sparklines.InsertColumnSpans(row, count);
            CellStyles.InsertColumnSpans(row, count);
            CellFills.InsertColumnSpans(row, count);
            Borders.InsertColumnSpans(row, count);
            ChartObjects.InsertColumnSpans(row, count);
            OutlineHolder.DeleteRows(row, count);
            Cache.RemoveRowBreak(row, count);
            CellLinks.InsertColumnSpans(row, count);
            Tags2.InsertColumnSpans(row, count);
            Shapes2.DeleteRows(row, count);
            Cells2.NotifyRowsDeleted(row, count);
            ColumnAxis.DeleteAt(row, count);
            Tables.InsertColumns(row, count);
            CellData2.InsertColumns(row, count);
            Pictures.DeleteRows(row, count);
            Groups.DeleteRows(row, count);
            DataTables.ColumnCount(row, count);
            PageSetup.RemoveRowBreaks(row, count);
            Workbook2.ObjectHelper.DeleteColumns(row, count, this);
            if (PendingEdit != null)
            {
                PendingEdit.DeleteRows(row, count);
                if (PendingEdit.Range.IsEmpty)
                    PendingEdit = null;
            }
            // Named ranges are updated after the pending edit, with this sheet passed along.
            NamedRanges.ApplyFilterAt(row, count, this);

            foreach (SheetView2 view in ColumnStore.Views)
            {
                if (view.PaneState != null)
                {
                    // Moves a pane offset or anchor back by the number of deleted rows above it,
                    // with a floor of 1. For example, offset 10 with rows 4 to 13 deleted loses
                    // min(10, 14) - 4 = 6 and becomes 4. Deleting rows 0 to 19 would give 0, which
                    // is raised to 1.
                    if (row < view.PaneState.RowOffset)
                    {
                        int removed = Math.Min(view.PaneState.RowOffset, row + count) - row;
                        view.PaneState.RowOffset -= removed;
                        if (view.PaneState.RowOffset <= 0)
                            view.PaneState.RowOffset = 1;
                    }
                    if (row < view.PaneState.Anchor.First)
                    {
                        int removed = Math.Min(view.PaneState.Anchor.First, row + count) - row;
                        view.PaneState.Anchor = new IntPair
                        {
                            First = Math.Max(view.PaneState.Anchor.First - removed, 1),
                            Second = view.PaneState.Anchor.Second
                        };
                    }
                }
            }

            // Repeats on the linked sheet with the same skipCheck, then applies layout for this
            // sheet.
            if (PreviousSheet != null)
                PreviousSheet.DeleteRows(row, count, skipCheck);
            Workbook2.ApplyLayout();
        }

        /// <summary>
        /// Inserts count columns at column in every store, in the same way InsertRows handles rows.
        /// This path also shifts Bindings, and it recurses along NextSheet instead of
        /// PreviousSheet.
        /// </summary>
        public void InsertColumns(int column, int count, bool skipCheck = false)
        {
            if (!skipCheck && !CanInsertRowsAt(column, count))
                throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperation2);

            CellData.InsertColumns(column, count);
            CellLayout.InsertRange(column, count);
            DirtyFlags.RemoveRowSpans(column, count);
            CellValues.HideColumnAt(column, count);
            Filters.SelectColumn(column, count);
            Pivots.RemoveRowSpans(column, count);
            Sparklines.RemoveRowSpans(column, count);
            CellStyles.RemoveRowSpans(column, count);
            CellFills.RemoveRowSpans(column, count);
            Borders.RemoveRowSpans(column, count);
            ChartObjects.RemoveRowSpans(column, count);
            OutlineHolder.InsertColumns(column, count);
            Cache.AddColumnBreak(column, count);
            CellLinks.RemoveRowSpans(column, count);
            Tags2.RemoveRowSpans(column, count);
            Bindings.RemoveRowSpans(column, count);
            Shapes2.InsertColumns(column, count);
            Cells2.NotifyColumnsInserted(column, count);
            ColumnAxis2.InsertAt(column, count);
            NamedRanges.ShowRows(column, count);
            Tables.DeleteRows(column, count);
            CellData2.DeleteRows(column, count);
            Pictures.ShiftColumns(column, count);
            Groups.ShiftColumns(column, count);
            Errors.ExtendRight(column, count);
            DataTables.ShiftTablesDownward(column, count);
            PageSetup.ShiftColumnBreaks(column, count);
            Workbook2.ObjectHelper.InsertRows(column, count, this);
            if (PendingEdit != null)
            {
                PendingEdit.InsertColumns(column, count);
                if (PendingEdit.Range.IsEmpty)
                    PendingEdit = null;
            }

            foreach (SheetView2 view in ColumnStore.Views)
            {
                if (view.PaneState != null)
                {
                    // Pane column offsets and anchors to the right of the insert move by count.
                    // The anchor column is capped at 16383.
                    if (column < view.PaneState.ColumnOffset)
                        view.PaneState.ColumnOffset += count;
                    if (column < view.PaneState.Anchor.Second)
                    {
                        view.PaneState.Anchor = new IntPair
                        {
                            First = view.PaneState.Anchor.First,
                            Second = Math.Min(view.PaneState.Anchor.Second + count, 16383)
                        };
                    }
                }
            }

            // The linked sheet repeats the insert with the same skipCheck before this sheet
            // applies its layout.
            if (NextSheet != null)
                NextSheet.InsertColumns(column, count, skipCheck);
            Workbook2.ApplyLayout();
        }
        #endregion
    }
}
