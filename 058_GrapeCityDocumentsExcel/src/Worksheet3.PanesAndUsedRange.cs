/*
 * Part of the Worksheet3 class that handles per-cell and per-range formatting, frozen, split and
 * trailing panes, row and column size flags, clearing parts of ranges, the IFormulaContext
 * members, and the sheet's used range. Most single-cell setters first obtain the shared
 * `calculator` from `Workbook2.RenderContext.GetCellStyle(this)` if it is still null, then
 * delegate to it; range setters go through `CellValues` instead. Freeze and split both rebuild
 * `SheetView.PaneState` and replace `SheetView.Selections` with one single-cell selection per
 * visible pane. The used range is built by passing a `RangeBounds` accumulator through one helper
 * per feature flag and then turning its four fields into a `CellRange4`.
 */
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    partial class Worksheet3 : TreeNode, Worksheet4, IWorksheet2, IFormulaContext,
        GrapeCity.Documents.Excel.Drawing.DrawingContext,
        GrapeCity.Documents.Excel.Drawing.IShapeInfo
        , CalcContext3
    {
        #region KTD-864931

        /// <summary>
        /// Sets the number format code at the specified position of worksheet.
        /// </summary>
        /// <param name="row">the row</param>
        /// <param name="column">the column</param>
        /// <param name="value">the number format code.</param>
        public void SetFormatCode(int row, int column, string value)
        {
            // `nameIndex` caches each format code's style index, so `ApplyStyleRecord` runs only
            // the first time a code is seen. This method reads `this.calculator` without the lazy
            // setup the other setters use, so the calculator must already be set. For a new code
            // it must also be a `RangeFormatStore`, or the cast throws `InvalidCastException`.
            if (!nameIndex.ContainsKey(value))
            {
                var st = new CellFormat3();
                st.FormatCode = value;
                // Only the FormatCode part is flagged as applied on the temporary record before it
                // is registered.
                st.AppliedFlags = StyleParts.FormatCode;
                var i = ((RangeFormatStore)this.calculator).Formats.ApplyStyleRecord(0, st, true, false);
                nameIndex.Add(value, i);
            }

            int styleIndex;
            // The lookup always finds the key here, because a missing code was added just above.
            nameIndex.TryGetValue(value, out styleIndex);
            this.calculator.SetCellRange(row, column, styleIndex);
        }

        /// <summary>
        /// Sets the prefix of the cells with the specified string as text rather than number, Boolean or error value.
        /// </summary>
        /// <param name="row">the row</param>
        /// <param name="column">the column</param>
        /// <param name="quotePrefix">true to set the prefix; otherwise, remove the prefix.</param>
        public void SetQuotePrefix(int row, int column, bool quotePrefix)
        {
            // Lazy set-up of the shared calculator; the same guard is repeated in most of the
            // single-cell setters below.
            if (this.calculator == null)
                this.calculator = this.Workbook2.RenderContext.GetCellStyle(this);
            var st = new CellFormat3();
            st.QuotePrefix = quotePrefix;
            // Only the QuotePrefix part is flagged as applied, so the format passed on carries no
            // other style parts.
            st.AppliedFlags = StyleParts.QuotePrefix;
            calculator.SetCellFormatWithFlags(row, column, st, true, false);
        }

        /// <summary>
        /// Builds the same quote-prefix format as SetQuotePrefix but writes it through
        /// ApplyRangeUpdate, that is through `CellValues`. The calculator is still created first
        /// even though this path does not call it.
        /// </summary>
        public void SetQuotePrefixRanges(IEnumerable<CellRange4> ranges, bool quotePrefix)
        {
            if (this.calculator == null)
                this.calculator = this.Workbook2.RenderContext.GetCellStyle(this);
            var st = new CellFormat3();
            st.QuotePrefix = quotePrefix;
            st.AppliedFlags = StyleParts.QuotePrefix;
            this.ApplyRangeUpdate(ranges, st);
        }

        /// <summary>
        /// Passes the raw string to the calculator's `SetRangeLabel` for one cell.
        /// </summary>
        public void SetFormula(int rowIndex, int colIndex, string value)
        {
            if (this.calculator == null)
                this.calculator = this.Workbook2.RenderContext.GetCellStyle(this);
            this.calculator.SetRangeLabel(rowIndex, colIndex, value);
        }

        /// <summary>
        /// Single-cell counterpart of SetRangeValue; the value goes through the calculator instead
        /// of `CellValues`.
        /// </summary>
        public void SetCellValue(int row, int column, CellBorders style)
        {
            if (this.calculator == null)
                this.calculator = this.Workbook2.RenderContext.GetCellStyle(this);
            this.calculator.SetCellValueAt(row, column, style);
        }

        /// <summary>
        /// Applies a partial format to one cell and then keeps dependent data in step with it. With
        /// the Font flag set, the font is also merged into every non-null rich-text run of the
        /// cell. With the FormatCode flag set, drawing objects are updated for this cell, but only
        /// while `DrawingObjects.IsDirty` is true.
        /// </summary>
        public void ApplyCellUpdate(int row, int column, CellFormat3 style, bool sharedStyle = true)
        {
            // `CellData.ResetBook` is called before the calculator is looked up or used.
            this.CellData.ResetBook();
            if (this.calculator == null)
                this.calculator = this.Workbook2.RenderContext.GetCellStyle(this);
            this.calculator.SetCellFormatWithFlags(row, column, style, sharedStyle, false);
            if ((style.AppliedFlags & StyleParts.Font) == StyleParts.Font)
            {
                // `gp` is the key the workbook's `CellFormats` uses to look up this cell's
                // rich-text runs.
                var gp = this.CellData.GetTextId(row, column);
                if (this.Workbook2.CellFormats.HasRuns(gp))
                {
                    //apply the font to the rich text runs of the cell
                    foreach (RichTextRun item in this.Workbook2.CellFormats.GetRuns(gp))
                    {
                        // Runs may contain null entries; those are skipped rather than merged.
                        if (item != null)
                            item.Font.Merge(style.Font, true);
                    }
                    // The format is read back once the runs have changed; the returned value is
                    // not used.
                    this.calculator.GetCellFormatAt(row, column);
                }
            }
            if ((style.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode)
            {
                // A one-row, one-column `CellRange4` at (row, column) is the only range handed to
                // `ApplyToCells`.
                if (this.DrawingObjects.IsDirty)
                    this.DrawingObjects.ApplyToCells(new List<CellRange4>() { new CellRange4(row, column, 1, 1) }, style);
            }
        }

        /// <summary>
        /// Range form of ApplyCellUpdate. It writes the style through `CellValues.SetRangeStyle`
        /// and, for a FormatCode change, calls `DrawingObjects.ApplyToCells` without checking
        /// `IsDirty`. Rich-text runs are not touched on this path.
        /// </summary>
        public void ApplyRangeUpdate(IEnumerable<CellRange4> ranges,
            CellFormat3 style, bool sharedStyle = true)
        {
            this.CellValues.SetRangeStyle(ranges, style, sharedStyle);
            if ((style.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode)
            {
                this.DrawingObjects.ApplyToCells(ranges, style);
            }
        }

        /// <summary>
        /// Writes the same value object to every range and passes the workbook's `RecalcOnOpen`
        /// setting along.
        /// </summary>
        public void SetRangeValue(IEnumerable<CellRange4> ranges, CellBorders style, bool sharedStyle = true)
        {
            this.CellValues.SetRangeValues(ranges, style, sharedStyle, this.Workbook2.RecalcOnOpen);
        }

        /// <summary>
        /// Single-cell form of SetRangeValue, also passing `RecalcOnOpen`, through the lazily
        /// created calculator.
        /// </summary>
        public void SetValueWithContext(int row, int column, CellBorders style, bool sharedStyle = true)
        {
            if (this.calculator == null)
                this.calculator = this.Workbook2.RenderContext.GetCellStyle(this);
            this.calculator.SetCellValueWithFlags(row, column, style, sharedStyle, this.Workbook2.RecalcOnOpen);
        }

        #endregion

        #region freeze panes

        /// <summary>
        /// Reports `SheetView.FrozenColumnEnd` when the pane state is Frozen or FrozenSplit. It is
        /// 0 when there is no pane state or the pane is only split, so a split pane never counts as
        /// frozen here.
        /// </summary>
        public int FreezeRow
        {
            get
            {
                var pane = this.SheetView.PaneState;
                if (pane != null)
                {
                    if (pane.State == PaneState.Frozen ||
                        pane.State == PaneState.FrozenSplit)
                        return SheetView.FrozenColumnEnd;
                }
                return 0;
            }
        }

        /// <summary>
        /// Mirror of FreezeRow: returns `SheetView.FrozenRowEnd` for Frozen or FrozenSplit panes
        /// and 0 otherwise.
        /// </summary>
        public int FreezeColumn
        {
            get
            {
                var pane = this.SheetView.PaneState;
                if (pane != null)
                {
                    if (pane.State == PaneState.Frozen ||
                        pane.State == PaneState.FrozenSplit)
                        return SheetView.FrozenRowEnd;
                }
                return 0;
            }
        }

        /// <summary>
        /// Freezes the sheet at the given grid row and column, or removes the freeze when both are
        /// 0. It does nothing when both values equal the current FreezeRow and FreezeColumn. That
        /// comparison runs before negatives are clamped, so (-1, -1) on an unfrozen sheet still
        /// passes it, becomes (0, 0) and resets the selections.
        /// </summary>
        public void FreezePanes(int gridRow, int gridColumn)
        {
            var _FreezeRow = this.FreezeRow;
            var _FreezeColumn = this.FreezeColumn;
            if (gridRow != _FreezeRow || gridColumn != _FreezeColumn)
            {
                if (gridRow < 0)
                    gridRow = 0;
                if (gridColumn < 0)
                    gridColumn = 0;
                var view = this.SheetView;
                if (gridRow != 0 || gridColumn != 0)
                {
                    view.Selections.Clear();
                    // The margins are assigned back through the view's own setter before the new
                    // pane state is built.
                    view.Margins = view.Margins;
                    view.PaneState = new FrozenPane();
                    view.PaneState.State = PaneState.Frozen;
                    // The offsets are measured from the view margins and clamped at 0. Example:
                    // Margins (2, 1) with gridRow 5 and gridColumn 3 gives RowOffset 3 - 1 = 2,
                    // ColumnOffset 5 - 2 = 3 and Anchor (5, 3).
                    view.PaneState.RowOffset = gridColumn - view.Margins.Second < 0 ? 0 : gridColumn - view.Margins.Second;
                    view.PaneState.ColumnOffset = gridRow - view.Margins.First < 0 ? 0 : gridRow - view.Margins.First;
                    view.PaneState.Anchor = new IntPair { First = gridRow, Second = gridColumn };

                    // The corner follows from which offsets are zero. Only ColumnOffset set gives
                    // a bottom-left pane with two selections. Only RowOffset set gives a top-right
                    // pane with two selections. Any other case gives four selections and a
                    // bottom-right corner, including both offsets 0 because the grid position lies
                    // at or before the margins.
                    if (view.PaneState.RowOffset == 0 && view.PaneState.ColumnOffset != 0)
                    {
                        view.PaneState.Corner = PaneRegion.BottomLeft;
                        var tl = new SheetSelection();
                        tl.Corner = PaneRegion.TopLeft;
                        // The top-left pane's selection is the single cell at the margin origin;
                        // the caller's previous selection is not kept on this path.
                        tl.Region = new IntPair { First = view.Margins.First, Second = view.Margins.Second };
                        tl.Cells = new List<CellRange4>() { new CellRange4(tl.Region.First, tl.Region.Second, 1, 1) };
                        view.Selections.Add(tl);

                        var tr = new SheetSelection();
                        tr.Corner = PaneRegion.BottomLeft;
                        // The lower pane starts at the anchor row and the left margin column.
                        tr.Region = new IntPair { First = view.PaneState.Anchor.First, Second = view.Margins.Second };
                        tr.Cells = new List<CellRange4>() { new CellRange4(tr.Region.First, tr.Region.Second, 1, 1) };
                        view.Selections.Add(tr);
                    }
                    else if (view.PaneState.RowOffset != 0 && view.PaneState.ColumnOffset == 0)
                    {
                        view.PaneState.Corner = PaneRegion.TopRight;
                        var tl = new SheetSelection();
                        tl.Corner = PaneRegion.TopLeft;
                        tl.Region = new IntPair { First = view.Margins.First, Second = view.Margins.Second };
                        tl.Cells = new List<CellRange4>() { new CellRange4(tl.Region.First, tl.Region.Second, 1, 1) };
                        view.Selections.Add(tl);
                        var tr = new SheetSelection();
                        tr.Corner = PaneRegion.TopRight;
                        // The right pane starts at the margin row and the anchor column.
                        tr.Region = new IntPair { First = view.Margins.First, Second = view.PaneState.Anchor.Second };
                        tr.Cells = new List<CellRange4>() { new CellRange4(tr.Region.First, tr.Region.Second, 1, 1) };
                        view.Selections.Add(tr);
                    }
                    else
                    {
                        // With four panes, each pane selects the single cell where it begins: the
                        // margins, (margin row, anchor column), (anchor row, margin column) and
                        // the anchor itself.
                        view.PaneState.Corner = PaneRegion.BottomRight;
                        var tl = new SheetSelection();
                        tl.Corner = PaneRegion.TopLeft;
                        tl.Region = new IntPair { First = view.Margins.First, Second = view.Margins.Second };
                        tl.Cells = new List<CellRange4>() { new CellRange4(tl.Region.First, tl.Region.Second, 1, 1) };
                        view.Selections.Add(tl);
                        var tr = new SheetSelection();
                        tr.Corner = PaneRegion.TopRight;
                        tr.Region = new IntPair { First = view.Margins.First, Second = view.PaneState.Anchor.Second };
                        tr.Cells = new List<CellRange4>() { new CellRange4(tr.Region.First, tr.Region.Second, 1, 1) };
                        view.Selections.Add(tr);
                        var bl = new SheetSelection();
                        bl.Corner = PaneRegion.BottomLeft;
                        bl.Region = new IntPair { First = view.PaneState.Anchor.First, Second = view.Margins.Second };
                        bl.Cells = new List<CellRange4>() { new CellRange4(bl.Region.First, bl.Region.Second, 1, 1) };
                        view.Selections.Add(bl);
                        var br = new SheetSelection();
                        br.Corner = PaneRegion.BottomRight;
                        br.Region = new IntPair { First = view.PaneState.Anchor.First, Second = view.PaneState.Anchor.Second };
                        br.Cells = new List<CellRange4>() { new CellRange4(br.Region.First, br.Region.Second, 1, 1) };
                        view.Selections.Add(br);
                    }
                }
                else
                {
                    //save selection before the paning
                    var os = this.Selection.Cells;
                    // The current cells and region are read before `Selections.Clear`, so the
                    // single selection rebuilt below still holds them.
                    var oa = this.Selection.Region;
                    // Clearing the pane state returns the view to one unfrozen pane; the restored
                    // selection gets no Corner.
                    view.PaneState = null;
                    view.Selections.Clear();
                    var tl = new SheetSelection();
                    tl.Cells = os;
                    tl.Region = oa;
                    view.Selections.Add(tl);
                }
            }
        }

        /// <summary>
        /// Acts only when FreezeRow or FreezeColumn is non-zero. While the view is merely split
        /// both read 0, so this leaves a split pane in place.
        /// </summary>
        public void UnfreezePanes()
        {
            this.FreezePanes(0, 0);
        }

        /// <summary>
        /// Gets the grid row of the trailing pane.
        /// </summary>
        public int FreezeTrailingRow
        {
            // The trailing pane position is kept in `SheetView.CurrentRow`.
            get
            {
                return this.SheetView.CurrentRow;
            }
        }

        /// <summary>
        /// Gets the grid column of the trailing pane.
        /// </summary>
        public int FreezeTrailingColumn
        {
            get
            {
                // The trailing pane column is kept in `SheetView.CurrentColumn`.
                return this.SheetView.CurrentColumn;
            }
        }

        /// <summary>
        /// Stores the values as given, with no clamping and no change to selections or pane state.
        /// </summary>
        public void FreezeTrailingPanes(int gridRow, int gridColumn)
        {
            this.SheetView.CurrentColumn = gridColumn;
            this.SheetView.CurrentRow = gridRow;
        }

        public void UnfreezeTrailingPanes()
        {
            // Trailing panes are cleared by resetting both stored positions to 0.
            this.FreezeTrailingPanes(0, 0);
        }

        /// <summary>
        /// Gets or sets the frozen line color of this worksheet view.
        /// </summary>
        public Color FrozenLineColor {
            get
            {
                // The color is kept in `SheetView.PrintOrder` as a `Color2` and converted with
                // explicit casts in both directions.
                return (Color)this.SheetView.PrintOrder;
            }
            set
            {
                SheetView.PrintOrder = (Color2)value;
            }
        }

        /// <summary>
        /// This reports a value only for a split (not frozen) pane. Frozen panes report 0 here.
        /// </summary>
        public int SplitRow
        {
            get
            {
                // Only a Split pane reports a row. Its stored `ColumnOffset` is integer-divided by
                // 20 and handed to `FindRowIndex` in screen units, and one is subtracted. Example:
                // ColumnOffset 600 gives FindRowIndex(30) - 1.
                var pane = this.SheetView.PaneState;
                if (pane != null && pane.State == PaneState.Split)
                {
                    return this.FindRowIndex(pane.ColumnOffset / 20, ExportFormat.Screen) - 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Counterpart of SplitRow for a Split pane. It uses `RowOffset / 20` with
        /// `FindColumnIndex`, and it does not subtract one.
        /// </summary>
        public int SplitColumn
        {
            get
            {
                var pane = this.SheetView.PaneState;
                if (pane != null && pane.State == PaneState.Split)
                {
                    return this.FindColumnIndex(pane.RowOffset / 20, ExportFormat.Screen);
                }
                return 0;
            }
        }

        /// <summary>
        /// Splits the view at a count of rows and columns past the margins, or removes the split
        /// when both are 0. The early comparison is made against SplitRow and SplitColumn, which
        /// are derived back from the stored offsets. Unlike FreezePanes, the anchor here is
        /// relative: it is the margins plus the grid counts.
        /// </summary>
        public void SplitPanes(int gridRow, int gridColumn)
        {
            var splitRow = this.SplitRow;
            var splitColumn = this.SplitColumn;
            if (gridRow != splitRow ||
                gridColumn != splitColumn)
            {
                if (gridRow < 0)
                    gridRow = 0;
                if (gridColumn < 0)
                    gridColumn = 0;
                var view = this.SheetView;
                if (gridRow != 0 || gridColumn != 0)
                {
                    // The current selection is captured before `Selections.Clear`; the top-left
                    // pane keeps it instead of being reset to a single cell.
                    var os = this.Selection.Cells;
                    var oa = this.Selection.Region;
                    view.Selections.Clear();
                    view.PaneState = new FrozenPane();
                    view.PaneState.State = PaneState.Split;
                    // The offset is derived from the summed sizes, scaled by 72/96 and by 20, and
                    // then 390 is added. Example: a summed size of 192 gives 192 / 96 * 72 * 20 =
                    // 2880, plus 390 = 3270. A gridColumn of 0 yields 0 instead.
                    view.PaneState.RowOffset = gridColumn == 0 ? 0 : (int)((double)this.GetRowsHeight(
                        ExportFormat.Screen, view.Margins.Second, gridColumn, false) / 96 * 72 * 20) + 390;
                    // The summed heights from the top margin through `gridRow + 1` are multiplied
                    // by 20 and truncated. A gridRow of 0 yields 0.
                    view.PaneState.ColumnOffset = gridRow == 0 ? 0 :
                        (int)(this.SumRowHeights(view.Margins.First, gridRow + 1) * 20);
                    // Example: Margins (2, 1) with gridRow 3 and gridColumn 0 anchors at (5, 1).
                    // RowOffset is then 0, so the bottom-left branch below is taken.
                    view.PaneState.Anchor = new IntPair { First = view.Margins.First + gridRow, Second = view.Margins.Second + gridColumn };

                    // The branch choice matches FreezePanes. Here the top-left pane reuses the
                    // saved selection, while every other pane selects the single cell where it
                    // starts.
                    if (view.PaneState.RowOffset == 0 && view.PaneState.ColumnOffset != 0)
                    {
                        view.PaneState.Corner = PaneRegion.BottomLeft;
                        var tl = new SheetSelection();
                        tl.Corner = PaneRegion.TopLeft;
                        tl.Region = oa;
                        tl.Cells = os;
                        view.Selections.Add(tl);
                        var tr = new SheetSelection();
                        tr.Corner = PaneRegion.BottomLeft;
                        tr.Region = new IntPair { First = view.PaneState.Anchor.First, Second = view.Margins.Second };
                        tr.Cells = new List<CellRange4>() { new CellRange4(tr.Region.First, tr.Region.Second, 1, 1) };
                        view.Selections.Add(tr);
                    }
                    else if (view.PaneState.RowOffset != 0 && view.PaneState.ColumnOffset == 0)
                    {
                        view.PaneState.Corner = PaneRegion.TopRight;
                        var tl = new SheetSelection();
                        tl.Corner = PaneRegion.TopLeft;
                        tl.Region = oa;
                        tl.Cells = os;
                        view.Selections.Add(tl);
                        var tr = new SheetSelection();
                        tr.Corner = PaneRegion.TopRight;
                        tr.Region = new IntPair { First = view.Margins.First, Second = view.PaneState.Anchor.Second };
                        tr.Cells = new List<CellRange4>() { new CellRange4(tr.Region.First, tr.Region.Second, 1, 1) };
                        view.Selections.Add(tr);
                    }
                    else
                    {
                        view.PaneState.Corner = PaneRegion.BottomRight;
                        var tl = new SheetSelection();
                        tl.Corner = PaneRegion.TopLeft;
                        tl.Region = oa;
                        tl.Cells = os;
                        view.Selections.Add(tl);
                        var tr = new SheetSelection();
                        tr.Corner = PaneRegion.TopRight;
                        tr.Region = new IntPair { First = view.Margins.First, Second = view.PaneState.Anchor.Second };
                        tr.Cells = new List<CellRange4>() { new CellRange4(tr.Region.First, tr.Region.Second, 1, 1) };
                        view.Selections.Add(tr);
                        var bl = new SheetSelection();
                        bl.Corner = PaneRegion.BottomLeft;
                        bl.Region = new IntPair { First = view.PaneState.Anchor.First, Second = view.Margins.Second };
                        bl.Cells = new List<CellRange4>() { new CellRange4(bl.Region.First, bl.Region.Second, 1, 1) };
                        view.Selections.Add(bl);
                        var br = new SheetSelection();
                        br.Corner = PaneRegion.BottomRight;
                        br.Region = new IntPair { First = view.PaneState.Anchor.First, Second = view.PaneState.Anchor.Second };
                        br.Cells = new List<CellRange4>() { new CellRange4(br.Region.First, br.Region.Second, 1, 1) };
                        view.Selections.Add(br);
                    }
                }
                else
                {
                    //save selection before the paning
                    var os = this.Selection.Cells;
                    // The selection is read before the clear, so the single unsplit pane keeps it.
                    var oa = this.Selection.Region;
                    view.PaneState = null;
                    view.Selections.Clear();
                    var tl = new SheetSelection();
                    tl.Cells = os;
                    tl.Region = oa;
                    view.Selections.Add(tl);
                }
            }
        }

        public void UnsplitPanes()
        {
            // Acts only when the pane is in the Split state, because SplitRow and SplitColumn read
            // 0 otherwise.
            this.SplitPanes(0, 0);
        }
        #endregion

        #region hide/unhide rows/columns

        /// <summary>
        /// True when every range covers only default-size lines. Rows are checked on `ColumnAxis`
        /// with Row and RowCount, and columns on `ColumnAxis2` with Column and ColumnCount. The
        /// loop stops at the first range that fails, and an empty sequence yields true.
        /// </summary>
        public bool AllLineFlagsSet(IEnumerable<CellRange4> ranges, bool isRow)
        {
            var hidden = true;
            foreach (var item in ranges)
            {
                if (isRow)
                {
                    if (this.ColumnAxis.HasDefaultSize(item.Row, item.RowCount) == true)
                        continue;
                    else
                    {
                        hidden = false;
                        break;
                    }
                }
                else
                {
                    if (this.ColumnAxis2.HasDefaultSize(item.Column, item.ColumnCount) == true)
                        continue;
                    else
                    {
                        hidden = false;
                        break;
                    }
                }
            }
            return hidden;
        }

        /// <summary>
        /// Calls `RemoveSizeAndWrap` on the row or column axis for each range, using the same axis
        /// choice as AllLineFlagsSet.
        /// </summary>
        public void SetLineFlags(IEnumerable<CellRange4> ranges, bool isRow)
        {
            foreach (var item in ranges)
            {
                if (isRow)
                {
                    this.ColumnAxis.RemoveSizeAndWrap(item.Row, item.RowCount);
                }
                else
                {
                    this.ColumnAxis2.RemoveSizeAndWrap(item.Column, item.ColumnCount);
                }
            }
        }

        /// <summary>
        /// Does work only when the Content bit is set. UpdateRangeParts calls it before any part of
        /// the ranges is cleared.
        /// </summary>
        private void NotifyContentRanges(IEnumerable<CellRange4> ranges,
            WorksheetUpdateParts copyOptions)
        {
            if ((copyOptions & WorksheetUpdateParts.Content) == WorksheetUpdateParts.Content)
            {
                this.DataTables.ValidateNoPartialOverlap(ranges);
            }
        }

        #endregion

        public void ResetCaches()
        {
            // Delegates to `CellValues.Recalculate`.
            this.CellValues.Recalculate();
        }

        /// <summary>
        /// Clears the parts of the ranges picked by the flag bits. All the work runs inside one
        /// calculation scope that is disposed when the method ends.
        /// </summary>
        public void UpdateRangeParts(IEnumerable<CellRange4> ranges, WorksheetUpdateParts clearOptions = WorksheetUpdateParts.All, bool suspendNotification = true)
        {
            using (var disp = this.Workbook2.CalculationEngine.CreateCalcScope(true, true))
            {
                this.NotifyContentRanges(ranges, clearOptions);
                // A non-list sequence is copied to a list once. Calls given `calcRanges` share
                // that list, while calls given `ranges` enumerate the caller's sequence
                // themselves.
                var calcRanges = ranges is IList<CellRange4> ? ranges as IList<CellRange4> : ranges.ToList();
                if ((clearOptions & WorksheetUpdateParts.Content) == WorksheetUpdateParts.Content)
                {
                    foreach (var item in calcRanges)
                    {
                        // `suspendNotification` is passed as AddRangeRegion's `updateDirty`, so
                        // with the default true each cleared range is also refreshed.
                        this.AddRangeRegion(item.Row, item.Column, item.RowCount, item.ColumnCount, suspendNotification);
                    }
                    this.Tables.ApplyTables(ranges, suspendNotification, false);
                    this.DataTables.RemoveTablesIntersecting(ranges);
                    this.CellData2.Remove(ranges);
                }

                if ((clearOptions & WorksheetUpdateParts.Style) == WorksheetUpdateParts.Style)
                {
                    // The Style bit clears values, styles, links and fills for the ranges, and the
                    // rules kept in `cellStore2` when that store exists.
                    this.CellValues.ClearRanges(calcRanges);
                    this.CellStyles.ClearRects(calcRanges);
                    this.CellLinks.ClearRects(calcRanges);
                    this.CellFills.ClearRects(calcRanges);
                    if (this.cellStore2 != null)
                        this.cellStore2.RemoveRulesIn(ranges);
                }

                if ((clearOptions & WorksheetUpdateParts.Span) == WorksheetUpdateParts.Span)
                {
                    this.CellData.RemoveRanges(calcRanges);
                }
                // The Format and Content bits both reach this block, which can turn off the auto
                // filter and always clears borders.
                if ((clearOptions & WorksheetUpdateParts.Format) == WorksheetUpdateParts.Format ||
                    (clearOptions & WorksheetUpdateParts.Content) == WorksheetUpdateParts.Content)
                {
                    if (this.AutoFilterMode)
                    {
                        // `r` is the auto filter's first row: one row tall and as wide as the
                        // filter. Example: for a filter on A1:D10, clearing A1:Z5 contains that
                        // row and turns filtering off, while clearing B1:D5 leaves column A
                        // outside and keeps it.
                        var r = new CellRange4(this.NamedRanges.AutoFilter.Range.FirstRow, this.NamedRanges.AutoFilter.Range.FirstColumn, 1, this.NamedRanges.AutoFilter.Range.ColumnCount);
                        foreach (var item in calcRanges)
                        {
                            if (item.Contains(r))
                                this.AutoFilterMode = false;
                        }
                    }
                    this.Borders.ClearRects(calcRanges);
                }

                // Runs only when the options equal All exactly. Styles, fills and links are
                // cleared here as well, so these calls can repeat what the Style block did.
                if (clearOptions == WorksheetUpdateParts.All)
                {
                    if (this.dataService != null)
                        this.dataService.RemoveRanges(ranges);
                    if (this.filters != null)
                        this.filters.RemoveSparklinesIn(ranges);
                    this.Pivots.ClearRects(calcRanges);
                    this.Sparklines.ClearRects(calcRanges);
                    this.CellStyles.ClearRects(calcRanges);
                    this.ChartObjects.ClearRects(calcRanges);
                    this.CellFills.ClearRects(calcRanges);
                    this.CellLinks.ClearRects(calcRanges);
                    this.Filters.DeselectRanges(calcRanges);
                }
            }
        }



        public void NotifyFormatChanged(IEnumerable<CellRange4> ranges)
        {
            // Only the rules held by `cellStore2` are removed, and only if that store exists.
            if (this.cellStore2 != null)
                this.cellStore2.RemoveRulesIn(ranges);
        }

        public void RefreshRangeStyles(IEnumerable<CellRange4> ranges)
        {
            // Delegates to `CellValues.ClearRanges` for each range.
            this.CellValues.ClearRanges(ranges);
        }

        /// <summary>
        /// Clears the cell data in the rectangle, refreshes its value with a null argument, and
        /// refreshes the cells only when `updateDirty` is true.
        /// </summary>
        public void AddRangeRegion(int row, int column, int rowSpan, int columnSpan, bool updateDirty = true)
        {
            this.CellData.ClearRange(row, column, rowSpan, columnSpan, true);
            RefreshValue(new CellRange4(row, column, rowSpan, columnSpan), null);
            if (updateDirty)
                this.RefreshCell(row, column, rowSpan, columnSpan);
        }

        public void AddPicture(Stream bitmap, string type, double left, double top, double width, double height)
        {
            ImageType imageType;
            // The switch is case-sensitive and matches only the lowercase strings listed, so "PNG"
            // ends in the NotSupportedException. "jpg" and "jpeg" map to separate image types.
            switch (type)
            {
                case "png":
                    imageType = ImageType.PNG;
                    break;
                case "jpg":
                    imageType = ImageType.JPG;
                    break;

                case "jpeg":
                    imageType = ImageType.JPEG;
                    break;

                case "emf":
                    imageType = ImageType.EMF;
                    break;

                default:
                    throw new NotSupportedException(ResourceStrings.ExceptionJsonInvalidImageFormat2 + type.ToLowerInvariant());
            }
            // The stream is passed straight to the shape collection with the final argument false.
            this.Shapes.AddPictureFromStream(
                bitmap, imageType, left, top, width, height, false);
        }

        public void ClearSpanCache()
        {
            // Marks all of the cell data dirty at once; Dirty does the same for selected ranges
            // only.
            this.CellData.MarkAllDirty();
        }

        public void Dirty(IEnumerable<CellRange4> ranges)
        {
            this.CellData.MarkRangesDirty(ranges);
        }

        public void InvalidateLayout()
        {
            // Clears all cell data, invalidates both axes, and compacts the calculator only if one
            // has been created.
            this.CellData.ClearAll();

            this.ColumnAxis2.Invalidate();
            this.ColumnAxis.Invalidate();

            if (null != this.calculator)
            {
                this.calculator.Compact();
            }
        }

        public Worksheet5 Calculator
        {
            get
            {
                // The model is created on first read from the workbook's sheet model, using
                // `this.Cells`, and is owned by this sheet. Every read also calls `ResetBook` on
                // it, not just the first.
                if (null == this.sheetModel)
                {
                    this.sheetModel = this.Workbook2.SheetModel.CreateWorksheet(this.Cells);
                    this.sheetModel.Owner = this;
                }
                this.sheetModel.ResetBook();
                return this.sheetModel;
            }
            set
            {
                // Setting null makes the next read create a fresh model; a non-null value has its
                // Owner set to this sheet.
                this.sheetModel = value;
                if (this.sheetModel != null)
                    this.sheetModel.Owner = this;
            }
        }

        public CellFormulas Shapes4
        {
            get
            {
                // Created lazily around this sheet; assigning null makes the next read create a
                // new one.
                if (null == this.layout)
                {
                    this.layout = new CellFormulas(this);
                }
                return this.layout;
            }
            set
            {
                this.layout = value;
            }
        }

        /// <summary>
        /// Looks up the conditional format result for one cell. It collects the index of each rule
        /// in `Cells2.Rules` whose AppliesTo intersects the cell, once per rule because of the
        /// break. Example: rules 0 and 2 apply, so tableIds is [0, 2]. It returns null when no rule
        /// applies or the combined result has no parts.
        /// </summary>
        public ConditionalFormatRule FindPivotTable(int row, int column)
        {
            var cell = new CellRange4(row, column, 1, 1);
            IList<int> tableIds = new List<int>();
            for (int i = 0, c = this.Cells2.Rules.Count; i < c; i++)
            {
                foreach (CellRange4 item in this.Cells2.Rules[i].AppliesTo)
                {
                    if (cell.Intersects(item))
                    {
                        tableIds.Add(i);
                        break;
                    }
                }
            }

            if (tableIds.Count == 0)
                return null;

            // The cell's value is read here and passed to the rule evaluation.
            var table = this.Cells2.GetCellFormatFromRules(tableIds, row, column, this.GetValue(row, column, false, true));
            if (table.Parts == ConditionalFormatKinds.None)
                return null;
            return table;
        }

        # region IFormulaContext interface
        Worksheet5 IFormulaContext.GetCell(CellKind at)
        {
            // Cell maps to the parent's cell data, RowHeader to the previous sheet's, and
            // ColumnHeader to the next sheet's. A missing neighbour sheet or any other kind
            // returns null.
            switch (at)
            {
                case CellKind.Cell:
                    return this.Parent.CellData;
                case CellKind.RowHeader:
                    return this.PreviousSheet == null ? null : this.PreviousSheet.CellData;
                case CellKind.ColumnHeader:
                    return this.NextSheet == null ? null : this.NextSheet.CellData;
                default:
                    return null;
            }
        }

        void IFormulaContext.ApplyFormat(IntervalList sv)
        {
            // The new interval list is stored first, so the loop below refreshes the regions of
            // the value just applied.
            this.Selection2 = sv;
            var cm = this.CalculationOptions;
            cm.InvalidateIndexSet(sv);
            cm.NotifyRangesChanged(sv, true);
            foreach (var range in this.Selection2.EnumerateRegions())
            {
                this.RefreshCell(range.Row, range.Column, range.RowCount, range.ColumnCount);
            }
        }

        /// <summary>
        /// Delegates to `Tables.GetDisplayValue` with the given table and column.
        /// </summary>
        string IFormulaContext.GetFormula(int table, int column)
        {
            return this.Tables.GetDisplayValue(table, column);
        }

        CellRange4 IFormulaContext.GetRange(string name)
        {
            // Searches the tables of every sheet in workbook order with an exact string
            // comparison. It returns the first match's data body range, or `CellRange4.Empty` when
            // the name is not found.
            foreach (Worksheet3 item in this.Workbook2.Sheets)
            {
                foreach (TableModel table in item.Tables.Tables)
                {
                    if (table.Name == name)
                        return table.DataBodyRange;
                }
            }
            return CellRange4.Empty;
        }

        /// <summary>
        /// Returns each table's full Range on this sheet only; the list is empty when the sheet has
        /// no tables.
        /// </summary>
        IList<CellRange4> IFormulaContext.GetSelectedRanges()
        {
            List<CellRange4> ranges = new List<CellRange4>();
            foreach (TableModel item in this.Tables.Tables)
            {
                ranges.Add(item.Range);
            }
            return ranges;
        }

        /// <summary>
        /// Like GetSelectedRanges, but collects each table's TotalsRange.
        /// </summary>
        IList<CellRange4> IFormulaContext.GetRanges()
        {
            List<CellRange4> ranges = new List<CellRange4>();
            foreach (TableModel item in this.Tables.Tables)
            {
                ranges.Add(item.TotalsRange);
            }
            return ranges;
        }

        void IFormulaContext.SetText(int row, int column, string value)
        {
            this.CellValues.SetCellString(row, column, value);
        }

        string IFormulaContext.GetText2(int row, int column)
        {
            // Reads the format code through `CellValues`; GetDisplayText uses the same helper with
            // the sheet's worksheet range.
            return GetStringAt(this.CellValues, row, column);
        }

        string IFormulaContext.GetDisplayText(int row, int column)
        {
            return GetStringAt(this.GetWorksheetRange(), row, column);
        }

        /// <summary>
        /// A `RangeFormatStore` gives the cell's uniform format index directly, and any other
        /// source uses `GetRangeCount` on a one-cell range. An index of 0 or less returns the
        /// static `sheetTypeName`; otherwise the format code at that index in `NumberFormats` is
        /// returned.
        /// </summary>
        private static string GetStringAt(IWorksheetRange styles, int row, int column)
        {
            int isi;
            if (styles is RangeFormatStore)
            {
                isi = ((RangeFormatStore)styles).GetUniformCellFormat(row, column);
            }
            else
            {
                var range = new CellRange4(row, column, 1, 1);
                isi = styles.GetRangeCount(range);
            }
            if (isi <= 0)
                return sheetTypeName;
            return styles.Formats.NumberFormats[isi].FormatCode;
        }

        RunList<string> IFormulaContext.GetStrings(CellRange4 a)
        {
            return GetRichText(this.GetWorksheetRange(), a);
        }

        /// <summary>
        /// Only a `RangeFormatStore` can supply the number formats; any other source returns null,
        /// which callers must handle.
        /// </summary>
        private static RunList<string> GetRichText(IWorksheetRange styles, CellRange4 a)
        {
            if (styles is RangeFormatStore)
            {
                return ((RangeFormatStore)styles).GetNumberFormats(a);
            }
            return null;
        }

        /// <summary>
        /// Reads `this.calculator.Sheet` without the lazy setup used elsewhere, so the calculator
        /// must already exist. The format code is parsed with the workbook culture, and the first
        /// test that matches decides the result.
        /// </summary>
        ParsedValueKind IFormulaContext.CreateValue(string formatCode, double value)
        {
            var fType = this.calculator.Sheet.GetFormatter(formatCode, this.Workbook2.Culture).GetSectionInfo();
            // Both the section's zero test and `value < 1` must hold for TimeSpan. A value of 1 or
            // more falls through to the negative test.
            if (fType.IsZero(value) && value < 1d)
            {
                return ParsedValueKind.TimeSpan;
            }
            else if (fType.IsNegative(value))
            {
                return ParsedValueKind.DateTime;
            }

            return ParsedValueKind.Double;
        }

        RunList<int> IFormulaContext.GetIndices()
        {
            // Returns the resolved format runs of `CellValues`.
            return this.CellValues.ResolvedFormats;
        }

        RangeSet IFormulaContext.GetSheetInfo()
        {
            // Returns the hidden runs of the row axis.
            return this.ColumnAxis.HiddenRuns;
        }

        IntPair IFormulaContext.ActiveCell
        {
            get { return this.Selection.Region; }
        }

        void IFormulaContext.SetValue(string name, int column, string value)
        {
            // `column` is a sheet column, changed to a table column by subtracting the table's
            // first column. Example: a table starting at column 3 with column 5 updates
            // Columns[2]. Only the first table with the name is changed, and nothing happens when
            // no table has it.
            foreach (Worksheet3 item in this.Workbook2.Sheets)
            {
                foreach (TableModel table in item.Tables.Tables)
                {
                    if (table.Name == name)
                    {
                        var col = table.Columns[column - table.Range.FirstColumn];
                        col.DataFormulaText = value;
                        col.ResolveFormulas();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// True when the sheet-level filter mode is on or any table's auto filter is in filter
        /// mode.
        /// </summary>
        public bool IsCalculating()
        {
            //check filter mode
            if (this.NamedRanges.FilterMode == true)
                return true;
            foreach (TableModel item in this.Tables.Tables)
            {
                if (item.AutoFilter.FilterMode == true)
                    return true;
            }
            return false;
        }
        #endregion

        public GrapeCity.Documents.Excel.Drawing.IRange2 CreateUsedRangeView(UsedRangeType range)
        {
            // Wraps the full used range for the given flags, with no limiting range, in a
            // cell-based range view.
            return new CellRange3(this, this.GetUsedRange(range, null), ResizeUnit.Cell);
        }

        /// <summary>
        /// Each set flag widens the accumulator with one feature's extent, limited to `usedRange`
        /// when one is given. StartRow holds the smallest first row and StartColumn the largest end
        /// row. EndRow holds the smallest first column and EndColumn the largest end column. The
        /// sentinels are MaxValue for the minima and MinValue for the maxima.
        /// </summary>
        public CellRange4 GetUsedRange(UsedRangeType range, CellRange4? usedRange, UsedRangeOptions serializationMode = UsedRangeOptions.Default)
        {
            var result = CellRange4.Empty;
            var ur = new RangeBounds() { StartRow = int.MaxValue, StartColumn = int.MinValue, EndRow = int.MaxValue, EndColumn = int.MinValue };

            // Row and column sizes are left out of the used range when it is computed for JSON.
            if (serializationMode != UsedRangeOptions.Json)
                if ((range & UsedRangeType.Axis) == UsedRangeType.Axis)
                {
                    this.AccumulateAxisBounds(ur, usedRange);
                }
            if ((range & UsedRangeType.Data) == UsedRangeType.Data)
            {
                this.AccumulateDataBounds(ur, usedRange);
            }
            if ((range & UsedRangeType.Comment) == UsedRangeType.Comment)
            {
                this.AccumulateCommentBounds(ur, usedRange);
            }
            if ((range & UsedRangeType.Style) == UsedRangeType.Style)
            {
                this.AccumulateFormatBounds(ur, usedRange, serializationMode == UsedRangeOptions.Json);
                this.AccumulateSheetStyleBounds(ur, usedRange);
            }
            if ((range & UsedRangeType.Merge) == UsedRangeType.Merge)
            {
                this.AccumulateMergeBounds(ur, usedRange);
            }
            if ((range & UsedRangeType.ConditionalFormatting) == UsedRangeType.ConditionalFormatting)
            {
                this.AccumulateConditionalFormatBounds(ur, usedRange);
            }
            if ((range & UsedRangeType.DataValidation) == UsedRangeType.DataValidation)
            {
                this.AccumulateValidationBounds(ur, usedRange);
            }
            if ((range & UsedRangeType.Filter) == UsedRangeType.Filter)
            {
                this.AccumulateFilterBounds(ur, usedRange);
            }
            if ((range & UsedRangeType.Hyperlink) == UsedRangeType.Hyperlink)
            {
                this.ExtendBoundsNz(ur, usedRange);
            }
            if ((range & UsedRangeType.PivotTable) == UsedRangeType.PivotTable)
            {
                this.ExtendBoundsJm(ur, usedRange);
            }
            // Shapes are considered whatever flags are set; the flags and serialization mode are
            // passed to the helper.
            this.ExtendBoundsWithShapes(range, ur, usedRange, serializationMode);
            if ((range & UsedRangeType.Sort) == UsedRangeType.Sort)
            {
                this.ExtendBoundsWs(ur, usedRange);
            }
            if ((range & UsedRangeType.Sparkline) == UsedRangeType.Sparkline)
            {
                this.ExtendBoundsWd(ur, usedRange);
            }
            if ((range & UsedRangeType.Table) == UsedRangeType.Table)
            {
                this.ExtendBoundsJq(ur, usedRange);
            }

            // Fields still at their sentinels leave the matching parts of `CellRange4.Empty`
            // unchanged. Example: StartRow 2, StartColumn 6, EndRow 1 and EndColumn 4 give Row 2,
            // RowCount 4, Column 1 and ColumnCount 3.
            if (ur.StartRow != int.MaxValue)
                result.Row = ur.StartRow;
            if (ur.StartColumn != int.MinValue)
                result.RowCount = ur.StartColumn - result.Row;
            if (ur.EndRow != int.MaxValue)
                result.Column = ur.EndRow;
            if (ur.EndColumn != int.MinValue)
                result.ColumnCount = ur.EndColumn - result.Column;

            return result;
        }



        public GrapeCity.Documents.Excel.Drawing.IRange2 CreateJsonUsedRangeView(UsedRangeType range, CellRange4? usedRange)
        {
            // JSON variant: it honours the limiting range and, through UsedRangeOptions.Json,
            // skips axis sizes and scans formats over the whole sheet.
            return new CellRange3(this, this.GetUsedRange(range, usedRange, UsedRangeOptions.Json), ResizeUnit.Cell);
        }

        private void AccumulateAxisBounds(RangeBounds ur, CellRange4? usedRange)
        {
            // Row extents come from `ColumnAxis` and column extents from `ColumnAxis2`, each only
            // when its count is positive. A negative first index leaves the minimum alone, but the
            // end index is still taken into the maximum.
            var rh = usedRange.HasValue ? this.ColumnAxis.GetUsedRange(usedRange.Value) : this.ColumnAxis.UsedRange;
            if (rh.RowCount > 0)
            {
                if (rh.FirstRow >= 0)
                    ur.StartRow = Math.Min(ur.StartRow, rh.FirstRow);
                ur.StartColumn = Math.Max(ur.StartColumn, rh.EndRow);
            }

            var ch = usedRange.HasValue ? this.ColumnAxis2.GetUsedRange(usedRange.Value) : this.ColumnAxis2.UsedRange;
            if (ch.ColumnCount > 0)
            {
                if (ch.FirstColumn >= 0)
                    ur.EndRow = Math.Min(ur.EndRow, ch.FirstColumn);
                ur.EndColumn = Math.Max(ur.EndColumn, ch.EndColumn);
            }
        }

        private void AccumulateDataBounds(RangeBounds ur, CellRange4? usedRange)
        {
            // The cell data's used range, limited when a range is given, is merged through
            // ExtendBounds.
            var ur2 = usedRange.HasValue ? this.CellData.GetUsedRange(usedRange.Value) : this.CellData.UsedRange;
            this.ExtendBounds(ur2, ur);
        }

        private void AccumulateCommentBounds(RangeBounds ur, CellRange4? usedRange)
        {
            // The extent reported by `Pictures` is merged through ExtendBounds under the Comment
            // flag.
            var ur2 = usedRange.HasValue ? this.Pictures.GetUsedRange(usedRange.Value) : this.Pictures.UsedRange;
            this.ExtendBounds(ur2, ur);
        }

        private void AccumulateFormatBounds(RangeBounds ur, CellRange4? usedRange, bool json = false)
        {
            CellRange4 ur2;
            // In JSON mode the format extent is taken over the full 1048576 by 16384 grid, and
            // `usedRange` is not used for this part.
            if (json)
                ur2 = CellValues.GetRangeAt(new CellRange4(0, 0, 1048576, 16384));
            else
                ur2 = usedRange.HasValue ? this.CellValues.GetUsedRange(usedRange.Value) : this.CellValues.UsedRange;
            //last row
            if (ur2.Row == -1)
                ur.StartColumn = Math.Max(1, ur.StartColumn);
            //last column
            if (ur2.Column == -1)
                ur.EndColumn = Math.Max(1, ur.EndColumn);

            if (ur2.RowCount > 0)
            {
                if (ur2.FirstRow >= 0)
                    ur.StartRow = Math.Min(ur.StartRow, ur2.FirstRow);
                ur.StartColumn = Math.Max(ur.StartColumn, ur2.EndRow);
            }
            if (ur2.ColumnCount > 0)
            {
                if (ur2.FirstColumn >= 0)
                    ur.EndRow = Math.Min(ur.EndRow, ur2.FirstColumn);
                ur.EndColumn = Math.Max(ur.EndColumn, ur2.EndColumn);
            }

            // Style and fill span bounds are combined as well. With a limiting range, each one is
            // intersected with a copy of it, because `usedRange.Value` yields a copy and the
            // caller's range is not changed.
            var ur3 = CellRange4.Empty;
            if (usedRange.HasValue)
            {
                var u = usedRange.Value;
                u.IntersectWith(this.CellStyles.Cells.Spans.Bounds);
                var u2 = usedRange.Value;
                u2.IntersectWith(this.CellFills.Cells.Spans.Bounds);
                ur3.ExpandToInclude(u);
                ur3.ExpandToInclude(u2);
            }
            else
            {
                ur3.ExpandToInclude(this.CellStyles.Cells.Spans.Bounds);
                ur3.ExpandToInclude(this.CellFills.Cells.Spans.Bounds);
            }
            // An empty combined span changes nothing; otherwise all four fields widen.
            if (!ur3.IsEmpty)
            {
                ur.StartRow = Math.Min(ur.StartRow, ur3.FirstRow);
                ur.StartColumn = Math.Max(ur.StartColumn, ur3.EndRow);
                ur.EndRow = Math.Min(ur.EndRow, ur3.FirstColumn);
                ur.EndColumn = Math.Max(ur.EndColumn, ur3.EndColumn);
            }
        }

        private void AccumulateSheetStyleBounds(RangeBounds ur, CellRange4? usedRange)
        {
            // The Filters extent is requested with the nullable range as is, then merged with the
            // same -1 and positive-count rules as AccumulateFormatBounds.
            var ur2 = this.Filters.GetSelectedRange(usedRange);
            //last row
            if (ur2.Row == -1)
                ur.StartColumn = Math.Max(1, ur.StartColumn);
            //last column
            if (ur2.Column == -1)
                ur.EndColumn = Math.Max(1, ur.EndColumn);

            if (ur2.RowCount > 0)
            {
                if (ur2.FirstRow >= 0)
                    ur.StartRow = Math.Min(ur.StartRow, ur2.FirstRow);
                ur.StartColumn = Math.Max(ur.StartColumn, ur2.EndRow);
            }
            if (ur2.ColumnCount > 0)
            {
                if (ur2.FirstColumn >= 0)
                    ur.EndRow = Math.Min(ur.EndRow, ur2.FirstColumn);
                ur.EndColumn = Math.Max(ur.EndColumn, ur2.EndColumn);
            }
        }

        private void AccumulateMergeBounds(RangeBounds ur, CellRange4? usedRange)
        {
            // Without a limit, the merge bounds are read from CellData.TrackedUsedRange.
            var ur2 = usedRange.HasValue ? this.CellData.GetUsedRangeIn(usedRange.Value) : this.CellData.TrackedUsedRange;
            //last row
            if (ur2.Row == -1)
                ur.StartColumn = Math.Max(1, ur.StartColumn);
            //last column
            if (ur2.Column == -1)
                ur.EndColumn = Math.Max(1, ur.EndColumn);

            // Same widening as the format helper: mins take the first row and column, maxes take
            // the end row and column.
            if (ur2.RowCount > 0)
            {
                if (ur2.FirstRow >= 0)
                    ur.StartRow = Math.Min(ur.StartRow, ur2.FirstRow);
                ur.StartColumn = Math.Max(ur.StartColumn, ur2.EndRow);
            }
            if (ur2.ColumnCount > 0)
            {
                if (ur2.FirstColumn >= 0)
                    ur.EndRow = Math.Min(ur.EndRow, ur2.FirstColumn);
                ur.EndColumn = Math.Max(ur.EndColumn, ur2.EndColumn);
            }
        }

        private void AccumulateConditionalFormatBounds(RangeBounds ur, CellRange4? usedRange)
        {
            // Conditional format extent comes from `Cells2` and is merged through ExtendBounds.
            var ur2 = usedRange.HasValue ? this.Cells2.GetUsedRange(usedRange.Value) : this.Cells2.UsedRange;
            this.ExtendBounds(ur2, ur);
        }

        private void AccumulateValidationBounds(RangeBounds ur, CellRange4? usedRange)
        {
            // Data validation extent comes from `Shapes2` and is merged through ExtendBounds.
            var ur2 = usedRange.HasValue ? this.Shapes2.GetUsedRange(usedRange.Value) : this.Shapes2.UsedRange;
            this.ExtendBounds(ur2, ur);
        }

        private void AccumulateFilterBounds(RangeBounds ur, CellRange4? usedRange)
        {
            // Filter extent comes from `NamedRanges` and is merged through ExtendBounds.
            var ur2 = usedRange.HasValue ? this.NamedRanges.GetUsedRange(usedRange.Value) : this.NamedRanges.UsedRange;
            this.ExtendBounds(ur2, ur);
        }


    }
}
