/*
 * Works out which part of one worksheet is printed and gives a paginator the page setup data it
 * needs. GetPrintAreas either evaluates the sheet's PrintArea formula or builds a single area from
 * GetPrintBounds. GetPrintBounds unions the used range with the ranges from Calc1, Calc3 and Calc4
 * and with the layout metadata bounds, then anchors the result at cell 0,0. The lazily created
 * DrawingLayoutEngine is shared state: GetPrintBounds and the print-title methods reach it through
 * ViewModel, and LoadViewModel can replace it with one limited to a row span. GetScale reads the
 * field directly, so ViewModel or LoadViewModel must have run before it.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace GrapeCity.Documents.Excel
{
    internal class PrintSheetPage
    {
        private readonly WorkbookContext2 book;
        private readonly Worksheet2 worksheet;
        /// <summary>
        /// Created on first ViewModel access or by LoadViewModel, then reused by later calls.
        /// </summary>
        private DrawingLayoutEngine layout;
        /// <summary>
        /// When set, RowCountOverride returns this value instead of the sheet's row count; null
        /// means no override.
        /// </summary>
        private int? rowCountWhenPageNumberExceedLimit;


        public WorkbookContext2 Context => this.book;

        public Worksheet2 Sheet => this.worksheet;

        public DrawingLayoutEngine ViewModel => this.layout ?? (this.layout = new DrawingLayoutEngine(this));


        /// <summary>
        /// Replaces the layout only when both Stylesheet and Footer are non-empty and Footer
        /// parses, space-separated, into at least one range; the first range's row and row count
        /// then bound the engine. Otherwise an existing layout is kept, and a new unbounded engine
        /// is created only when the field is still null.
        /// </summary>
        public DrawingLayoutEngine LoadViewModel(HtmlExportOptions allPagesRangeInfo)
        {
            // The null-conditional makes null options fall through to the unbounded fallback.
            if (
              !string.IsNullOrEmpty(allPagesRangeInfo?.Stylesheet) &&
              !string.IsNullOrEmpty(allPagesRangeInfo.Footer))
            {
                var ranges = RangeList.Parse(allPagesRangeInfo.Footer, RangeSeparator.Space);
                if (ranges.Count > 0)
                {
                    var firstRange = ranges[0];
                    this.layout =
                      new DrawingLayoutEngine(
                        this,
                        firstRange.Row,
                        firstRange.RowCount);
                }
            }

            if (this.layout == null)
                this.layout = new DrawingLayoutEngine(this);

            return this.layout;
        }

        public int RowCountOverride
        {
            get
            {
                if (this.rowCountWhenPageNumberExceedLimit.HasValue)
                {
                    return this.rowCountWhenPageNumberExceedLimit.Value;
                }
                else
                {
                    return this.worksheet.Core.RowCount;
                }
            }

            set
            {
                this.rowCountWhenPageNumberExceedLimit = value;
            }
        }


        public bool HasRowCountOverride => this.rowCountWhenPageNumberExceedLimit.HasValue;

        public PrintSheetPage(WorkbookContext2 book, Worksheet2 ws)
        {
            this.book = book;
            this.worksheet = ws;
        }


        /// <summary>
        /// Wraps each area from GetPrintAreas as a worksheet range in the same order; the list is
        /// empty when no area is printable.
        /// </summary>
        public IList<IRange> GetPrintRanges()
        {
            var ranges = new List<IRange>();
            foreach (var r in this.GetPrintAreas())
            {
                ranges.Add(this.worksheet.Range[r.Row, r.Column, r.RowCount, r.ColumnCount]);
            }

            return ranges;
        }

        public PageSettings GetPageSettings(PageType pageType)
        {
            return this.worksheet.BuildPageSettings(pageType);
        }

        /// <summary>
        /// Returns the largest MeasureRowHeight over the last row of each print range, so the
        /// result grows with the digit count of the biggest last-row index; it is 0 when there are
        /// no ranges.
        /// </summary>
        public double GetPrintHeight()
        {
            double maxWidth = 0;
            foreach (var r in this.GetPrintRanges())
            {
                double width = MeasureRowHeight(r.LastRow);
                if (maxWidth < width)
                    maxWidth = width;
            }

            return maxWidth;
        }

        public double MeasureRowHeight(int rowIndex)
        {
            // The digit count has a floor of 3, so indexes 5 and 999 both count as 3 and 12345
            // counts as 5; the second term adds 4/11 of style 0's font size, e.g. 4 for an
            // 11-point font.
            int len = Math.Max(rowIndex.ToString().Length, 3);
            return this.worksheet.Book.MeasureValue(ExportFormat.Pdf) * len + this.worksheet.Book.GetDefinedStyle(0).Font.Size * (4d / 11d);
        }

        public double GetScale()
        {
            // Reads the field without the lazy getter, so it fails unless the layout was already
            // created.
            return this.layout.DefaultSize;
        }

        public IList<PageBreak> GetRepeatRowSpans()
        {
            return this.Sheet.Core.PageSetup.RowBreaks;
        }

        public IList<PageBreak> GetRepeatColumnSpans()
        {
            return this.Sheet.Core.PageSetup.ColumnBreaks;
        }

        /// <summary>
        /// Parses PrintTitleRows and PrintTailRows into first and last indices through the layout's
        /// ColumnRuns. The start row and the row just past the range are converted to compact
        /// indices and back to raw ones, and 1 is subtracted on the compact side. For Row 2 and
        /// RowCount 3 with an identity mapping this gives 2 to 4. If nothing maps, so that end
        /// falls before start, the span is reset to -1,-1. An empty setting keeps the -1 defaults.
        /// </summary>
        public PrintTitleBounds GetPrintTitleRowIndices()
        {
            PrintTitleBounds cw = new PrintTitleBounds();
            var pageSetup = this.Sheet.PageSetup;
            RunLengthMap rr = this.ViewModel.ColumnRuns;
            if (!string.IsNullOrEmpty(pageSetup.PrintTitleRows))
            {
                var rc = CellRange4.Parse(pageSetup.PrintTitleRows);
                cw.TitleStart = rr.ToRawIndex(rr.ToCompactIndex(rc.Row));
                cw.TitleEnd = rr.ToRawIndex(rr.ToCompactIndex(rc.Row + rc.RowCount) - 1);
                if (cw.TitleEnd < cw.TitleStart)
                {
                    cw.TitleStart = -1;
                    cw.TitleEnd = -1;
                }
            }
            if (!string.IsNullOrEmpty(pageSetup.PrintTailRows))
            {
                var rc = CellRange4.Parse(pageSetup.PrintTailRows);
                cw.TailStart = rr.ToRawIndex(rr.ToCompactIndex(rc.Row));
                cw.TailEnd = rr.ToRawIndex(rr.ToCompactIndex(rc.Row + rc.RowCount) - 1);
                if (cw.TailEnd < cw.TailStart)
                {
                    cw.TailStart = -1;
                    cw.TailEnd = -1;
                }
            }

            return cw;
        }

        /// <summary>
        /// Same conversion as the row version, but it uses the column fields of PrintTitleColumns
        /// and PrintTailColumns and maps them through the layout's RowRuns.
        /// </summary>
        public PrintTitleBounds GetPrintTitleColumnIndices()
        {
            PrintTitleBounds cw = new PrintTitleBounds();
            var pageSetup = this.Sheet.PageSetup;
            RunLengthMap rr = this.ViewModel.RowRuns;
            if (!string.IsNullOrEmpty(pageSetup.PrintTitleColumns))
            {
                var rc = CellRange4.Parse(pageSetup.PrintTitleColumns);
                cw.TitleStart = rr.ToRawIndex(rr.ToCompactIndex(rc.Column));
                cw.TitleEnd = rr.ToRawIndex(rr.ToCompactIndex(rc.Column + rc.ColumnCount) - 1);
                if (cw.TitleEnd < cw.TitleStart)
                {
                    cw.TitleStart = -1;
                    cw.TitleEnd = -1;
                }
            }
            if (!string.IsNullOrEmpty(pageSetup.PrintTailColumns))
            {
                var rc = CellRange4.Parse(pageSetup.PrintTailColumns);
                cw.TailStart = rr.ToRawIndex(rr.ToCompactIndex(rc.Column));
                cw.TailEnd = rr.ToRawIndex(rr.ToCompactIndex(rc.Column + rc.ColumnCount) - 1);
                if (cw.TailEnd < cw.TailStart)
                {
                    cw.TailStart = -1;
                    cw.TailEnd = -1;
                }
            }


            return cw;
        }

        /// <summary>
        /// Only the first entry of the range's CellRanges is used, passed to GetPrintBounds as
        /// rangeInWsRows.
        /// </summary>
        public bool IsPrintable(IRange range)
        {
            return !this.GetPrintBounds(this.worksheet, ((CellRange)range).CellRanges[0]).IsEmpty;
        }

        internal List<CellRange4> GetPrintAreas()
        {
            var ws = this.worksheet;
            var list = new List<CellRange4>();
            // The formula is evaluated only while calculation is enabled; otherwise, or when
            // PrintArea is empty, one area from Calc covers the sheet.
            if (ws.Book.EnableCalculation && !string.IsNullOrEmpty(ws.PageSetup.PrintArea))
            {
                var result = (CellRange)ws.Evaluate(ws.PageSetup.PrintArea);
                if (result.CellRanges != null)
                {
                    foreach (var rc in result.CellRanges)
                    {
                        CellRange4 printRange = rc;
                        // A count this large is cut to the used bounds: since GetPrintBounds
                        // starts at 0,0, Row plus RowCount equals its end row, so bounds ending at
                        // row 40 turn a 1048576-row count into 40.
                        if (printRange.RowCount >= 1048576 || printRange.ColumnCount >= 16384)
                        {
                            var ur = GetPrintBounds(ws);
                            if (printRange.RowCount >= 1048576)
                                printRange.RowCount = ur.Row + ur.RowCount;
                            if (printRange.ColumnCount >= 16384)
                                printRange.ColumnCount = ur.Column + ur.ColumnCount;
                        }

                        // Empty areas are dropped, so the list may be empty.
                        if (!printRange.IsEmpty)
                        {
                            list.Add(printRange);
                        }
                    }
                }
            }
            else
            {
                var rc = this.Calc(ws);
                if (!rc.IsEmpty)
                {
                    list.Add(rc);
                }
            }
           
            return list;
        }

        /// <summary>
        /// Whole-sheet print bounds, grown by the Calc2 range below them; empty bounds return Empty
        /// before Calc2 runs.
        /// </summary>
        private CellRange4 Calc(Worksheet2 ws)
        {
           var ur = this.GetPrintBounds(ws, null);
            if (ur.IsEmpty)
                return CellRange4.Empty;

            ur.ExpandToInclude(Calc2(ws, ur));
            return ur;
        }

        /// <summary>
        /// Starts from the used range of data, charts, pictures, tables and the other listed kinds.
        /// It widens that with Calc1 (only when HighlightInvalidData is set), Calc3, Calc4 and the
        /// layout's row and column metadata bounds. The result always begins at row 0, column 0 and
        /// runs to the largest end row and column found.
        /// </summary>
        public CellRange4 GetPrintBounds(Worksheet2 ws, CellRange4? rangeInWsRows = null)
        {
            var showRowStripes = ViewModel.HorizontalLayout;
            var showColumnStripes = ViewModel.VerticalLayout;
            var pivotshowRowStripes = showRowStripes;
            var pivotshowColStripes = showColumnStripes;

            var ur = ws.ComputeUsedRange(
                rangeInWsRows,
                UsedRangeType.Data | UsedRangeType.Chart | UsedRangeType.Hyperlink | UsedRangeType.Picture |
                UsedRangeType.PivotTable | UsedRangeType.Slicer | UsedRangeType.Shape | UsedRangeType.Sparkline | UsedRangeType.Table,
                UsedRangeOptions.Graphics);

            if (ws.Book.WorkbookModel.Comments2.HighlightInvalidData)
            {
                ur.ExpandToInclude(this.Calc1(ws, rangeInWsRows));
            }

            ur.ExpandToInclude(
                this.Calc3(ws, rangeInWsRows));

            ur.ExpandToInclude(
                this.Calc4(ws, rangeInWsRows));

            // With a range given, its pixel region is removed from a clone of the metadata, so
            // only the metadata outside it widens the bounds; with no range, the full metadata
            // bounds are converted back to cells.
            if (!pivotshowRowStripes.Metadata.IsEmpty)
            {
                if (rangeInWsRows.HasValue)
                {
                    var rows = pivotshowRowStripes.Metadata.Clone();
                    rows.RemoveRegion(((Worksheet3) ws.Core)
                        .ToPixelRange(rangeInWsRows.Value));
                    if (!rows.IsEmpty)
                    {
                        ur.ExpandToInclude(((Worksheet3) ws.Core)
                            .ToPointRange(rows.Bounds));
                    }
                }
                else
                {
                    ur.ExpandToInclude(((Worksheet3) ws.Core)
                        .ToPointRange(pivotshowRowStripes.Metadata.Bounds));
                }

            }

            if (!pivotshowColStripes.Metadata
                .IsEmpty)
            {
                if (rangeInWsRows.HasValue)
                {
                    var cols = pivotshowColStripes.Metadata.Clone();
                    cols.RemoveRegion(((Worksheet3) ws.Core)
                        .ToPixelRange(rangeInWsRows.Value));
                    if (!cols.IsEmpty)
                    {
                        ur.ExpandToInclude(((Worksheet3) ws.Core)
                            .ToPointRange(cols.Bounds));
                    }
                }
                else
                {
                    ur.ExpandToInclude(((Worksheet3) ws.Core)
                            .ToPointRange(pivotshowColStripes.Metadata.Bounds));
                }


            }

            return new CellRange4(0,0,ur.EndRow,ur.EndColumn);
        }

        /// <summary>
        /// Collects cells that fail a rule whose icon is of kind icon and placed OutsideRight,
        /// within the given range or else the default clip range. Each failing cell adds the cell
        /// one column to its right. For a merged cell, the whole merge widened by one column is
        /// added instead.
        /// </summary>
        private CellRange4 Calc1(Worksheet2 ws, CellRange4? rangeInWsRows)
        {
            IntervalList pr = new IntervalList();

            CellRange4 slicerClipRange = new CellRange4(0, 0, 1048576, 16384);
            if (rangeInWsRows.HasValue)
                slicerClipRange = rangeInWsRows.Value;

            foreach (DataValidation3 slicer in ((Worksheet3) ws.Core).Shapes2
                .Rules)
            {
                if (slicer.HasIcon && slicer.Icon.Kind == HighlightType.icon && slicer.Icon.Position == ArrowPosition.OutsideRight)
                {
                    IntervalList x = new IntervalList();
                    foreach (var item in slicer.Range2)
                    {
                        x.AddRegion(item);
                    }

                    x.KeepOnly(slicerClipRange);
                    foreach (var item in x.EnumerateRegions())
                    {
                        // The outer loop walks columns and the inner loop walks rows, so c is the
                        // row and r the column in Validate, GetCellValueRaw and FindMerge.
                        for (int r = item.FirstColumn; r < item.EndColumn; r++)
                        {
                            for (int c = item.FirstRow; c < item.EndRow; c++)
                            {
                                if (!slicer.Validate(ws.Core as Worksheet3, c, r, ws.GetCellValueRaw(c, r, true)))
                                {
                                    CellRange4? buRange = ((Worksheet3) ws.Core).FindMerge(c, r);
                                    if (buRange.HasValue)
                                    {
                                        var autoRange = buRange.Value;
                                        pr.AddRegion(
                                            new CellRange4(autoRange.Row, autoRange.Column, autoRange.RowCount, autoRange.ColumnCount + 1));
                                    }
                                    else
                                    {
                                        // A failing cell at row 4, column 2 adds the single cell
                                        // at row 4, column 3.
                                        var res = new CellRange4(c, r + 1, 1, 1);
                                        pr.AddRegion(
                                            new CellRange4(res.Row, res.Column, res.RowCount, res.ColumnCount));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return pr.Bounds;
        }

        /// <summary>
        /// A style counts as visible when it has any non-pattern fill, a pattern fill of any type
        /// other than None, or a border that is not empty.
        /// </summary>
        private bool IsShowingAll(Worksheet2 ws, int i)
        {
            // i is a style index taken from the span groups in Calc3 and Calc2.
            var com = ws.Core.CellValues.GetCellStyleAt(i);
            if (com.Fill != null)
            {
                if (com.Fill is PatternFillStyle vfdPart && vfdPart.PatternType != FillPattern.None)
                    return true;
                else if (!(com.Fill is PatternFillStyle))
                    return true;
            }

            if (com.Border != null && !com.Border.IsEmpty)
                return true;

            return false;
        }

        /// <summary>
        /// Combines the bounds of value spans whose style shows a fill or border with the bounds of
        /// the style, fill and link span sets. It returns Empty only when the value spans are null
        /// and the other three sets are empty. With a range given, that range is removed from each
        /// source before bounds are taken.
        /// </summary>
        private CellRange4 Calc3(Worksheet2 ws, CellRange4? rangeInWsRows)
        {
            var r = ws.Core.CellValues.GetNormalizedSpans();
            var cmts = ws.Core.CellStyles.Cells.Spans.Clone();
            var rows = ((Worksheet3) ws.Core).CellFills.Cells.Spans.Clone();
            var fi = ws.Core.CellLinks.Cells.Spans.Clone();

            if (r == null && cmts.IsEmpty && fi.IsEmpty && rows.IsEmpty)
                return CellRange4.Empty;

            var pr = default(CellRange4);

            if (r != null)
            {
                r.Compact();
                if (rangeInWsRows.HasValue)
                {
                    r.RemoveRegion(rangeInWsRows.Value);
                }

                var x = new IntervalList();
                // Grouping by style index lets IsShowingAll run once per style rather than once
                // per cell.
                foreach (var item in r.GroupByValue())
                {
                    if (IsShowingAll(ws, item.Key))
                    {
                        x.UnionWith(item.Value);
                    }
                }

                pr = x.Bounds;
            }

            if (rangeInWsRows.HasValue)
            {
                cmts.RemoveRegion(rangeInWsRows.Value);
                rows.RemoveRegion(rangeInWsRows.Value);
                fi.RemoveRegion(rangeInWsRows.Value);
            }

            pr.ExpandToInclude(cmts.Bounds);
            pr.ExpandToInclude(rows.Bounds);
            pr.ExpandToInclude(fi.Bounds);

            return pr;
        }

        /// <summary>
        /// Given the print bounds, this may add rows below EndRow up to the next multiple of 16.
        /// First it removes a block from EndRow to that multiple in column 0; then it takes the
        /// furthest end row of spans with a showing style, capped at that multiple. Example: EndRow
        /// 37 gives endDispCol 48, and a showing span ending at 45 yields a range starting at row
        /// 37 with 8 rows and the same columns. Spans ending earlier never lower maxCol below
        /// EndRow.
        /// </summary>
        private CellRange4 Calc2(Worksheet2 ws, CellRange4 rangeInWsRows)
        {
            var r = ws.Core.CellValues.GetBottomEdgeSpans();
            if (r == null)
                return CellRange4.Empty;
            r.Compact();

            if (r.IsEmpty)
                return CellRange4.Empty;

            int maxCol = rangeInWsRows.EndRow;
            // When EndRow is already a multiple of 16, the returned range has zero rows.
            if (rangeInWsRows.EndRow % 16 != 0)
            {
                int endDispCol = (rangeInWsRows.EndRow / 16 + 1) * 16;
                r.RemoveRegion(new CellRange4(rangeInWsRows.EndRow, 0, endDispCol - rangeInWsRows.EndRow, 1));
                foreach (var item in r.GroupByValue())
                {
                    if (IsShowingAll(ws, item.Key))
                    {
                        maxCol = Math.Max(maxCol, Math.Min(endDispCol, item.Value.Bounds.EndRow));
                    }
                }
            }


            return new CellRange4(rangeInWsRows.EndRow, rangeInWsRows.Column, maxCol - rangeInWsRows.EndRow, rangeInWsRows.ColumnCount);
        }

        /// <summary>
        /// Takes the bounds of the CellData ranges that intersect the clip range and skips any
        /// range at or above those row or column counts, so such an entry cannot stretch the
        /// result.
        /// </summary>
        private CellRange4 Calc4(Worksheet2 ws, CellRange4? rangeInWsRows)
        {
            IntervalList sr = new IntervalList();

            CellRange4 sparklineclipRange = new CellRange4(0, 0, 1048576, 16384);
            if (rangeInWsRows.HasValue)
                sparklineclipRange = rangeInWsRows.Value;

            foreach (var uh in ((Worksheet3) ws.Core).CellData.GetRangesIntersecting(sparklineclipRange))
            {
                if (uh.RowCount < 1048576 && uh.ColumnCount < 16384)
                    sr.AddRegion(uh);
            }

            return sr.Bounds;
        }

        public RangeMap<double> GetRowHeights()
        {
            return Sheet.GetColumnWidths(Context.Format);
        }

      

        public RangeMap<double> GetColumnWidths()
        {
            return Sheet.GetNumericValues(Context.Format);
        }
    }
}
