/*
 * Serializes the sheets of a WorkbookDocument into SpreadsheetML XML parts inside an
 * IPackageArchive. WriteWorksheetPart drives the work. For a sheet, it gathers the cells and rows
 * that need elements and opens the part entry. It then writes the root tag, sheetPr, dimension,
 * views, format, columns, sheetData and a fixed sequence of trailing elements through the private
 * Write helpers. The helpers that number r:id references share one relationId counter passed by
 * ref, so ids are handed out in call order. Tag fragments are pre-encoded UTF-8 byte arrays, and
 * FormulaCellWriter emits a formula cell's f and v elements.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Drawing;
using ItemGroup = GrapeCity.Documents.Excel.Drawing.ItemGroup; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Holds no instance state. Apart from the read-only byte fragments, its only mutable static
    /// state is the per-thread column-letter cache, so writes running on different threads do not
    /// share cached entries. Every helper appends straight to the XmlByteWriter at its current
    /// position, so a helper's output lands wherever the caller's sequence has reached.
    /// </summary>
    internal static class SpreadsheetWriter
    {
        /// <summary>
        /// Column indices below this bound get their letter bytes cached per thread. An index of
        /// 100 or more is converted and encoded again on every call, so cells past that column pay
        /// the conversion each time.
        /// </summary>
        private const int CachedNumArraySize = 100;

        /// <summary>
        /// ThreadStatic gives each thread its own copy of the field. A field initializer would run
        /// only for the first thread that touches the type, so the array is created lazily in
        /// NumberBytesCache instead, and on a new thread the field starts out null.
        /// </summary>
        [ThreadStatic]
        private static byte[][] cachedNumByte;

        /// <summary>
        /// Returns the calling thread's cache and allocates a 100-slot array on that thread's first
        /// access. Slots stay null until CachedNumBytes fills them, and the shown code never
        /// replaces or resizes the array after that.
        /// </summary>
        public static byte[][] NumberBytesCache
        {
            get
            {
                if (cachedNumByte == null)
                {
                    cachedNumByte = new byte[CachedNumArraySize][];
                }
                return cachedNumByte;
            }
        }

        /// <summary>
        /// Returns the UTF-8 bytes of StringHelper.ToColumnLetters(num), used for the column part
        /// of a cell's r attribute. For num below 100, the first call encodes and stores the bytes,
        /// and later calls on the same thread return that same array, so callers must only write it
        /// out and never change it. For example, two cells in column index 3 share one cached
        /// array, while column 250 is encoded afresh for every cell.
        /// </summary>
        private static byte[] CachedNumBytes(int num)
        {
            // Only the upper end is checked. A negative num falls through to the array access and
            // throws IndexOutOfRangeException.
            if (num >= CachedNumArraySize)
            {
                return Encoding.UTF8.GetBytes(StringHelper.ToColumnLetters(num));
            }
            // Fill on first use needs no locking, because the array belongs to the current thread
            // alone.
            if (NumberBytesCache[num] == null)
            {
                NumberBytesCache[num] = Encoding.UTF8.GetBytes(StringHelper.ToColumnLetters(num));
            }
            return NumberBytesCache[num];
        }

        /// <summary>
        /// Writes one XML part per processed sheet into archive. options.IsAnchored clips cells and
        /// rows to the range from the first cell through the used range. options.IsVisible lets
        /// consecutive rows and cells leave out their r attribute. options.IsBold is passed on as
        /// the flag that suppresses formula text. registry supplies the shape id map for controls,
        /// looked up by the sheet's Scale. A sheet's background image is saved after its part
        /// stream is closed.
        /// </summary>
        internal static void WriteWorksheetPart(IPackageArchive archive, WorkbookDocument workbook, CommentOptions options, StyleRegistry registry)
        {
            // Chart sheets and other sheets are numbered independently, both from 1. A counter
            // advances only when a part is opened for its kind, so a skipped sheet leaves no gap
            // in the file names.
            int wsNumber = 1;
            int csNumber = 1;
            foreach (Worksheet3 worksheet in workbook.EnumerateSheets(false))
            {
                if (worksheet.IsVisible)
                {
                    continue;
                }
                // The cell set lists every cell that gets a c element, stored as row intervals
                // whose Formats hold the column spans. GetCellSet can return null, so an empty
                // list is used as the base for the unions that follow.
                IntervalList styledCells = worksheet.CellValues.GetCellSet();
                IntervalList cells = styledCells == null ? new IntervalList() : styledCells;
                // Cells in the filter selection set are added even when they hold nothing. Each of
                // them later gets a ph attribute through Filters.IsCellSelected, so it needs its
                // own c element.
                cells.UnionWith(worksheet.Filters.GetSelectionSet());
                // Ranges covered by formula id runs are added, so cells that belong to a formula
                // group are written even when the value store has no entry for them.
                RunList<int> styleRuns = worksheet.CellData.GetFormulaIds();
                cells.UnionWith(styleRuns.ToRanges());
                // Per-cell style indices. They are cut down to the cells that will actually be
                // written and then compacted. When nothing is left, the variable becomes null, so
                // the per-cell style lookup in the loop below is skipped entirely.
                RunList<int> formatRuns = worksheet.CellValues.GetNormalizedSpans();
                if (formatRuns != null)
                {
                    formatRuns.IntersectWithRanges(cells);
                    formatRuns.Compact();
                    if (formatRuns.IsEmpty)
                    {
                        formatRuns = null;
                    }
                }
                // Stays Empty unless anchoring is on. Every later use of dimension is paired with
                // a check of options.IsAnchored, so the empty value does not clip anything.
                CellRange4 dimension = CellRange4.Empty;
                if (options.IsAnchored)
                {
                    // The used range is measured with the Style and Axis parts turned off. Cells
                    // or rows that carry only formatting, or only row and column settings,
                    // therefore do not push its end outward.
                    UsedRangeType usedRangeType = UsedRangeType.All;
                    usedRangeType &= ~UsedRangeType.Style;
                    usedRangeType &= ~UsedRangeType.Axis;
                    CellRange4 usedRange = worksheet.GetUsedRange(usedRangeType, default(CellRange4?), UsedRangeOptions.Default);
                    // The row and column counts equal the used range's exclusive ends, so the
                    // range runs from the first row and column through the used range's last cell.
                    // For example, EndRow 20 and EndColumn 5 give 20 rows and 5 columns starting
                    // at index 0, and cells outside that block are dropped from the set.
                    dimension = new CellRange4(0, 0, usedRange.EndRow, usedRange.EndColumn);
                    // Trimming happens before Rebuild, so the row and cell loops below only see
                    // cells inside the dimension.
                    cells.KeepOnly(dimension);
                }
                // Called once, after the last union and trim on the set and before the set is
                // enumerated or queried with IntervalAt below.
                cells.Rebuild();
                // Resets the sheet calculator's formula state before the formula writer is created
                // and before any cell value is read from the calculator in the loop.
                ResetFormulas(worksheet);
                // One formula writer is created per sheet from the sheet's CalculationOptions and
                // reused for every formula cell of that sheet.
                var formulaWriter = new FormulaCellWriter(worksheet.CalculationOptions);
                IPackageEntry entry;
                if (worksheet.IsChartSheet)
                {
                    // The counter is post-incremented, so the first chart sheet goes to
                    // sheet1.xml. Invariant formatting keeps the file number free of
                    // culture-specific digits.
                    entry = archive.GetEntry(string.Concat("xl/chartsheets/sheet", (csNumber++).ToString(InvariantFormats.Culture), ".xml"));
                }
                else
                {
                    entry = archive.GetEntry(string.Concat("xl/worksheets/sheet", (wsNumber++).ToString(InvariantFormats.Culture), ".xml"));
                }
                // The using block disposes the writer after the closing root tag is written. The
                // background image below is saved only after that.
                using (var writer = new XmlByteWriter(entry.OpenStream(), false))
                {
                    // A chart sheet uses the complete chartsheet root, which already ends with its
                    // closing bracket. The worksheet root in HEADER is left open so attributes can
                    // still be appended.
                    if (worksheet.IsChartSheet)
                    {
                        writer.WriteBytes(contents_header);
                    }
                    else
                    {
                        // When Name2 is set, the xr namespace and an xr:uid attribute holding
                        // Name2 are added before the root tag is closed. Otherwise only the
                        // closing bracket is appended. Name2 is inserted as it stands, with no XML
                        // escaping.
                        string header = string.Concat(HEADER, worksheet.Name2 != null ? string.Concat(" xmlns:xr=\"", RevisionNamespaces.Uri, "\"  xr:uid=\"", worksheet.Name2, "\">") : ">");
                        writer.WriteBytes(Encoding.UTF8.GetBytes(header));
                    }
                    // From here to the end, the calls follow the child order that the
                    // SpreadsheetML worksheet schema requires. Moving a call changes where its
                    // element lands in the part.
                    WriteSheetProperties(writer, worksheet);
                    // Style blocks keyed by row index. Rows with a style block start the set of
                    // rows that need a row element, even when they have no cells. When there are
                    // none, the set starts empty.
                    RangeMap<int> rowStyles = worksheet.CellValues.GetColumnBlocks();
                    RangeSet rowSet = rowStyles == null ? new RangeSet() : rowStyles.ToSpanList();
                    // The size runs are cloned before Normalize, so the sheet's own snapshot stays
                    // unchanged. Rows with an explicit size join the row set.
                    RangeMap<double> rowSizes = worksheet.ColumnAxis.SizeRunsSnapshot.Clone();
                    rowSizes.Normalize();
                    rowSet.UnionWith(rowSizes.ToSpanList());
                    // When the axis flag is set, the rows outside HiddenRuns are added instead of
                    // the hidden rows. The symmetric difference of the full range from 0 to
                    // 1048576 with the hidden runs leaves the full range minus those runs, so
                    // hidden rows 0 to 9 give rows 10 through the last row. WriteSheetFormat sets
                    // this flag when it writes zeroHeight, but it is called after this point, so
                    // here the flag holds whatever value it had before this sheet's write began.
                    if (worksheet.ColumnAxis.IsUpdating)
                    {
                        var visibleRows = new RangeSet();
                        visibleRows.InsertMerge(0, 1048576);
                        visibleRows.SymmetricExceptWith(worksheet.ColumnAxis.HiddenRuns);
                        rowSet.UnionWith(visibleRows);
                    }
                    else
                    {
                        // Otherwise the hidden rows themselves get row elements, so they can carry
                        // hidden="1" in the loop below.
                        rowSet.UnionWith(worksheet.ColumnAxis.HiddenRuns);
                    }
                    // Rows that carry a style, a thick bottom, a thick top or an outline level
                    // need a row element, so the matching attribute can be written in the loop
                    // below.
                    rowSet.UnionWith(worksheet.ColumnAxis.StyleRuns);
                    rowSet.UnionWith(worksheet.ColumnAxis.FillRuns);
                    rowSet.UnionWith(worksheet.ColumnAxis.BorderRuns);
                    rowSet.UnionWith(worksheet.ColumnAxis.GroupLevels.ToSpanList());
                    // With a custom default height, only the size of a run's first row is compared
                    // with the default SizeValue. The whole span is added or skipped on that one
                    // result.
                    if (worksheet.ColumnAxis.UsesCustomDefault)
                    {
                        foreach (IndexSpan span in worksheet.ColumnAxis.WrapRuns)
                        {
                            if (worksheet.ColumnAxis.GetSize(span.Start, true) != worksheet.ColumnAxis.SizeValue)
                            {
                                int length;
                                // When anchored and the span runs past the dimension's exclusive
                                // end row, the span is shortened to end there. For example, a span
                                // starting at 18 with length 5 and an EndRow of 20 is cut to
                                // length 2, covering rows 18 and 19.
                                if (options.IsAnchored && span.Start + span.Length > dimension.EndRow)
                                {
                                    length = dimension.EndRow - span.Start;
                                }
                                else
                                {
                                    length = span.Length;
                                }
                                rowSet.InsertMerge(span.Start, length);
                            }
                        }
                    }
                    else
                    {
                        // Without a custom default, every custom-height run is added. When
                        // anchored with a non-empty dimension, the dimension's rows are then
                        // removed from everything collected so far, and rows there come back only
                        // through the cell set below.
                        rowSet.UnionWith(worksheet.ColumnAxis.WrapRuns);
                        if (options.IsAnchored && dimension.RowCount > 0)
                        {
                            rowSet.ExceptWith(dimension.Row, dimension.RowCount);
                        }
                    }
                    // Each collapsed summary row is added on its own, so its row element can carry
                    // the collapsed attribute.
                    foreach (int collapsedIndex in worksheet.ColumnAxis.SummaryIndexSet)
                    {
                        rowSet.InsertMerge(collapsedIndex, 1);
                    }
                    // The final row list is the collected row set plus every row interval that
                    // holds cells. Working on a clone leaves rowSet itself unchanged.
                    RangeSet rows = rowSet.Clone();
                    foreach (TextSpan span in cells)
                    {
                        rows.InsertMerge(span.Start, span.Length);
                    }
                    CellRange4 bounds = cells.Bounds;
                    if (!bounds.IsEmpty)
                    {
                        bounds = new CellRange4(bounds.Column, bounds.Row, bounds.ColumnCount, bounds.RowCount);
                    }
                    // The sheet's recorded used range is clipped to the limits of 1048576 rows by
                    // 16384 columns, and the dimension bounds are widened to include it. Cells
                    // that CellData counts as used therefore still count toward the dimension even
                    // when they are not in the cell set.
                    var limits = new CellRange4(0, 0, 1048576, 16384);
                    limits.IntersectWith(worksheet.CellData.UsedRange);
                    bounds.ExpandToInclude(limits);
                    // Written before sheetViews, as the schema order requires. An empty range is
                    // written as A1.
                    WriteDimension(writer, bounds);
                    WriteSheetViews(writer, worksheet);
                    WriteSheetFormat(writer, worksheet);
                    // Columns are written from the sheet's segments. With anchoring, the segments
                    // are trimmed to the dimension.
                    WriteColumns(writer, worksheet, dimension, options.IsAnchored);
                    writer.WriteBytes(sheetData);
                    // Spill information for the sheet. When it is null, no cell gets a cm
                    // attribute.
                    ItemSet spillInfo = worksheet.CellData.GetSpillInfo();
                    // Starts at -1 so that row 0 counts as following the previous row. With
                    // options.IsVisible set, a row leaves out its r attribute when it directly
                    // follows the last written row, so for rows 0, 1, 2 and 5 only row 5 gets
                    // r="6". With IsVisible clear, every row carries r.
                    int lastRow = -1;
                    foreach (IndexSpan rowSpan in rows)
                    {
                        for (int row = rowSpan.Start; row < rowSpan.End; row++)
                        {
                            writer.WriteBytes(rowStarter);
                            if (!options.IsVisible || row != lastRow + 1)
                            {
                                writer.WriteBytes(attrR);
                                writer.WriteSpan(NumberFormatter.IntToSpan(row + 1));
                                writer.WriteBytes(attrQuote);
                            }
                            lastRow = row;
                            // Row attributes come from the axis run sets. WrapRuns drive
                            // customHeight, FillRuns thickBot, BorderRuns thickTop, StyleRuns
                            // customFormat, GroupLevels the outline level and SummaryIndexSet
                            // collapsed.
                            bool customHeight = worksheet.ColumnAxis.WrapRuns.Contains(row);
                            bool thickBottom = worksheet.ColumnAxis.FillRuns.Contains(row);
                            bool thickTop = worksheet.ColumnAxis.BorderRuns.Contains(row);
                            bool customFormat = worksheet.ColumnAxis.StyleRuns.Contains(row);
                            bool hidden = worksheet.ColumnAxis.HiddenRuns.Contains(row);
                            int outlineLevel = worksheet.ColumnAxis.GroupLevels.ValueAt(row);
                            bool collapsed = worksheet.ColumnAxis.SummaryIndexSet.Contains(row);
                            // The value -1 stands for no row style. Only positive indices are
                            // written, so style 0 produces no s attribute.
                            int rowStyle = -1;
                            if (rowStyles != null)
                            {
                                rowStyle = rowStyles.ValueAt(row);
                            }
                            if (hidden)
                            {
                                writer.WriteBytes(attrHidden);
                            }
                            // Level 0 is left out; only nested rows write outlineLevel.
                            if (outlineLevel > 0)
                            {
                                writer.WriteBytes(attrOutlineLevel);
                                writer.WriteSpan(NumberFormatter.IntToSpan(outlineLevel));
                                writer.WriteBytes(attrQuote);
                            }
                            if (collapsed)
                            {
                                writer.WriteBytes(attrCollapsed);
                            }
                            // customFormat is written once at most. It goes together with s when
                            // the row has a positive style, or alone when the row is in StyleRuns
                            // without one.
                            if (rowStyle > 0)
                            {
                                writer.WriteBytes(attrS);
                                writer.WriteSpan(NumberFormatter.IntToSpan(rowStyle));
                                writer.WriteBytes(attrQuote);
                                writer.WriteBytes(customFormatCol);
                            }
                            if (customFormat && rowStyle <= 0)
                            {
                                writer.WriteBytes(customFormatCol);
                            }
                            // The height comes from the unnormalized snapshot, with -1 for rows
                            // that have none, and a positive height writes ht. Without a height, a
                            // row under a custom default that is not in WrapRuns still gets
                            // customHeight here, while a row in WrapRuns gets it at the next
                            // check. The two branches exclude each other, so the attribute appears
                            // at most once.
                            double height = worksheet.ColumnAxis.SizeRunsSnapshot.ValueOr(row, -1d);
                            if (height > 0d)
                            {
                                writer.WriteBytes(attrHt);
                                writer.WriteBytes(NumberFormatter.DoubleToBytes(height));
                                writer.WriteBytes(attrQuote);
                            }
                            else if (!customHeight && worksheet.ColumnAxis.UsesCustomDefault)
                            {
                                writer.WriteBytes(attrCustomHeight);
                            }
                            if (customHeight)
                            {
                                writer.WriteBytes(attrCustomHeight);
                            }
                            if (thickBottom)
                            {
                                writer.WriteBytes(attrThickBot);
                            }
                            if (thickTop)
                            {
                                writer.WriteBytes(attrThickTop);
                            }
                            // A row with no cell interval is closed at once. This covers rows that
                            // came only from the row set.
                            TextSpan rowCells = cells.IntervalAt(row);
                            if (rowCells == null)
                            {
                                writer.WriteBytes(valueOnlyEnder);
                            }
                            else
                            {
                                // The row start tag is closed so cell elements can follow.
                                writer.WriteBytes(closer);
                                // Reset for each row, so the first cell of a row is compared with
                                // column -1 and column 0 counts as consecutive, following the same
                                // r rule as rows.
                                int lastColumn = -1;
                                Worksheet5 calculator = worksheet.Calculator;
                                foreach (IndexSpan columnSpan in rowCells.Formats)
                                {
                                    for (int col = columnSpan.Start; col < columnSpan.End; col++)
                                    {
                                        writer.WriteBytes(cellStarter);
                                        // r is left out only when options.IsVisible is set and the
                                        // column directly follows the previous cell of the same
                                        // row. Cells in columns 0, 1 and 3 therefore write r only
                                        // for column 3.
                                        if (!options.IsVisible || col != lastColumn + 1)
                                        {
                                            writer.WriteBytes(attrR);
                                            // The r value is the cached column letters followed by
                                            // the 1-based row number, so row index 4 ends in 5.
                                            writer.WriteBytes(CachedNumBytes(col));
                                            writer.WriteSpan(NumberFormatter.IntToSpan(row + 1));
                                            writer.WriteBytes(attrQuote);
                                        }
                                        lastColumn = col;
                                        // Defaults for a cell with no overriding value: number
                                        // type, no value bytes, no error and a default cell value.
                                        // A null valueBytes later means the cell gets no v element
                                        // from this step.
                                        ValueTypeFlags valueType = ValueTypeFlags.Number;
                                        CellValue4 cellValue = default(CellValue4);
                                        byte[] valueBytes = null;
                                        bool isInlineText = false;
                                        CalcError error;
                                        // A text entry in namedValues takes precedence. Its text
                                        // is unescaped, encoded and marked as inline text. The
                                        // calculator is not asked for this cell, so error stays
                                        // None and cellValue keeps its default.
                                        if (worksheet.namedValues != null)
                                        {
                                            string text = worksheet.namedValues.GetValue(row, col);
                                            if (text != null)
                                            {
                                                valueBytes = Encoding.UTF8.GetBytes(XmlEscaper.UnescapeXmlText(text));
                                                valueType = ValueTypeFlags.Text;
                                                isInlineText = true;
                                            }
                                        }
                                        error = CalcError.None;
                                        if (valueBytes == null)
                                        {
                                            // Consulted only when no namedValues entry exists. The
                                            // calculator fills in the type and cell value through
                                            // ref, and also reports the error and whether text is
                                            // inline.
                                            valueBytes = calculator.GetCellBytes(row, col, ref valueType, ref cellValue, out error, out isInlineText);
                                        }
                                        // Only a positive style index is written, so cells with
                                        // style 0 carry no s attribute.
                                        if (formatRuns != null)
                                        {
                                            int styleIndex = formatRuns.GetValue(row, col);
                                            if (styleIndex > 0)
                                            {
                                                writer.WriteBytes(attrS);
                                                writer.WriteSpan(NumberFormatter.IntToSpan(styleIndex));
                                                writer.WriteBytes(attrQuote);
                                            }
                                        }
                                        // When spill information exists, a cell whose position is
                                        // not found in its Indices is written with cm="1".
                                        if (spillInfo != null)
                                        {
                                            // The looked-up value itself is discarded; only the
                                            // found flag is used.
                                            spillInfo.Indices.GetValueFlagged(row, col, out bool found);
                                            if (!found)
                                            {
                                                writer.WriteBytes(attrCm);
                                                writer.WriteSpan(NumberFormatter.IntToSpan(1));
                                                writer.WriteBytes(attrQuote);
                                            }
                                        }
                                        // Value metadata is written before the type switch. For a
                                        // user-defined RangeKey value, it also writes its own t
                                        // attribute.
                                        WriteValueMetadata(workbook, worksheet, writer, cellValue, error);
                                        // Plain numbers get no t attribute. Text is t="str" when
                                        // inline and t="s" otherwise. A formula's t follows the
                                        // kind of its cached result, and only when its state is
                                        // Valid or Interative; numeric results and other states
                                        // leave t out.
                                        switch (valueType)
                                        {
                                            case ValueTypeFlags.Text:
                                                if (isInlineText)
                                                {
                                                    writer.WriteBytes(typeStr);
                                                }
                                                else
                                                {
                                                    writer.WriteBytes(typeS);
                                                }
                                                break;
                                            case ValueTypeFlags.Logical:
                                                writer.WriteBytes(typeB);
                                                break;
                                            case ValueTypeFlags.Error:
                                                writer.WriteBytes(typeE);
                                                break;
                                            case ValueTypeFlags.Formula:
                                                if (cellValue.State == CalcState.Valid || cellValue.State == CalcState.Interative)
                                                {
                                                    ValueKind2 kind = cellValue.Kind;
                                                    if (kind == ValueKind2.Text)
                                                    {
                                                        writer.WriteBytes(typeFormulaStr);
                                                    }
                                                    else if (kind == ValueKind2.Logical)
                                                    {
                                                        writer.WriteBytes(typeB);
                                                    }
                                                    else if (kind == ValueKind2.Error)
                                                    {
                                                        writer.WriteBytes(typeE);
                                                    }
                                                }
                                                break;
                                        }
                                        // Cells in the filter selection get ph="1", which is why
                                        // those cells were added to the cell set at the start.
                                        if (worksheet.Filters.IsCellSelected(row, col))
                                        {
                                            writer.WriteBytes(attrPh);
                                        }
                                        // A cell that is neither a formula nor has value bytes is
                                        // self-closed with no children. A formula cell takes the
                                        // other branch, so the formula writer can add f and v.
                                        if (valueType != ValueTypeFlags.Formula && valueBytes == null)
                                        {
                                            writer.WriteBytes(valueOnlyEnder);
                                        }
                                        else
                                        {
                                            // The cell start tag is closed so f and v can follow,
                                            // and cEnder closes the cell after them.
                                            writer.WriteBytes(closer);
                                            if (valueType == ValueTypeFlags.Formula)
                                            {
                                                // options.IsBold is passed as skipFormulas. When it
                                                // is true, the f element is left out and only the
                                                // cached value is written.
                                                formulaWriter.WriteFormula(row, col, cellValue, worksheet, workbook, writer, options.IsBold);
                                            }
                                            // Value bytes from namedValues or the calculator
                                            // follow as a v element, after any formula output.
                                            if (valueBytes != null)
                                            {
                                                writer.WriteBytes(vStarter);
                                                writer.WriteBytes(valueBytes);
                                                writer.WriteBytes(vEnder);
                                            }
                                            writer.WriteBytes(cEnder);
                                        }
                                    }
                                }
                                // rowEnder is written only for rows that opened with cells;
                                // self-closed rows need none.
                                writer.WriteBytes(rowEnder);
                            }
                        }
                    }
                    // sheetData is closed before protection, the auto filter and the other
                    // trailing elements, as the schema order requires.
                    writer.WriteBytes(sheetDataEnder);
                    WriteSheetProtection(writer, worksheet);
                    WriteProtectedRanges(writer, worksheet);
                    // autoFilter is written only when the sheet is in auto filter mode. The filter
                    // carries its own sortState inside.
                    if (worksheet.AutoFilterMode)
                    {
                        WriteAutoFilter(writer, worksheet.NamedRanges.AutoFilter);
                    }
                    // rIds for this part start one past the number of data tables on the sheet.
                    // From here on, each writer that numbers an r:id takes the counter by ref and
                    // advances it. Moving a call, or adding an r:id in a helper, shifts every
                    // later id.
                    int relationId = worksheet.DataTables.Tables.Count + 1;
                    // The sheet-level sortState is written from SheetComments, after the auto
                    // filter.
                    WriteSortState(writer, worksheet.SheetComments);
                    WriteCustomSheetViews(writer, worksheet, ref relationId);
                    WriteMergeCells(writer, worksheet);
                    WritePhoneticProperties(writer, worksheet);
                    WriteConditionalFormatting(writer, worksheet);
                    WriteDataValidations(writer, worksheet.Shapes2);
                    WriteHyperlinks(writer, worksheet, ref relationId);
                    // Print options, margins, page setup and header/footer come from PageSetup,
                    // and the page setup may take an rId.
                    WritePrintOptions(writer, worksheet.PageSetup.Margins);
                    WritePageMargins(writer, worksheet.PageSetup.HeaderFooter2);
                    WritePageSetup(writer, worksheet.PageSetup.Setup, ref relationId);
                    WriteHeaderFooter(writer, worksheet.PageSetup.HeaderFooter);
                    // Row breaks come before column breaks, both from PageSetup.
                    WriteBreaks(writer, worksheet.PageSetup.RowBreaks, true);
                    WriteBreaks(writer, worksheet.PageSetup.ColumnBreaks, false);
                    WriteCustomProperties(writer, worksheet, ref relationId);
                    WriteCellWatches(writer, worksheet);
                    WriteIgnoredErrors(writer, worksheet);
                    WriteSmartTags(writer, worksheet);
                    // drawing, legacyDrawing, legacyDrawingHF and picture each take at most one
                    // rId, in this order.
                    WriteDrawing(writer, worksheet, ref relationId);
                    WriteLegacyDrawing(writer, worksheet, ref relationId);
                    WriteLegacyDrawingHF(writer, worksheet, ref relationId);
                    WritePicture(writer, worksheet, ref relationId);
                    // The shape id map is chosen by the sheet's Scale. When the registry has no
                    // entry, an empty map makes every control fall back to its own ItemValue.
                    IReadOnlyDictionary<int, int> shapeIds;
                    FormatEntry formatEntry;
                    if (registry.Entries.TryGetValue(worksheet.Scale, out formatEntry))
                    {
                        shapeIds = formatEntry.IdMap;
                    }
                    else
                    {
                        shapeIds = FormatEntry.EmptyMap;
                    }
                    // OLE objects, the alternate-content controls and the plain controls share the
                    // same counter. WriteAlternateControls and WriteControls both read the sheet's
                    // ControlsPart: the first writes its wrapped group and the second its plain
                    // group.
                    WriteOleObjects(writer, worksheet, shapeIds, ref relationId);
                    WriteAlternateControls(writer, worksheet, shapeIds, ref relationId);
                    WriteControls(writer, worksheet, shapeIds, ref relationId);
                    WriteWebPublishItems(writer, worksheet);
                    // Table parts take one rId per table, and the extension list after them may
                    // take rIds for slicers.
                    WriteTableParts(writer, worksheet, ref relationId);
                    WriteExtensionList(writer, worksheet, ref relationId);
                    // The root is closed with the element that matches the header chosen above.
                    if (worksheet.IsChartSheet)
                    {
                        writer.WriteBytes(contentsEnder);
                    }
                    else
                    {
                        writer.WriteBytes(worksheetEnder);
                    }
                }
                // The image is saved only when there is geometry, after the part stream is closed,
                // and the returned name is stored on the picture.
                if (worksheet.BackgroundPicture != null && worksheet.BackgroundPicture.Geometry != null)
                {
                    worksheet.BackgroundPicture.Name = ImageStore.SaveImage(archive, worksheet.BackgroundPicture.Geometry);
                }
            }
        }

        /// <summary>
        /// Writes a vm attribute for cells whose value needs metadata. A retryable calculation
        /// error gets an index for the error object. A user-defined value whose cached value is a
        /// RangeKey gets an index for that key instead, and also writes t="e". GetOrAddIndex is
        /// treated as zero-based and the attribute holds the index plus one, so index 0 is written
        /// as vm="1". When neither case applies, nothing is written.
        /// </summary>
        private static void WriteValueMetadata(WorkbookDocument workbook, Worksheet3 sheet, XmlByteWriter writer, CellValue4 value, CalcError error)
        {
            int metadataIndex = -1;
            // Only errors classed as retryable get metadata; other errors produce none from this
            // step.
            if (CalcErrorHelpers.IsRetryableError(error))
            {
                metadataIndex = workbook.SheetModel.Options.GetOrAddIndex((object)error);
            }
            // When both cases apply, the RangeKey index replaces the error index.
            if (value.Kind == ValueKind2.UserDefined)
            {
                // The cached value is fetched by the value's index, and any cached object that is
                // not a RangeKey is ignored.
                RangeKey userValue = sheet.Workbook2.CalculationEngine.GetCachedValue(value.GetIndex()) as RangeKey;
                if (userValue != null)
                {
                    metadataIndex = workbook.SheetModel.Options.GetOrAddIndex(userValue);
                    writer.WriteBytes(typeE);
                }
            }
            if (metadataIndex >= 0)
            {
                writer.WriteBytes(attrVm);
                writer.WriteSpan(NumberFormatter.IntToSpan(metadataIndex + 1));
                writer.WriteBytes(attrQuote);
            }
        }

        /// <summary>
        /// Writes the wrapped controls of the sheet's ControlsPart as one mc:AlternateContent
        /// block, with a Choice and an optional Fallback. Both branches number their controls from
        /// the same starting id, and the counter then moves to the larger end, so matching controls
        /// share rIds. For example, starting at 5 with two choice controls and one fallback
        /// control, each using one id, the choice uses rId5 and rId6, the fallback uses rId5, and
        /// relationId becomes 7.
        /// </summary>
        private static void WriteAlternateControls(XmlByteWriter writer, Worksheet3 sheet, IReadOnlyDictionary<int, int> shapeIds, ref int relationId)
        {
            ItemGroup group = sheet.Events.ControlsPart;
            // Nothing is written when the sheet has no controls part or the part has no wrapped
            // group.
            if (group != null)
            {
                RelationPair<ItemCollection> pair = group.WrappedGroup;
                if (pair != null)
                {
                    ItemCollection choice = pair.First;
                    WriteAlternateContentStart<ItemCollection>(writer, pair);
                    int choiceId = relationId;
                    int fallbackId = relationId;
                    choiceId = WriteControlsList(writer, choiceId, choice, shapeIds);
                    writer.WriteString("</mc:Choice>");
                    // The Fallback is optional. Without it, fallbackId stays at the start value
                    // and the Choice's end id alone moves the counter.
                    if (pair.Second != null)
                    {
                        writer.WriteString("<mc:Fallback>");
                        fallbackId = WriteControlsList(writer, fallbackId, pair.Second, shapeIds);
                        writer.WriteString("</mc:Fallback>");
                    }
                    // Taking the maximum moves the counter past every id used by either branch.
                    relationId = Math.Max(choiceId, fallbackId);
                    writer.WriteString("</mc:AlternateContent>");
                }
            }
        }

        /// <summary>
        /// Nothing is written when the sheet has no relation collection. Otherwise the collection
        /// is renumbered from the current counter, and the returned value becomes the next free id
        /// before the objects are written.
        /// </summary>
        private static void WriteOleObjects(XmlByteWriter writer, Worksheet3 sheet, IReadOnlyDictionary<int, int> shapeIds, ref int relationId)
        {
            RelationCollection relations = sheet.DrawingOptions;
            if (relations == null)
            {
                return;
            }
            relationId = relations.RenumberRelations(relationId);
            OleObjectWriter.WriteOleObjects(writer, relations, shapeIds);
        }

        /// <summary>
        /// Writes the plain, unwrapped group of the ControlsPart. The wrapped group is handled by
        /// WriteAlternateControls, which runs just before this in WriteWorksheetPart.
        /// </summary>
        private static void WriteControls(XmlByteWriter writer, Worksheet3 sheet, IReadOnlyDictionary<int, int> shapeIds, ref int relationId)
        {
            ItemGroup group = sheet.Events.ControlsPart;
            if (group != null)
            {
                ItemCollection controls = group.Group;
                relationId = WriteControlsList(writer, relationId, controls, shapeIds);
            }
        }

        /// <summary>
        /// Writes a controls element and returns the next free rId. The wrapped controls come
        /// first, each in its own AlternateContent block, followed by the plain items. A null or
        /// empty collection writes nothing and returns relationId unchanged.
        /// </summary>
        public static int WriteControlsList(XmlByteWriter writer, int relationId, ItemCollection controls, IReadOnlyDictionary<int, int> shapeIds)
        {
            if (controls != null && controls.Count<ControlItem>() > 0)
            {
                writer.WriteString("<controls>");
                IList<RelationPair<ControlItem>> wrappedItems = controls.WrappedItems;
                if (wrappedItems != null)
                {
                    // Each pair follows the shared-id rule of WriteAlternateControls: Choice and
                    // Fallback start at the same id, and the counter moves to the larger of their
                    // ends.
                    foreach (RelationPair<ControlItem> pair in wrappedItems)
                    {
                        WriteAlternateContentStart<ControlItem>(writer, pair);
                        ControlItem choice = pair.First;
                        int choiceId = relationId;
                        int fallbackId = relationId;
                        choiceId = WriteControl(writer, choiceId, choice, shapeIds);
                        writer.WriteString("</mc:Choice>");
                        ControlItem fallback = pair.Second;
                        if (fallback != null)
                        {
                            writer.WriteString("<mc:Fallback>");
                            fallbackId = WriteControl(writer, fallbackId, fallback, shapeIds);
                            writer.WriteString("</mc:Fallback>");
                        }
                        relationId = Math.Max(choiceId, fallbackId);
                        writer.WriteString("</mc:AlternateContent>");
                    }
                }
                // Plain items continue numbering from where the wrapped pairs ended, one after
                // another.
                IList<ControlItem> items = controls.Items;
                if (items != null)
                {
                    foreach (ControlItem item in items)
                    {
                        relationId = WriteControl(writer, relationId, item, shapeIds);
                    }
                }
                writer.WriteString("</controls>");
            }
            return relationId;
        }

        /// <summary>
        /// Opens an AlternateContent block and its Choice, writing pair.Id as the Requires value
        /// without escaping. The Choice is left open; the caller writes its content and closes both
        /// elements.
        /// </summary>
        private static void WriteAlternateContentStart<T>(XmlByteWriter writer, RelationPair<T> pair)
        {
            writer.WriteString("<mc:AlternateContent xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\">");
            writer.WriteString("<mc:Choice Requires=\"");
            writer.WriteString(pair.Id);
            writer.WriteString("\">");
        }

        /// <summary>
        /// Writes one control element and returns the next free rId. Its shapeId is the mapped id
        /// when shapeIds holds the control's ItemValue, otherwise ItemValue itself. Every control
        /// takes one rId, and a selected control with Data but no Data.Id takes a second one for
        /// its controlPr. Starting at 3, such a control gets rId3 and rId4 and returns 5; a control
        /// without Data self-closes and returns 4.
        /// </summary>
        private static int WriteControl(XmlByteWriter writer, int relationId, ControlItem control, IReadOnlyDictionary<int, int> shapeIds)
        {
            writer.WriteString("<control shapeId=\"");
            int shapeId;
            if (shapeIds.TryGetValue(control.ItemValue, out shapeId))
            {
                writer.WriteValue(shapeId);
            }
            else
            {
                writer.WriteValue(control.ItemValue);
            }
            writer.WriteString("\" r:id=\"");
            writer.WriteString("rId");
            // The counter is post-incremented, so the control's own r:id uses the incoming value.
            writer.WriteValue(relationId++);
            // The tooltip goes into the name attribute without escaping. Its value is still open
            // when the next branch closes it with a quote.
            if (control.Tooltip != null)
            {
                writer.WriteString("\" name=\"");
                writer.WriteString(control.Tooltip);
            }
            ShapeData data = control.Data;
            // With Data, the control gets a controlPr child built from the nullable fields, each
            // written only when it has a value. Without Data, the open quote is closed and the
            // element self-closes.
            if (data != null)
            {
                writer.WriteString("\">");
                writer.WriteString("<controlPr");
                if (data.StartRow.HasValue)
                {
                    writer.WriteString(" defaultSize=\"");
                    writer.WriteValue(data.StartRow.Value);
                    writer.WriteString("\"");
                }
                if (data.StartColumn.HasValue)
                {
                    writer.WriteString(" print=\"");
                    writer.WriteValue(data.StartColumn.Value);
                    writer.WriteString("\"");
                }
                if (data.EndRow.HasValue)
                {
                    writer.WriteString(" autoLine=\"");
                    writer.WriteValue(data.EndRow.Value);
                    writer.WriteString("\"");
                }
                if (data.EndColumn.HasValue)
                {
                    writer.WriteString(" autoFill=\"");
                    writer.WriteValue(data.EndColumn.Value);
                    writer.WriteString("\"");
                }
                if (data.StartRowOffset.HasValue)
                {
                    writer.WriteString(" autoPict=\"");
                    writer.WriteValue(data.StartRowOffset.Value);
                    writer.WriteString("\"");
                }
                if (data.StartColumnOffset.HasValue)
                {
                    writer.WriteString(" disabled=\"");
                    writer.WriteValue(data.StartColumnOffset.Value);
                    writer.WriteString("\"");
                }
                if (data.EndRowOffset.HasValue)
                {
                    writer.WriteString(" locked=\"");
                    writer.WriteValue(data.EndRowOffset.Value);
                    writer.WriteString("\"");
                }
                // The macro attribute and the second r:id exclude each other: the id is used only
                // when there is no macro and the control is selected.
                if (data.Id != null)
                {
                    writer.WriteString(" macro=\"");
                    writer.WriteString(data.Id);
                    writer.WriteString("\"");
                }
                else if (control.IsSelected)
                {
                    writer.WriteString(" r:id=\"rId");
                    writer.WriteValue(relationId++);
                    writer.WriteString("\"");
                }
                writer.WriteString(">");
                // An anchor is written inside controlPr only when Data.Style is set.
                if (data.Style != null)
                {
                    OleObjectWriter.WriteAnchor(writer, data.Style);
                }
                writer.WriteString("</controlPr>");
                writer.WriteString("</control>");
            }
            else
            {
                writer.WriteString("\"/>");
            }
            return relationId;
        }

        /// <summary>
        /// Writes phoneticPr only when the sheet has a DataValidation object. Enum values are
        /// written through ToCamelCase of their names and skipped when 0, and the index is skipped
        /// when negative, so an object at all those values gives an element with no attributes.
        /// </summary>
        private static void WritePhoneticProperties(XmlByteWriter writer, Worksheet3 sheet)
        {
            if (sheet.DataValidation != null)
            {
                writer.WriteBytes(phoneticPrStart);
                if (sheet.DataValidation.Source != 0)
                {
                    writer.WriteBytes(alignmentAttr);
                    writer.WriteString(StringHelper.ToCamelCase(sheet.DataValidation.Source.ToString()));
                    writer.WriteBytes(attrQuote);
                }
                if (sheet.DataValidation.Index >= 0)
                {
                    writer.WriteBytes(fontIdAttr);
                    writer.WriteString(sheet.DataValidation.Index.ToString(InvariantFormats.Culture));
                    writer.WriteBytes(attrQuote);
                }
                if (sheet.DataValidation.Target != 0)
                {
                    writer.WriteBytes(typeAttrPpr);
                    writer.WriteString(StringHelper.ToCamelCase(sheet.DataValidation.Target.ToString()));
                    writer.WriteBytes(attrQuote);
                }
                // phoneticPr has no children and self-closes.
                writer.WriteBytes(valueOnlyEnder);
            }
        }

        /// <summary>
        /// Writes customSheetViews only when ViewOptions exists and has at least one entry. A view
        /// writes only attributes that differ from their defaults, such as RowHeight 64, Zoom 100,
        /// the Visible state, view mode 0 and a top-left cell at 0,0. It then writes its pane,
        /// selection, row and column breaks, margins, print options, page setup, header and footer,
        /// and auto filter, in that order.
        /// </summary>
        private static void WriteCustomSheetViews(XmlByteWriter writer, Worksheet3 sheet, ref int relationId)
        {
            if (sheet.ViewOptions != null && sheet.ViewOptions.Options.Count > 0)
            {
                writer.WriteString("<customSheetViews>");
                foreach (SheetViewOptions view in sheet.ViewOptions.Options)
                {
                    writer.WriteString("<customSheetView");
                    if (!string.IsNullOrEmpty(view.Title))
                    {
                        // Title is written into guid without escaping.
                        writer.WriteString(" guid=\"" + view.Title + "\"");
                    }
                    if (view.RowHeight != 64)
                    {
                        writer.WriteString(" colorId=\"" + view.RowHeight.ToString(InvariantFormats.Culture) + "\"");
                    }
                    if (view.ShowHeadings)
                    {
                        writer.WriteString(" filter=\"1\"");
                    }
                    if (view.ShowGridlines)
                    {
                        writer.WriteString(" filterUnique=\"1\"");
                    }
                    if (view.ShowFormulas)
                    {
                        writer.WriteString(" fitToPage=\"1\"");
                    }
                    if (view.ShowRuler)
                    {
                        writer.WriteString(" showPageBreaks=\"1\"");
                    }
                    if (view.ShowRowHeaders)
                    {
                        writer.WriteString(" hiddenColumns=\"1\"");
                    }
                    if (view.ShowColumnHeaders)
                    {
                        writer.WriteString(" hiddenRows=\"1\"");
                    }
                    if (!view.ShowObjects)
                    {
                        writer.WriteString(" outlineSymbols=\"0\"");
                    }
                    if (view.ShowComments)
                    {
                        writer.WriteString(" printArea=\"1\"");
                    }
                    if (view.Zoom != 100)
                    {
                        writer.WriteString(" scale=\"" + view.Zoom.ToString() + "\"");
                    }
                    if (view.ShowScrollBars)
                    {
                        writer.WriteString(" showAutoFilter=\"1\"");
                    }
                    if (view.ShowTabs)
                    {
                        writer.WriteString(" showFormulas=\"1\"");
                    }
                    if (!view.ShowFormulaBar)
                    {
                        writer.WriteString(" showGridLines=\"0\"");
                    }
                    if (!view.ShowStatusBar)
                    {
                        writer.WriteString(" showRowCol=\"0\"");
                    }
                    if (!view.ShowTitles)
                    {
                        writer.WriteString(" showRuler=\"0\"");
                    }
                    // A view that is not Visible writes state as the camel-cased enum name.
                    if (view.ViewVisibility != Visibility.Visible)
                    {
                        writer.WriteString(" state=\"" + StringHelper.ToCamelCase(view.ViewVisibility.ToString()) + "\"");
                    }
                    // topLeftCell is built from Margins, with Second as the column and First as
                    // the zero-based row, so Margins of (4, 2) give the letters for column 2
                    // followed by 5. It is left out when both are 0.
                    if (view.Margins.First != 0 || view.Margins.Second != 0)
                    {
                        writer.WriteString(" topLeftCell=\"" + StringHelper.ToColumnLetters(view.Margins.Second) + (view.Margins.First + 1).ToString() + "\"");
                    }
                    if (view.ViewMode != 0)
                    {
                        writer.WriteString(" view=\"" + StringHelper.ToCamelCase(view.ViewMode.ToString()) + "\"");
                    }
                    if (!view.Selected)
                    {
                        writer.WriteString(" showZeros=\"0\"");
                    }
                    writer.WriteString(">");
                    WritePane(writer, view.Pane);
                    WriteSelection(writer, view.Selection);
                    // SecondaryItems are written as row breaks and Items as column breaks.
                    WriteBreaks(writer, view.SecondaryItems, true);
                    WriteBreaks(writer, view.Items, false);
                    WritePageMargins(writer, view.Customization);
                    WritePrintOptions(writer, view.PrintLayout);
                    // The view's page setup uses the part's shared counter, so a view whose setup
                    // has maxPages of 0 or more takes the next rId.
                    WritePageSetup(writer, view.Links, ref relationId);
                    WriteHeaderFooter(writer, view.Theme);
                    WriteAutoFilter(writer, view.Settings);
                    writer.WriteString("</customSheetView>");
                }
                writer.WriteString("</customSheetViews>");
            }
        }

        /// <summary>
        /// Writes a pane element when pane is not null. The split values are written only when
        /// positive. topLeftCell comes from the anchor, written as a one-cell range. activePane and
        /// state are left out at TopLeft and 0.
        /// </summary>
        private static void WritePane(XmlByteWriter writer, FrozenPane pane)
        {
            if (pane != null)
            {
                writer.WriteString("<pane");
                if (pane.RowOffset > 0)
                {
                    writer.WriteString(" xSplit=\"" + pane.RowOffset.ToString(InvariantFormats.Culture) + "\"");
                }
                if (pane.ColumnOffset > 0)
                {
                    writer.WriteString(" ySplit=\"" + pane.ColumnOffset.ToString(InvariantFormats.Culture) + "\"");
                }
                // The anchor's First and Second fill the row and column slots of a one-cell range,
                // and the range's text becomes the cell reference.
                writer.WriteString(" topLeftCell=\"" + new CellRange4(pane.Anchor.First, pane.Anchor.Second, 1, 1).ToString() + "\"");
                if (pane.Corner != PaneRegion.TopLeft)
                {
                    writer.WriteString(" activePane=\"" + StringHelper.ToCamelCase(pane.Corner.ToString()) + "\"");
                }
                if (pane.State != 0)
                {
                    writer.WriteString(" state=\"" + StringHelper.ToCamelCase(pane.State.ToString()) + "\"");
                }
                writer.WriteString("/>");
            }
        }

        /// <summary>
        /// Writes a selection element when selection is not null. pane is written even for the
        /// top-left corner. activeCell is left out for the cell at 0,0, activeCellId for index 0
        /// and sqref for an empty cell list.
        /// </summary>
        private static void WriteSelection(XmlByteWriter writer, SheetSelection selection)
        {
            if (selection != null)
            {
                writer.WriteString("<selection");
                writer.WriteString(" pane=\"" + StringHelper.ToCamelCase(selection.Corner.ToString()) + "\"");
                if (selection.Region.First != 0 || selection.Region.Second != 0)
                {
                    // Uses the same letters-plus-row construction as topLeftCell: Second is the
                    // column and First + 1 the row number.
                    writer.WriteString(" activeCell=\"" + StringHelper.ToColumnLetters(selection.Region.Second) + (selection.Region.First + 1).ToString() + "\"");
                }
                if (selection.Index != 0)
                {
                    writer.WriteString(" activeCellId=\"" + selection.Index.ToString(InvariantFormats.Culture) + "\"");
                }
                if (selection.Cells.Count > 0)
                {
                    writer.WriteString(" sqref=\"" + new RangeList(selection.Cells).ToString() + "\"");
                }
                writer.WriteString("/>");
            }
        }

        /// <summary>
        /// Writes printOptions when flags is not null. Each set flag adds one attribute, and
        /// gridLinesSet="0" is written when isVisible is false.
        /// </summary>
        private static void WritePrintOptions(XmlByteWriter writer, PrintFlags flags)
        {
            if (flags != null)
            {
                writer.WriteBytes(printOptionsStart);
                if (flags.isDraft)
                {
                    writer.WriteBytes(hCenteredAttr);
                }
                if (flags.isCentered)
                {
                    writer.WriteBytes(vCenteredAttr);
                }
                if (flags.Both)
                {
                    writer.WriteBytes(headingsAttr);
                }
                if (flags.isHidden)
                {
                    writer.WriteBytes(gridLinesAttr);
                }
                if (!flags.isVisible)
                {
                    writer.WriteBytes(gridLinesSetAttr);
                }
                writer.WriteBytes(valueOnlyEnder);
            }
        }

        /// <summary>
        /// Writes pageMargins with all six values whenever margins is not null. Each value is
        /// formatted with the invariant culture, so 0.75 never comes out as 0,75 under a culture
        /// that uses a decimal comma.
        /// </summary>
        private static void WritePageMargins(XmlByteWriter writer, PageMargins margins)
        {
            if (margins != null)
            {
                writer.WriteBytes(pageMarginsStart);
                writer.WriteBytes(leftAttr_pageMargins);
                writer.WriteString(margins.Left.ToString(InvariantFormats.Culture));
                writer.WriteBytes(attrQuote);
                writer.WriteBytes(rightAttr_pageMargins);
                writer.WriteString(margins.Right.ToString(InvariantFormats.Culture));
                writer.WriteBytes(attrQuote);
                writer.WriteBytes(topAttr_pageMargins);
                writer.WriteString(margins.Top.ToString(InvariantFormats.Culture));
                writer.WriteBytes(attrQuote);
                writer.WriteBytes(bottomAttr_pageMargins);
                writer.WriteString(margins.Bottom.ToString(InvariantFormats.Culture));
                writer.WriteBytes(attrQuote);
                writer.WriteBytes(headerAttr_pageMargins);
                writer.WriteString(margins.Header.ToString(InvariantFormats.Culture));
                writer.WriteBytes(attrQuote);
                writer.WriteBytes(footerAttr_pageMargins);
                writer.WriteString(margins.Footer.ToString(InvariantFormats.Culture));
                writer.WriteBytes(attrQuote);
                writer.WriteBytes(valueOnlyEnder);
            }
        }

        /// <summary>
        /// Writes pageSetup when setup is not null. Values at their defaults are left out: Letter
        /// paper, scale 100, 1 for the three counts, 600 dpi and 0 for the enum fields. Of the
        /// valued attributes, only orientation is written every time. An r:id is written and the
        /// counter advanced when maxPages is 0 or more.
        /// </summary>
        private static void WritePageSetup(XmlByteWriter writer, PageSetup setup, ref int relationId)
        {
            if (setup != null)
            {
                writer.WriteBytes(pageSetupStart);
                if (setup.paper != PaperSize.Letter)
                {
                    writer.WriteBytes(paperSizeAttr);
                    int paperSize = (int)setup.paper;
                    writer.WriteString(paperSize.ToString(InvariantFormats.Culture));
                    writer.WriteBytes(attrQuote);
                }
                if (setup.scale != 100)
                {
                    writer.WriteBytes(scaleAttr);
                    writer.WriteString(setup.scale.ToString(InvariantFormats.Culture));
                    writer.WriteBytes(attrQuote);
                }
                if (setup.pagesWide != 1)
                {
                    writer.WriteBytes(firstPageNumber);
                    // A negative value is written as its unsigned 32-bit equivalent by adding
                    // 2^32, so -1 becomes 4294967295 and -2 becomes 4294967294.
                    if (setup.pagesWide >= 0)
                    {
                        writer.WriteString(setup.pagesWide.ToString(InvariantFormats.Culture));
                    }
                    else
                    {
                        writer.WriteString((4294967296L + setup.pagesWide).ToString(InvariantFormats.Culture));
                    }
                    writer.WriteBytes(attrQuote);
                }
                if (setup.pagesTall != 1)
                {
                    writer.WriteBytes(fitToWidth);
                    writer.WriteString(setup.pagesTall.ToString(InvariantFormats.Culture));
                    writer.WriteBytes(attrQuote);
                }
                if (setup.copies != 1)
                {
                    writer.WriteBytes(fitToHeight);
                    writer.WriteString(setup.copies.ToString(InvariantFormats.Culture));
                    writer.WriteBytes(attrQuote);
                }
                if (setup.printOrder == PageOrder.OverThenDown)
                {
                    writer.WriteBytes(pageOrder);
                    writer.WriteString(StringHelper.ToCamelCase(setup.printOrder.ToString()));
                    writer.WriteBytes(attrQuote);
                }
                writer.WriteBytes(orientation);
                writer.WriteString(StringHelper.ToCamelCase(setup.orientation.ToString()));
                writer.WriteBytes(attrQuote);
                if (!setup.centered)
                {
                    writer.WriteBytes(usePrinterDefaults);
                }
                if (setup.draftQuality)
                {
                    writer.WriteBytes(blackAndWhite);
                }
                if (setup.blackAndWhite)
                {
                    writer.WriteBytes(draft);
                }
                if (setup.commentsMode != 0)
                {
                    writer.WriteBytes(cellComments);
                    writer.WriteString(StringHelper.ToCamelCase(setup.commentsMode.ToString()));
                    writer.WriteBytes(attrQuote);
                }
                if (setup.printErrors)
                {
                    writer.WriteBytes(useFirstPageNumber);
                }
                if (setup.errorMode != 0)
                {
                    writer.WriteBytes(errors);
                    // The NA member name is written exactly as it is, while other error modes go
                    // through ToCamelCase.
                    if (setup.errorMode == ErrorDisplayMode.NA)
                    {
                        writer.WriteString(setup.errorMode.ToString());
                    }
                    else
                    {
                        writer.WriteString(StringHelper.ToCamelCase(setup.errorMode.ToString()));
                    }
                    writer.WriteBytes(attrQuote);
                }
                // Resolutions of 600 dpi are left out, and others are written through ToDpiText.
                if (setup.horizontalResolution != DpiResolution.Dpi600)
                {
                    writer.WriteBytes(horizontalDpi);
                    writer.WriteString(ToDpiText(setup.horizontalResolution));
                    writer.WriteBytes(attrQuote);
                }
                if (setup.verticalResolution != DpiResolution.Dpi600)
                {
                    writer.WriteBytes(verticalDpi);
                    writer.WriteString(ToDpiText(setup.verticalResolution));
                    writer.WriteBytes(attrQuote);
                }
                // The rId is taken only here, so a setup with negative maxPages consumes no id.
                if (setup.maxPages >= 0)
                {
                    writer.WriteBytes(r_id);
                    writer.WriteString("rId" + (relationId++).ToString());
                    writer.WriteBytes(attrQuote);
                }
                writer.WriteBytes(valueOnlyEnder);
            }
        }

        /// <summary>
        /// Writes headerFooter when headerFooter is not null. The first two texts are written only
        /// when non-empty, and get xml:space="preserve" when StringHelper.HasEdgeWhitespace reports
        /// edge whitespace, so that whitespace survives. The other four are written whenever they
        /// are not null, so an empty string gives an empty element. Every text passes through
        /// XmlEscaper.UnescapeXmlText before it is written.
        /// </summary>
        private static void WriteHeaderFooter(XmlByteWriter writer, HeaderFooterText headerFooter)
        {
            if (headerFooter != null)
            {
                writer.WriteBytes(headerFooterStart);
                if (headerFooter.isDifferentFirst)
                {
                    writer.WriteBytes(differentOddEven);
                }
                if (headerFooter.isDifferentOddEven)
                {
                    writer.WriteBytes(differentFirst);
                }
                // scaleWithDoc and alignWithMargins are written as 0 only when their fields are
                // false.
                if (!headerFooter.withDocument)
                {
                    writer.WriteBytes(scaleWithDoc);
                }
                if (!headerFooter.alignWithMargins)
                {
                    writer.WriteBytes(alignWithMargins);
                }
                // The start tag is closed before the text children, so every child follows all the
                // flag attributes.
                writer.WriteBytes(closer);
                if (!string.IsNullOrEmpty(headerFooter.leftHeader))
                {
                    writer.WriteBytes(oddHeader);
                    if (StringHelper.HasEdgeWhitespace(headerFooter.leftHeader))
                    {
                        writer.WriteBytes(preserve);
                    }
                    writer.WriteBytes(closer);
                    writer.WriteString(XmlEscaper.UnescapeXmlText(headerFooter.leftHeader));
                    writer.WriteBytes(oddHeaderEnder);
                }
                if (!string.IsNullOrEmpty(headerFooter.centerHeader))
                {
                    writer.WriteBytes(oddFooter);
                    if (StringHelper.HasEdgeWhitespace(headerFooter.centerHeader))
                    {
                        writer.WriteBytes(preserve);
                    }
                    writer.WriteBytes(closer);
                    writer.WriteString(XmlEscaper.UnescapeXmlText(headerFooter.centerHeader));
                    writer.WriteBytes(oddFooterEnder);
                }
                // These four use null checks, not empty checks, so an empty string still writes
                // its element with no text.
                if (headerFooter.rightHeader != null)
                {
                    writer.WriteBytes(evenHeader);
                    writer.WriteString(XmlEscaper.UnescapeXmlText(headerFooter.rightHeader));
                    writer.WriteBytes(evenHeaderEnder);
                }
                if (headerFooter.leftFooter != null)
                {
                    writer.WriteBytes(evenFooter);
                    writer.WriteString(XmlEscaper.UnescapeXmlText(headerFooter.leftFooter));
                    writer.WriteBytes(evenFooterEnder);
                }
                if (headerFooter.centerFooter != null)
                {
                    writer.WriteBytes(firstHeader);
                    writer.WriteString(XmlEscaper.UnescapeXmlText(headerFooter.centerFooter));
                    writer.WriteBytes(firstHeaderEnder);
                }
                if (headerFooter.rightFooter != null)
                {
                    writer.WriteBytes(firstFooter);
                    writer.WriteString(XmlEscaper.UnescapeXmlText(headerFooter.rightFooter));
                    writer.WriteBytes(firstFooterEnder);
                }
                writer.WriteBytes(headerFooterEnder);
            }
        }

        /// <summary>
        /// Writes rowBreaks when isRowBreaks is true and colBreaks otherwise, and nothing for a
        /// null or empty list. count is the total number of breaks, and manualBreakCount the number
        /// marked manual, left out when 0. Three breaks of which two are manual give count="3"
        /// manualBreakCount="2". For each break, id, min and max are written only when positive.
        /// </summary>
        private static void WriteBreaks(XmlByteWriter writer, IList<PageBreak> breaks, bool isRowBreaks)
        {
            if (breaks != null && breaks.Count > 0)
            {
                if (isRowBreaks)
                {
                    writer.WriteBytes(rowBreaksStart);
                }
                else
                {
                    writer.WriteBytes(colBreaksStart);
                }
                writer.WriteBytes(countAttr);
                writer.WriteString(breaks.Count.ToString(InvariantFormats.Culture));
                writer.WriteBytes(attrQuote);
                // A first pass counts the manual breaks, because that attribute must be complete
                // before the start tag is closed and the break elements follow.
                int manualCount = 0;
                foreach (PageBreak pageBreak in breaks)
                {
                    if (pageBreak.IsManual)
                    {
                        manualCount++;
                    }
                }
                if (manualCount > 0)
                {
                    writer.WriteBytes(manualBreakCountAttr);
                    writer.WriteString(manualCount.ToString(InvariantFormats.Culture));
                    writer.WriteBytes(attrQuote);
                }
                writer.WriteBytes(closer);
                foreach (PageBreak pageBreak in breaks)
                {
                    writer.WriteBytes(brkTag);
                    if (pageBreak.Index > 0)
                    {
                        writer.WriteBytes(idAttr);
                        writer.WriteString(pageBreak.Index.ToString(InvariantFormats.Culture));
                        writer.WriteBytes(attrQuote);
                    }
                    if (pageBreak.FirstColumn > 0)
                    {
                        writer.WriteBytes(minAttr);
                        writer.WriteString(pageBreak.FirstColumn.ToString(InvariantFormats.Culture));
                        writer.WriteBytes(attrQuote);
                    }
                    if (pageBreak.LastColumn > 0)
                    {
                        writer.WriteBytes(maxAttr);
                        writer.WriteString(pageBreak.LastColumn.ToString(InvariantFormats.Culture));
                        writer.WriteBytes(attrQuote);
                    }
                    if (pageBreak.IsManual)
                    {
                        writer.WriteBytes(manAttr);
                    }
                    if (pageBreak.IsLocked)
                    {
                        writer.WriteBytes(ptAttr);
                    }
                    writer.WriteBytes(valueOnlyEnder);
                }
                if (isRowBreaks)
                {
                    writer.WriteBytes(rowBreaksEnder);
                }
                else
                {
                    writer.WriteBytes(colBreaksEnder);
                }
            }
        }

        /// <summary>
        /// Writes customProperties when imageData has entries. Each entry becomes a customPr whose
        /// name is the key, written without escaping, and takes one rId, so the ids follow the
        /// dictionary's enumeration order.
        /// </summary>
        private static void WriteCustomProperties(XmlByteWriter writer, Worksheet3 sheet, ref int relationId)
        {
            if (sheet.imageData.Count > 0)
            {
                writer.WriteBytes(customPropertiesStart);
                writer.WriteBytes(closer);
                foreach (KeyValuePair<string, byte[]> property in sheet.imageData)
                {
                    writer.WriteBytes(customPrStart);
                    writer.WriteBytes(nameAttr);
                    writer.WriteString(property.Key);
                    writer.WriteBytes(attrQuote);
                    writer.WriteBytes(idAttrRel);
                    writer.WriteString("rId" + relationId.ToString(InvariantFormats.Culture));
                    relationId = relationId + 1;
                    writer.WriteBytes(attrQuote);
                    writer.WriteBytes(valueOnlyEnder);
                }
                writer.WriteBytes(customPropertiesEnder);
            }
        }

        /// <summary>
        /// Writes cellWatches whenever PrintSettings is not null, even with no names, which gives
        /// an empty element. Each name becomes the r value of one cellWatch, written as given.
        /// </summary>
        private static void WriteCellWatches(XmlByteWriter writer, Worksheet3 sheet)
        {
            if (sheet.PrintSettings != null)
            {
                writer.WriteBytes(cellWatchesStart);
                if (sheet.PrintSettings.IsEnabled)
                {
                    writer.WriteBytes(dumyAttr);
                }
                writer.WriteBytes(closer);
                foreach (string cell in sheet.PrintSettings.Names)
                {
                    writer.WriteBytes(cellWatchStart);
                    writer.WriteBytes(rAttr);
                    writer.WriteString(cell);
                    writer.WriteBytes(attrQuote);
                    writer.WriteBytes(closer);
                    writer.WriteBytes(cellWatchEnder);
                }
                writer.WriteBytes(cellWatchesEnder);
            }
        }

        /// <summary>
        /// Writes ignoredErrors when the flag spans are not empty. Cells are grouped by value, and
        /// each group gives one ignoredError with a space-separated sqref of its regions. The flags
        /// fetched with the group key turn into one attribute per set bit, so flags 10 (8 + 2)
        /// write twoDigitTextYear and formula.
        /// </summary>
        private static void WriteIgnoredErrors(XmlByteWriter writer, Worksheet3 sheet)
        {
            if (!sheet.Borders.Cells.Spans.IsEmpty)
            {
                writer.WriteBytes(ignoredErrorsStart);
                foreach (KeyValuePair<int, IntervalList> group in sheet.Borders.Cells.Spans.GroupByValue())
                {
                    writer.WriteBytes(ignoredErrorStart);
                    writer.WriteBytes(sqrefAttr);
                    // The separator goes before every region after the first, so the list has no
                    // leading or trailing space.
                    bool needsSeparator = false;
                    foreach (CellRange4 range in group.Value.EnumerateRegions())
                    {
                        if (needsSeparator)
                        {
                            writer.WriteString(" ");
                        }
                        writer.WriteString(range.ToString());
                        needsSeparator = true;
                    }
                    writer.WriteBytes(attrQuote);
                    // The flags are read from the cell store with the group key, not taken from
                    // the group's regions.
                    int flags = sheet.Borders.Cells.ValueAt(group.Key);
                    if ((flags & 64) == 64)
                    {
                        writer.WriteBytes(evalError);
                    }
                    if ((flags & 8) == 8)
                    {
                        writer.WriteBytes(twoDigitTextYear);
                    }
                    if ((flags & 128) == 128)
                    {
                        writer.WriteBytes(numberStoredAsText);
                    }
                    if ((flags & 2) == 2)
                    {
                        writer.WriteBytes(formula);
                    }
                    if ((flags & 4) == 4)
                    {
                        writer.WriteBytes(formulaRange);
                    }
                    if ((flags & 256) == 256)
                    {
                        writer.WriteBytes(unlockedFormula);
                    }
                    if ((flags & 16) == 16)
                    {
                        writer.WriteBytes(emptyCellReference);
                    }
                    if ((flags & 32) == 32)
                    {
                        writer.WriteBytes(listDataValidation);
                    }
                    if ((flags & 1) == 1)
                    {
                        writer.WriteBytes(calculatedColumn);
                    }
                    writer.WriteBytes(valueOnlyEnder);
                }
                writer.WriteBytes(ignoredErrorsEnder);
            }
        }

        /// <summary>
        /// Writes smartTags when Shapes3 has groups. Each group is a cellSmartTags element with an
        /// optional r, holding one cellSmartTag per item with its properties as key and val pairs.
        /// Names, keys and values are written without escaping, and type is left out when the
        /// item's index is 0 or less.
        /// </summary>
        private static void WriteSmartTags(XmlByteWriter writer, Worksheet3 sheet)
        {
            if (sheet.Shapes3.Count > 0)
            {
                writer.WriteBytes(smartTagsStart);
                foreach (DataGroup group in sheet.Shapes3)
                {
                    writer.WriteBytes(cellSmartTagsStart);
                    if (group.Name != null)
                    {
                        writer.WriteBytes(rAttrCell);
                        writer.WriteString(group.Name);
                        writer.WriteBytes(attrQuote);
                    }
                    writer.WriteBytes(closer);
                    foreach (DataItem item in group.Items)
                    {
                        writer.WriteBytes(cellSmartTagStart);
                        if (item.Index > 0)
                        {
                            writer.WriteBytes(typeAttrCellSmartTag);
                            writer.WriteString(item.Index.ToString(InvariantFormats.Culture));
                            writer.WriteBytes(attrQuote);
                        }
                        // IsVisible writes deleted and IsLocked writes xmlBased.
                        if (item.IsVisible)
                        {
                            writer.WriteBytes(deletedAttr);
                        }
                        if (item.IsLocked)
                        {
                            writer.WriteBytes(xmlBasedAttr);
                        }
                        writer.WriteBytes(closer);
                        foreach (KeyValuePair<string, string> property in item.Properties)
                        {
                            writer.WriteBytes(cellSmartTagPrStart);
                            writer.WriteBytes(keyAttr);
                            writer.WriteString(property.Key);
                            writer.WriteBytes(attrQuote);
                            writer.WriteBytes(valAttrCellSmartTagPr);
                            writer.WriteString(property.Value);
                            writer.WriteBytes(attrQuote);
                            writer.WriteBytes(valueOnlyEnder);
                        }
                        writer.WriteBytes(cellSmartTagEnder);
                    }
                    writer.WriteBytes(cellSmartTagsEnder);
                }
                writer.WriteBytes(smartTagsEnder);
            }
        }

        /// <summary>
        /// Emits the picture reference with the next rId when a background picture exists. The
        /// image itself is stored after the part is closed.
        /// </summary>
        private static void WritePicture(XmlByteWriter writer, Worksheet3 sheet, ref int relationId)
        {
            if (sheet.BackgroundPicture != null)
            {
                writer.WriteBytes(pictureStart);
                writer.WriteBytes(ridAttr);
                writer.WriteString("rId" + relationId.ToString(InvariantFormats.Culture));
                relationId = relationId + 1;
                writer.WriteBytes(attrQuote);
                writer.WriteBytes(valueOnlyEnder);
            }
        }

        /// <summary>
        /// Writes webPublishItems when shapes2 has items, with count equal to the item count.
        /// sourceType is written for every item. id is written only when positive and the string
        /// attributes only when not null, all without escaping. autoRepublish is written when
        /// IsHidden is set.
        /// </summary>
        private static void WriteWebPublishItems(XmlByteWriter writer, Worksheet3 sheet)
        {
            if (sheet.shapes2.Count > 0)
            {
                writer.WriteBytes(webPublishItemsStart);
                writer.WriteBytes(countAttrWPI);
                writer.WriteString(sheet.shapes2.Count.ToString(InvariantFormats.Culture));
                writer.WriteBytes(attrQuote);
                writer.WriteBytes(closer);
                foreach (CellInfo2 item in sheet.shapes2)
                {
                    writer.WriteBytes(webPublishItemStart);
                    if (item.Row > 0)
                    {
                        writer.WriteBytes(idAttrWPI);
                        writer.WriteString(item.Row.ToString(InvariantFormats.Culture));
                        writer.WriteBytes(attrQuote);
                    }
                    if (item.Text != null)
                    {
                        writer.WriteBytes(divIdAttr);
                        writer.WriteString(item.Text);
                        writer.WriteBytes(attrQuote);
                    }
                    writer.WriteBytes(sourceTypeAttr);
                    writer.WriteString(StringHelper.ToCamelCase(item.Format.ToString()));
                    writer.WriteBytes(attrQuote);
                    if (item.FontName != null)
                    {
                        writer.WriteBytes(sourceRefAttr);
                        writer.WriteString(item.FontName);
                        writer.WriteBytes(attrQuote);
                    }
                    if (item.Address != null)
                    {
                        writer.WriteBytes(sourceObjectAttr);
                        writer.WriteString(item.Address);
                        writer.WriteBytes(attrQuote);
                    }
                    if (item.Formula != null)
                    {
                        writer.WriteBytes(destinationFileAttr);
                        writer.WriteString(item.Formula);
                        writer.WriteBytes(attrQuote);
                    }
                    if (item.Comment != null)
                    {
                        writer.WriteBytes(titleAttr);
                        writer.WriteString(item.Comment);
                        writer.WriteBytes(attrQuote);
                    }
                    if (item.IsHidden)
                    {
                        writer.WriteBytes(autoRepublishAttr);
                    }
                    writer.WriteBytes(valueOnlyEnder);
                }
                writer.WriteBytes(webPublishItemsEnder);
            }
        }

        /// <summary>
        /// Takes one rId for the drawing reference, and only when the sheet has shapes.
        /// </summary>
        private static void WriteDrawing(XmlByteWriter writer, Worksheet3 sheet, ref int relationId)
        {
            if (sheet.DrawingObjects.HasShapes)
            {
                writer.WriteString("<drawing r:id=\"rId" + (relationId++).ToString() + "\"/>");
            }
        }

        /// <summary>
        /// Writes tableParts with one tablePart per table, each taking the next rId in table order.
        /// Three tables starting at rId7 get rId7, rId8 and rId9.
        /// </summary>
        private static void WriteTableParts(XmlByteWriter writer, Worksheet3 sheet, ref int relationId)
        {
            if (sheet.Tables.Tables.Count > 0)
            {
                var builder = new StringBuilder();
                builder.Append("<tableParts count=\"").Append(sheet.Tables.Tables.Count).Append("\">");
                for (int i = 0; i < sheet.Tables.Tables.Count; i++)
                {
                    builder.Append("<tablePart r:id=\"rId").Append(relationId++).Append("\" />");
                }
                builder.Append("</tableParts>");
                writer.WriteString(builder.ToString());
            }
        }

        /// <summary>
        /// A VML part is built for the sheet only to test whether one exists. When the builder
        /// returns non-null, a legacyDrawing reference takes the next rId and the built part is not
        /// kept.
        /// </summary>
        private static void WriteLegacyDrawing(XmlByteWriter writer, Worksheet3 sheet, ref int relationId)
        {
            if (VmlDrawingWriter.BuildSheetVmlPart(sheet, null) != null)
            {
                string text = "<legacyDrawing r:id=\"rId" + (relationId++).ToString() + "\"/>";
                writer.WriteString(text);
            }
        }

        /// <summary>
        /// A legacyDrawingHF reference and its rId are used only when the page setup has a picture
        /// with graphics.
        /// </summary>
        private static void WriteLegacyDrawingHF(XmlByteWriter writer, Worksheet3 sheet, ref int relationId)
        {
            if (sheet.PageSetup.Picture != null && sheet.PageSetup.Picture.Format.HasGraphics)
            {
                string text = "<legacyDrawingHF r:id=\"rId" + (relationId++).ToString() + "\"/>";
                writer.WriteString(text);
            }
        }

        /// <summary>
        /// Writes hyperlinks for the links that are not external. A link takes an rId only when its
        /// Address is non-empty. location, tooltip and display come from TextToDisplay, ScreenTip
        /// and Target and are XML-escaped. The text is built in a StringBuilder and dropped when no
        /// link qualified; since ids are taken only for qualifying links, none are consumed in that
        /// case.
        /// </summary>
        private static void WriteHyperlinks(XmlByteWriter writer, Worksheet3 sheet, ref int relationId)
        {
            if (sheet.CellData2.Links.Count > 0)
            {
                bool hasAny = false;
                var builder = new StringBuilder();
                builder.Append("<hyperlinks>");
                foreach (Hyperlink2 hyperlink in sheet.CellData2.Links)
                {
                    if (!hyperlink.IsExternal)
                    {
                        builder.Append("<hyperlink ref=\"");
                        CellRange4 range = hyperlink.TargetRange;
                        builder.Append(range.ToString());
                        builder.Append("\" ");
                        if (!string.IsNullOrEmpty(hyperlink.Address))
                        {
                            builder.Append("r:id=\"rId" + (relationId++).ToString() + "\" ");
                        }
                        if (!string.IsNullOrEmpty(hyperlink.TextToDisplay))
                        {
                            builder.Append("location=\"" + XmlEscaper.EscapeXmlText(hyperlink.TextToDisplay) + "\" ");
                        }
                        if (!string.IsNullOrEmpty(hyperlink.ScreenTip))
                        {
                            builder.Append("tooltip=\"" + XmlEscaper.EscapeXmlText(hyperlink.ScreenTip) + "\" ");
                        }
                        if (!string.IsNullOrEmpty(hyperlink.Target))
                        {
                            builder.Append("display=\"" + XmlEscaper.EscapeXmlText(hyperlink.Target) + "\" ");
                        }
                        builder.Append("/>");
                        hasAny = true;
                    }
                }
                builder.Append("</hyperlinks>");
                if (hasAny)
                {
                    writer.WriteString(builder.ToString());
                }
            }
        }

        /// <summary>
        /// Writes autoFilter with its ref when autoFilter is not null. Only columns with criteria,
        /// or with IsInverted set, get a filterColumn, and an inverted column without criteria
        /// self-closes after hiddenButton. The filter's own sortState comes last inside the
        /// element.
        /// </summary>
        private static void WriteAutoFilter(XmlByteWriter writer, AutoFilterColumn autoFilter)
        {
            if (autoFilter != null)
            {
                writer.WriteBytes(autoFilterStart);
                writer.WriteBytes(refAttr);
                writer.WriteString(autoFilter.Range.ToString());
                writer.WriteBytes(attrQuote);
                writer.WriteBytes(closer);
                foreach (FilterColumn column in autoFilter.Cells)
                {
                    if (column.Criteria != null || column.IsInverted)
                    {
                        writer.WriteBytes(filterColumnStart);
                        writer.WriteBytes(colId);
                        writer.WriteString(column.ColumnId.ToString(InvariantFormats.Culture));
                        writer.WriteBytes(attrQuote);
                        if (column.IsInverted)
                        {
                            writer.WriteBytes(hiddenButton);
                        }
                        if (column.Criteria != null)
                        {
                            writer.WriteBytes(closer);
                            // The criteria type is tested in a fixed order and the first match
                            // writes the child. A criteria object of any other type leaves the
                            // filterColumn with no child.
                            if (column.Criteria is ValueFilterCriteria)
                            {
                                var valueFilter = column.Criteria as ValueFilterCriteria;
                                writer.WriteBytes(filtersStart);
                                if (valueFilter.MatchBlanks)
                                {
                                    writer.WriteBytes(attrBlank);
                                }
                                if (valueFilter.Scope != 0)
                                {
                                    writer.WriteBytes(attrCalendarType);
                                    writer.WriteString(StringHelper.ToCamelCase(valueFilter.Scope.ToString()));
                                    writer.WriteBytes(attrQuote);
                                }
                                // With no values and no date items, the filters element
                                // self-closes, keeping any blank and calendarType attributes.
                                if (valueFilter.Values.Count == 0 && valueFilter.DateItems.Count == 0)
                                {
                                    writer.WriteBytes(valueOnlyEnder);
                                }
                                else
                                {
                                    writer.WriteBytes(closer);
                                    foreach (object value in valueFilter.Values)
                                    {
                                        writer.WriteBytes(filterStart);
                                        writer.WriteBytes(valAttr);
                                        // Values are converted with the invariant culture, so a
                                        // number such as 1.5 is written with a period.
                                        writer.WriteString(Convert.ToString(value, InvariantFormats.Culture));
                                        writer.WriteBytes(attrQuote);
                                        writer.WriteBytes(valueOnlyEnder);
                                    }
                                    foreach (DateGroupItem dateItem in valueFilter.DateItems)
                                    {
                                        writer.WriteBytes(dateGroupItemStart);
                                        writer.WriteBytes(yearAttr);
                                        writer.WriteString(dateItem.Year.ToString(InvariantFormats.Culture));
                                        writer.WriteBytes(attrQuote);
                                        // Negative date parts are left out, so a date item with
                                        // only a year and a month writes year, month and
                                        // dateTimeGrouping.
                                        if (dateItem.Month >= 0)
                                        {
                                            writer.WriteBytes(monthAttr);
                                            writer.WriteString(dateItem.Month.ToString(InvariantFormats.Culture));
                                            writer.WriteBytes(attrQuote);
                                        }
                                        if (dateItem.Day >= 0)
                                        {
                                            writer.WriteBytes(dayAttr);
                                            writer.WriteString(dateItem.Day.ToString(InvariantFormats.Culture));
                                            writer.WriteBytes(attrQuote);
                                        }
                                        if (dateItem.Hour >= 0)
                                        {
                                            writer.WriteBytes(hourAttr);
                                            writer.WriteString(dateItem.Hour.ToString(InvariantFormats.Culture));
                                            writer.WriteBytes(attrQuote);
                                        }
                                        if (dateItem.Minute >= 0)
                                        {
                                            writer.WriteBytes(minuteAttr);
                                            writer.WriteString(dateItem.Minute.ToString(InvariantFormats.Culture));
                                            writer.WriteBytes(attrQuote);
                                        }
                                        if (dateItem.Second >= 0)
                                        {
                                            writer.WriteBytes(secondAttr);
                                            writer.WriteString(dateItem.Second.ToString(InvariantFormats.Culture));
                                            writer.WriteBytes(attrQuote);
                                        }
                                        writer.WriteBytes(dateTimeGrouping);
                                        writer.WriteString(StringHelper.ToCamelCase(dateItem.Unit.ToString()));
                                        writer.WriteBytes(attrQuote);
                                        writer.WriteBytes(valueOnlyEnder);
                                    }
                                    writer.WriteBytes(filtersEnder);
                                }
                            }
                            else if (column.Criteria is ColorFilter)
                            {
                                writer.WriteBytes(colorFilterStart);
                                var colorFilter = (ColorFilter)column.Criteria;
                                if (!colorFilter.useValueMatching)
                                {
                                    writer.WriteBytes(cellColor);
                                }
                                if (colorFilter.FormatIndex >= 0)
                                {
                                    writer.WriteBytes(dxfIdAttr);
                                    writer.WriteString(colorFilter.FormatIndex.ToString(InvariantFormats.Culture));
                                    writer.WriteBytes(attrQuote);
                                }
                                writer.WriteBytes(valueOnlyEnder);
                            }
                            else if (column.Criteria is CriteriaFilter)
                            {
                                var criteriaFilter = column.Criteria as CriteriaFilter;
                                writer.WriteBytes(customFiltersStart);
                                if (criteriaFilter.IsAnd)
                                {
                                    writer.WriteBytes(andAttr);
                                }
                                writer.WriteBytes(closer);
                                foreach (FilterCriterion criterion in criteriaFilter.Criteria)
                                {
                                    writer.WriteBytes(customFilterStart);
                                    if (criterion.Operator != 0)
                                    {
                                        writer.WriteBytes(operatorAttr);
                                        writer.WriteString(StringHelper.ToCamelCase(criterion.Operator.ToString()));
                                        writer.WriteBytes(attrQuote);
                                    }
                                    writer.WriteBytes(customValAttr);
                                    writer.WriteString(criterion.Text);
                                    writer.WriteBytes(attrQuote);
                                    writer.WriteBytes(valueOnlyEnder);
                                }
                                writer.WriteBytes(customFiltersEnder);
                            }
                            else if (column.Criteria is DynamicFilterCriteria)
                            {
                                writer.WriteBytes(dynamicFilterStart);
                                var dynamicFilter = (DynamicFilterCriteria)column.Criteria;
                                if (dynamicFilter.DynamicType != 0)
                                {
                                    writer.WriteBytes(typeAttr);
                                    string typeName = dynamicFilter.DynamicType.ToString();
                                    // Type names of three characters or fewer are written as they
                                    // are; longer ones go through ToCamelCase.
                                    if (typeName.Length > 3)
                                    {
                                        typeName = StringHelper.ToCamelCase(typeName);
                                    }
                                    writer.WriteString(typeName);
                                    writer.WriteBytes(attrQuote);
                                }
                                if (dynamicFilter.Value2 != null)
                                {
                                    writer.WriteBytes(dynamicValAttr);
                                    writer.WriteString(dynamicFilter.Value2);
                                    writer.WriteBytes(attrQuote);
                                }
                                if (dynamicFilter.Value1 != null)
                                {
                                    writer.WriteBytes(maxValAttr);
                                    writer.WriteString(dynamicFilter.Value1);
                                    writer.WriteBytes(attrQuote);
                                }
                                writer.WriteBytes(valueOnlyEnder);
                            }
                            else if (column.Criteria is IconFilterCriteria)
                            {
                                writer.WriteBytes(iconFilterStart);
                                var iconFilter = column.Criteria as IconFilterCriteria;
                                writer.WriteBytes(iconSetAttr);
                                // IconNoIcons has no name of its own in the output, so the
                                // Icon3Arrows name is written in its place.
                                if (iconFilter.IconSet == IconSetType2.IconNoIcons)
                                {
                                    writer.WriteString(IconSetTable.ToName(IconSetType2.Icon3Arrows));
                                }
                                else
                                {
                                    writer.WriteString(IconSetTable.ToName(iconFilter.IconSet));
                                }
                                writer.WriteBytes(attrQuote);
                                if (iconFilter.iconIndex >= 0)
                                {
                                    writer.WriteBytes(iconIdAttr);
                                    writer.WriteString(iconFilter.iconIndex.ToString(InvariantFormats.Culture));
                                    writer.WriteBytes(attrQuote);
                                }
                                writer.WriteBytes(valueOnlyEnder);
                            }
                            else if (column.Criteria is Top10FilterCriteria)
                            {
                                writer.WriteBytes(top10Start);
                                var top10 = (Top10FilterCriteria)column.Criteria;
                                if (top10.isPercent)
                                {
                                    writer.WriteBytes(percentAttr);
                                }
                                if (!top10.isTop)
                                {
                                    writer.WriteBytes(topAttr);
                                }
                                // val is written only for a positive item count, while filterVal
                                // from Threshold is written every time.
                                if (top10.itemCount > 0d)
                                {
                                    writer.WriteBytes(fvAttr);
                                    writer.WriteString(top10.itemCount.ToString(InvariantFormats.Culture));
                                    writer.WriteBytes(attrQuote);
                                }
                                writer.WriteBytes(filterVal);
                                writer.WriteString(top10.Threshold.ToString(InvariantFormats.Culture));
                                writer.WriteBytes(attrQuote);
                                writer.WriteBytes(valueOnlyEnder);
                            }
                            writer.WriteBytes(filterColumnEnder);
                        }
                        else
                        {
                            writer.WriteBytes(valueOnlyEnder);
                        }
                    }
                }
                WriteSortState(writer, autoFilter.SortState);
                writer.WriteBytes(autoFilterEnder);
            }
        }

        /// <summary>
        /// Writes mergeCells for merges that do not intersect any table range; merges overlapping a
        /// table are left out. Every merge is tested against every table, so the cost grows with
        /// merges times tables. No element is written when nothing remains.
        /// </summary>
        private static void WriteMergeCells(XmlByteWriter writer, Worksheet3 sheet)
        {
            // Table ranges are collected first, so each merge can be checked against all of them.
            var tableRanges = new List<CellRange4>();
            foreach (TableModel table in sheet.Tables.Tables)
            {
                tableRanges.Add(table.Range);
            }
            var merges = new List<CellRange4>();
            foreach (CellRange4 merge in sheet.GetAllMerges())
            {
                bool overlapsTable = false;
                foreach (CellRange4 tableRange in tableRanges)
                {
                    if (merge.Intersects(tableRange))
                    {
                        overlapsTable = true;
                        break;
                    }
                }
                if (!overlapsTable)
                {
                    merges.Add(merge);
                }
            }
            if (merges.Count > 0)
            {
                writer.WriteString(string.Concat("<mergeCells count=\"", merges.Count.ToString(), "\">"));
                foreach (CellRange4 merge in merges)
                {
                    writer.WriteString(string.Concat("<mergeCell ref=\"", merge.ToString(), "\" />"));
                }
                writer.WriteString("</mergeCells>");
            }
        }

        /// <summary>
        /// Writes the classic conditionalFormatting elements. Null rules, extended icon sets and
        /// expressions, and IconSetRule objects are left out; extended rules are written in the
        /// extLst by WriteExtensionList. Rules are grouped by their AppliesTo text. Each suspended
        /// rule gets its own element marked pivot="1", and the other rules of the group share one
        /// element, so a group for A1:B5 with two suspended and three other rules gives three
        /// elements.
        /// </summary>
        private static void WriteConditionalFormatting(XmlByteWriter writer, Worksheet3 sheet)
        {
            var plainRules = sheet.Cells2.Rules.Where(rule => rule != null
                && (!(rule is IconSetRule2) || !((IconSetRule2)rule).IsExtended)
                && (!(rule is ExpressionRule) || !((ExpressionRule)rule).IsExtended)
                && !(rule is IconSetRule));
            foreach (IGrouping<string, ConditionalFormatRule2> group in plainRules.GroupBy(rule => rule.AppliesTo.ToString()))
            {
                foreach (ConditionalFormatRule2 rule in group.Where(rule => rule.IsSuspended))
                {
                    writer.WriteString("<conditionalFormatting pivot=\"1\" sqref=\"" + group.Key + "\">");
                    WriteConditionalRule(writer, rule, sheet);
                    writer.WriteString("</conditionalFormatting>");
                }
                // nonPivotRules is a lazy query, evaluated once by Any and again by the loop.
                IEnumerable<ConditionalFormatRule2> nonPivotRules = group.Where(rule => !rule.IsSuspended);
                if (nonPivotRules.Any())
                {
                    writer.WriteString("<conditionalFormatting sqref=\"" + group.Key + "\">");
                    foreach (ConditionalFormatRule2 rule in nonPivotRules)
                    {
                        WriteConditionalRule(writer, rule, sheet);
                    }
                    writer.WriteString("</conditionalFormatting>");
                }
            }
        }

        /// <summary>
        /// Writes one cfRule, choosing the branch by rule type. The checks run in a fixed order:
        /// cell value, expression, blank or error together with converted dates, other dates, top
        /// or bottom, duplicates, above average, color scale, data bar, icon set. Formula text is
        /// taken in file form, loses its leading equals sign through StripEquals and passes through
        /// UnescapeXmlText before it is written.
        /// </summary>
        private static void WriteConditionalRule(XmlByteWriter writer, ConditionalFormatRule2 rule, Worksheet3 sheet)
        {
            bool isDateExpression = false;
            // A date rule for a year or quarter period is turned into an expression rule. Its Type
            // on the model is set to Expression and stays set after this call, and it is written
            // with a formula and no timePeriod.
            if (rule is DateOccurringRule)
            {
                DateRangeType period = ((DateOccurringRule)rule).PriorityIndex;
                if (period == DateRangeType.LastYear || period == DateRangeType.ThisYear || period == DateRangeType.NextYear || period == DateRangeType.LastQuarter || period == DateRangeType.ThisQuarter || period == DateRangeType.NextQuarter)
                {
                    rule.Type = ConditionalRuleType.Expression;
                    isDateExpression = true;
                }
            }
            // type is the camel-cased rule type, read after the possible change to Expression
            // above. priority is written for every rule.
            writer.WriteString(string.Concat("<cfRule type=\"", StringHelper.ToCamelCase(rule.Type.ToString()), "\""));
            writer.WriteString(string.Concat(" priority=\"", rule.Priority.ToString(), "\""));
            if (rule.StopIfTrue)
            {
                writer.WriteString(" stopIfTrue=\"1\"");
            }
            if (rule is CellValueRule)
            {
                var cellValueRule = (CellValueRule)rule;
                if (rule.DxfId >= 0)
                {
                    writer.WriteString(string.Concat(" dxfId=\"", rule.DxfId.ToString(), "\""));
                }
                writer.WriteString(string.Concat(" operator=\"", StringHelper.ToCamelCase(cellValueRule.Operator.ToString()), "\""));
                writer.WriteString(">");
                // Each non-empty formula text becomes a formula element. A constant that parses as
                // a number is rewritten in invariant form, so 1.50 becomes 1.5. Other constants
                // are wrapped in double quotes, so abc becomes "abc". Real formulas keep their
                // text.
                if (cellValueRule.Formulas.Count > 0)
                {
                    foreach (ValidationCell formulaCell in cellValueRule.Formulas)
                    {
                        string text = formulaCell.GetDisplayText(FormulaFormat.File, null, sheet);
                        if (!string.IsNullOrEmpty(text))
                        {
                            if (!formulaCell.IsFormula)
                            {
                                double? number = ValueConverter.ToNullableDouble(text, InvariantFormats.e);
                                if (number.HasValue)
                                {
                                    text = number.Value.ToString(CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    text = string.Concat("\"", text, "\"");
                                }
                            }
                            writer.WriteString("<formula>");
                            text = StripEquals(text);
                            writer.WriteString(XmlEscaper.UnescapeXmlText(text));
                            writer.WriteString("</formula>");
                        }
                    }
                }
                writer.WriteString("</cfRule>");
                return;
            }
            if (rule is ExpressionRule)
            {
                var expressionRule = (ExpressionRule)rule;
                if (rule.DxfId >= 0)
                {
                    writer.WriteString(string.Concat(" dxfId=\"", rule.DxfId.ToString(), "\""));
                }
                // The operator is taken from the rule's Priority, and the text attribute from
                // PriorityIndex, written as is when not null.
                TextRuleOperator textOperator = expressionRule.Priority;
                writer.WriteString(string.Concat(" operator=\"", StringHelper.ToCamelCase(textOperator.ToString()), "\""));
                if (expressionRule.PriorityIndex != null)
                {
                    writer.WriteString(string.Concat(" text=\"", expressionRule.PriorityIndex, "\""));
                }
                writer.WriteString(">");
                writer.WriteString("<formula>");
                // The expression's formula text comes from Bounds.
                string text = expressionRule.Bounds.GetDisplayText(FormulaFormat.File, null, sheet);
                text = StripEquals(text);
                writer.WriteString(XmlEscaper.UnescapeXmlText(text));
                writer.WriteString("</formula>");
                writer.WriteString("</cfRule>");
                return;
            }
            // Converted date rules share this branch with blank or error rules and are handled
            // first, since they are not BlankOrErrorRule instances.
            if (rule is BlankOrErrorRule || isDateExpression)
            {
                if (isDateExpression)
                {
                    var dateRule = (DateOccurringRule)rule;
                    if (rule.DxfId >= 0)
                    {
                        writer.WriteString(string.Concat(" dxfId=\"", rule.DxfId.ToString(), "\""));
                    }
                    writer.WriteString(">");
                    writer.WriteString("<formula>");
                    string dateText = dateRule.Priority.GetDisplayText(FormulaFormat.File, null, sheet);
                    dateText = StripEquals(dateText);
                    writer.WriteString(XmlEscaper.UnescapeXmlText(dateText));
                    writer.WriteString("</formula>");
                    writer.WriteString("</cfRule>");
                    return;
                }
                var blankRule = (BlankOrErrorRule)rule;
                if (rule.DxfId >= 0)
                {
                    writer.WriteString(string.Concat(" dxfId=\"", rule.DxfId.ToString(), "\""));
                }
                writer.WriteString(">");
                writer.WriteString("<formula>");
                // The blank or error formula comes from PriorityIndex.
                string blankText = blankRule.PriorityIndex.GetDisplayText(FormulaFormat.File, null, sheet);
                blankText = StripEquals(blankText);
                writer.WriteString(XmlEscaper.UnescapeXmlText(blankText));
                writer.WriteString("</formula>");
                writer.WriteString("</cfRule>");
                return;
            }
            if (rule is DateOccurringRule)
            {
                var dateRule = (DateOccurringRule)rule;
                if (rule.DxfId >= 0)
                {
                    writer.WriteString(string.Concat(" dxfId=\"", rule.DxfId.ToString(), "\""));
                }
                DateRangeType period = dateRule.PriorityIndex;
                writer.WriteString(string.Concat(" timePeriod=\"", StringHelper.ToCamelCase(period.ToString()), "\""));
                writer.WriteString(">");
                writer.WriteString("<formula>");
                // Other date periods write timePeriod and take their formula from Priority.
                string text = dateRule.Priority.GetDisplayText(FormulaFormat.File, null, sheet);
                text = StripEquals(text);
                writer.WriteString(XmlEscaper.UnescapeXmlText(text));
                writer.WriteString("</formula>");
                writer.WriteString("</cfRule>");
                return;
            }
            if (rule is TopBottomRule)
            {
                var topBottomRule = (TopBottomRule)rule;
                if (rule.DxfId >= 0)
                {
                    writer.WriteString(string.Concat(" dxfId=\"", rule.DxfId.ToString(), "\""));
                }
                // percent, bottom and rank are each written only when set, so a rule with none of
                // them writes just type, priority and any dxfId.
                if (topBottomRule.Bounds)
                {
                    writer.WriteString(" percent=\"1\"");
                }
                if (topBottomRule.Priority)
                {
                    writer.WriteString(" bottom=\"1\"");
                }
                if (topBottomRule.PriorityIndex != 0)
                {
                    writer.WriteString(string.Concat(" rank=\"", topBottomRule.PriorityIndex.ToString(), "\""));
                }
                writer.WriteString("/>");
                return;
            }
            if (rule is DuplicateValuesRule)
            {
                if (rule.DxfId >= 0)
                {
                    writer.WriteString(string.Concat(" dxfId=\"", rule.DxfId.ToString(), "\""));
                }
                writer.WriteString("/>");
                return;
            }
            if (rule is AboveAverageRule)
            {
                var averageRule = (AboveAverageRule)rule;
                if (rule.DxfId >= 0)
                {
                    writer.WriteString(string.Concat(" dxfId=\"", rule.DxfId.ToString(), "\""));
                }
                // aboveAverage="0" is written when Priority is false, equalAverage when
                // PriorityIndex is true, and stdDev when Bounds is not 0.
                if (!averageRule.Priority)
                {
                    writer.WriteString(" aboveAverage=\"0\"");
                }
                if (averageRule.PriorityIndex)
                {
                    writer.WriteString(" equalAverage=\"1\"");
                }
                if (averageRule.Bounds != 0)
                {
                    writer.WriteString(string.Concat(" stdDev=\"", averageRule.Bounds.ToString(), "\""));
                }
                writer.WriteString("/>");
                return;
            }
            // Thresholds come first, then colors. A threshold value is converted with the
            // invariant culture, loses one leading equals sign and is XML-escaped. A threshold
            // with no value writes only its type.
            if (rule is ColorScaleRule)
            {
                var colorScale = (ColorScaleRule)rule;
                writer.WriteString(">");
                writer.WriteString("<colorScale>");
                if (colorScale.Thresholds.Count > 0)
                {
                    foreach (ConditionalValue threshold in colorScale.Thresholds)
                    {
                        writer.WriteString(string.Concat("<cfvo type=\"", StringHelper.ToCamelCase(threshold.kind.ToString()), "\""));
                        if (threshold.Value != null)
                        {
                            string value = Convert.ToString(threshold.Value, InvariantFormats.Culture);
                            writer.WriteString(string.Concat(" val=\"", XmlEscaper.EscapeXmlText(value.StartsWith("=", StringComparison.Ordinal) ? value.Substring(1) : value), "\" />"));
                        }
                        else
                        {
                            writer.WriteString(" />");
                        }
                    }
                }
                if (colorScale.Colors.Count > 0)
                {
                    foreach (ExcelColor color in colorScale.Colors)
                    {
                        WriteColor(writer, "<color", color);
                    }
                }
                writer.WriteString("</colorScale>");
                writer.WriteString("</cfRule>");
                return;
            }
            if (rule is DataBarRule2)
            {
                var dataBar = (DataBarRule2)rule;
                writer.WriteString(">");
                writer.WriteString("<dataBar");
                // showValue="0" is written when HideValues is false.
                if (!dataBar.HideValues)
                {
                    writer.WriteString(" showValue=\"0\"");
                }
                writer.WriteString(">");
                if (dataBar.Thresholds.Count > 0)
                {
                    foreach (ConditionalValue threshold in dataBar.Thresholds)
                    {
                        // AutoMin and AutoMax thresholds are written as min and max in this
                        // element. The x14 data bar in the extension list keeps their own kinds.
                        if (threshold.kind == ColorScaleValueType.AutoMin)
                        {
                            writer.WriteString(string.Concat("<cfvo type=\"", StringHelper.ToCamelCase(ColorScaleValueType.Min.ToString()), "\""));
                        }
                        else if (threshold.kind == ColorScaleValueType.AutoMax)
                        {
                            writer.WriteString(string.Concat("<cfvo type=\"", StringHelper.ToCamelCase(ColorScaleValueType.Max.ToString()), "\""));
                        }
                        else
                        {
                            writer.WriteString(string.Concat("<cfvo type=\"", StringHelper.ToCamelCase(threshold.kind.ToString()), "\""));
                        }
                        if (threshold.Value != null)
                        {
                            string value = Convert.ToString(threshold.Value, InvariantFormats.Culture);
                            writer.WriteString(string.Concat(" val=\"", XmlEscaper.EscapeXmlText(value.StartsWith("=", StringComparison.Ordinal) ? value.Substring(1) : value), "\""));
                        }
                        writer.WriteString(" />");
                    }
                }
                // The bar fill color follows the thresholds.
                WriteColor(writer, "<color", dataBar.BarFill);
                writer.WriteString("</dataBar>");
                // An extended data bar links to its x14 entry through an x14:id in braces. The id
                // is written when GradientEnabled or Name is false, the same condition under which
                // WriteExtensionList keeps the rule for the x14 section. An id of abc is written
                // as {abc}, and one that already has braces is left as is.
                if (dataBar.IsExtended)
                {
                    if (!dataBar.GradientEnabled || !dataBar.Name)
                    {
                        string id = ((ConditionalFormatRule2)dataBar).Name;
                        writer.WriteString("<extLst>");
                        writer.WriteString("");
                        writer.WriteString(" xmlns:x14=\"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main\">");
                        writer.WriteString("<x14:id>");
                        if (!id.StartsWith("{", StringComparison.Ordinal))
                        {
                            writer.WriteString("{");
                        }
                        writer.WriteString(id);
                        if (!id.EndsWith("}", StringComparison.Ordinal))
                        {
                            writer.WriteString("}");
                        }
                        writer.WriteString("</x14:id>");
                        writer.WriteString("</ext>");
                        writer.WriteString("</extLst>");
                    }
                }
                writer.WriteString("</cfRule>");
                return;
            }
            if (rule is IconSetRule2)
            {
                var iconSet = (IconSetRule2)rule;
                writer.WriteString(">");
                writer.WriteString("<iconSet");
                // The default set Icon3TrafficLights1 is left out. showValue, percent and reverse
                // are written only when they differ from their defaults.
                if (iconSet.PriorityIndex != IconSetType2.Icon3TrafficLights1)
                {
                    writer.WriteString(string.Concat(" iconSet=\"", IconSetTable.ToName(iconSet.PriorityIndex), "\""));
                }
                if (!iconSet.HideValues)
                {
                    writer.WriteString(" showValue=\"0\"");
                }
                if (iconSet.ShowIconOnly)
                {
                    writer.WriteString(" percent=\"1\"");
                }
                if (iconSet.ReverseOrder)
                {
                    writer.WriteString(" reverse=\"1\"");
                }
                writer.WriteString(">");
                if (iconSet.Thresholds.Count > 0)
                {
                    foreach (ConditionalValue threshold in iconSet.Thresholds)
                    {
                        writer.WriteString(string.Concat("<cfvo type=\"", StringHelper.ToCamelCase(threshold.kind.ToString()), "\""));
                        if (threshold.Value != null)
                        {
                            string value = Convert.ToString(threshold.Value, InvariantFormats.Culture);
                            writer.WriteString(string.Concat(" val=\"", XmlEscaper.EscapeXmlText(value.StartsWith("=", StringComparison.Ordinal) ? value.Substring(1) : value), "\""));
                        }
                        // gte="0" is written for thresholds that are not inclusive; inclusive ones
                        // leave it out.
                        if (!threshold.isInclusive)
                        {
                            writer.WriteString(" gte=\"0\"");
                        }
                        writer.WriteString(" />");
                    }
                }
                writer.WriteString("</iconSet>");
                writer.WriteString("</cfRule>");
            }
        }

        /// <summary>
        /// Removes one leading equals sign from formula text. Null and empty strings come back
        /// unchanged, a lone "=" becomes empty, "=A1&gt;0" becomes "A1&gt;0", and a one-character
        /// string other than "=" is kept.
        /// </summary>
        private static string StripEquals(string formula)
        {
            if (string.IsNullOrEmpty(formula))
            {
                return formula;
            }
            if (formula == "=")
            {
                return string.Empty;
            }
            if (formula.Length > 1)
            {
                formula = formula[0] == '=' ? formula.Substring(1) : formula;
            }
            return formula;
        }

        /// <summary>
        /// Writes a self-closing color element. The caller passes the opening tag text, such as
        /// "&lt;color", and the attributes come from WriteColorAttributes, which writes none for
        /// automatic colors.
        /// </summary>
        private static void WriteColor(XmlByteWriter writer, string tag, ExcelColor color)
        {
            writer.WriteString(tag);
            WriteColorAttributes(writer, color);
            writer.WriteString(" />");
        }

        /// <summary>
        /// Writes the format parts for an x14 expression rule. A part is written only when its
        /// AppliedFlags bit is set and the part's own check passes, in the order font, number
        /// format, fill, border, alignment, protection. The number format is written with id 1.
        /// </summary>
        private static void WriteDxf(XmlByteWriter writer, CellFormat3 format)
        {
            writer.WriteString("");
            if (format != null)
            {
                if ((format.AppliedFlags & StyleParts.Font) == StyleParts.Font && format.Font != null && format.Font.Flags != 0)
                {
                    WriteFont(writer, format.Font);
                }
                if ((format.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode && format.FormatCode != null)
                {
                    WriteNumberFormat(writer, 1, format.FormatCode);
                }
                if ((format.AppliedFlags & StyleParts.Fill) == StyleParts.Fill && format.Fill != null && format.Fill.IsEmpty)
                {
                    WriteFill(writer, format.Fill, false, false);
                }
                if ((format.AppliedFlags & StyleParts.Border) == StyleParts.Border && format.Border != null && format.Border.EdgeFlags != 0)
                {
                    WriteBorder(writer, format.Border);
                }
                if ((format.AppliedFlags & StyleParts.Alignment) == StyleParts.Alignment && format.Alignment != null)
                {
                    WriteAlignment(writer, format.Alignment);
                }
                if ((format.AppliedFlags & StyleParts.Protection) == StyleParts.Protection && format.Protection.Modified != 0)
                {
                    WriteProtection(writer, format.Protection);
                }
            }
            writer.WriteString("");
        }

        /// <summary>
        /// Writes protection only when it differs from visible and locked.
        /// </summary>
        private static void WriteProtection(XmlByteWriter writer, CellProtection protection)
        {
            if (protection.IsHidden || !protection.IsLocked)
            {
                writer.WriteString(" <protection");
                if (protection.IsHidden)
                {
                    writer.WriteString(" hidden=\"1\"");
                }
                if (!protection.IsLocked)
                {
                    writer.WriteString(" locked=\"0\"");
                }
                writer.WriteString(" />");
            }
        }

        /// <summary>
        /// Writes all six edges in a fixed order. An edge with line style 0 writes nothing, so a
        /// border with no styled edges is an empty border element.
        /// </summary>
        private static void WriteBorder(XmlByteWriter writer, CellBorders border)
        {
            writer.WriteString(" <border");
            if (border.Outline)
            {
                writer.WriteString(" outline=\"1\"");
            }
            writer.WriteString(" >");
            WriteBorderEdge(writer, border.LeftBorder, "left");
            WriteBorderEdge(writer, border.RightBorder, "right");
            WriteBorderEdge(writer, border.TopBorder, "top");
            WriteBorderEdge(writer, border.BottomBorder, "bottom");
            WriteBorderEdge(writer, border.VerticalBorder, "vertical");
            WriteBorderEdge(writer, border.HorizontalBorder, "horizontal");
            writer.WriteString(" </border>");
        }

        /// <summary>
        /// An edge whose color kind is 0 is written with an automatic color, and allowAuto is
        /// passed so that WriteColorElement does not drop it.
        /// </summary>
        private static void WriteBorderEdge(XmlByteWriter writer, BorderEdge edge, string name)
        {
            if (edge.LineStyle != 0)
            {
                writer.WriteString(" <" + name);
                writer.WriteString(" style=\"" + StringHelper.ToCamelCase(edge.LineStyle.ToString()) + "\"");
                writer.WriteString(" >");
                if (edge.Color.Kind == 0)
                {
                    WriteColorElement(writer, new ExcelColor() { Kind = ColorKind.Auto }, "color", true);
                }
                else
                {
                    WriteColorElement(writer, edge.Color, "color", false);
                }
                writer.WriteString(" </" + name + ">");
            }
        }

        /// <summary>
        /// Writes a color element unless the color is empty. ApplyDefaults runs first. A color with
        /// no flags or with kind 0 writes nothing, and an automatic color is written only when
        /// allowAuto is true. rgb uses the "X" format, which does not pad with zeros, so a value of
        /// 255 comes out as FF. tint is written only when it is not 0.
        /// </summary>
        private static void WriteColorElement(XmlByteWriter writer, ExcelColor color, string tag, bool allowAuto = false)
        {
            color.ApplyDefaults();
            if (color.Flags == 0 || color.Kind == 0)
            {
                return;
            }
            if (color.Kind == ColorKind.Auto && !allowAuto)
            {
                return;
            }
            writer.WriteString("<" + tag);
            switch (color.Kind)
            {
                case ColorKind.Index:
                    writer.WriteString(" indexed=\"" + color.Value.ToString(InvariantFormats.Culture) + "\"");
                    break;
                case ColorKind.RGB:
                    writer.WriteString(" rgb=\"" + color.Value.ToString("X") + "\"");
                    break;
                case ColorKind.Theme:
                    writer.WriteString(" theme=\"" + color.Value.ToString(InvariantFormats.Culture) + "\"");
                    break;
                case ColorKind.Auto:
                    writer.WriteString(" auto=\"1\"");
                    break;
            }
            if (!color.Tint.Equals(0d))
            {
                writer.WriteString(" tint=\"" + color.Tint.ToString(InvariantFormats.Culture) + "\"");
            }
            writer.WriteString(" />");
        }

        /// <summary>
        /// Writes alignment when alignment is not null, leaving out attributes at their defaults,
        /// such as vertical Bottom, rotation 0 and indent 0. readingOrder is written only for
        /// LeftToRight, as the enum's integer value.
        /// </summary>
        private static void WriteAlignment(XmlByteWriter writer, CellAlignment2 alignment)
        {
            if (alignment != null)
            {
                writer.WriteString(" <alignment");
                if (alignment.HorizontalAlign != 0)
                {
                    writer.WriteString(" horizontal=\"" + StringHelper.ToCamelCase(alignment.HorizontalAlign.ToString()) + "\"");
                }
                if (alignment.JustifyLastLine)
                {
                    writer.WriteString(" justifyLastLine=\"1\"");
                }
                if (alignment.TextReadingOrder == ReadingOrder.LeftToRight)
                {
                    writer.WriteString(" readingOrder=\"" + ((int)alignment.TextReadingOrder).ToString(InvariantFormats.Culture) + "\"");
                }
                if (alignment.ShrinkToFit)
                {
                    writer.WriteString(" shrinkToFit=\"1\"");
                }
                if (alignment.TextRotation > 0d)
                {
                    writer.WriteString(" textRotation=\"" + alignment.TextRotation.ToString(InvariantFormats.Culture) + "\"");
                }
                if (alignment.VerticalAlign != VerticalAlignment.Bottom)
                {
                    writer.WriteString(" vertical=\"" + StringHelper.ToCamelCase(alignment.VerticalAlign.ToString()) + "\"");
                }
                if (alignment.RelativeIndent > 0)
                {
                    writer.WriteString(" relativeIndent=\"" + alignment.RelativeIndent.ToString(InvariantFormats.Culture) + "\"");
                }
                if (alignment.WrapText)
                {
                    writer.WriteString(" wrapText=\"1\"");
                }
                if (alignment.IndentLevel != 0)
                {
                    writer.WriteString(" indent=\"" + alignment.IndentLevel.ToString(InvariantFormats.Culture) + "\"");
                }
                writer.WriteString(" />");
            }
        }

        /// <summary>
        /// Writes the font parts in a fixed order. b and i are written when their flag bits are
        /// set, with val="0" when the style is off. A single underline writes nothing, and other
        /// non-zero underline types write u with their name. color goes through WriteColorElement,
        /// which skips empty colors. The font name is written without escaping.
        /// </summary>
        private static void WriteFont(XmlByteWriter writer, FontStyle2 font)
        {
            writer.WriteString(" <font>");
            if ((font.Flags & FontParts.Bold) == FontParts.Bold)
            {
                writer.WriteString(" <b");
                if (!font.Bold)
                {
                    writer.WriteString(" val=\"0\"");
                }
                writer.WriteString(" />");
            }
            if ((font.Flags & FontParts.Italic) == FontParts.Italic)
            {
                writer.WriteString(" <i");
                if (!font.Italic)
                {
                    writer.WriteString(" val=\"0\"");
                }
                writer.WriteString(" />");
            }
            if (font.Underline != 0)
            {
                if (font.Underline == UnderlineType.Single)
                {
                    writer.WriteString("");
                }
                else
                {
                    writer.WriteString(" <u");
                    writer.WriteString(" val=\"" + StringHelper.ToCamelCase(font.Underline.ToString()) + "\"");
                    writer.WriteString(" />");
                }
            }
            if (font.VertAlign != 0)
            {
                writer.WriteString(" <vertAlign");
                writer.WriteString(" val=\"" + StringHelper.ToCamelCase(font.VertAlign.ToString()) + "\"");
                writer.WriteString(" />");
            }
            if (font.Size > 0d)
            {
                writer.WriteString(" <sz");
                writer.WriteString(" val=\"" + font.Size.ToString(InvariantFormats.Culture) + "\"");
                writer.WriteString(" />");
            }
            WriteColorElement(writer, font.Color, "color", false);
            if (!string.IsNullOrEmpty(font.Name))
            {
                writer.WriteString(" <name");
                writer.WriteString(" val=\"" + font.Name + "\"");
                writer.WriteString(" />");
            }
            if (font.Family > 0)
            {
                writer.WriteString(" <family");
                writer.WriteString(" val=\"" + font.Family.ToString(InvariantFormats.Culture) + "\"");
                writer.WriteString(" />");
            }
            if (font.CharSet > 0)
            {
                writer.WriteString(" <charset");
                writer.WriteString(" val=\"" + font.CharSet.ToString(InvariantFormats.Culture) + "\"");
                writer.WriteString(" />");
            }
            if (font.Scheme > 0)
            {
                writer.WriteString(" <scheme");
                writer.WriteString(" val=\"" + StringHelper.ToCamelCase(font.Scheme.ToString()) + "\"");
                writer.WriteString(" />");
            }
            if (font.Shadow)
            {
                writer.WriteString(" <shadow />");
            }
            if (font.Outline)
            {
                writer.WriteString(" <outline />");
            }
            if (font.Condense)
            {
                writer.WriteString(" <condense />");
            }
            if (font.Extend)
            {
                writer.WriteString(" <extend />");
            }
            if (font.Strike)
            {
                writer.WriteString(" <strike />");
            }
            writer.WriteString(" </font>");
        }

        /// <summary>
        /// Writes a numFmt with the given id and the XML-escaped format code.
        /// </summary>
        private static void WriteNumberFormat(XmlByteWriter writer, int formatId, string formatCode)
        {
            writer.WriteString(" <numFmt");
            writer.WriteString(" numFmtId=\"" + formatId.ToString(InvariantFormats.Culture) + "\"");
            writer.WriteString(" formatCode=\"" + XmlEscaper.EscapeXmlText(formatCode) + "\"");
            writer.WriteString(" />");
        }

        /// <summary>
        /// Writes a fill element. Only an exact PatternFillStyle or GradientFillStyle is matched,
        /// so a subclass of either gives an empty fill. patternType is written when forceType is
        /// true or the pattern is not Solid. With swapSolid, a solid fill writes its background
        /// color as fgColor, and an automatic background is replaced by an indexed color with value
        /// 65.
        /// </summary>
        private static void WriteFill(XmlByteWriter writer, StyleBase fill, bool swapSolid, bool forceType = false)
        {
            writer.WriteString(" <fill>");
            if (typeof(PatternFillStyle) == fill.GetType())
            {
                var pattern = (PatternFillStyle)fill;
                writer.WriteString(" <patternFill");
                if (forceType || !forceType && pattern.PatternType != FillPattern.Solid)
                {
                    writer.WriteString(string.Concat(" patternType=\"", StringHelper.ToCamelCase(pattern.PatternType.ToString()), "\""));
                }
                writer.WriteString(" >");
                if (swapSolid && pattern.PatternType == FillPattern.Solid)
                {
                    if (pattern.Background.Kind == ColorKind.Auto)
                    {
                        var indexed = new ExcelColor() { Kind = ColorKind.Index, Value = 65, Flags = ColorParts.All };
                        WriteColorElement(writer, indexed, "fgColor", false);
                    }
                    else
                    {
                        WriteColorElement(writer, pattern.Background, "fgColor", false);
                    }
                }
                else
                {
                    WriteColorElement(writer, pattern.Foreground, "fgColor", false);
                    WriteColorElement(writer, pattern.Background, "bgColor", false);
                }
                writer.WriteString(" </patternFill>");
            }
            else if (typeof(GradientFillStyle) == fill.GetType())
            {
                var gradient = (GradientFillStyle)fill;
                writer.WriteString(" <gradientFill");
                if (gradient.FillType != 0)
                {
                    writer.WriteString(string.Concat(" type=\"", StringHelper.ToCamelCase(gradient.FillType.ToString()), "\""));
                }
                if (gradient.Degree != 0d)
                {
                    writer.WriteString(string.Concat(" degree=\"", gradient.Degree.ToString(InvariantFormats.Culture), "\""));
                }
                if (gradient.Left != 0d)
                {
                    writer.WriteString(string.Concat(" left=\"", gradient.Left.ToString(InvariantFormats.Culture), "\""));
                }
                if (gradient.Right != 0d)
                {
                    writer.WriteString(string.Concat(" right=\"", gradient.Right.ToString(InvariantFormats.Culture), "\""));
                }
                if (gradient.Top != 0d)
                {
                    writer.WriteString(string.Concat(" top=\"", gradient.Top.ToString(InvariantFormats.Culture), "\""));
                }
                if (gradient.Bottom != 0d)
                {
                    writer.WriteString(string.Concat(" bottom=\"", gradient.Bottom.ToString(InvariantFormats.Culture), "\""));
                }
                writer.WriteString(" >");
                if (gradient.Stops != null && gradient.Stops.Count > 0)
                {
                    foreach (GradientStop5 stop in gradient.Stops)
                    {
                        WriteGradientStop(writer, stop);
                    }
                }
                writer.WriteString(" </gradientFill>");
            }
            writer.WriteString(" </fill>");
        }

        /// <summary>
        /// A position of -1 leaves the attribute out.
        /// </summary>
        private static void WriteGradientStop(XmlByteWriter writer, GradientStop5 stop)
        {
            writer.WriteString(" <stop");
            if (!stop.Position.Equals(-1d))
            {
                writer.WriteString(" position=\"" + stop.Position.ToString(InvariantFormats.Culture) + "\"");
            }
            writer.WriteString(" >");
            WriteColorElement(writer, stop.Color, "color", false);
            writer.WriteString(" </stop>");
        }

        /// <summary>
        /// Writes the x14 conditional formatting extension for the given rules, or nothing for an
        /// empty list. Grouping and the split into pivot and other elements follow
        /// WriteConditionalFormatting, but the range is written as an xm:sqref child after the
        /// rules instead of as an attribute.
        /// </summary>
        private static void WriteX14ConditionalFormats(List<ConditionalFormatRule2> rules, XmlByteWriter writer, Worksheet3 sheet)
        {
            if (rules.Count > 0)
            {
                writer.WriteString("<ext xmlns:x14=\"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main\"");
                writer.WriteString("");
                writer.WriteString("<x14:conditionalFormattings>");
                foreach (IGrouping<string, ConditionalFormatRule2> group in rules.GroupBy(rule => rule.AppliesTo.ToString()))
                {
                    foreach (ConditionalFormatRule2 rule in group.Where(rule => rule.IsSuspended))
                    {
                        writer.WriteString("<x14:conditionalFormatting xmlns:xm=\"http://schemas.microsoft.com/office/excel/2006/main\" pivot=\"1\">");
                        WriteX14Rule(rule, writer, sheet);
                        writer.WriteString("<xm:sqref>");
                        writer.WriteString(group.Key);
                        writer.WriteString("</xm:sqref>");
                        writer.WriteString("</x14:conditionalFormatting>");
                    }
                    IEnumerable<ConditionalFormatRule2> nonPivotRules = group.Where(rule => !rule.IsSuspended);
                    if (nonPivotRules.Any())
                    {
                        writer.WriteString("<x14:conditionalFormatting xmlns:xm=\"http://schemas.microsoft.com/office/excel/2006/main\">");
                        foreach (ConditionalFormatRule2 rule in nonPivotRules)
                        {
                            WriteX14Rule(rule, writer, sheet);
                        }
                        writer.WriteString("<xm:sqref>");
                        writer.WriteString(group.Key);
                        writer.WriteString("</xm:sqref>");
                        writer.WriteString("</x14:conditionalFormatting>");
                    }
                }
                writer.WriteString("</x14:conditionalFormattings>");
                writer.WriteString("</ext>");
            }
        }

        /// <summary>
        /// Writes one x14:cfRule. Expressions write an operator name as is, an id in braces, two
        /// xm:f formulas and the format looked up from the workbook's style table by DxfId. Data
        /// bars write a braced id and the x14 data bar, and icon sets write the x14 icon set.
        /// </summary>
        private static void WriteX14Rule(ConditionalFormatRule2 rule, XmlByteWriter writer, Worksheet3 sheet)
        {
            writer.WriteString(string.Concat("<x14:cfRule type=\"", StringHelper.ToCamelCase(rule.Type.ToString()), "\""));
            // This priority check applies only to icon sets. Expressions write their priority in
            // their own branch, so priority appears once for either type, and only when it is not
            // -1.
            if (rule.Priority != -1 && rule is IconSetRule2)
            {
                writer.WriteString(string.Concat(" priority=\"", rule.Priority.ToString(), "\""));
            }
            if (rule is ExpressionRule)
            {
                var expressionRule = (ExpressionRule)rule;
                if (((ConditionalFormatRule2)expressionRule).Priority != -1)
                {
                    writer.WriteString(string.Concat(" priority=\"", ((ConditionalFormatRule2)expressionRule).Priority.ToString(), "\""));
                }
                writer.WriteString(string.Concat(" operator=\"", expressionRule.Priority.ToString(), "\""));
                string id = expressionRule.Name;
                writer.WriteString(" id=\"");
                if (!id.StartsWith("{", StringComparison.Ordinal))
                {
                    writer.WriteString("{");
                }
                writer.WriteString(id);
                if (!id.EndsWith("}", StringComparison.Ordinal))
                {
                    writer.WriteString("}");
                }
                writer.WriteString("\">");
                string formula = expressionRule.Bounds.GetDisplayText(FormulaFormat.File, null, sheet);
                // The first xm:f holds the rule's formula from Bounds and the second the text from
                // PriorityIndex, each with a leading equals sign removed.
                writer.WriteString(string.Concat("<xm:f>", XmlEscaper.UnescapeXmlText(StripEquals(formula))));
                writer.WriteString("");
                writer.WriteString(string.Concat("<xm:f>", XmlEscaper.UnescapeXmlText(StripEquals(expressionRule.PriorityIndex))));
                writer.WriteString("");
                // The render context is expected to be a WorkbookStyleManager. With any other type
                // the as-cast gives null, and the property access throws NullReferenceException.
                CellFormat3 dxf = (sheet.Workbook2.RenderContext as WorkbookStyleManager).SheetStyleTable.GetColumnStyle(expressionRule.DxfId);
                WriteDxf(writer, dxf);
            }
            else if (rule.Type == ConditionalRuleType.DataBar)
            {
                string id = rule.Name;
                writer.WriteString(" id=\"");
                if (!id.StartsWith("{", StringComparison.Ordinal))
                {
                    writer.WriteString("{");
                }
                writer.WriteString(id);
                if (!id.EndsWith("}", StringComparison.Ordinal))
                {
                    writer.WriteString("}");
                }
                writer.WriteString("\">");
                WriteX14DataBar(writer, rule);
            }
            else if (rule.Type == ConditionalRuleType.IconSet)
            {
                writer.WriteString(">");
                WriteX14IconSet(writer, rule);
            }
            writer.WriteString("</x14:cfRule>");
        }

        /// <summary>
        /// Builds the attribute text of a sparklineGroup, adding an attribute only when its value
        /// differs from the default. SparkType 0 writes nothing, Column writes column and any other
        /// type stacked. DisplayBlanks equal to Zero writes nothing, 0 writes gap and other values
        /// span. LineWidth 0.75 and axis types of "individual" count as defaults. Numbers use the
        /// invariant culture, and axis type strings are written without escaping.
        /// </summary>
        private static StringBuilder BuildSparklineAttributes(SparklineGroup2 group)
        {
            var builder = new StringBuilder();
            if (group.SparkType != 0)
            {
                if (group.SparkType == SparkType.Column)
                {
                    builder.Append(" type= \"column\"");
                }
                else
                {
                    builder.Append(" type= \"stacked\"");
                }
            }
            if (group.ManualMin != 0d)
            {
                builder.Append(" manualMax= \"" + group.ManualMin.ToString(CultureInfo.InvariantCulture) + "\"");
            }
            if (group.ManualMax != 0d)
            {
                builder.Append(" manualMin= \"" + group.ManualMax.ToString(CultureInfo.InvariantCulture) + "\"");
            }
            if (group.LineWidth != 0.75)
            {
                builder.Append(" lineWeight= \"" + group.LineWidth.ToString(CultureInfo.InvariantCulture) + "\"");
            }
            if (group.RightToLeft)
            {
                builder.Append(" dateAxis= \"1\"");
            }
            if (group.DisplayBlanks != DisplayBlanksAs.Zero)
            {
                string blanks = "span";
                if (group.DisplayBlanks == 0)
                {
                    blanks = "gap";
                }
                builder.Append(" displayEmptyCellsAs= \"" + blanks + "\"");
            }
            if (group.ShowFirst)
            {
                builder.Append(" markers= \"1\"");
            }
            if (group.ShowLast)
            {
                builder.Append(" high= \"1\"");
            }
            if (group.ShowHigh)
            {
                builder.Append(" low= \"1\"");
            }
            if (group.ShowLow)
            {
                builder.Append(" first= \"1\"");
            }
            if (group.ShowNegative)
            {
                builder.Append(" last= \"1\"");
            }
            if (group.ShowMarkers)
            {
                builder.Append(" negative= \"1\"");
            }
            if (group.ShowAxis)
            {
                builder.Append(" displayXAxis= \"1\"");
            }
            if (group.ShowHiddenData)
            {
                builder.Append(" displayHidden= \"1\"");
            }
            if (group.AxisGroupMin != "individual")
            {
                builder.Append(" minAxisType= \"" + group.AxisGroupMin + "\"");
            }
            if (group.AxisGroupMax != "individual")
            {
                builder.Append(" maxAxisType= \"" + group.AxisGroupMax + "\"");
            }
            if (group.Locked)
            {
                builder.Append(" rightToLeft= \"1\"");
            }
            return builder;
        }

        /// <summary>
        /// Writes the sparkline extension when the sheet has groups. Each color slot uses the
        /// group's color, or a default color when that color's kind is 0. The group formula gets
        /// the sheet name and "!" as a prefix when its data range has no sheet name or names this
        /// sheet. A sparkline writes its reference only when its data range's flags are neither 0
        /// nor Error.
        /// </summary>
        private static void WriteSparklineGroups(XmlByteWriter writer, Worksheet3 sheet)
        {
            ISparklineCollection sparklines = sheet.Errors;
            if (sparklines.Groups.Count <= 0)
            {
                return;
            }
            writer.WriteString("<ext xmlns:x14=\"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main\"");
            writer.WriteString("");
            writer.WriteString("<x14:sparklineGroups xmlns:xm=\"http://schemas.microsoft.com/office/excel/2006/main\">");
            var seriesColor = new ExcelColor() { Kind = ColorKind.RGB, Value = ExcelColor.ParseHex("") };
            var defaultColor = new ExcelColor() { Kind = ColorKind.RGB, Value = ExcelColor.ParseHex("") };
            var axisColor = new ExcelColor() { Kind = ColorKind.RGB, Value = ExcelColor.ParseHex("") };
            // Counting down from the last index writes the groups in reverse of their stored
            // order.
            for (int i = sparklines.Groups.Count - 1; i >= 0; i--)
            {
                SparklineGroup2 group = sparklines.Groups[i];
                StringBuilder attributes = BuildSparklineAttributes(group);
                writer.WriteString(string.Concat("<x14:sparklineGroup", attributes?.ToString(), ">"));
                if (group.LineColor.Kind == 0)
                {
                    WriteColor(writer, "<x14:colorSeries", seriesColor);
                }
                else
                {
                    WriteColor(writer, "<x14:colorSeries", group.LineColor);
                }
                if (group.MarkerColor.Kind == 0)
                {
                    WriteColor(writer, "<x14:colorNegative", defaultColor);
                }
                else
                {
                    WriteColor(writer, "<x14:colorNegative", group.MarkerColor);
                }
                if (group.FirstPointColor.Kind == 0)
                {
                    WriteColor(writer, "<x14:colorAxis", axisColor);
                }
                else
                {
                    WriteColor(writer, "<x14:colorAxis", group.FirstPointColor);
                }
                if (group.LastPointColor.Kind == 0)
                {
                    WriteColor(writer, "<x14:colorMarkers", defaultColor);
                }
                else
                {
                    WriteColor(writer, "<x14:colorMarkers", group.LastPointColor);
                }
                if (group.HighPointColor.Kind == 0)
                {
                    WriteColor(writer, "<x14:colorFirst", defaultColor);
                }
                else
                {
                    WriteColor(writer, "<x14:colorFirst", group.HighPointColor);
                }
                if (group.LowPointColor.Kind == 0)
                {
                    WriteColor(writer, "<x14:colorLast", defaultColor);
                }
                else
                {
                    WriteColor(writer, "<x14:colorLast", group.LowPointColor);
                }
                if (group.NegativePointColor.Kind == 0)
                {
                    WriteColor(writer, "<x14:colorHigh", defaultColor);
                }
                else
                {
                    WriteColor(writer, "<x14:colorHigh", group.NegativePointColor);
                }
                if (group.MarkersColor.Kind == 0)
                {
                    WriteColor(writer, "<x14:colorLow", defaultColor);
                }
                else
                {
                    WriteColor(writer, "<x14:colorLow", group.MarkersColor);
                }
                string formula = group.GetFormula();
                if (formula != "")
                {
                    if (group.DataRange.SheetName == null || group.DataRange.SheetName == sheet.Name)
                    {
                        writer.WriteString(string.Concat("<xm:f>", sheet.Name, "!", formula, "</xm:f>"));
                    }
                    else
                    {
                        writer.WriteString(string.Concat("<xm:f>", formula, "</xm:f>"));
                    }
                }
                writer.WriteString("<x14:sparklines>");
                foreach (SparklineItem item in group.Items)
                {
                    writer.WriteString("<x14:sparkline>");
                    if (item.DataRange.Flags != 0 && item.DataRange.Flags != ReferenceFlags.Error)
                    {
                        writer.WriteString(string.Concat("<xm:f>", item.GetReference(sheet.Name), "</xm:f>"));
                    }
                    writer.WriteString(string.Concat("<xm:sqref>", item.Location.ToString(), "</xm:sqref>"));
                    writer.WriteString("</x14:sparkline>");
                }
                writer.WriteString("</x14:sparklines>");
                writer.WriteString("</x14:sparklineGroup>");
            }
            writer.WriteString("</x14:sparklineGroups>");
            writer.WriteString("</ext>");
        }

        /// <summary>
        /// Writes up to two slicer lists. Slicer caches are looked up in the workbook by cache
        /// name: one linked to a table marks table slicers, and one with source tables marks pivot
        /// slicers. The pivot list is written first and the table list second, each with one r:id,
        /// so with both present and the counter at 9, the pivot list gets rId9 and the table list
        /// rId10.
        /// </summary>
        private static void WriteSlicerList(XmlByteWriter writer, Worksheet3 sheet, ref int relationId)
        {
            if (sheet.SlicerCache.SlicerList.Count > 0)
            {
                bool hasPivotSlicers = false;
                bool hasTableSlicers = false;
                foreach (SlicerCache4 slicer in sheet.SlicerCache.SlicerList)
                {
                    // A shape that is not a SlicerCache3 gives null and marks neither kind.
                    var cache = sheet.Workbook2.DrawingObjects.Shapes[slicer.CacheName] as SlicerCache3;
                    if (cache != null)
                    {
                        if (cache.LinkedTable != null)
                        {
                            hasTableSlicers = true;
                        }
                        else if (cache.SourceTables != null && cache.SourceTables.Count > 0)
                        {
                            hasPivotSlicers = true;
                        }
                    }
                }
                if (hasPivotSlicers)
                {
                    writer.WriteString("");
                    writer.WriteString(" xmlns:x14=\"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main\">");
                    writer.WriteString("<x14:slicerList>");
                    writer.WriteString(string.Concat("<x14:slicer r:id=\"rId", relationId.ToString(), "\"/>"));
                    relationId = relationId + 1;
                    writer.WriteString("</x14:slicerList>");
                    writer.WriteString("</ext>");
                }
                if (hasTableSlicers)
                {
                    writer.WriteString("");
                    writer.WriteString(" xmlns:x15=\"http://schemas.microsoft.com/office/spreadsheetml/2010/11/main\">");
                    writer.WriteString("<x14:slicerList xmlns:x14=\"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main\">");
                    writer.WriteString(string.Concat("<x14:slicer r:id=\"rId", relationId.ToString(), "\"/>"));
                    relationId = relationId + 1;
                    writer.WriteString("</x14:slicerList>");
                    writer.WriteString("</ext>");
                }
            }
        }

        /// <summary>
        /// Collects the extended rules, leaving out data bars whose GradientEnabled and Name are
        /// both true; that is the case in which the classic cfRule writes no x14:id. Nothing is
        /// written when there are no sparkline groups, extended rules or slicers. Otherwise the
        /// list holds conditional formats, sparklines and slicers, in that order.
        /// </summary>
        private static void WriteExtensionList(XmlByteWriter writer, Worksheet3 sheet, ref int relationId)
        {
            var extendedRules = new List<ConditionalFormatRule2>();
            foreach (ConditionalFormatRule2 rule in sheet.Cells2.Rules)
            {
                if (rule.IsExtended)
                {
                    if (rule is DataBarRule2)
                    {
                        var dataBar = (DataBarRule2)rule;
                        if (dataBar.GradientEnabled && dataBar.Name)
                        {
                            continue;
                        }
                    }
                    extendedRules.Add(rule);
                }
            }
            if (sheet.Errors.Groups.Count == 0 && extendedRules.Count == 0 && sheet.SlicerCache.SlicerList.Count == 0)
            {
                return;
            }
            writer.WriteString("<extLst>");
            WriteX14ConditionalFormats(extendedRules, writer, sheet);
            WriteSparklineGroups(writer, sheet);
            WriteSlicerList(writer, sheet, ref relationId);
            writer.WriteString("</extLst>");
        }

        /// <summary>
        /// Writes the x14 data bar for an extended data bar rule. minLength 10 and maxLength 90 are
        /// defaults and are left out. Thresholds keep their own kinds, and a value loses one
        /// leading equals sign. Each color gets its defaults applied and is written only when it
        /// then has flags: border when SolidFill is set, negative fill when UseNegativeFill is
        /// false, negative border when UseBaseBorder is false, and axis when AxisPosition is not
        /// None.
        /// </summary>
        private static void WriteX14DataBar(XmlByteWriter writer, ConditionalFormatRule2 rule)
        {
            var dataBar = rule as DataBarRule2;
            writer.WriteString("<x14:dataBar");
            if (dataBar.MinPercent != 10)
            {
                writer.WriteString(" minLength=\"" + dataBar.MinPercent.ToString() + "\"");
            }
            if (dataBar.MaxPercent != 90)
            {
                writer.WriteString(" maxLength=\"" + dataBar.MaxPercent.ToString() + "\"");
            }
            if (dataBar.SolidFill)
            {
                writer.WriteString(" border=\"1\"");
            }
            if (!dataBar.UseAutoRange)
            {
                writer.WriteString(" gradient=\"0\"");
            }
            if (dataBar.Direction != 0)
            {
                writer.WriteString(" direction=\"" + StringHelper.ToCamelCase(dataBar.Direction.ToString()) + "\"");
            }
            if (dataBar.UseNegativeFill)
            {
                writer.WriteString(" negativeBarColorSameAsPositive=\"1\"");
            }
            if (!dataBar.UseBaseBorder)
            {
                writer.WriteString(" negativeBarBorderColorSameAsPositive=\"0\"");
            }
            if (dataBar.AxisPosition != 0)
            {
                writer.WriteString(" axisPosition=\"" + StringHelper.ToCamelCase(dataBar.AxisPosition.ToString()) + "\"");
            }
            writer.WriteString(">");
            foreach (ConditionalValue threshold in dataBar.Thresholds)
            {
                writer.WriteString("<x14:cfvo type=\"" + StringHelper.ToCamelCase(threshold.kind.ToString()) + "\"");
                if (threshold.Value == null)
                {
                    writer.WriteString("/>");
                }
                else
                {
                    writer.WriteString(">");
                    writer.WriteString("");
                    string value = Convert.ToString(threshold.Value, InvariantFormats.Culture);
                    writer.WriteString(XmlEscaper.UnescapeXmlText(value.StartsWith("=", StringComparison.Ordinal) ? value.Substring(1) : value));
                    writer.WriteString("");
                    writer.WriteString("</x14:cfvo>");
                }
            }
            if (dataBar.SolidFill)
            {
                dataBar.BorderColor.ApplyDefaults();
                if (dataBar.BorderColor.Flags != 0)
                {
                    writer.WriteString("<x14:borderColor");
                    WriteColorAttributes(writer, dataBar.BorderColor);
                    writer.WriteString(" />");
                }
            }
            if (!dataBar.UseNegativeFill)
            {
                dataBar.NegativeFill.ApplyDefaults();
                if (dataBar.NegativeFill.Flags != 0)
                {
                    writer.WriteString("<x14:negativeFillColor");
                    WriteColorAttributes(writer, dataBar.NegativeFill);
                    writer.WriteString(" />");
                }
            }
            if (!dataBar.UseBaseBorder)
            {
                dataBar.NegativeBorderColor.ApplyDefaults();
                if (dataBar.NegativeBorderColor.Flags != 0)
                {
                    writer.WriteString("<x14:negativeBorderColor");
                    WriteColorAttributes(writer, dataBar.NegativeBorderColor);
                    writer.WriteString(" />");
                }
            }
            if (dataBar.AxisPosition != AutoOrNoneMode.None)
            {
                dataBar.AxisColor.ApplyDefaults();
                if (dataBar.AxisColor.Flags != 0)
                {
                    writer.WriteString("<x14:axisColor");
                    WriteColorAttributes(writer, dataBar.AxisColor);
                    writer.WriteString(" />");
                }
            }
            writer.WriteString("</x14:dataBar>");
        }

        /// <summary>
        /// Writes the x14 icon set. The set-level attributes follow the classic icon set, with
        /// custom added. A threshold writes gte="0" when not inclusive and puts its value in
        /// element text. An icon state writes iconSet when it is not the default set or the set is
        /// custom, and writes iconId when it is not -1.
        /// </summary>
        private static void WriteX14IconSet(XmlByteWriter writer, ConditionalFormatRule2 rule)
        {
            var iconSet = rule as IconSetRule2;
            writer.WriteString("<x14:iconSet");
            if (iconSet.PriorityIndex != IconSetType2.Icon3TrafficLights1)
            {
                writer.WriteString(string.Concat(" iconSet=\"", IconSetTable.ToName(iconSet.PriorityIndex), "\""));
            }
            if (!iconSet.HideValues)
            {
                writer.WriteString(" showValue=\"0\"");
            }
            if (iconSet.ShowIconOnly)
            {
                writer.WriteString(" percent=\"1\"");
            }
            if (iconSet.ReverseOrder)
            {
                writer.WriteString(" reverse=\"1\"");
            }
            if (iconSet.IsCustom)
            {
                writer.WriteString(" custom=\"1\"");
            }
            writer.WriteString(">");
            foreach (ConditionalValue threshold in iconSet.Thresholds)
            {
                writer.WriteString(string.Concat("<x14:cfvo type=\"", StringHelper.ToCamelCase(threshold.kind.ToString()), "\""));
                if (!threshold.isInclusive)
                {
                    writer.WriteString(" gte=\"0\"");
                }
                if (threshold.Value == null)
                {
                    writer.WriteString("/>");
                }
                else
                {
                    writer.WriteString(">");
                    writer.WriteString("");
                    string value = Convert.ToString(threshold.Value, InvariantFormats.Culture);
                    writer.WriteString(XmlEscaper.UnescapeXmlText(value.StartsWith("=", StringComparison.Ordinal) ? value.Substring(1) : value));
                    writer.WriteString("");
                    writer.WriteString("</x14:cfvo>");
                }
            }
            foreach (IconSetSelection icon in iconSet.IconStates)
            {
                writer.WriteString("<x14:cfIcon");
                if (icon.IconSet != IconSetType2.Icon3TrafficLights1 || iconSet.IsCustom)
                {
                    writer.WriteString(string.Concat(" iconSet=\"", IconSetTable.ToName(icon.IconSet), "\""));
                }
                if (icon.IconIndex != -1)
                {
                    writer.WriteString(string.Concat(" iconId=\"", icon.IconIndex.ToString(), "\""));
                }
                writer.WriteString("/>");
            }
            writer.WriteString("</x14:iconSet>");
        }

        /// <summary>
        /// Writes color attributes for RGB, indexed and theme colors; any other kind writes
        /// nothing. Only theme colors get a tint here, and only when it is not 0.
        /// </summary>
        private static void WriteColorAttributes(XmlByteWriter writer, ExcelColor color)
        {
            switch (color.Kind)
            {
                case ColorKind.RGB:
                    writer.WriteString(" rgb=\"" + ExcelColor.ToHexString(color.Value) + "\"");
                    return;
                case ColorKind.Index:
                    writer.WriteString(" indexed=\"" + color.Value.ToString(InvariantFormats.Culture) + "\"");
                    return;
                case ColorKind.Theme:
                    writer.WriteString(" theme=\"" + color.Value.ToString(InvariantFormats.Culture) + "\"");
                    if (color.Tint != 0d)
                    {
                        writer.WriteString(" tint=\"" + color.Tint.ToString(InvariantFormats.Culture) + "\"");
                    }
                    return;
            }
        }

        /// <summary>
        /// Writes dataValidations when there are rules, with count equal to the rule count. Each
        /// rule writes only attributes that differ from their defaults. Messages are escaped and
        /// have control characters encoded, while titles are only escaped. A formula is taken in
        /// file form and written when not empty, with one leading equals sign removed, so "=A1" is
        /// written as A1 and "=" as an empty element.
        /// </summary>
        private static void WriteDataValidations(XmlByteWriter writer, DataValidationCollection validations)
        {
            IList<DataValidation3> rules = validations.Rules;
            if (rules.Count == 0)
            {
                return;
            }
            writer.WriteString("<dataValidations");
            // disablePrompts follows IsDirty, and xWindow and yWindow come from Order and Version,
            // each written only when positive.
            if (validations.IsDirty)
            {
                writer.WriteString(" disablePrompts=\"1\"");
            }
            if (validations.Order > 0)
            {
                writer.WriteString(string.Concat(" xWindow=\"", validations.Order.ToString(), "\""));
            }
            if (validations.Version > 0)
            {
                writer.WriteString(string.Concat(" yWindow=\"", validations.Version.ToString(), "\""));
            }
            writer.WriteString(string.Concat(" count=\"", rules.Count.ToString(), "\">"));
            foreach (DataValidation3 validation in rules)
            {
                var builder = new StringBuilder();
                builder.Append("<dataValidation");
                if (validation.Type != 0)
                {
                    builder.Append(string.Concat(" type=\"", StringHelper.ToCamelCase(validation.Type.ToString()), "\""));
                }
                if (validation.ErrorStyle != 0)
                {
                    builder.Append(string.Concat(" errorStyle=\"", StringHelper.ToCamelCase(validation.ErrorStyle.ToString()), "\""));
                }
                if (validation.ImeMode != 0)
                {
                    builder.Append(string.Concat(" imeMode=\"", StringHelper.ToCamelCase(validation.ImeMode.ToString()), "\""));
                }
                if (validation.Operator != 0)
                {
                    builder.Append(string.Concat(" operator=\"", StringHelper.ToCamelCase(validation.Operator.ToString()), "\""));
                }
                if (validation.IgnoreBlank)
                {
                    builder.Append(" allowBlank=\"1\"");
                }
                if (validation.ShowInputMessage)
                {
                    builder.Append(" showDropDown=\"1\"");
                }
                if (validation.InCellDropdown)
                {
                    builder.Append(" showInputMessage=\"1\"");
                }
                if (validation.ShowErrorMessage)
                {
                    builder.Append(" showErrorMessage=\"1\"");
                }
                if (!string.IsNullOrEmpty(validation.ErrorTitle))
                {
                    builder.Append(string.Concat(" errorTitle=\"", XmlEscaper.EscapeXmlText(validation.ErrorTitle), "\""));
                }
                if (!string.IsNullOrEmpty(validation.ErrorMessage))
                {
                    builder.Append(string.Concat(" error=\"", XmlHelper.EncodeControlChars(XmlEscaper.EscapeXmlText(validation.ErrorMessage)), "\""));
                }
                if (!string.IsNullOrEmpty(validation.InputTitle))
                {
                    builder.Append(string.Concat(" promptTitle=\"", XmlEscaper.EscapeXmlText(validation.InputTitle), "\""));
                }
                if (!string.IsNullOrEmpty(validation.InputMessage))
                {
                    builder.Append(string.Concat(" prompt=\"", XmlHelper.EncodeControlChars(XmlEscaper.EscapeXmlText(validation.InputMessage)), "\""));
                }
                // sqref is written for every rule and ends its start tag, so the formula children
                // follow it.
                builder.Append(string.Concat(" sqref=\"", validation.RangeAddress.ToString(), "\">"));
                string formula1 = validation.FormatFormula(FormulaSlot.Formula1, FormulaFormat.File, null, validations.Sheet);
                if (!string.IsNullOrEmpty(formula1))
                {
                    builder.Append(string.Concat("<formula1>", XmlEscaper.UnescapeXmlText(formula1.StartsWith("=", StringComparison.Ordinal) ? formula1.Substring(1) : formula1), "</formula1>"));
                }
                string formula2 = validation.FormatFormula(FormulaSlot.Formula2, FormulaFormat.File, null, validations.Sheet);
                if (!string.IsNullOrEmpty(formula2))
                {
                    builder.Append(string.Concat("<formula2>", XmlEscaper.UnescapeXmlText(formula2.StartsWith("=", StringComparison.Ordinal) ? formula2.Substring(1) : formula2), "</formula2>"));
                }
                builder.Append("</dataValidation>");
                writer.WriteString(builder.ToString());
            }
            writer.WriteString("</dataValidations>");
        }

        /// <summary>
        /// Writes sheetProtection only when the protection differs from the default. With password
        /// hashing on, a stored Password writes the short password attribute; without one, the
        /// algorithm, hash, salt and spin count are written. Values are inserted without escaping.
        /// </summary>
        private static void WriteSheetProtection(XmlByteWriter writer, Worksheet3 sheet)
        {
            var builder = new StringBuilder();
            if (!sheet.Protection.IsDefault)
            {
                builder.Append("<sheetProtection");
                if (sheet.Protection.UsePasswordHash)
                {
                    if (!string.IsNullOrEmpty(sheet.Protection.Password))
                    {
                        builder.Append(" password=\"" + sheet.Protection.Password + "\"");
                    }
                    else
                    {
                        builder.Append(" algorithmName=\"" + sheet.Protection.HashAlgorithm + "\"");
                        builder.Append(" hashValue=\"" + sheet.Protection.PasswordHash + "\"");
                        builder.Append(" saltValue=\"" + sheet.Protection.Salt + "\"");
                        builder.Append(" spinCount=\"" + sheet.Protection.Iterations.ToString() + "\"");
                    }
                }
                if (sheet.Protection.AllowSelectLockedCells)
                {
                    builder.Append(" sheet=\"1\"");
                }
                if (!sheet.Protection.AllowEditObjects)
                {
                    builder.Append(" objects=\"1\"");
                }
                if (!sheet.Protection.AllowEditScenarios)
                {
                    builder.Append(" scenarios=\"1\"");
                }
                if (sheet.Protection.AllowFormatCells)
                {
                    builder.Append(" formatCells=\"0\"");
                }
                if (sheet.Protection.AllowFormatColumns)
                {
                    builder.Append(" formatColumns=\"0\"");
                }
                if (sheet.Protection.AllowFormatRows)
                {
                    builder.Append(" formatRows=\"0\"");
                }
                if (sheet.Protection.AllowInsertColumns)
                {
                    builder.Append(" insertColumns=\"0\"");
                }
                if (sheet.Protection.AllowInsertRows)
                {
                    builder.Append(" insertRows=\"0\"");
                }
                if (sheet.Protection.AllowInsertHyperlinks)
                {
                    builder.Append(" insertHyperlinks=\"0\"");
                }
                if (sheet.Protection.AllowDeleteColumns)
                {
                    builder.Append(" deleteColumns=\"0\"");
                }
                if (sheet.Protection.AllowDeleteRows)
                {
                    builder.Append(" deleteRows=\"0\"");
                }
                if (!sheet.Protection.LockCells)
                {
                    builder.Append(" selectLockedCells=\"1\"");
                }
                if (sheet.Protection.AllowSort)
                {
                    builder.Append(" sort=\"0\"");
                }
                if (sheet.Protection.AllowAutoFilter)
                {
                    builder.Append(" autoFilter=\"0\"");
                }
                if (sheet.Protection.AllowPivotTables)
                {
                    builder.Append(" pivotTables=\"0\"");
                }
                if (!sheet.Protection.LockWindows)
                {
                    builder.Append(" selectUnlockedCells=\"1\"");
                }
                builder.Append(" />");
                writer.WriteString(builder.ToString());
            }
        }

        /// <summary>
        /// Writes protectedRanges when there are items. Each item writes only its non-null or
        /// non-empty attributes, without escaping. The element text is collected in a builder and
        /// written at the end.
        /// </summary>
        private static void WriteProtectedRanges(XmlByteWriter writer, Worksheet3 sheet)
        {
            if (sheet.ConditionalFormats.Items.Count > 0)
            {
                var builder = new StringBuilder();
                builder.Append("<protectedRanges>");
                foreach (FilterItem3 range in sheet.ConditionalFormats.Items)
                {
                    builder.Append("<protectedRange");
                    if (range.Key != null)
                    {
                        builder.Append(string.Concat(" password=\"", range.Key, "\""));
                    }
                    if (range.Source.Count > 0)
                    {
                        builder.Append(string.Concat(" sqref=\"", range.Source.ToString(), "\""));
                    }
                    if (range.Value != null)
                    {
                        builder.Append(string.Concat(" name=\"", range.Value, "\""));
                    }
                    if (range.Description != null)
                    {
                        builder.Append(string.Concat(" securityDescriptor=\"", range.Description, "\""));
                    }
                    builder.Append("/>");
                }
                if (sheet.ConditionalFormats.HasFilter)
                {
                    writer.WriteString("<dumy>1</dumy>");
                }
                builder.Append("</protectedRanges>");
                writer.WriteString(builder.ToString());
            }
        }

        /// <summary>
        /// Writes sheetViews when ColumnStore is set, with one sheetView per view. Boolean
        /// attributes are written only when they differ from their defaults. A pane comes first,
        /// then selections, then pivot selections.
        /// </summary>
        private static void WriteSheetViews(XmlByteWriter writer, Worksheet3 sheet)
        {
            if (sheet.ColumnStore != null)
            {
                var builder = new StringBuilder();
                builder.Append("<sheetViews>");
                foreach (SheetView2 view in sheet.ColumnStore.Views)
                {
                    builder.Append("<sheetView");
                    if (view.ShowGridlines)
                    {
                        builder.Append(" windowProtection=\"1\"");
                    }
                    if (view.ShowHeaders)
                    {
                        builder.Append(" showFormulas=\"1\"");
                    }
                    if (!view.ShowHeadings)
                    {
                        builder.Append(" showGridLines=\"0\"");
                    }
                    if (!view.AllowSelection)
                    {
                        builder.Append(" showRowColHeaders=\"0\"");
                    }
                    if (!view.ShowFormulas)
                    {
                        builder.Append(" showZeros=\"0\"");
                    }
                    if (view.IsRightToLeft)
                    {
                        builder.Append(" rightToLeft=\"1\"");
                    }
                    if (view.IsSelected)
                    {
                        builder.Append(" tabSelected=\"1\"");
                    }
                    if (!view.ShowGrid)
                    {
                        builder.Append(" showRuler=\"0\"");
                    }
                    if (!view.ShowComments)
                    {
                        builder.Append(" showOutlineSymbols=\"0\"");
                    }
                    if (!view.ShowObjects)
                    {
                        builder.Append(" defaultGridColor=\"0\"");
                    }
                    if (!view.ShowBorders)
                    {
                        builder.Append(" showWhiteSpace=\"0\"");
                    }
                    if (view.Mode != 0)
                    {
                        builder.Append(string.Concat(" view=\"", StringHelper.ToCamelCase(view.Mode.ToString()), "\""));
                    }
                    if (view.Margins.First != 0 || view.Margins.Second != 0)
                    {
                        builder.Append(string.Concat(" topLeftCell=\"", StringHelper.ToColumnLetters(view.Margins.Second), (view.Margins.First + 1).ToString(), "\""));
                    }
                    if (view.DefaultRowHeight != 64)
                    {
                        builder.Append(string.Concat(" colorId=\"", view.DefaultRowHeight.ToString(InvariantFormats.Culture), "\""));
                    }
                    if (view.ZoomPercent != 100)
                    {
                        builder.Append(string.Concat(" zoomScale=\"", view.ZoomPercent.ToString(InvariantFormats.Culture), "\""));
                    }
                    if (!view.IsGridVisible)
                    {
                        builder.Append(string.Concat(" zoomScaleNormal=\"", view.NormalZoom.ToString(InvariantFormats.Culture), "\""));
                    }
                    if (view.PageBreakZoom != 60)
                    {
                        builder.Append(string.Concat(" zoomScaleSheetLayoutView=\"", view.PageBreakZoom.ToString(InvariantFormats.Culture), "\""));
                    }
                    if (view.PageLayoutZoom != 100)
                    {
                        builder.Append(string.Concat(" zoomScalePageLayoutView=\"", view.PageLayoutZoom.ToString(InvariantFormats.Culture), "\""));
                    }
                    // workbookViewId, taken from FrozenColumns, is written for every view.
                    builder.Append(string.Concat(" workbookViewId=\"", view.FrozenColumns.ToString(InvariantFormats.Culture), "\""));
                    builder.Append(">");
                    if (view.PaneState != null)
                    {
                        builder.Append("<pane");
                        if (view.PaneState.RowOffset > 0)
                        {
                            builder.Append(string.Concat(" xSplit=\"", view.PaneState.RowOffset.ToString(InvariantFormats.Culture), "\""));
                        }
                        if (view.PaneState.ColumnOffset > 0)
                        {
                            builder.Append(string.Concat(" ySplit=\"", view.PaneState.ColumnOffset.ToString(InvariantFormats.Culture), "\""));
                        }
                        builder.Append(string.Concat(" topLeftCell=\"", new CellRange4(view.PaneState.Anchor.First, view.PaneState.Anchor.Second, 1, 1).ToString(), "\""));
                        if (view.PaneState.Corner != PaneRegion.TopLeft)
                        {
                            builder.Append(string.Concat(" activePane=\"", StringHelper.ToCamelCase(view.PaneState.Corner.ToString()), "\""));
                        }
                        if (view.PaneState.State != 0)
                        {
                            builder.Append(string.Concat(" state=\"", StringHelper.ToCamelCase(view.PaneState.State.ToString()), "\""));
                        }
                        builder.Append("/>");
                    }
                    foreach (SheetSelection selection in view.Selections)
                    {
                        // With a pane present, a selection in the top-left pane at cell 0,0 is
                        // left out. Without a pane, every selection is written.
                        if (view.PaneState == null || selection.Corner != PaneRegion.TopLeft || selection.Region.First != 0 || selection.Region.Second != 0)
                        {
                            builder.Append("<selection");
                            builder.Append(string.Concat(" pane=\"", StringHelper.ToCamelCase(selection.Corner.ToString()), "\""));
                            if (selection.Region.First != 0 || selection.Region.Second != 0)
                            {
                                builder.Append(string.Concat(" activeCell=\"", StringHelper.ToColumnLetters(selection.Region.Second), (selection.Region.First + 1).ToString(), "\""));
                            }
                            if (selection.Index != 0)
                            {
                                builder.Append(string.Concat(" activeCellId=\"", selection.Index.ToString(InvariantFormats.Culture), "\""));
                            }
                            if (selection.Cells.Count > 0)
                            {
                                builder.Append(string.Concat(" sqref=\"", new RangeList(selection.Cells).ToString(), "\""));
                            }
                            builder.Append("/>");
                        }
                    }
                    foreach (ItemFilter pivotSelection in view.Filters)
                    {
                        builder.Append("<pivotSelection");
                        if (pivotSelection.Origin != PaneRegion.TopLeft)
                        {
                            builder.Append(string.Concat(" pane=\"", StringHelper.ToCamelCase(pivotSelection.Origin.ToString()), "\""));
                        }
                        if (pivotSelection.IsEnabled)
                        {
                            builder.Append(" showHeader=\"1\"");
                        }
                        if (pivotSelection.IsTop)
                        {
                            builder.Append(" label=\"1\"");
                        }
                        if (pivotSelection.IsBottom)
                        {
                            builder.Append(" data=\"1\"");
                        }
                        if (pivotSelection.IsPercent)
                        {
                            builder.Append(" extendable=\"1\"");
                        }
                        if (pivotSelection.Rank > 0)
                        {
                            builder.Append(string.Concat(" count=\"", pivotSelection.Rank.ToString(InvariantFormats.Culture), "\""));
                        }
                        if (pivotSelection.Kind != PivotFieldAxis.AxisValues && pivotSelection.Kind != 0)
                        {
                            builder.Append(string.Concat(" axis=\"", StringHelper.ToCamelCase(pivotSelection.Kind.ToString()), "\""));
                        }
                        if (pivotSelection.Start > 0)
                        {
                            builder.Append(string.Concat(" dimension=\"", pivotSelection.Start.ToString(InvariantFormats.Culture), "\""));
                        }
                        if (pivotSelection.End > 0)
                        {
                            builder.Append(string.Concat(" start=\"", pivotSelection.End.ToString(InvariantFormats.Culture), "\""));
                        }
                        if (pivotSelection.StepCount > 0)
                        {
                            builder.Append(string.Concat(" min=\"", pivotSelection.StepCount.ToString(InvariantFormats.Culture), "\""));
                        }
                        if (pivotSelection.MinValue > 0)
                        {
                            builder.Append(string.Concat(" max=\"", pivotSelection.MinValue.ToString(InvariantFormats.Culture), "\""));
                        }
                        if (pivotSelection.MaxValue > 0)
                        {
                            builder.Append(string.Concat(" activeRow=\"", pivotSelection.MaxValue.ToString(InvariantFormats.Culture), "\""));
                        }
                        if (pivotSelection.Count > 0)
                        {
                            builder.Append(string.Concat(" activeCol=\"", pivotSelection.Count.ToString(InvariantFormats.Culture), "\""));
                        }
                        if (pivotSelection.FirstIndex > 0)
                        {
                            builder.Append(string.Concat(" previousRow=\"", pivotSelection.FirstIndex.ToString(InvariantFormats.Culture), "\""));
                        }
                        if (pivotSelection.LastIndex > 0)
                        {
                            builder.Append(string.Concat(" previousCol=\"", pivotSelection.LastIndex.ToString(InvariantFormats.Culture), "\""));
                        }
                        if (pivotSelection.Offset > 0)
                        {
                            builder.Append(string.Concat(" click=\"", pivotSelection.Offset.ToString(InvariantFormats.Culture), "\""));
                        }
                        if (pivotSelection.Text != null)
                        {
                            builder.Append(string.Concat(" r:id=\"", pivotSelection.Text, "\""));
                        }
                        builder.Append(">");
                        if (pivotSelection.Criteria != null)
                        {
                            builder.Append(BuildPivotArea(pivotSelection.Criteria));
                        }
                        builder.Append("</pivotSelection>");
                    }
                    builder.Append("</sheetView>");
                }
                builder.Append("</sheetViews>");
                writer.WriteString(builder.ToString());
            }
        }

        /// <summary>
        /// Builds a pivotArea element as a string, leaving out attributes at their defaults. When
        /// there are items, a references element holds one reference per item, each with count
        /// equal to its value count and one x child per value.
        /// </summary>
        private static string BuildPivotArea(FilterSettings area)
        {
            var builder = new StringBuilder();
            builder.Append("<pivotArea");
            if (area.Mode != PivotViewMode.Normal)
            {
                builder.Append(" type=\"" + StringHelper.ToCamelCase(area.Mode.ToString()) + "\"");
            }
            if (area.Depth != -1)
            {
                builder.Append(" field=\"" + area.Depth.ToString(InvariantFormats.Culture) + "\"");
            }
            if (!area.IsEnabled)
            {
                builder.Append(" dataOnly=\"0\"");
            }
            if (area.IsHidden)
            {
                builder.Append(" labelOnly=\"1\"");
            }
            if (area.IsCollapsed)
            {
                builder.Append(" grandRow=\"1\"");
            }
            if (area.IsTotal)
            {
                builder.Append(" grandCol=\"1\"");
            }
            if (area.IsSubtotal)
            {
                builder.Append(" cacheIndex=\"1\"");
            }
            if (!area.IsAutoSize)
            {
                builder.Append(" outline=\"0\"");
            }
            if (area.IsRepeated)
            {
                builder.Append(" collapsedLevelsAreSubtotals=\"1\"");
            }
            if (area.Kind != PivotFieldAxis.AxisValues && area.Kind != 0)
            {
                builder.Append(" axis=\"" + StringHelper.ToCamelCase(area.Kind.ToString()) + "\"");
            }
            if (area.Index >= 0)
            {
                builder.Append(" fieldPosition=\"" + area.Index.ToString(InvariantFormats.Culture) + "\"");
            }
            if (area.Caption != null)
            {
                builder.Append(" offset=\"" + area.Caption + "\"");
            }
            builder.Append(">");
            if (area.Items.Count > 0)
            {
                builder.Append("<references");
                builder.Append(" count=\"" + area.Items.Count.ToString(InvariantFormats.Culture) + "\"");
                builder.Append(">");
                foreach (FilterItem reference in area.Items)
                {
                    builder.Append("<reference");
                    if (reference.Position != -1)
                    {
                        // Position is written through a uint cast, so a negative position other
                        // than -1 appears as its unsigned 32-bit value.
                        builder.Append(" field=\"" + ((uint)reference.Position).ToString(InvariantFormats.Culture) + "\"");
                    }
                    builder.Append(" count=\"" + reference.Values.Count.ToString(InvariantFormats.Culture) + "\"");
                    if (reference.IsExcluded)
                    {
                        builder.Append(" avgSubtotal=\"1\"");
                    }
                    if (reference.IsTop)
                    {
                        builder.Append(" byPosition=\"1\"");
                    }
                    if (reference.IsBottom)
                    {
                        builder.Append(" countASubtotal=\"1\"");
                    }
                    if (reference.IsFirst)
                    {
                        builder.Append(" countSubtotal=\"1\"");
                    }
                    if (reference.IsLast)
                    {
                        builder.Append(" defaultSubtotal=\"1\"");
                    }
                    if (reference.IsNullable)
                    {
                        builder.Append(" maxSubtotal=\"1\"");
                    }
                    if (reference.IsEmpty)
                    {
                        builder.Append(" minSubtotal=\"1\"");
                    }
                    if (reference.IsSelected)
                    {
                        builder.Append(" productSubtotal=\"1\"");
                    }
                    if (reference.IsRange)
                    {
                        builder.Append(" relative=\"1\"");
                    }
                    if (!reference.IsVisible)
                    {
                        builder.Append(" selected=\"0\"");
                    }
                    if (reference.IsLocked)
                    {
                        builder.Append(" stdDevPSubtotal=\"1\"");
                    }
                    if (reference.IsDefault)
                    {
                        builder.Append(" stdDevSubtotal=\"1\"");
                    }
                    if (reference.IsFixed)
                    {
                        builder.Append(" sumSubtotal=\"1\"");
                    }
                    if (reference.IsGrouped)
                    {
                        builder.Append(" varPSubtotal=\"1\"");
                    }
                    if (reference.IsExpanded)
                    {
                        builder.Append(" varSubtotal=\"1\"");
                    }
                    builder.Append(">");
                    foreach (int value in reference.Values)
                    {
                        builder.Append("<x");
                        builder.Append(" v=\"" + value.ToString(InvariantFormats.Culture) + "\"");
                        builder.Append("/>");
                    }
                    builder.Append("</reference>");
                }
                builder.Append("</references>");
            }
            if (area.Name != null)
            {
                builder.Append("pa.ExtLst");
            }
            builder.Append("</pivotArea>");
            return builder.ToString();
        }

        /// <summary>
        /// Writes sheetFormatPr. defaultRowHeight is written whenever the row size is 0 or more,
        /// and customHeight whenever the row axis uses a custom default.
        /// </summary>
        private static void WriteSheetFormat(XmlByteWriter writer, Worksheet3 sheet)
        {
            writer.WriteBytes(sheetFormatPrStart);
            // defaultColWidth is written only when the column axis size is not the default.
            if (!sheet.ColumnAxis2.IsDefaultSize)
            {
                writer.WriteBytes(defaultColWidth);
                writer.WriteBytes(Encoding.UTF8.GetBytes(sheet.ColumnAxis2.SizeValue.ToString(InvariantFormats.Culture)));
                writer.WriteBytes(attrQuote);
            }
            if (sheet.ColumnAxis.SizeValue >= 0d)
            {
                writer.WriteBytes(defaultRowHeight);
                writer.WriteBytes(Encoding.UTF8.GetBytes(sheet.ColumnAxis.SizeValue.ToString(InvariantFormats.Culture)));
                writer.WriteBytes(attrQuote);
            }
            // ColumnAxis2 is expected to be a SheetAxis. Otherwise the as-cast gives null and the
            // property access throws NullReferenceException.
            if ((sheet.ColumnAxis2 as SheetAxis).DefaultMarker > 0d)
            {
                writer.WriteBytes(baseColWidth);
                writer.WriteBytes(Encoding.UTF8.GetBytes((sheet.ColumnAxis2 as SheetAxis).DefaultMarker.ToString(InvariantFormats.Culture)));
                writer.WriteBytes(attrQuote);
            }
            if (sheet.ColumnAxis.UsesCustomDefault)
            {
                writer.WriteBytes(attrCustomHeight);
            }
            // zeroHeight is written when a hidden run starts before row 524288, half of 1048576,
            // and reaches row 1048576, so the hidden rows run to the end of the sheet. Setting
            // IsUpdating here affects which rows WriteWorksheetPart adds, but that method has
            // already made its row selection for the current sheet when this runs.
            foreach (IndexSpan span in sheet.ColumnAxis.HiddenRuns)
            {
                if (span.Start < 524288 && span.End == 1048576)
                {
                    sheet.ColumnAxis.IsUpdating = true;
                    writer.WriteBytes(attrZeroHeight);
                    break;
                }
            }
            if (sheet.ColumnAxis.MaxOutlineLevel > 0)
            {
                writer.WriteBytes(outlineLevelRow);
                writer.WriteBytes(Encoding.UTF8.GetBytes(sheet.ColumnAxis.MaxOutlineLevel.ToString(InvariantFormats.Culture)));
                writer.WriteBytes(attrQuote);
            }
            if (sheet.ColumnAxis2.MaxOutlineLevel > 0)
            {
                writer.WriteBytes(outlineLevelCol);
                writer.WriteBytes(Encoding.UTF8.GetBytes(sheet.ColumnAxis2.MaxOutlineLevel.ToString(InvariantFormats.Culture)));
                writer.WriteBytes(attrQuote);
            }
            writer.WriteBytes(valueOnlyEnder);
        }

        /// <summary>
        /// Writes sortState when sortState has at least one column, and nothing for null or no
        /// columns. sortMethod writes the enum name unchanged, ref is left out for an empty range,
        /// and null columns are skipped.
        /// </summary>
        public static void WriteSortState(XmlByteWriter writer, AutoFilter sortState)
        {
            if (sortState == null || sortState.Columns == null || sortState.Columns.Count <= 0)
            {
                return;
            }
            writer.WriteBytes(sortStateStart);
            var builder = new StringBuilder();
            if (sortState.IsRowBased)
            {
                builder.Append(" columnSort=\"1\"");
            }
            if (sortState.IsColumnBased)
            {
                builder.Append(" caseSensitive=\"1\"");
            }
            if (sortState.Parent != TextSortMethod.none)
            {
                builder.Append(" sortMethod=\"");
                builder.Append(sortState.Parent.ToString());
                builder.Append("\"");
            }
            if (!sortState.Range.IsEmpty)
            {
                builder.Append(" ref=\"");
                builder.Append(sortState.Range.ToString());
                builder.Append("\"");
            }
            builder.Append(">");
            writer.WriteString(builder.ToString());
            for (int i = 0; i < sortState.Columns.Count; i++)
            {
                if (sortState.Columns[i] != null)
                {
                    WriteSortCondition(writer, sortState.Columns[i]);
                }
            }
            writer.WriteBytes(sortStateEnder);
        }

        /// <summary>
        /// Writes one sortCondition. sortBy is written for cell color, font color and icon sorts,
        /// and iconSet only for icon sorts. customList joins the values with commas. dxfId is left
        /// out at -1 and iconId at 0.
        /// </summary>
        public static void WriteSortCondition(XmlByteWriter writer, AutoFilterColumn2 condition)
        {
            var builder = new StringBuilder();
            builder.Append("<sortCondition");
            if (condition.IsValueFilter)
            {
                builder.Append(" descending=\"1\"");
            }
            if (condition.FilterOn != 0)
            {
                if (condition.FilterOn == SortOnType.CellColor)
                {
                    builder.Append(" sortBy=\"cellColor\"");
                }
                else if (condition.FilterOn == SortOnType.FontColor)
                {
                    builder.Append(" sortBy=\"fontColor\"");
                }
                else if (condition.FilterOn == SortOnType.CellIcon)
                {
                    builder.Append(" sortBy=\"icon\"");
                }
            }
            if (!condition.Range.IsEmpty)
            {
                builder.Append(" ref=\"");
                builder.Append(condition.Range.ToString());
                builder.Append("\"");
            }
            if (condition.Values.Count > 0)
            {
                builder.Append(" customList=\"");
                builder.Append(StringHelper.JoinValues(condition.Values, ","));
                builder.Append("\"");
            }
            if (condition.Owner3 != -1)
            {
                builder.Append(" dxfId=\"");
                builder.Append(condition.Owner3.ToString(InvariantFormats.Culture));
                builder.Append("\"");
            }
            if (condition.FilterOn == SortOnType.CellIcon)
            {
                builder.Append(" iconSet=\"");
                builder.Append(IconSetTable.ToName(condition.Children));
                builder.Append("\"");
            }
            if (condition.ChildLists != 0)
            {
                builder.Append(" iconId=\"");
                builder.Append(condition.ChildLists.ToString(InvariantFormats.Culture));
                builder.Append("\"");
            }
            builder.Append("/>");
            writer.WriteString(builder.ToString());
        }

        /// <summary>
        /// Asks the sheet for column segments, trimmed to dimension when trimToDimension is true,
        /// and writes cols only when there is at least one segment.
        /// </summary>
        private static void WriteColumns(XmlByteWriter writer, Worksheet3 sheet, CellRange4 dimension, bool trimToDimension)
        {
            List<ColumnFormat> columns = sheet.GetSegments(dimension, trimToDimension);
            if (columns.Count == 0)
            {
                return;
            }
            WriteColumnList(writer, columns, sheet);
        }

        /// <summary>
        /// Each segment writes min and max, width when it is 0 or more, and the other attributes
        /// only when set.
        /// </summary>
        private static void WriteColumnList(XmlByteWriter writer, IList<ColumnFormat> columns, Worksheet3 sheet)
        {
            writer.WriteBytes(colsStart);
            foreach (ColumnFormat column in columns)
            {
                writer.WriteBytes(colStart);
                writer.WriteBytes(fromIndexCol);
                writer.WriteBytes(Encoding.UTF8.GetBytes(column.Min.ToString(InvariantFormats.Culture)));
                writer.WriteBytes(attrQuote);
                writer.WriteBytes(toIndexCol);
                writer.WriteBytes(Encoding.UTF8.GetBytes(column.Max.ToString(InvariantFormats.Culture)));
                writer.WriteBytes(attrQuote);
                if (column.Width >= 0d)
                {
                    writer.WriteBytes(widthCol);
                    writer.WriteBytes(Encoding.UTF8.GetBytes(column.Width.ToString(InvariantFormats.Culture)));
                    writer.WriteBytes(attrQuote);
                }
                if (column.CustomWidth)
                {
                    writer.WriteBytes(attrBestFit);
                }
                int style = column.OutlineLevel;
                if (style > 0)
                {
                    writer.WriteBytes(styleCol);
                    writer.WriteString(style.ToString(InvariantFormats.Culture));
                    writer.WriteBytes(attrQuote);
                }
                if (column.Collapsed)
                {
                    writer.WriteBytes(attrHidden);
                }
                if (column.Hidden)
                {
                    writer.WriteBytes(customWidthCol);
                }
                if (column.StyleIndex > 0)
                {
                    writer.WriteBytes(attrOutlineLevel);
                    writer.WriteString(column.StyleIndex.ToString(InvariantFormats.Culture));
                    writer.WriteBytes(attrQuote);
                }
                if (column.BestFit)
                {
                    writer.WriteBytes(attrCollapsed);
                }
                writer.WriteBytes(valueOnlyEnder);
            }
            writer.WriteBytes(colsEnder);
        }

        /// <summary>
        /// Writes sheetPr only when at least one of its attributes or children would appear. The
        /// large condition lists exactly the checks made inside, so a sheet at all defaults gets no
        /// element. Children follow in the order tabColor, outlinePr, pageSetUpPr.
        /// </summary>
        private static void WriteSheetProperties(XmlByteWriter writer, Worksheet3 sheet)
        {
            // filterMode comes from the named ranges, or from the sheet data when the sheet is not
            // in auto filter mode.
            bool filterMode = sheet.NamedRanges.FilterMode;
            if (!sheet.AutoFilterMode)
            {
                filterMode = sheet.SheetData.HasFilter;
            }
            if (filterMode || sheet.SheetData.SyncHorizontal || sheet.SheetData.SyncVertical || sheet.SheetData.SyncRef != null || sheet.SheetData.TransitionEvaluation || sheet.SheetData.TransitionEntry || !sheet.SheetData.Published || sheet.SheetData.CodeName != null || !sheet.SheetData.EnableConditionalCalculation || sheet.SheetData.Layout.Kind != 0 || sheet.SheetData.Headings.IsEnabled || !sheet.SheetData.Headings.RowHeadings || !sheet.SheetData.Headings.ColumnHeadings || !sheet.SheetData.Headings.IsPrinted || !sheet.SheetData.PageSetupProperties.AutoPageBreaks || sheet.SheetData.PageSetupProperties.FitToPage)
            {
                writer.WriteBytes(sheetPrStart);
                if (sheet.SheetData.SyncHorizontal)
                {
                    writer.WriteBytes(syncHorizontal);
                }
                if (sheet.SheetData.SyncVertical)
                {
                    writer.WriteBytes(syncVertical);
                }
                if (sheet.SheetData.SyncRef != null)
                {
                    writer.WriteBytes(syncRef);
                    writer.WriteString(sheet.SheetData.SyncRef);
                    writer.WriteBytes(attrQuote);
                }
                if (sheet.SheetData.TransitionEvaluation)
                {
                    writer.WriteBytes(transitionEvaluation);
                }
                if (sheet.SheetData.TransitionEntry)
                {
                    writer.WriteBytes(transitionEntry);
                }
                if (!sheet.SheetData.Published)
                {
                    writer.WriteBytes(published);
                }
                if (sheet.SheetData.CodeName != null)
                {
                    writer.WriteBytes(codeName);
                    writer.WriteString(sheet.SheetData.CodeName);
                    writer.WriteBytes(attrQuote);
                }
                if (filterMode)
                {
                    writer.WriteBytes(attrFilterMode);
                }
                if (!sheet.SheetData.EnableConditionalCalculation)
                {
                    writer.WriteBytes(enableFormatConditionsCalculation);
                }
                writer.WriteBytes(closer);
                if (sheet.SheetData.Layout.Kind != 0)
                {
                    WriteColor(writer, "<tabColor", sheet.SheetData.Layout);
                }
                if (sheet.SheetData.Headings.IsEnabled || !sheet.SheetData.Headings.RowHeadings || !sheet.SheetData.Headings.ColumnHeadings || !sheet.SheetData.Headings.IsPrinted)
                {
                    writer.WriteBytes(outlinePr);
                    if (sheet.SheetData.Headings.IsEnabled)
                    {
                        writer.WriteBytes(applyStyles);
                    }
                    if (!sheet.SheetData.Headings.RowHeadings)
                    {
                        writer.WriteBytes(summaryBelow);
                    }
                    if (!sheet.SheetData.Headings.ColumnHeadings)
                    {
                        writer.WriteBytes(summaryRight);
                    }
                    if (!sheet.SheetData.Headings.IsPrinted)
                    {
                        writer.WriteBytes(showOutlineSymbols);
                    }
                    writer.WriteBytes(valueOnlyEnder);
                }
                if (!sheet.SheetData.PageSetupProperties.AutoPageBreaks || sheet.SheetData.PageSetupProperties.FitToPage)
                {
                    writer.WriteBytes(pageSetUpPr);
                    if (!sheet.SheetData.PageSetupProperties.AutoPageBreaks)
                    {
                        writer.WriteBytes(autoPageBreaks);
                    }
                    if (sheet.SheetData.PageSetupProperties.FitToPage)
                    {
                        writer.WriteBytes(fitToPage);
                    }
                    writer.WriteBytes(valueOnlyEnder);
                }
                writer.WriteBytes(sheetPrEnd);
            }
        }

        /// <summary>
        /// Writes the dimension ref, or A1 for an empty range. The end uses EndColumn - 1 and
        /// EndRow without adding 1, since both ends are exclusive and zero-based, so a range at row
        /// 0 with 10 rows ends with row number 10.
        /// </summary>
        private static void WriteDimension(XmlByteWriter writer, CellRange4 range)
        {
            string reference = "A1";
            if (!range.IsEmpty)
            {
                reference = string.Concat(StringHelper.ToColumnLetters(range.Column), (range.Row + 1).ToString(InvariantFormats.Culture), ":", StringHelper.ToColumnLetters(range.EndColumn - 1), range.EndRow.ToString(InvariantFormats.Culture));
            }
            writer.WriteBytes(Encoding.UTF8.GetBytes(string.Concat("<dimension ref=\"", reference, "\"/>")));
        }

        /// <summary>
        /// Clears the calculator's formula state; WriteWorksheetPart calls it before the cell loop
        /// reads any value.
        /// </summary>
        private static void ResetFormulas(Worksheet3 sheet)
        {
            sheet.Calculator.ResetFormulas();
        }

        /// <summary>
        /// Maps a resolution to its dots-per-inch text. An unknown value falls back to "600".
        /// </summary>
        private static string ToDpiText(DpiResolution resolution)
        {
            switch (resolution)
            {
                case DpiResolution.Dpi72:
                    return "72";
                case DpiResolution.Dpi96:
                    return "96";
                case DpiResolution.Dpi144:
                    return "144";
                case DpiResolution.Dpi200:
                    return "200";
                case DpiResolution.Dpi300:
                    return "300";
                case DpiResolution.Dpi600:
                    return "600";
                case DpiResolution.Dpi1200:
                    return "1200";
                case DpiResolution.Dpi2400:
                    return "2400";
                default:
                    return "600";
            }
        }

        /// <summary>
        /// The worksheet root tag without its closing bracket, so WriteWorksheetPart can append
        /// attributes before closing it.
        /// </summary>
        private static readonly string HEADER = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\" mc:Ignorable=\"x14ac\" xmlns:x14ac=\"http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac\" xmlns:xdr=\"http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing\" xmlns:a14=\"http://schemas.microsoft.com/office/drawing/2010/main\" xmlns:x14=\"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main\"";
        /// <summary>
        /// The complete chartsheet root, written as it stands.
        /// </summary>
        private static readonly byte[] contents_header = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><chartsheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\" mc:Ignorable=\"x14ac\" xmlns:x14ac=\"http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac\" xmlns:xdr=\"http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing\" xmlns:a14=\"http://schemas.microsoft.com/office/drawing/2010/main\" xmlns:x14=\"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main\">");
        private static readonly byte[] preserve = Encoding.UTF8.GetBytes(" xml:space=\"preserve\"");
        /// <summary>
        /// Opens the cell data block; the row loop writes inside it until sheetDataEnder.
        /// </summary>
        private static readonly byte[] sheetData = Encoding.UTF8.GetBytes("<sheetData>");
        /// <summary>
        /// rowStarter and cellStarter open row and c elements without a closing bracket, so
        /// attributes can follow.
        /// </summary>
        private static readonly byte[] rowStarter = Encoding.UTF8.GetBytes("<row");
        private static readonly byte[] cellStarter = Encoding.UTF8.GetBytes("<c");
        private static readonly byte[] vStarter = Encoding.UTF8.GetBytes("<v>");
        /// <summary>
        /// typeS marks a shared string index and typeStr inline string text. typeFormulaStr holds
        /// the same bytes as typeStr and is used for formulas with text results.
        /// </summary>
        private static readonly byte[] typeS = Encoding.UTF8.GetBytes(" t=\"s\"");
        private static readonly byte[] typeStr = Encoding.UTF8.GetBytes(" t=\"str\"");
        private static readonly byte[] typeB = Encoding.UTF8.GetBytes(" t=\"b\"");
        private static readonly byte[] typeE = Encoding.UTF8.GetBytes(" t=\"e\"");
        private static readonly byte[] typeFormulaStr = Encoding.UTF8.GetBytes(" t=\"str\"");
        private static readonly byte[] attrPh = Encoding.UTF8.GetBytes(" ph=\"1\"");
        private static readonly byte[] attrR = Encoding.UTF8.GetBytes(" r=\"");
        private static readonly byte[] attrS = Encoding.UTF8.GetBytes(" s=\"");
        private static readonly byte[] attrCm = Encoding.UTF8.GetBytes(" cm=\"");
        private static readonly byte[] attrVm = Encoding.UTF8.GetBytes(" vm=\"");
        private static readonly byte[] attrHt = Encoding.UTF8.GetBytes(" ht=\"");
        private static readonly byte[] attrCustomHeight = Encoding.UTF8.GetBytes(" customHeight=\"1\"");
        private static readonly byte[] attrThickBot = Encoding.UTF8.GetBytes(" thickBot=\"1\"");
        private static readonly byte[] attrThickTop = Encoding.UTF8.GetBytes(" thickTop=\"1\"");
        private static readonly byte[] attrBestFit = Encoding.UTF8.GetBytes(" bestFit=\"1\"");
        private static readonly byte[] attrHidden = Encoding.UTF8.GetBytes(" hidden=\"1\"");
        private static readonly byte[] attrSpans = Encoding.UTF8.GetBytes(" spans=\"");
        private static readonly byte[] attrOutlineLevel = Encoding.UTF8.GetBytes(" outlineLevel=\"");
        private static readonly byte[] attrCollapsed = Encoding.UTF8.GetBytes(" collapsed=\"1\"");
        private static readonly byte[] vEnder = Encoding.UTF8.GetBytes("</v>");
        private static readonly byte[] cEnder = Encoding.UTF8.GetBytes("</c>");
        private static readonly byte[] rowEnder = Encoding.UTF8.GetBytes("</row>");
        private static readonly byte[] sheetDataEnder = Encoding.UTF8.GetBytes("</sheetData>");
        private static readonly byte[] worksheetEnder = Encoding.UTF8.GetBytes("</worksheet>");
        private static readonly byte[] contentsEnder = Encoding.UTF8.GetBytes("</chartsheet>");
        /// <summary>
        /// attrQuote, closer and valueOnlyEnder end an attribute value, close a start tag and
        /// self-close an element.
        /// </summary>
        private static readonly byte[] attrQuote = Encoding.UTF8.GetBytes("\"");
        private static readonly byte[] closer = Encoding.UTF8.GetBytes(">");
        private static readonly byte[] valueOnlyEnder = Encoding.UTF8.GetBytes("/>");
        private static readonly byte[] colsStart = Encoding.UTF8.GetBytes("<cols>");
        private static readonly byte[] colStart = Encoding.UTF8.GetBytes("<col ");
        private static readonly byte[] toIndexCol = Encoding.UTF8.GetBytes(" max=\"");
        private static readonly byte[] fromIndexCol = Encoding.UTF8.GetBytes(" min=\"");
        private static readonly byte[] widthCol = Encoding.UTF8.GetBytes(" width=\"");
        private static readonly byte[] styleCol = Encoding.UTF8.GetBytes(" style=\"");
        private static readonly byte[] customWidthCol = Encoding.UTF8.GetBytes(" customWidth=\"1\" ");
        private static readonly byte[] customFormatCol = Encoding.UTF8.GetBytes(" customFormat=\"1\"");
        private static readonly byte[] colsEnder = Encoding.UTF8.GetBytes("</cols>");
        private static readonly byte[] sheetFormatPrStart = Encoding.UTF8.GetBytes("<sheetFormatPr ");
        private static readonly byte[] defaultColWidth = Encoding.UTF8.GetBytes(" defaultColWidth=\"");
        private static readonly byte[] defaultRowHeight = Encoding.UTF8.GetBytes(" defaultRowHeight=\"");
        private static readonly byte[] baseColWidth = Encoding.UTF8.GetBytes(" baseColWidth=\"");
        private static readonly byte[] outlineLevelRow = Encoding.UTF8.GetBytes(" outlineLevelRow=\"");
        private static readonly byte[] outlineLevelCol = Encoding.UTF8.GetBytes(" outlineLevelCol=\"");
        private static readonly byte[] sheetPrStart = Encoding.UTF8.GetBytes("<sheetPr");
        private static readonly byte[] sheetPrEnd = Encoding.UTF8.GetBytes("</sheetPr>");
        private static readonly byte[] syncHorizontal = Encoding.UTF8.GetBytes(" syncHorizontal=\"1\"");
        private static readonly byte[] syncVertical = Encoding.UTF8.GetBytes(" syncVertical=\"1\"");
        private static readonly byte[] syncRef = Encoding.UTF8.GetBytes(" syncRef=\"");
        private static readonly byte[] transitionEvaluation = Encoding.UTF8.GetBytes(" transitionEvaluation=\"1\"");
        private static readonly byte[] transitionEntry = Encoding.UTF8.GetBytes(" transitionEntry=\"1\"");
        private static readonly byte[] published = Encoding.UTF8.GetBytes(" published=\"0\"");
        private static readonly byte[] codeName = Encoding.UTF8.GetBytes(" codeName=\"");
        private static readonly byte[] enableFormatConditionsCalculation = Encoding.UTF8.GetBytes(" enableFormatConditionsCalculation=\"0\"");
        private static readonly byte[] outlinePr = Encoding.UTF8.GetBytes("<outlinePr");
        private static readonly byte[] applyStyles = Encoding.UTF8.GetBytes(" applyStyles=\"1\"");
        private static readonly byte[] summaryBelow = Encoding.UTF8.GetBytes(" summaryBelow=\"0\"");
        private static readonly byte[] summaryRight = Encoding.UTF8.GetBytes(" summaryRight=\"0\"");
        private static readonly byte[] showOutlineSymbols = Encoding.UTF8.GetBytes(" ShowOutlineSymbols=\"0\"");
        private static readonly byte[] tabColor = Encoding.UTF8.GetBytes("<tabColor");
        private static readonly byte[] pageSetUpPr = Encoding.UTF8.GetBytes("<pageSetUpPr");
        private static readonly byte[] autoPageBreaks = Encoding.UTF8.GetBytes(" autoPageBreaks=\"0\"");
        private static readonly byte[] fitToPage = Encoding.UTF8.GetBytes(" fitToPage=\"1\"");
        private static readonly byte[] attrFilterMode = Encoding.UTF8.GetBytes(" filterMode=\"1\"");
        private static readonly byte[] autoFilterStart = Encoding.UTF8.GetBytes("<autoFilter");
        private static readonly byte[] autoFilterEnder = Encoding.UTF8.GetBytes("</autoFilter>");
        private static readonly byte[] sortStateStart = Encoding.UTF8.GetBytes("<sortState");
        private static readonly byte[] sortStateEnder = Encoding.UTF8.GetBytes("</sortState>");
        private static readonly byte[] refAttr = Encoding.UTF8.GetBytes(" ref=\"");
        private static readonly byte[] filterColumnStart = Encoding.UTF8.GetBytes("<filterColumn");
        private static readonly byte[] filterColumnEnder = Encoding.UTF8.GetBytes("</filterColumn>");
        private static readonly byte[] colId = Encoding.UTF8.GetBytes(" colId=\"");
        private static readonly byte[] hiddenButton = Encoding.UTF8.GetBytes(" hiddenButton=\"1\"");
        private static readonly byte[] showButton = Encoding.UTF8.GetBytes(" showButton=\"0\"");
        private static readonly byte[] filtersStart = Encoding.UTF8.GetBytes("<filters");
        private static readonly byte[] attrBlank = Encoding.UTF8.GetBytes(" blank=\"1\"");
        private static readonly byte[] attrCalendarType = Encoding.UTF8.GetBytes(" calendarType=\"");
        private static readonly byte[] filtersEnder = Encoding.UTF8.GetBytes("</filters>");
        private static readonly byte[] filterStart = Encoding.UTF8.GetBytes("<filter");
        private static readonly byte[] valAttr = Encoding.UTF8.GetBytes(" val=\"");
        private static readonly byte[] dateGroupItemStart = Encoding.UTF8.GetBytes("<dateGroupItem");
        private static readonly byte[] yearAttr = Encoding.UTF8.GetBytes(" year=\"");
        private static readonly byte[] monthAttr = Encoding.UTF8.GetBytes(" month=\"");
        private static readonly byte[] dayAttr = Encoding.UTF8.GetBytes(" day=\"");
        private static readonly byte[] hourAttr = Encoding.UTF8.GetBytes(" hour=\"");
        private static readonly byte[] minuteAttr = Encoding.UTF8.GetBytes(" minute=\"");
        private static readonly byte[] secondAttr = Encoding.UTF8.GetBytes(" second=\"");
        private static readonly byte[] dateTimeGrouping = Encoding.UTF8.GetBytes(" dateTimeGrouping=\"");
        private static readonly byte[] colorFilterStart = Encoding.UTF8.GetBytes("<colorFilter");
        private static readonly byte[] dxfIdAttr = Encoding.UTF8.GetBytes(" dxfId=\"");
        private static readonly byte[] cellColor = Encoding.UTF8.GetBytes(" cellColor=\"0\"");
        private static readonly byte[] customFiltersStart = Encoding.UTF8.GetBytes("<customFilters");
        private static readonly byte[] customFiltersEnder = Encoding.UTF8.GetBytes("</customFilters>");
        private static readonly byte[] andAttr = Encoding.UTF8.GetBytes(" and=\"1\"");
        private static readonly byte[] customFilterStart = Encoding.UTF8.GetBytes("<customFilter");
        private static readonly byte[] customValAttr = Encoding.UTF8.GetBytes(" val=\"");
        private static readonly byte[] operatorAttr = Encoding.UTF8.GetBytes(" operator=\"");
        private static readonly byte[] dynamicFilterStart = Encoding.UTF8.GetBytes("<dynamicFilter");
        private static readonly byte[] typeAttr = Encoding.UTF8.GetBytes(" type=\"");
        private static readonly byte[] dynamicValAttr = Encoding.UTF8.GetBytes(" val=\"");
        private static readonly byte[] maxValAttr = Encoding.UTF8.GetBytes(" maxVal=\"");
        private static readonly byte[] iconFilterStart = Encoding.UTF8.GetBytes("<iconFilter");
        private static readonly byte[] iconSetAttr = Encoding.UTF8.GetBytes(" iconSet=\"");
        private static readonly byte[] iconIdAttr = Encoding.UTF8.GetBytes(" iconId=\"");
        private static readonly byte[] top10Start = Encoding.UTF8.GetBytes("<top10");
        private static readonly byte[] filterVal = Encoding.UTF8.GetBytes(" filterVal=\"");
        private static readonly byte[] percentAttr = Encoding.UTF8.GetBytes(" percent=\"1\"");
        private static readonly byte[] topAttr = Encoding.UTF8.GetBytes(" top=\"0\"");
        private static readonly byte[] fvAttr = Encoding.UTF8.GetBytes(" val=\"");
        private static readonly byte[] phoneticPrStart = Encoding.UTF8.GetBytes("<phoneticPr");
        private static readonly byte[] alignmentAttr = Encoding.UTF8.GetBytes(" alignment=\"");
        private static readonly byte[] fontIdAttr = Encoding.UTF8.GetBytes(" fontId=\"");
        private static readonly byte[] typeAttrPpr = Encoding.UTF8.GetBytes(" type=\"");
        private static readonly byte[] printOptionsStart = Encoding.UTF8.GetBytes("<printOptions");
        private static readonly byte[] gridLinesAttr = Encoding.UTF8.GetBytes(" gridLines=\"1\"");
        private static readonly byte[] gridLinesSetAttr = Encoding.UTF8.GetBytes(" gridLinesSet=\"0\"");
        private static readonly byte[] headingsAttr = Encoding.UTF8.GetBytes(" headings=\"1\"");
        private static readonly byte[] hCenteredAttr = Encoding.UTF8.GetBytes(" horizontalCentered=\"1\"");
        private static readonly byte[] vCenteredAttr = Encoding.UTF8.GetBytes(" verticalCentered=\"1\"");
        private static readonly byte[] pageMarginsStart = Encoding.UTF8.GetBytes("<pageMargins");
        private static readonly byte[] leftAttr_pageMargins = Encoding.UTF8.GetBytes(" left=\"");
        private static readonly byte[] rightAttr_pageMargins = Encoding.UTF8.GetBytes(" right=\"");
        private static readonly byte[] topAttr_pageMargins = Encoding.UTF8.GetBytes(" top=\"");
        private static readonly byte[] bottomAttr_pageMargins = Encoding.UTF8.GetBytes(" bottom=\"");
        private static readonly byte[] headerAttr_pageMargins = Encoding.UTF8.GetBytes(" header=\"");
        private static readonly byte[] footerAttr_pageMargins = Encoding.UTF8.GetBytes(" footer=\"");
        private static readonly byte[] pageSetupStart = Encoding.UTF8.GetBytes("<pageSetup");
        private static readonly byte[] paperSizeAttr = Encoding.UTF8.GetBytes(" paperSize=\"");
        private static readonly byte[] scaleAttr = Encoding.UTF8.GetBytes(" scale=\"");
        private static readonly byte[] firstPageNumber = Encoding.UTF8.GetBytes(" firstPageNumber=\"");
        private static readonly byte[] fitToWidth = Encoding.UTF8.GetBytes(" fitToWidth=\"");
        private static readonly byte[] fitToHeight = Encoding.UTF8.GetBytes(" fitToHeight=\"");
        private static readonly byte[] pageOrder = Encoding.UTF8.GetBytes(" pageOrder=\"");
        private static readonly byte[] orientation = Encoding.UTF8.GetBytes(" orientation=\"");
        private static readonly byte[] usePrinterDefaults = Encoding.UTF8.GetBytes(" usePrinterDefaults=\"0\"");
        private static readonly byte[] blackAndWhite = Encoding.UTF8.GetBytes(" blackAndWhite=\"1\"");
        private static readonly byte[] draft = Encoding.UTF8.GetBytes(" draft=\"1\"");
        private static readonly byte[] cellComments = Encoding.UTF8.GetBytes(" cellComments=\"");
        private static readonly byte[] useFirstPageNumber = Encoding.UTF8.GetBytes(" useFirstPageNumber=\"1\"");
        private static readonly byte[] errors = Encoding.UTF8.GetBytes(" errors=\"");
        private static readonly byte[] horizontalDpi = Encoding.UTF8.GetBytes(" horizontalDpi=\"");
        private static readonly byte[] verticalDpi = Encoding.UTF8.GetBytes(" verticalDpi=\"");
        private static readonly byte[] copies = Encoding.UTF8.GetBytes(" copies=\"");
        private static readonly byte[] r_id = Encoding.UTF8.GetBytes(" r:id=\"");
        private static readonly byte[] headerFooterStart = Encoding.UTF8.GetBytes("<headerFooter");
        private static readonly byte[] headerFooterEnder = Encoding.UTF8.GetBytes("</headerFooter>");
        private static readonly byte[] differentOddEven = Encoding.UTF8.GetBytes(" differentOddEven=\"1\"");
        private static readonly byte[] differentFirst = Encoding.UTF8.GetBytes(" differentFirst=\"1\"");
        private static readonly byte[] scaleWithDoc = Encoding.UTF8.GetBytes(" scaleWithDoc=\"0\"");
        private static readonly byte[] alignWithMargins = Encoding.UTF8.GetBytes(" alignWithMargins=\"0\"");
        private static readonly byte[] oddHeader = Encoding.UTF8.GetBytes("<oddHeader");
        private static readonly byte[] oddHeaderEnder = Encoding.UTF8.GetBytes("</oddHeader>");
        private static readonly byte[] oddFooter = Encoding.UTF8.GetBytes("<oddFooter");
        private static readonly byte[] oddFooterEnder = Encoding.UTF8.GetBytes("</oddFooter>");
        private static readonly byte[] evenHeader = Encoding.UTF8.GetBytes("<evenHeader>");
        private static readonly byte[] evenHeaderEnder = Encoding.UTF8.GetBytes("</evenHeader>");
        private static readonly byte[] evenFooter = Encoding.UTF8.GetBytes("<evenFooter>");
        private static readonly byte[] evenFooterEnder = Encoding.UTF8.GetBytes("</evenFooter>");
        private static readonly byte[] firstHeader = Encoding.UTF8.GetBytes("<firstHeader>");
        private static readonly byte[] firstHeaderEnder = Encoding.UTF8.GetBytes("</firstHeader>");
        private static readonly byte[] firstFooter = Encoding.UTF8.GetBytes("<firstFooter>");
        private static readonly byte[] firstFooterEnder = Encoding.UTF8.GetBytes("</firstFooter>");
        private static readonly byte[] rowBreaksStart = Encoding.UTF8.GetBytes("<rowBreaks");
        private static readonly byte[] rowBreaksEnder = Encoding.UTF8.GetBytes("</rowBreaks>");
        private static readonly byte[] colBreaksStart = Encoding.UTF8.GetBytes("<colBreaks");
        private static readonly byte[] colBreaksEnder = Encoding.UTF8.GetBytes("</colBreaks>");
        private static readonly byte[] countAttr = Encoding.UTF8.GetBytes(" count=\"");
        private static readonly byte[] manualBreakCountAttr = Encoding.UTF8.GetBytes(" manualBreakCount=\"");
        private static readonly byte[] brkTag = Encoding.UTF8.GetBytes("<brk");
        private static readonly byte[] idAttr = Encoding.UTF8.GetBytes(" id=\"");
        private static readonly byte[] minAttr = Encoding.UTF8.GetBytes(" min=\"");
        private static readonly byte[] maxAttr = Encoding.UTF8.GetBytes(" max=\"");
        private static readonly byte[] manAttr = Encoding.UTF8.GetBytes(" man=\"1\"");
        private static readonly byte[] ptAttr = Encoding.UTF8.GetBytes(" pt=\"1\"");
        private static readonly byte[] customPropertiesStart = Encoding.UTF8.GetBytes("<customProperties");
        private static readonly byte[] customPropertiesEnder = Encoding.UTF8.GetBytes("</customProperties>");
        private static readonly byte[] customPrStart = Encoding.UTF8.GetBytes("<customPr");
        private static readonly byte[] nameAttr = Encoding.UTF8.GetBytes(" name=\"");
        private static readonly byte[] idAttrRel = Encoding.UTF8.GetBytes(" r:id=\"");
        private static readonly byte[] cellWatchesStart = Encoding.UTF8.GetBytes("<cellWatches");
        private static readonly byte[] cellWatchesEnder = Encoding.UTF8.GetBytes("</cellWatches>");
        private static readonly byte[] dumyAttr = Encoding.UTF8.GetBytes(" dumy=\"1\"");
        private static readonly byte[] cellWatchStart = Encoding.UTF8.GetBytes("<cellWatch");
        private static readonly byte[] cellWatchEnder = Encoding.UTF8.GetBytes("</cellWatch>");
        private static readonly byte[] rAttr = Encoding.UTF8.GetBytes(" r=\"");
        private static readonly byte[] ignoredErrorsStart = Encoding.UTF8.GetBytes("<ignoredErrors>");
        private static readonly byte[] ignoredErrorsEnder = Encoding.UTF8.GetBytes("</ignoredErrors>");
        private static readonly byte[] ignoredErrorStart = Encoding.UTF8.GetBytes("<ignoredError");
        private static readonly byte[] sqrefAttr = Encoding.UTF8.GetBytes(" sqref=\"");
        private static readonly byte[] evalError = Encoding.UTF8.GetBytes(" evalError=\"1\"");
        private static readonly byte[] twoDigitTextYear = Encoding.UTF8.GetBytes(" twoDigitTextYear=\"1\"");
        private static readonly byte[] numberStoredAsText = Encoding.UTF8.GetBytes(" numberStoredAsText=\"1\"");
        private static readonly byte[] formula = Encoding.UTF8.GetBytes(" formula=\"1\"");
        private static readonly byte[] formulaRange = Encoding.UTF8.GetBytes(" formulaRange=\"1\"");
        private static readonly byte[] unlockedFormula = Encoding.UTF8.GetBytes(" unlockedFormula=\"1\"");
        private static readonly byte[] emptyCellReference = Encoding.UTF8.GetBytes(" emptyCellReference=\"1\"");
        private static readonly byte[] listDataValidation = Encoding.UTF8.GetBytes(" listDataValidation=\"1\"");
        private static readonly byte[] calculatedColumn = Encoding.UTF8.GetBytes(" calculatedColumn=\"1\"");
        private static readonly byte[] smartTagsStart = Encoding.UTF8.GetBytes("<smartTags>");
        private static readonly byte[] smartTagsEnder = Encoding.UTF8.GetBytes("</smartTags>");
        private static readonly byte[] cellSmartTagsStart = Encoding.UTF8.GetBytes("<cellSmartTags");
        private static readonly byte[] cellSmartTagsEnder = Encoding.UTF8.GetBytes("</cellSmartTags>");
        private static readonly byte[] rAttrCell = Encoding.UTF8.GetBytes(" r=\"");
        private static readonly byte[] cellSmartTagStart = Encoding.UTF8.GetBytes("<cellSmartTag");
        private static readonly byte[] cellSmartTagEnder = Encoding.UTF8.GetBytes("</cellSmartTag>");
        private static readonly byte[] typeAttrCellSmartTag = Encoding.UTF8.GetBytes(" type=\"");
        private static readonly byte[] deletedAttr = Encoding.UTF8.GetBytes(" deleted=\"1\"");
        private static readonly byte[] xmlBasedAttr = Encoding.UTF8.GetBytes(" xmlBased=\"1\"");
        private static readonly byte[] cellSmartTagPrStart = Encoding.UTF8.GetBytes("<cellSmartTagPr");
        private static readonly byte[] keyAttr = Encoding.UTF8.GetBytes(" key=\"");
        private static readonly byte[] valAttrCellSmartTagPr = Encoding.UTF8.GetBytes(" val=\"");
        private static readonly byte[] webPublishItemsStart = Encoding.UTF8.GetBytes("<webPublishItems");
        private static readonly byte[] webPublishItemsEnder = Encoding.UTF8.GetBytes("</webPublishItems>");
        private static readonly byte[] countAttrWPI = Encoding.UTF8.GetBytes(" count=\"");
        private static readonly byte[] webPublishItemStart = Encoding.UTF8.GetBytes("<webPublishItem");
        private static readonly byte[] idAttrWPI = Encoding.UTF8.GetBytes(" id=\"");
        private static readonly byte[] divIdAttr = Encoding.UTF8.GetBytes(" divId=\"");
        private static readonly byte[] sourceTypeAttr = Encoding.UTF8.GetBytes(" sourceType=\"");
        private static readonly byte[] sourceRefAttr = Encoding.UTF8.GetBytes(" sourceRef=\"");
        private static readonly byte[] sourceObjectAttr = Encoding.UTF8.GetBytes(" sourceObject=\"");
        private static readonly byte[] destinationFileAttr = Encoding.UTF8.GetBytes(" destinationFile=\"");
        private static readonly byte[] titleAttr = Encoding.UTF8.GetBytes(" title=\"");
        private static readonly byte[] autoRepublishAttr = Encoding.UTF8.GetBytes(" autoRepublish=\"1\"");
        private static readonly byte[] pictureStart = Encoding.UTF8.GetBytes("<picture");
        private static readonly byte[] ridAttr = Encoding.UTF8.GetBytes(" r:id=\"");
        private static readonly byte[] attrZeroHeight = Encoding.UTF8.GetBytes(" zeroHeight=\"1\"");
    }

    /// <summary>
    /// Writes a formula cell's f element into the sheet part. CellWriter.Locate tells the cases
    /// apart, with the formula text in the file form: a shared range (its anchor carries the text
    /// and the range, the other cells only the group index), an array or spill anchor (text and
    /// range), or a plain formula. The other cells of an array range get no f element. The
    /// calculated value follows as v, for readers that do not calculate.
    /// </summary>
    internal class FormulaCellWriter
    {
        /// <summary>
        /// The pre-encoded start and end of the f element.
        /// </summary>
        private static readonly byte[] fStart = Encoding.UTF8.GetBytes("<f");
        private static readonly byte[] fEnd = Encoding.UTF8.GetBytes("</f>");
        /// <summary>
        /// Resolves a cell's formula text, shared group index and range.
        /// </summary>
        private readonly CellWriter cells;

        /// <summary>
        /// Formula text is requested in the file form.
        /// </summary>
        public FormulaCellWriter(ICalcEngine engine)
        {
            this.cells = new CellWriter(engine, FormulaFormat.File);
        }

        /// <summary>
        /// Writes the f element unless skipFormulas is true, then the cached value as v when the
        /// value state is Valid or Interative. Numbers use the round-trip "R" format. Text is the
        /// shared string, cleaned and escaped. Logical values are written as 1 or 0, and a
        /// retryable error is written as the Value error. Other kinds or states write no v.
        /// </summary>
        public void WriteFormula(int row, int column, CellValue4 value, Worksheet3 sheet, WorkbookDocument workbook, XmlByteWriter writer, bool skipFormulas)
        {
            if (!skipFormulas)
            {
                this.WriteFormula(row, column, writer);
            }
            if (value.State != CalcState.Valid && value.State != CalcState.Interative)
            {
                return;
            }
            string result;
            switch (value.Kind)
            {
                case ValueKind2.Number: result = value.NumberValue.ToString("R", CultureInfo.InvariantCulture); break;
                case ValueKind2.Text: result = XmlEscaper.EscapeXmlText(StringCleaner.Clean(sheet.Calculator.SharedStrings.GetString(value.GetInt()))); break;
                case ValueKind2.Logical: result = value.GetBool() ? "1" : "0"; break;
                case ValueKind2.Error: result = CalcErrorHelpers.ToDisplayText(CalcErrorHelpers.IsRetryableError(value.GetError()) ? CalcError.Value : value.GetError()); break;
                default: return;
            }
            writer.WriteString("<v>" + result + "</v>");
        }

        /// <summary>
        /// Writes nothing when Locate gives no text and a negative index. A non-negative index
        /// writes a shared formula with si, adding ref when text is present. An index of -2 writes
        /// an array with its ref, and other negative indices with text write a plain f. Without
        /// text the element self-closes, so a shared member of group 0 becomes &lt;f t="shared"
        /// si="0"/&gt;.
        /// </summary>
        private void WriteFormula(int row, int column, XmlByteWriter writer)
        {
            int index;
            string formula;
            CellRange4 range;
            this.cells.Locate(row, column, out index, out formula, out range);
            if (formula == null && index < 0)
            {
                return;
            }
            writer.WriteBytes(fStart);
            if (index >= 0)
            {
                writer.WriteString(" t=\"shared\"");
                if (formula != null)
                {
                    writer.WriteString(" ref=\"" + range.ToString() + "\"");
                }
                writer.WriteString(" si=\"");
                writer.WriteValue(index);
                writer.WriteString("\"");
            }
            else if (index == -2)
            {
                writer.WriteString(" t=\"array\" ref=\"" + range.ToString() + "\"");
            }
            if (formula == null)
            {
                writer.WriteString("/>");
                return;
            }
            writer.WriteString(">");
            writer.WriteString(StringCleaner.Clean(formula));
            writer.WriteBytes(fEnd);
        }
    }
}
