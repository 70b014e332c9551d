/*
 * Sheet contract for a spreadsheet engine. It reads and writes cell values, formulas and formats
 * either at one row and column or over a sequence of CellRange4 ranges. It also manages row and
 * column sizes, hidden and outline state, merges, auto filter and sort, frozen and split panes,
 * CSV input and output, copying and per-cell stores. Each sheet links back to its IWorkbook2
 * through Workbook. Many writers take optional recalc and blockEvent flags whose defaults differ
 * from method to method, so pass them explicitly when the behavior matters.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Drawing;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;

    internal interface IWorksheet2
    {
        GrapeCity.Documents.Excel.Worksheet5 CellData { get; }

        bool IsChartSheet { get; set; }
        /// <summary>
        /// Loader, Tag and DataSource are typed object, so readers must cast.
        /// </summary>
        object Loader { get; set; }

        /// <summary>The row and column counts stored with the sheet (SpreadJS rowCount/colCount); null when unset.</summary>
        int? MaxRowCount { get; set; }
        int? MaxColumnCount { get; set; }
        ICalcEngine CalculationOptions { get; }

        GrapeCity.Documents.Excel.CellFormulas CellLayout { get; }

        /// <summary>
        /// Try pattern: read address only when the call returns true; on false its content is
        /// whatever the implementation assigned.
        /// </summary>
        bool TryParseValue(string column, object label, out string address);
        GrapeCity.Documents.Excel.AxisLayout ColumnAxis { get; }

        GrapeCity.Documents.Excel.AxisLayout ColumnAxis2 { get; }

        GrapeCity.Documents.Excel.PictureState OutlineColumn { get; }

        bool ShowRowOutline { get; set; }

        bool ShowColumnOutline { get; set; }

        GrapeCity.Documents.Excel.Drawing.ShapeCollection2 BackgroundPictures { get; }

        GrapeCity.Documents.Excel.Drawing.ShapeCollection2 Shapes { get; }

        /// <summary>
        /// GetName sits beside the settable Name property, and both give a string.
        /// </summary>
        string GetName();

        string Name { get; set; }

        /// <summary>
        /// Rename takes only the new name and defaults blockEvent to true; RenameSheet takes both
        /// the old and the new name.
        /// </summary>
        void Rename(string newName, bool blockEvent = true);
        void RenameSheet(string oldName, string newName);

        /// <summary>
        /// Back link to the owning workbook, whose Worksheets list holds IWorksheet2 items.
        /// </summary>
        GrapeCity.Documents.Excel.IWorkbook2 Workbook { get; }

        bool ColumnsHidden { get; set; }

        bool IsCalculated { get; set; }

        GrapeCity.Documents.Excel.SheetOptions SheetData { get; }

        GrapeCity.Documents.Excel.SheetView2 SheetView { get; }

        GrapeCity.Documents.Excel.SheetViewOptionsList ViewOptions { get; }

        GrapeCity.Documents.Excel.Visibility Visible { get; set; }

        GrapeCity.Documents.Excel.SheetSelection Selection { get; }

        GrapeCity.Documents.Excel.Color2 GridlineColor { get; set; }

        int RowCount { get; set; }

        int ColumnCount { get; set; }

        /// <summary>
        /// RowLimit and ColumnLimit are nullable and separate from RowCount, ColumnCount,
        /// MaxRowCount and MaxColumnCount; nothing in this interface keeps them in step.
        /// </summary>
        System.Nullable<int> RowLimit { get; set; }

        System.Nullable<int> ColumnLimit { get; set; }

        double RowPadding { get; set; }

        double RowMinSize { get; set; }

        GrapeCity.Documents.Excel.Core.Table.ISheetTables Tables { get; }

        GrapeCity.Documents.Excel.IStyleCollection2 Drawings2 { get; }

        GrapeCity.Documents.Excel.IAutoFilterOperations NamedRanges { get; }

        GrapeCity.Documents.Excel.IPivotTable2 DataTables { get; }

        GrapeCity.Documents.Excel.DataValidationCollection Shapes2 { get; }

        GrapeCity.Documents.Excel.ICommentCollection Pictures { get; }

        GrapeCity.Documents.Excel.INoteCollection Groups { get; }

        GrapeCity.Documents.Excel.IHyperlinkCollection CellData2 { get; }

        GrapeCity.Documents.Excel.ISparklineCollection Errors { get; }

        GrapeCity.Documents.Excel.IFormatConditions2 Cells2 { get; }

        GrapeCity.Documents.Excel.IWorksheetRange CellValues { get; }
        /// <summary>
        /// Per-cell stores, one generic CellStoreSet for each element type; Borders holds plain int
        /// values.
        /// </summary>
        GrapeCity.Documents.Excel.CellStoreSet<object> Pivots { get; }

        GrapeCity.Documents.Excel.CellStoreSet<object> Sparklines { get; }

        GrapeCity.Documents.Excel.CellStoreSet<GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec> CellStyles { get; }

        GrapeCity.Documents.Excel.CellStoreSet<GrapeCity.Documents.Excel.ElementStyle> CellLinks { get; }

        GrapeCity.Documents.Excel.CellStoreSet<string> Tags2 { get; }

        GrapeCity.Documents.Excel.CellStoreSet<GrapeCity.Documents.Excel.TextStyleSettings> Bindings { get; }

        GrapeCity.Documents.Excel.CellStoreSet<GrapeCity.Documents.Excel.StyleOverride> CellFills { get; }

        GrapeCity.Documents.Excel.CellStoreSet<int> Borders { get; }

        GrapeCity.Documents.Excel.Drawing.IDrawingSession DrawingObjects { get; }

        GrapeCity.Documents.Excel.IPivotCache2 PivotCache { get; }

        bool AutoFilterMode { get; set; }

        int Index { get; set; }

        /// <summary>
        /// Getter only here, while IWorkbook2.IsDirty also has a setter.
        /// </summary>
        bool IsDirty { get; }
        /// <summary>An additional sheet (kept in HiddenSheets, numbered after the visible sheets).</summary>
        bool IsAddition { get; }

        ISheetDrawingCollection SlicerContext { get; }

        double ColumnSize { get; set; }

        bool ColumnsAutoFit { get; set; }

        /// <summary>
        /// A settable IntervalList, next to the read-only SheetSelection in Selection.
        /// </summary>
        IntervalList Selection2 { get; set; }

        int Scale { get; }

        GrapeCity.Documents.Excel.ProtectionOptions Protection { get; }

        bool IsProtected { get; }

        object Tag { get; set; }

        GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec CellType { get; set; }

        GrapeCity.Documents.Excel.ElementStyle DefaultElementStyle { get; set; }

        object DataSource { get; set; }

        bool AutoGenerateColumns { get; set; }

        string GetFormat(System.Collections.Generic.IList<GrapeCity.Documents.Excel.CellRange4> rangeList);
        bool ContainsAll(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> rangeList);

        /// <summary>
        /// blockEvent defaults to false here, but to true on Rename, SetValues and
        /// SetValuesInRange.
        /// </summary>
        void MergeCells(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> rangeList, bool blockEvent = false);

        void UnmergeCells(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> rangeList);

        GrapeCity.Documents.Excel.CellRange4 GetMergeRange(GrapeCity.Documents.Excel.CellRange4 range);

        /// <summary>
        /// Returns a bool, unlike MergeCells and UnmergeCells, which return nothing.
        /// </summary>
        bool RemoveMerges(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> nqRanges);

        /// <summary>
        /// recalc defaults to true on ApplyCellUpdate, ApplyRangeUpdate, SetRangeValue,
        /// SetValueWithContext and AddRangeRegion, but to false on SetValues and SetValuesInRange.
        /// </summary>
        void ApplyCellUpdate(int rowIndex, int columnIndex, GrapeCity.Documents.Excel.CellFormat3 style, bool recalc = true);

        void ApplyRangeUpdate(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> ranges, GrapeCity.Documents.Excel.CellFormat3 style, bool recalc = true);

        /// <summary>
        /// SetRangeValue, SetValueWithContext and SetCellValue take a CellBorders style, while
        /// ApplyRangeUpdate and ApplyCellUpdate take a CellFormat3.
        /// </summary>
        void SetRangeValue(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> nqRanges, GrapeCity.Documents.Excel.CellBorders style, bool recalc = true);

        void SetValueWithContext(int rowIndex, int columnIndex, GrapeCity.Documents.Excel.CellBorders style, bool recalc = true);

        GrapeCity.Documents.Excel.RunList<int> GetColorIndices(int rowIndex, int columnIndex, int rowSpan, int columnSpan);

        /// <summary>
        /// Returns a two-dimensional CellRecord array built for the given start cell, row count and
        /// column count.
        /// </summary>
        GrapeCity.Documents.Excel.CellRecord[,] BuildCells(int rowIndex, int columnIndex, int rowCount, int columnCount);

        void SetFormat(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> nqRanges, string format);

        /// <summary>
        /// Takes a double value, unlike the bool-valued SetRowHidden and SetColumnHidden that
        /// follow.
        /// </summary>
        void SetRowHidden2(int nRowNdx, int nColNdx, double value);

        void SetRowHidden(int rowIndex, int columnIndex, bool hidden);

        void SetColumnHidden(int rowIndex, int columnIndex, bool hidden);

        void SetHidden(int rowIndex, int columnIndex, bool hidden);

        /// <summary>
        /// Nullable result: callers must handle null as a third state besides true and false, here
        /// and in GetColumnHiddenState.
        /// </summary>
        bool? GetRowHiddenState(int rowIndex, int columnIndex);

        bool? GetColumnHiddenState(int rowIndex, int columnIndex);

        GrapeCity.Documents.Excel.RangeSet GetAxis(bool includeMerge);

        void ClearAxes(int rowIndex, int columnIndex);

        /// <summary>
        /// Takes the ExportFormat, so a caller gets a RangeMap&lt;double&gt; for each format;
        /// GetColumnSizes follows the same pattern.
        /// </summary>
        GrapeCity.Documents.Excel.RangeMap<double> GetRowHeights(GrapeCity.Documents.Excel.ExportFormat fp);

        /// <summary>
        /// Sort has two overloads: one takes a range and an int, the other takes no arguments.
        /// </summary>
        void Sort(GrapeCity.Documents.Excel.CellRange4 nq, int val);

        /// <summary>
        /// Takes a filter area, a field index, an IPivotFilter2 and two required bools, toTop and
        /// add.
        /// </summary>
        void ApplyAutoFilterField(GrapeCity.Documents.Excel.CellRange4 range, int ndx, GrapeCity.Documents.Excel.IPivotFilter2 a, bool toTop, bool add);

        void ClearAutoFilter();
        void ApplyAutoFilter();
        void ClearAutoFilterField(GrapeCity.Documents.Excel.CellRange4 filterArea, int colIndex);

        void Sort();

        void RefreshTable(GrapeCity.Documents.Excel.Core.Table.TableModel shape);

        void SetRowHeight(int nRowNdx, int nColNdx, double nVal);

        void SetColumnWidth(int nRowNdx, int nColNdx, double nVal);

        /// <summary>
        /// GetRowHeight and GetRowHeight2 share a signature and both default rowOnly to true;
        /// GetColumnWidth takes no ExportFormat, while the row getters do.
        /// </summary>
        double GetRowHeight(GrapeCity.Documents.Excel.ExportFormat ifp, int rowIndex, bool rowOnly = true);

        double SumRowHeights(int columnIndex, int rowIndex, bool rowOnly = true);

        void UpdateRangeParts(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> nqs, GrapeCity.Documents.Excel.WorksheetUpdateParts formatNode, bool force = true);

        void SetLineFlags(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> lst, bool displayBlank);

        bool AllLineFlagsSet(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> rangeList, bool moveCells);

        /// <summary>
        /// Takes eight arguments: a start row and column, two spans, a RowOrColumn mode, a merge
        /// flag, a SortCondition array and a multiline flag.
        /// </summary>
        void ShiftRange(int rowIndex, int columnIndex, int rowSpan, int columnSpan, GrapeCity.Documents.Excel.RowOrColumn wrapMode, bool mergeCells, GrapeCity.Documents.Excel.SortCondition[] copyStyles, bool multiline);

        /// <summary>
        /// InsertRows, InsertColumns, DeleteRows and AdjustLayoutAt all take a row, a column and a
        /// bool that defaults to false.
        /// </summary>
        void InsertRows(int rowIndex, int columnIndex, bool wrapText = false);

        void InsertColumns(int rowIndex, int columnIndex, bool wrapText = false);

        /// <summary>
        /// Insert and Delete return a bool and default their shift direction to Auto.
        /// </summary>
        bool Insert(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> rangeList, InsertShiftDirection shift = InsertShiftDirection.Auto);

        void DeleteRows(int rowIndex, int columnIndex, bool wrapText = false);

        void AdjustLayoutAt(int rowIndex, int columnIndex, bool wrapText = false);

        bool Delete(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> rangeList, DeleteShiftDirection shift = DeleteShiftDirection.Auto);

        double GetColumnWidth(int rowIndex, bool rowOnly = true);

        double GetColumnsWidth(int columnIndex, int rowIndex, bool rowOnly = true);

        double GetRowHeight2(GrapeCity.Documents.Excel.ExportFormat fp, int rowIndex, bool rowOnly = true);

        double GetRowsHeight(GrapeCity.Documents.Excel.ExportFormat fp, int columnIndex, int rowIndex, bool rowOnly = true);

        GrapeCity.Documents.Excel.RangeMap<double> GetColumnSizes(GrapeCity.Documents.Excel.ExportFormat fp);

        /// <summary>
        /// HasAnyRange and HasAnyRange2 share a signature, and each returns a bool for a range
        /// sequence.
        /// </summary>
        bool HasAnyRange(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> nqs);

        bool HasAnyRange2(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> nqs);

        GrapeCity.Documents.Excel.CellRange4 FindCellRange(int rowIndex, int columnIndex);

        /// <summary>
        /// reportOptions is a nullable bool, so null is a separate choice from true and false.
        /// </summary>
        string GetDisplayText(int nRowNdx, int nColNdx, System.Nullable<bool> reportOptions, bool forDisplay = false, bool noCache = false);

        /// <summary>
        /// noCache defaults to true here, but to false on GetDisplayText, GetCellFormulaValue,
        /// GetValues and GetValuesByAxis.
        /// </summary>
        object GetValue(int rowIndex, int columnIndex, bool forDisplay = false, bool noCache = true);

        object GetCellFormulaValue(int rowIndex, int columnIndex, bool noCache = false);

        /// <summary>
        /// GetValues and GetValuesByAxis share a signature, and both return object[,] for a start
        /// cell and counts.
        /// </summary>
        object[,] GetValues(int rowIndex, int columnIndex, int rowCount, int columnCount, bool noCache = false);

        object[,] GetValuesByAxis(int rowIndex, int columnIndex, int rowCount, int columnCount, bool noCache = false);

        GrapeCity.Documents.Excel.CellFormat3[,] GetCellStyles(int rowIndex, int columnIndex, int rowCount, int columnCount);

        object GetCellValue(int rowIndex, int columnIndex);

        /// <summary>
        /// Returns ValueTypeFlags for one cell rather than the cell's value.
        /// </summary>
        GrapeCity.Documents.Excel.ValueTypeFlags GetCellInfo(int rowIndex, int columnIndex);

        void AddRangeRegion(int rowIndex, int columnIndex, int rowCount, int columnCount, bool recalc = true);
        void ClearSpanCache();

        void Dirty(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> nqs);

        /// <summary>
        /// syncToCell and validateName are required, while reportOptions is optional and null by
        /// default; SetFormulaCell takes a single range and has no reportOptions.
        /// </summary>
        void SetFormula(int rowIndex, int columnIndex, string value, bool syncToCell, bool validateName, System.Nullable<bool> reportOptions = null);

        void SetFormulaRange(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> rangeList, string value, bool syncToCell, bool validateName, System.Nullable<bool> reportOptions = null);

        /// <summary>
        /// Takes the same arguments as SetFormulaRange.
        /// </summary>
        void SetArrayFormula(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> rangeList, string value, bool syncToCell, bool validateName, System.Nullable<bool> reportOptions = null);

        void SetFormulaCell(GrapeCity.Documents.Excel.CellRange4 nq, string value, bool syncToCell, bool validateName);

        void NotifyCellChanged(int rowIndex, int columnIndex, object value);

        /// <summary>
        /// Typed setters that store a double or a bool at one cell.
        /// </summary>
        void SetNumber(int rowIndex, int columnIndex, double nVal);

        void SetBoolean(int rowIndex, int columnIndex, bool nVal);

        /// <summary>
        /// SetValues and SetValuesInRange have the same signature and defaults: recalc false and
        /// blockEvent true.
        /// </summary>
        void SetValues(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> nqs, object value, bool recalc = false, bool blockEvent = true);

        string GetDisplayString(int rowIndex, int columnIndex, int rowSpan, int columnSpan);

        /// <summary>
        /// WriteCsvContent and SaveCsv take CsvReaderOptions, while LoadCsv takes CsvWriterOptions;
        /// build the type each signature names.
        /// </summary>
        void WriteCsvContent(System.IO.StreamWriter writer, GrapeCity.Documents.Excel.CsvReaderOptions option);

        void LoadCsv(System.IO.Stream writer, GrapeCity.Documents.Excel.CsvWriterOptions formatProvidor);

        /// <summary>
        /// GetRangeFormat, GetRangeFormatBuffer, GetRangeStyleBuffer and GetCommonFormat all turn a
        /// range sequence into one CellFormat3.
        /// </summary>
        GrapeCity.Documents.Excel.CellFormat3 GetRangeFormat(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> enumerater);

        GrapeCity.Documents.Excel.CellFormat3 GetRangeFormatBuffer(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> rangeList);

        GrapeCity.Documents.Excel.CellFormat3 GetRangeStyleBuffer(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> rangeList);

        GrapeCity.Documents.Excel.CellFormat3 GetCellFormat(int rowIndex, int columnIndex);

        /// <summary>
        /// Grid form of GetCellFormat: a CellFormat3[,] for a start cell plus row and column
        /// counts.
        /// </summary>
        GrapeCity.Documents.Excel.CellFormat3[,] GetCellFormatGrid(int rowIndex, int columnIndex, int rowCount, int columnCount);

        /// <summary>
        /// hasDataField is passed by ref, so the caller must assign it before the call and may find
        /// it changed afterwards; labels and expanded are lists passed in.
        /// </summary>
        System.Collections.Generic.List<GrapeCity.Documents.Excel.CellStyleData> GetChartRanges(int columnIndex, int rowIndex, System.Collections.Generic.List<GrapeCity.Documents.Excel.CellStyleData> labels, System.Collections.Generic.List<GrapeCity.Documents.Excel.CellStyleData> expanded, ref bool hasDataField);

        /// <summary>
        /// Three required bool flags, plus an optional regionalSettings that defaults to false.
        /// </summary>
        GrapeCity.Documents.Excel.SheetData GetRenderData(GrapeCity.Documents.Excel.CellRange4 nq, bool useCachedValue, bool useActualAreaValue, bool forDisplay, bool regionalSettings = false);
        GrapeCity.Documents.Excel.CellFormat3 GetCommonFormat(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> rangeList);

        IEnumerable<GrapeCity.Documents.Excel.CellRange4> EnumerateOverlapping(GrapeCity.Documents.Excel.CellRange4 nqRange);

        /// <summary>
        /// Takes maximum row and column counts plus a start and end row, and returns one
        /// CellRange4.
        /// </summary>
        GrapeCity.Documents.Excel.CellRange4 BuildUsedRange(int maxRows, int maxColumns, int startRow, int endRow);

        void ClearRanges(IEnumerable<GrapeCity.Documents.Excel.CellRange4> rangeList);

        void ClearRow(GrapeCity.Documents.Excel.CellRange4 nqRange);

        void ClearColumn(GrapeCity.Documents.Excel.CellRange4 nqRange);

        /// <summary>
        /// GetAxisSize and SetAxisSize work on a CellRange4 and an int; GetAxisFlag picks the axis
        /// with its vertical bool and an index.
        /// </summary>
        int GetAxisSize(GrapeCity.Documents.Excel.CellRange4 range);

        void SetAxisSize(GrapeCity.Documents.Excel.CellRange4 range, int shift);

        /// <summary>
        /// Each takes a single index and returns a plain, non-nullable bool.
        /// </summary>
        bool IsRowCollapsed(int rowIndex);

        bool IsColumnCollapsed(int columnIndex);

        void SetAxisFlag(GrapeCity.Documents.Excel.CellRange4 range, bool displayExpanded);

        bool GetAxisFlag(bool vertical, int idx);
        bool IsLocked5 { get; set; }

        /// <summary>
        /// A Color2, as GridlineColor is, while FrozenLineColor below uses System.Drawing.Color.
        /// </summary>
        GrapeCity.Documents.Excel.Color2 TabColor { get; set; }

        GrapeCity.Documents.Excel.IPageSetup2 PageSetup { get; }

        GrapeCity.Documents.Excel.AutoFilter SheetComments { get; }

        /// <summary>
        /// Copy has two overloads: one copies to a destination range and returns nothing, the other
        /// copies to a destination row and column and returns a bool. PasteRange has the signature
        /// of the second form, and all three default pasteOption to PasteType.Default.
        /// </summary>
        void Copy(GrapeCity.Documents.Excel.CellRange4 src, GrapeCity.Documents.Excel.CellRange4 dest, GrapeCity.Documents.Excel.Worksheet3 array, GrapeCity.Documents.Excel.PasteType pasteOption = GrapeCity.Documents.Excel.PasteType.Default);

        bool Copy(GrapeCity.Documents.Excel.CellRange4 src, int destRowIndex, int destColumnIndex, GrapeCity.Documents.Excel.Worksheet3 array, GrapeCity.Documents.Excel.PasteType pasteOption = GrapeCity.Documents.Excel.PasteType.Default);

        bool PasteRange(GrapeCity.Documents.Excel.CellRange4 src, int destRowIndex, int destColumnIndex, GrapeCity.Documents.Excel.Worksheet3 array, GrapeCity.Documents.Excel.PasteType pasteOption = GrapeCity.Documents.Excel.PasteType.Default);

        /// <summary>
        /// C# requires stop to be assigned on every normal return, so callers can read it without
        /// initializing it; FindColumnAtOffset follows the same pattern.
        /// </summary>
        int FindRowAtOffset(double x, GrapeCity.Documents.Excel.ExportFormat ifp, out double stop);

        int FindColumnAtOffset(double x, GrapeCity.Documents.Excel.ExportFormat ifp, out double stop);

        /// <summary>
        /// range is nullable, so null is a valid argument; findOptions defaults to
        /// UsedRangeOptions.Default.
        /// </summary>
        GrapeCity.Documents.Excel.CellRange4 GetUsedRange(UsedRangeType type, System.Nullable<GrapeCity.Documents.Excel.CellRange4> range, GrapeCity.Documents.Excel.UsedRangeOptions findOptions = GrapeCity.Documents.Excel.UsedRangeOptions.Default);

        /// <summary>
        /// The background picture goes in and comes out as a raw byte array.
        /// </summary>
        void SetBackgroundPicture(byte[] value);

        byte[] GetBackgroundPicture();

        /// <summary>
        /// The frozen and split positions have getters only; the interface offers only the Freeze,
        /// Unfreeze, Split and Unsplit methods for changing pane state.
        /// </summary>
        int FreezeRow { get; }

        int FreezeColumn { get; }

        int FreezeTrailingRow { get; }

        int FreezeTrailingColumn { get; }

        /// <summary>
        /// Leading and trailing freezes each have their own pair of set and clear methods, and both
        /// setters take a row and a column.
        /// </summary>
        void FreezePanes(int rowIndex, int columnIndex);

        void FreezeTrailingPanes(int rowIndex, int columnIndex);

        void UnfreezePanes();

        void UnfreezeTrailingPanes();

        System.Drawing.Color FrozenLineColor { get; set; }

        int SplitRow { get; }

        int SplitColumn { get; }

        void SplitPanes(int rowIndex, int columnIndex);

        void UnsplitPanes();

        void SaveCsv(System.IO.Stream srm, GrapeCity.Documents.Excel.CsvReaderOptions option);

        /// <summary>
        /// CopyTo has two overloads, and the second adds a create flag; both take a target
        /// IWorkbook2 and a sheet index and return an IWorksheet2.
        /// </summary>
        IWorksheet2 CopyTo(GrapeCity.Documents.Excel.IWorkbook2 workbook, int sheetIndex);
        IWorksheet2 CopyTo(GrapeCity.Documents.Excel.IWorkbook2 workbook, int sheetIndex, bool create);

        void SetCellValue(int rowIndex, int columnIndex, GrapeCity.Documents.Excel.CellBorders style);

        /// <summary>
        /// GetRangeRecords and GetRangeRecordsNoFormat share a signature with a required clone
        /// flag.
        /// </summary>
        System.Collections.Generic.IList<GrapeCity.Documents.Excel.SpanKey> GetRangeRecords(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> ranges, bool clone);

        System.Collections.Generic.IList<GrapeCity.Documents.Excel.SpanKey> GetRangeRecordsNoFormat(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> ranges, bool clone);

        void BindColumnByName(int columnIndex, string columnName);

        void BindValueAt(int columnIndex, int rowIndex, string columnName);

        System.Collections.Generic.List<GrapeCity.Documents.Excel.CellReference> GetSheetItems(string columnName);

        /// <summary>
        /// Both return a Tuple&lt;double, double&gt;, one from a string and one from a Stream.
        /// </summary>
        System.Tuple<double, double> GetImageSize(string systemFontName);

        System.Tuple<double, double> GetImageSizeFromStream(System.IO.Stream stream);
        void StoreCell(int rowIndex, int columnIndex, object value);

        void SetValuesInRange(System.Collections.Generic.IEnumerable<GrapeCity.Documents.Excel.CellRange4> ranges, object value, bool recalc = false, bool blockEvent = true);

        void SetNamedFormula(string reportName, string formula);

        /// <summary>
        /// Returns a System.Drawing.RectangleF for a start cell and its spans.
        /// </summary>
        System.Drawing.RectangleF GetBounds(int rowIndex, int columnIndex, int rowSpan, int columnSpan);
    }
}
