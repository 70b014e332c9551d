/*
 * Collects worksheet members that compute used-range bounds, lazily create per-sheet collections,
 * map the Worksheet4 and IWorksheet2 interfaces onto sheet members, read and write row and column
 * sizes, and write and read CSV text. CSV export asks GetUsedRange for the data range, fills one
 * row of values at a time through CellData.FillValueRow, and hands each value to WriteCsvValue,
 * which picks a quoting style. CSV import reads the stream into a pooled char buffer through
 * FillReadBuffer and scans it in ParseCsvContent, with the fields cachedCount, cachedRow and
 * cachedColumn as field start, cursor and end of valid data. ParseCsvContent passes each finished
 * field to StoreCsvField, which decides the cell's type. Background pictures are kept as image
 * bytes whose format is read from their first four bytes.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class Worksheet3 : TreeNode, Worksheet4, IWorksheet2, IFormulaContext, GrapeCity.Documents.Excel.Drawing.DrawingContext, GrapeCity.Documents.Excel.Drawing.IShapeInfo, CalcContext3
    {
        #region Properties

        /// <summary>
        /// Asks CellData2 for its used cells, limited to range when one is given or over the whole
        /// sheet otherwise, and folds the result into bounds through ExtendBounds. The
        /// ExtendBoundsJm, Ws, Wd and Jq variants below take the same two steps over DataTables,
        /// SheetComments, Errors and Tables.
        /// </summary>
        void ExtendBoundsNz(Worksheet3.RangeBounds bounds, System.Nullable<CellRange4> range)
        {
            CellRange4 usedRange = range.HasValue ? this.CellData2.GetUsedRange(range.Value) : this.CellData2.UsedRange;
            this.ExtendBounds(usedRange, bounds);
        }

        void ExtendBoundsJm(Worksheet3.RangeBounds bounds, System.Nullable<CellRange4> range)
        {
            CellRange4 usedRange = range.HasValue ? this.DataTables.GetUsedRange(range.Value) : this.DataTables.UsedRange;
            this.ExtendBounds(usedRange, bounds);
        }

        /// <summary>
        /// Widens bounds with the area covered by drawing objects. Shapes and BackgroundPictures
        /// are queried only when type carries at least one of the Chart, Comment, Picture, Slicer
        /// or Shape flags. For a type such as Data alone, both ranges stay Empty and bounds is left
        /// as it was.
        /// </summary>
        void ExtendBoundsWithShapes(UsedRangeType type, Worksheet3.RangeBounds bounds, System.Nullable<CellRange4> range, UsedRangeOptions options = UsedRangeOptions.Default)
        {
            CellRange4 shapeRange = CellRange4.Empty;
            CellRange4 pictureRange = CellRange4.Empty;
            if ((type & UsedRangeType.Chart) == UsedRangeType.Chart || (type & UsedRangeType.Comment) == UsedRangeType.Comment || (type & UsedRangeType.Picture) == UsedRangeType.Picture || (type & UsedRangeType.Slicer) == UsedRangeType.Slicer || (type & UsedRangeType.Shape) == UsedRangeType.Shape)
            {
                shapeRange = Shapes.GetUsedRange(type, range, options);
                pictureRange = BackgroundPictures.GetUsedRange(type, range, options);
            }

            // Each non-empty range is merged with the same Min and Max pattern that ExtendBounds
            // uses, but without its handling of a Row or Column of -1.
            if (!shapeRange.IsEmpty)
            {
                bounds.StartRow = System.Math.Min(bounds.StartRow, shapeRange.FirstRow);
                bounds.StartColumn = System.Math.Max(bounds.StartColumn, shapeRange.EndRow);
                bounds.EndRow = System.Math.Min(bounds.EndRow, shapeRange.FirstColumn);
                bounds.EndColumn = System.Math.Max(bounds.EndColumn, shapeRange.EndColumn);
            }

            if (!pictureRange.IsEmpty)
            {
                bounds.StartRow = System.Math.Min(bounds.StartRow, pictureRange.FirstRow);
                bounds.StartColumn = System.Math.Max(bounds.StartColumn, pictureRange.EndRow);
                bounds.EndRow = System.Math.Min(bounds.EndRow, pictureRange.FirstColumn);
                bounds.EndColumn = System.Math.Max(bounds.EndColumn, pictureRange.EndColumn);
            }
        }

        void ExtendBoundsWs(Worksheet3.RangeBounds bounds, System.Nullable<CellRange4> range)
        {
            CellRange4 usedRange = range.HasValue ? this.SheetComments.GetUsedRange(range.Value) : this.SheetComments.UsedRange;
            this.ExtendBounds(usedRange, bounds);
        }

        void ExtendBoundsWd(Worksheet3.RangeBounds bounds, System.Nullable<CellRange4> range)
        {
            CellRange4 usedRange = range.HasValue ? this.Errors.GetUsedRange(range.Value) : this.Errors.UsedRange;
            this.ExtendBounds(usedRange, bounds);
        }

        void ExtendBoundsJq(Worksheet3.RangeBounds bounds, System.Nullable<CellRange4> range)
        {
            CellRange4 usedRange = range.HasValue ? this.Tables.GetUsedRange(range.Value) : this.Tables.UsedRange;
            this.ExtendBounds(usedRange, bounds);
        }

        /// <summary>
        /// Merges one used range into the accumulated bounds. An empty range changes nothing, so
        /// collections with no content leave bounds as they were.
        /// </summary>
        void ExtendBounds(CellRange4 range, Worksheet3.RangeBounds bounds)
        {
            if (!range.IsEmpty)
            {
                // A Row or Column of -1 on the range first raises the bound field named in that
                // branch to at least 1, before the field-by-field Min and Max merge below.
                if (range.Row == -1)
                {
                    bounds.StartColumn = System.Math.Max(1, bounds.StartColumn);
                }

                if (range.Column == -1)
                {
                    bounds.EndColumn = System.Math.Max(1, bounds.EndColumn);
                }

                bounds.StartRow = System.Math.Min(bounds.StartRow, range.FirstRow);
                bounds.StartColumn = System.Math.Max(bounds.StartColumn, range.EndRow);
                bounds.EndRow = System.Math.Min(bounds.EndRow, range.FirstColumn);
                bounds.EndColumn = System.Math.Max(bounds.EndColumn, range.EndColumn);
            }
        }

        /// <summary>
        /// Creates the hyperlink collection on first read and keeps it in the charts field, so
        /// every later read returns the same instance. The properties below follow the same
        /// create-once pattern, each with its own backing field.
        /// </summary>
        public IHyperlinkCollection CellData2
        {
            get
            {
                if (charts == null)
                {
                    charts = new HyperlinkCollection(this);
                }

                return charts;
            }
        }

        /// <summary>
        /// Shares the printSettings field with DrawingContext.ny further down. Whichever is read
        /// first creates the SheetCommentManager, and both then hand out that one object.
        /// </summary>
        public ICommentCollection Pictures
        {
            get
            {
                if (printSettings == null)
                {
                    printSettings = new SheetCommentManager(this);
                }

                return printSettings;
            }
        }

        /// <summary>
        /// Creates the threaded comment manager on first read, passing this sheet through its
        /// Worksheet4 view; CommentsThreaded reads its Threads.
        /// </summary>
        public INoteCollection Groups
        {
            get
            {
                if (drawingContext == null)
                {
                    drawingContext = new SheetThreadedCommentManager((Worksheet4)this);
                }

                return drawingContext;
            }
        }

        public IShapeContainer Events
        {
            get
            {
                if (this.layoutInfo == null)
                {
                    this.layoutInfo = new ControlsSynchronizer(this);
                }

                return this.layoutInfo;
            }
        }

        public IAnchored Charts
        {
            get
            {
                if (this.cellCache == null)
                {
                    this.cellCache = new DrawingPartHolder(this);
                }

                return this.cellCache;
            }
        }

        IWorkbook2 IWorksheet2.Workbook
        {
            get { return this.Workbook2; }
        }

        /// <summary>
        /// For internal use.
        /// </summary>
        public ISparklineCollection Errors
        {
            // The sparkline collection is built from the workbook's SheetModel as well as this
            // sheet, so Workbook2 has to be set by the time this is first read.
            get
            {
                if (filters == null)
                {
                    filters = new SparklineCollection(this.Workbook2.SheetModel, this);
                }

                return filters;
            }
        }

        /// <summary>
        /// Gets the logical representation of the tab color of the worksheet.
        /// </summary>
        Color2 IWorksheet2.TabColor
        {
            // The getter resolves the stored color through RenderContext. The setter overwrites
            // SheetData.Layout in place as an RGB color with all parts flagged, so any earlier
            // theme or indexed setting is replaced.
            get
            {
                return this.Workbook2.RenderContext.GetCellFormat(this.SheetData.Layout);
            }

            set
            {
                this.SheetData.Layout.Kind = ColorKind.RGB;
                this.SheetData.Layout.Value = value.fl;
                this.SheetData.Layout.Flags = ColorParts.All;
            }
        }

        public AutoFilter SheetComments
        {
            get
            {
                // The AutoFilter gets this sheet as its tree parent before it is cached in
                // PendingEdit, so even the first object handed out already has its parent set.
                if (PendingEdit == null)
                {
                    var provider = new AutoFilter();
                    ((TreeNode)provider).Parent = this;
                    PendingEdit = provider;
                }

                return PendingEdit;
            }
        }
        #endregion

        #region Sheet objects

        /// <summary>
        /// Gets the name of the sheet that this instance represents.
        /// </summary>
        /// <returns>The name of the sheet.</returns>
        public string GetName()
        {
            // The sheet model is created on the first name lookup from this sheet's Cells and tied
            // back through Owner; later calls reuse it.
            if (sheetModel == null)
            {
                sheetModel = this.Workbook2.SheetModel.CreateWorksheet(this.Cells);
                sheetModel.Owner = this;
            }

            return sheetModel.Name;
        }

        Workbook2 Worksheet4.Workbook
        {
            get { return this.Workbook2; }
        }

        IFormulaValues Worksheet4.CalculationOptions
        {
            get { return this.CalculationOptions; }
        }

        object Worksheet4.ConditionalFormats
        {
            get { return this.Cells2; }
        }

        object Worksheet4.NamedRanges
        {
            get { return this.NamedRanges; }
        }

        object Worksheet4.Shapes2
        {
            get { return this.Shapes2; }
        }

        object Worksheet4.Validations
        {
            get { return this.Shapes2; }
        }

        object Worksheet4.AutoFilter
        {
            get { return this.SheetComments; }
        }

        string Worksheet4.Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        bool IWorksheet2.IsDirty
        {
            get { return this.CalculationOptions.IsDirty; }
        }

        void Worksheet4.RemoveTables(System.Collections.Generic.List<int> indexes)
        {
            this.ApplyTableFilter(indexes);
        }

        object Worksheet4.Tables
        {
            get { return this.Tables; }
        }

        object Worksheet4.DataTables
        {
            get { return this.DataTables; }
        }

        object Worksheet4.Sparklines
        {
            get { return this.Errors; }
        }

        object Worksheet4.Hyperlinks
        {
            get { return this.CellData2; }
        }

        object Worksheet4.Comments
        {
            get { return this.Comments; }
        }

        bool Worksheet4.IsRightToLeft
        {
            get { return this.SheetView.IsRightToLeft; }
            set { this.SheetView.IsRightToLeft = value; }
        }

        object Worksheet4.SlicerContext
        {
            get { return this.SlicerContext; }
        }

        object Worksheet4.DrawingHost
        {
            get { return this; }
        }

        int Worksheet4.Index
        {
            get { return this.Workbook2.Sheets.IndexOf(this); }
        }

        object Worksheet4.CellValues
        {
            get { return this.CellValues; }
        }

        object Worksheet4.CellData
        {
            get { return this.CellData; }
        }

        object Worksheet4.ColumnLayout
        {
            get { return this.ColumnAxis2; }
        }

        object Worksheet4.RowLayout
        {
            get { return this.ColumnAxis; }
        }

        object Worksheet4.Calculate(object formula, int row, int column, bool flag)
        {
            // The formula is evaluated at the given cell through the CellData calculator viewed as
            // IFormulaValues, and ToObject turns the result into a plain object.
            return ((IFormulaValues)this.CellData.Calculator).EvaluateCell(formula, row, column, flag).ToObject();
        }

        object Worksheet4.EvaluateFormula(string formula, int row, int column, bool flag = true)
        {
            // This compiles rather than evaluates: the result is what CompileFormula returns in
            // the General formula context, with no explicit option.
            return ((IFormulaValues)this.CalculationOptions).CompileFormula(formula, row, column, default(System.Nullable<bool>), false, FormulaContext3.General, flag);
        }

        bool Worksheet4.ContainsValue(CellRange4 range, object value)
        {
            return this.CellData.ContainsValue(range, value);
        }

        object Worksheet4.GetValue(int row, int column, bool c, bool d)
        {
            return this.GetValue(row, column, c, d);
        }

        string Worksheet4.GetText(int row, int column)
        {
            // Display text for a single cell: the range passed on is one row by one column,
            // starting at row and column.
            return this.GetDisplayString(row, column, 1, 1);
        }

        System.Collections.Generic.IEnumerable<double> Worksheet4.GetNumbers(System.Collections.Generic.IEnumerable<CellRange4> ranges)
        {
            return this.CellData.EnumerateNumbers(ranges);
        }

        System.Collections.Generic.IEnumerable<object> Worksheet4.GetRanges(System.Collections.Generic.IEnumerable<CellRange4> ranges, bool flag)
        {
            return this.GetRanges(ranges, flag);
        }

        object Worksheet4.GetRawValue(int row, int column)
        {
            return this.GetRawValue(row, column);
        }

        ISummaryStatistics[,] Worksheet4.BuildCells(int row, int column, int rowCount, int columnCount)
        {
            var cells = this.BuildCells(row, column, rowCount, columnCount);
            return cells;
        }

        object Worksheet4.GetCellStyles(IntervalList regions)
        {
            return this.GetDiagonalBorders(regions);
        }

        DoubleSize Worksheet4.GetDefaultCellSize()
        {
            return this.PageSetup.GetPrintableArea();
        }

        int Worksheet4.GetItemCount()
        {
            // With fit-to-page set, -1 is returned and no page count is computed, so a negative
            // result marks that case.
            if (this.SheetData.PageSetupProperties.FitToPage)
            {
                return -1;
            }

            return this.PageSetup.GetPageCount();
        }

        RangeSet Worksheet4.HiddenRows
        {
            // Rows are served by ColumnAxis and columns by ColumnAxis2 throughout this file, as
            // here and in HiddenColumns below.
            get { return this.ColumnAxis.HiddenRuns; }
        }

        RangeSet Worksheet4.HiddenColumns
        {
            get { return this.ColumnAxis2.HiddenRuns; }
        }

        public double GetRowHeight(int row, out bool hidden)
        {
            // The height comes from RawSizeRuns at this one index, and the same lookup sets
            // hidden.
            return this.ColumnAxis.RawSizeRuns.ValueAt(row, out hidden);
        }

        public void SetRowHeight(int row, double size)
        {
            // Writes a run of length 1 into RawSizeRuns. SetRowHeightRaw below instead passes the
            // size to the axis's ApplySizeRuns; both touch one row only.
            this.ColumnAxis.RawSizeRuns.AssignAt(row, 1, size);
        }

        public void SetRowHeightRaw(int row, double size)
        {
            this.ColumnAxis.ApplySizeRuns(row, 1, size);
        }

        public void UpdateRows(int row, int count)
        {
            // Drops the size runs for count rows starting at row. UpdateColumns does the same on
            // the column axis.
            this.ColumnAxis.RemoveSizeRuns(row, count);
        }

        public double GetColumnSize(int column, out bool hidden)
        {
            return this.ColumnAxis2.RawSizeRuns.ValueAt(column, out hidden);
        }

        public void SetColumnSize(int column, double size)
        {
            this.ColumnAxis2.RawSizeRuns.AssignAt(column, 1, size);
        }

        public void SetColumnSizeRaw(int column, double size)
        {
            this.ColumnAxis2.ApplySizeRuns(column, 1, size);
        }

        public void UpdateColumns(int column, int count)
        {
            this.ColumnAxis2.RemoveSizeRuns(column, count);
        }

        public bool HasRowHeight(int row)
        {
            // Answers from WrapRuns membership for the row; HasColumnSize does the same on
            // ColumnAxis2.
            return this.ColumnAxis.WrapRuns.Contains(row);
        }

        public bool HasColumnSize(int column)
        {
            return this.ColumnAxis2.WrapRuns.Contains(column);
        }

        public bool IsRowVisible(int row)
        {
            // Visibility here is membership of the index in FillRuns, and ResetRowHeight below
            // inserts into that same set.
            return this.ColumnAxis.FillRuns.Contains(row);
        }

        public bool IsColumnVisible(int column)
        {
            return this.ColumnAxis2.FillRuns.Contains(column);
        }

        public void ResetRowHeight(int row)
        {
            // Inserts a run of one index at row into FillRuns through InsertMerge.
            this.ColumnAxis.FillRuns.InsertMerge(row, 1);
        }

        public void ResetColumnSize(int column)
        {
            this.ColumnAxis2.FillRuns.InsertMerge(column, 1);
        }

        int Worksheet4.GetFormulaIndex(CellRange4 range)
        {
            return this.CellValues.GetRangeCount(range);
        }

        public void SetFormulaIndex(CellRange4 range, int index)
        {
            this.CellValues.SetRangeSize(range, index);
        }

        public System.Collections.Generic.IList<SpanKey> GetRangeRecords(System.Collections.Generic.IEnumerable<CellRange4> ranges, bool flag)
        {
            // Collects the ranges into one IntervalList and asks CellData for the records in it.
            // With no ranges, an empty list is passed on.
            var regions = new IntervalList();
            foreach (var range in ranges)
            {
                regions.AddRegion(range);
            }

            var result = this.CellData.GetDependents(regions, flag);
            return result;
        }

        public System.Collections.Generic.IList<SpanKey> GetRangeRecordsNoFormat(System.Collections.Generic.IEnumerable<CellRange4> ranges, bool flag)
        {
            // Same collection step as GetRangeRecords, but through GetDependentsFiltered with
            // false as its second argument.
            var regions = new IntervalList();
            foreach (var range in ranges)
            {
                regions.AddRegion(range);
            }

            var result = this.CellData.GetDependentsFiltered(regions, false, flag);
            return result;
        }

        /// <param name="color">The color.</param>
        public int CountValues(object color, bool foreground = true)
        {
            // Resolves an ExcelColor to an integer. Theme colors are looked up in the workbook's
            // color scheme and tinted, RGB values are tinted directly, indexed colors go through
            // the render layout with the tint, and Auto picks a default by foreground. Any other
            // object, null included, or any other Kind leaves the result at 0.
            int result = 0;

            if (color is ExcelColor)
            {
                var excelColor = (ExcelColor)color;

                if (excelColor.Kind == ColorKind.Theme)
                {
                    result = ColorScheme2.ApplyTint(this.Workbook2.RenderContext.Styles.ThemeSettings.ColorScheme[(ThemeColor)excelColor.Value], excelColor.Tint).j();
                }
                else if (excelColor.Kind == ColorKind.RGB)
                {
                    result = ColorScheme2.ApplyTint(Color2.b(excelColor.Value), excelColor.Tint).j();
                }
                else if (excelColor.Kind == ColorKind.Index)
                {
                    result = this.Workbook2.RenderContext.Layout.GetIndexedColor(excelColor.Value, excelColor.Tint).j();
                }
                else if (excelColor.Kind == ColorKind.Auto)
                {
                    // Auto has no stored value to resolve, so foreground alone chooses between the
                    // two default sources.
                    result = foreground ? DefaultColorSource.a.k() : DefaultColorSource.b.k();
                }
            }

            return result;
        }

        internal System.Nullable<bool> GetBooleanRangeResult(System.Collections.Generic.IEnumerable<CellRange4> ranges)
        {
            // Only the first range decides the result, because every branch inside the loop
            // returns. An empty sequence gives null.
            foreach (var range in ranges)
            {
                if (range.IsEntireColumn)
                {
                    // A range that is both an entire column and an entire row covers the sheet.
                    // The row state over all rows and the column state over all columns must both
                    // be known and equal, and then that value is returned, else null. For example,
                    // rows true and columns true give true, while true with false gives null.
                    if (range.IsEntireRow)
                    {
                        var state = this.GetRowHiddenState(0, 1048576);
                        if (state.HasValue)
                        {
                            state = this.GetColumnHiddenState(0, 16384);
                            if (state.HasValue)
                            {
                                state = this.GetRowHiddenState(0, 1048576);
                                var columnState = this.GetColumnHiddenState(0, 16384);
                                if (state.GetValueOrDefault() == columnState.GetValueOrDefault() & state.HasValue == columnState.HasValue)
                                {
                                    return this.GetRowHiddenState(0, 1048576);
                                }

                                return default(System.Nullable<bool>);
                            }
                        }

                        return default(System.Nullable<bool>);
                    }
                    else
                    {
                        // Whole columns depend only on the hidden state of those columns.
                        return this.GetColumnHiddenState(range.Column, range.ColumnCount);
                    }
                }
                else if (range.IsEntireRow)
                {
                    // Whole rows depend only on the hidden state of those rows.
                    return this.GetRowHiddenState(range.Row, range.RowCount);
                }
                else
                {
                    // A bounded block uses the same agreement rule as the whole-sheet case,
                    // applied to just its own rows and columns.
                    var state = this.GetRowHiddenState(range.Row, range.RowCount);
                    if (state.HasValue)
                    {
                        state = this.GetColumnHiddenState(range.Column, range.ColumnCount);
                        if (state.HasValue)
                        {
                            state = this.GetRowHiddenState(range.Row, range.RowCount);
                            var columnState = this.GetColumnHiddenState(range.Column, range.ColumnCount);
                            if (state.GetValueOrDefault() == columnState.GetValueOrDefault() & state.HasValue == columnState.HasValue)
                            {
                                return this.GetRowHiddenState(range.Row, range.RowCount);
                            }

                            return default(System.Nullable<bool>);
                        }
                    }

                    return default(System.Nullable<bool>);
                }
            }

            return default(System.Nullable<bool>);
        }

        public GrapeCity.Documents.Excel.Drawing.DrawingContext GetSheetDrawingContext(CellReference reference)
        {
            // A positive SheetIndex is one-based into ExternalLinks, so 1 reads ExternalLinks[0]
            // and looks the sheet up there by name. Zero or below looks the name up among this
            // workbook's Sheets.
            if (reference.SheetIndex > 0)
            {
                return this.Workbook2.ExternalLinks[reference.SheetIndex - 1].FindSheet(reference.SheetName);
            }
            else
            {
                return this.Workbook2.Sheets[reference.SheetName];
            }
        }

        public void RemoveWatch(ITableBinding watch)
        {
            this.CalculationOptions.RemoveWatch(watch);
        }

        public string GetFormulaText(object formula, int row, int column, System.Nullable<bool> option = default(System.Nullable<bool>), bool flag = false)
        {
            // Returns the formula as text through GetFormattedObjectText, using the General
            // format.
            return ((IFormulaValues)this.CalculationOptions).GetFormattedObjectText(formula, row, column, option, FormulaFormat.General, true, false, flag);
        }

        public ITableBinding CreateWatch(string formula, int row, int column, bool option, bool flag = false)
        {
            return ((IFormulaValues)this.CalculationOptions).CreateWatch(formula, row, column, option, flag);
        }

        public object CompileFormula(string formula, int row, int column, System.Nullable<bool> option = default(System.Nullable<bool>), bool flag = false)
        {
            return ((IFormulaValues)this.CalculationOptions).CompileFormula(formula, row, column, option, flag, FormulaContext3.General, true);
        }

        public CellReference ResolveReference(string reference, TableRegion2 region, string sheetName, string tableName, out int row, out int column)
        {
            // Reference resolution is handed to the calculation engine's workbook, which also
            // fills row and column.
            return this.Workbook2.CalculationEngine.Workbook3.ResolveRange(reference, region, sheetName, tableName, out row, out column);
        }

        #endregion

        public object Evaluate(string formula, bool b = true)
        {
            // Evaluates at row 0, column 0; b selects formula context 2 when true and 0 when
            // false. A reference result comes back as a new list built from its Ranges, and any
            // other result as a plain object.
            var result = ((IFormulaValues)this.CalculationOptions).EvaluateFormula(formula, 0, 0, (FormulaContext3)(b ? 2 : 0));
            if (result.RefKind != ReferenceKind2.Reference)
            {
                return result.ToObject();
            }
            else
            {
                return new System.Collections.Generic.List<CellReference>(result.Ranges);
            }
        }

        /// <summary>
        /// Both MeasureRowHeight overloads pass false as the last argument. GetPdfRowHeight instead
        /// uses the Pdf format with true.
        /// </summary>
        public double MeasureRowHeight(ExportFormat format, int row)
        {
            return this.GetRowHeight2(format, row, false);
        }

        public double MeasureRowHeight(ExportFormat format, int row, int count)
        {
            return this.GetRowsHeight(format, row, count, false);
        }

        public double GetPdfRowHeight(int row)
        {
            return this.GetRowHeight(ExportFormat.Pdf, row, true);
        }

        public double SumRowHeights(int row, int count)
        {
            return this.SumRowHeights(row, count, false);
        }

        public CellRange4 ToPixelRange(CellRange4 range)
        {
            // Converts index edges into axis offsets with GetOffset, and the counts are the
            // differences. If GetOffset gives 40 for FirstRow and 100 for EndRow, the result has
            // row 40 and row count 60.
            int startRow = this.ColumnAxis.GetOffset(range.FirstRow);
            int endRow = this.ColumnAxis.GetOffset(range.EndRow);
            int startColumn = this.ColumnAxis2.GetOffset(range.FirstColumn);
            int endColumn = this.ColumnAxis2.GetOffset(range.EndColumn);
            var result = new CellRange4(startRow, startColumn, endRow - startRow, endColumn - startColumn);
            return result;
        }

        public CellRange4 ToPointRange(CellRange4 range)
        {
            // The reverse of ToPixelRange: the range's fields are read as offsets and mapped back
            // to indexes with GetIndexAtOffset, with the counts again being the differences.
            int startRow = this.ColumnAxis.GetIndexAtOffset(range.FirstRow);
            int endRow = this.ColumnAxis.GetIndexAtOffset(range.EndRow);
            int startColumn = this.ColumnAxis2.GetIndexAtOffset(range.FirstColumn);
            int endColumn = this.ColumnAxis2.GetIndexAtOffset(range.EndColumn);
            var result = new CellRange4(startRow, startColumn, endRow - startRow, endColumn - startColumn);
            return result;
        }

        public IntervalList GetCellRangesFromMetrics(int row, int column, int rowCount, int columnCount)
        {
            // Builds one region for each pairing of a row span with a column span from
            // EnumerateVisibleRanges, so 2 row spans and 3 column spans give 6 regions. Indexes
            // outside the returned spans are not covered.
            System.Collections.Generic.IList<IndexSpan> columnSpans = System.Linq.Enumerable.ToList(this.ColumnAxis2.EnumerateVisibleRanges(column, columnCount, true));
            System.Collections.Generic.IList<IndexSpan> rowSpans = System.Linq.Enumerable.ToList(this.ColumnAxis.EnumerateVisibleRanges(row, rowCount, true));
            var result = new IntervalList();
            for (int i = 0; i < rowSpans.Count; i++)
            {
                for (int j = 0; j < columnSpans.Count; j++)
                {
                    result.AddRegion(new CellRange4(rowSpans[i].Start, columnSpans[j].Start, rowSpans[i].Length, columnSpans[j].Length));
                }
            }

            return result;
        }

        public string GetText(int row, int column, bool flag)
        {
            // The flag is passed on to GetDisplayString for this single cell.
            return this.GetDisplayString(row, column, 1, 1, flag);
        }

        public string GetText(int row, int column)
        {
            return this.GetDisplayString(row, column, 1, 1);
        }

        Color2 GrapeCity.Documents.Excel.Drawing.IShapeInfo.CreateHandle(ExcelColor color)
        {
            return this.Workbook2.GetColor(color);
        }

        string GrapeCity.Documents.Excel.Drawing.IShapeInfo.GetThemeFontName(ThemeFont font)
        {
            return this.Workbook2.RenderContext.Styles.ThemeSettings.FontScheme[font, this.Workbook2];
        }

        ActiveHost GrapeCity.Documents.Excel.Drawing.IShapeInfo.GetThemeInfo()
        {
            return WorkbookDocument.Host;
        }

        #region Drawing.Collection

        /// <summary>
        /// Gets an <see cref="GrapeCity.Documents.Excel.Drawing.IRangeFactory"/> object representing all the cells of this worksheet.
        /// </summary>
        public GrapeCity.Documents.Excel.Drawing.IRangeFactory Range
        {
            get
            {
                // The RangeFactory is created on first read and cached in the cache field.
                if (this.cache == null)
                {
                    this.cache = new RangeFactory(this);
                }

                return this.cache;
            }
        }

        public ICommentCollection Comments3
        {
            get
            {
                return this.Pictures;
            }
        }

        /// <summary>
        /// Gets an <see cref="GrapeCity.Documents.Excel.Drawing.ShapeCollection2"/> object representing all the shapes on the worksheet.
        /// </summary>
        public GrapeCity.Documents.Excel.Drawing.ShapeCollection2 Shapes
        {
            get
            {
                // Created empty on first read. The setter replaces the collection, and setting
                // null makes the next read create a fresh one.
                if (this.shapes == null)
                {
                    this.shapes = new GrapeCity.Documents.Excel.Drawing.ShapeCollection2(this);
                }

                return this.shapes;
            }

            set
            {
                this.shapes = value;
            }
        }

        /// <summary>
        /// Gets the background pictures of the worksheet.
        /// </summary>
        public GrapeCity.Documents.Excel.Drawing.ShapeCollection2 BackgroundPictures
        {
            get
            {
                // Same create-on-read rule as Shapes; ExtendBoundsWithShapes queries this
                // collection alongside Shapes.
                if (backgroundPictures == null)
                {
                    backgroundPictures = new GrapeCity.Documents.Excel.Drawing.ShapeCollection2(this);
                }

                return backgroundPictures;
            }

            set
            {
                backgroundPictures = value;
            }
        }

        object Worksheet4.Shapes
        {
            get
            {
                return Shapes;
            }
        }

        /// <summary>
        /// Gets a <see cref="GrapeCity.Documents.Excel.Drawing.IRange2"/> object representing the range of cells that have been used in this worksheet.
        /// </summary>
        public GrapeCity.Documents.Excel.Drawing.IRange2 UsedRange
        {
            get
            {
                // Each read calls CreateUsedRangeView with the union of data, style, axis, comment
                // and merge usage; shapes and pictures are not included.
                return this.CreateUsedRangeView(UsedRangeType.Data | UsedRangeType.Style | UsedRangeType.Axis | UsedRangeType.Comment | UsedRangeType.Merge);
            }
        }

        /// <summary>
        /// Gets a <see cref="GrapeCity.Documents.Excel.Drawing.CommentCollectionBase"/> object representing all comments on this worksheet.
        /// </summary>
        public GrapeCity.Documents.Excel.Drawing.CommentCollectionBase Comments
        {
            get
            {
                // Goes through Comments3, which returns Pictures, so this reads the Comments of
                // the shared SheetCommentManager.
                return Comments3.Comments;
            }
        }

        GrapeCity.Documents.Excel.Drawing.ICommentManager GrapeCity.Documents.Excel.Drawing.DrawingContext.ny
        {
            get
            {
                // Creates the manager through the same printSettings field as Pictures, then
                // returns it cast with as.
                if (printSettings == null)
                {
                    printSettings = new SheetCommentManager(this);
                }

                return printSettings as GrapeCity.Documents.Excel.Drawing.ICommentManager;
            }
        }

        /// <summary>
        /// Gets a <see cref="GrapeCity.Documents.Excel.Drawing.ThreadedCommentCollectionBase"/> object representing all threaded comments on this worksheet.
        /// </summary>
        public GrapeCity.Documents.Excel.Drawing.ThreadedCommentCollectionBase CommentsThreaded
        {
            get
            {
                return this.Groups.Threads;
            }
        }

        GrapeCity.Documents.Excel.Drawing.ShapeKind GrapeCity.Documents.Excel.Drawing.IShapeInfo.Kind
        {
            get
            {
                // Any read of this property throws InvalidOperationException.
                throw new System.InvalidOperationException();
            }
        }
        #endregion

        #region Ehh.

        public IWorksheetModel Palette
        {
            get
            {
                return this.Workbook2.RenderContext;
            }
        }

        public void SaveCsv(System.IO.Stream stream, CsvReaderOptions options)
        {
            // The writer is created with a 1024-character buffer and leaveOpen set to true.
            // Disposing it at the end of the using block flushes the CSV text but leaves the
            // caller's stream open.
            using (var writer = new System.IO.StreamWriter(stream, options.Encoding, 1024, true))
            {
                this.WriteCsvContent(writer, options);
            }
        }

        public void WriteCsvContent(System.IO.StreamWriter writer, CsvReaderOptions options)
        {
            // The quote character is taken from options.CellSeparator, while the column and row
            // separators are used exactly as given.
            string rowSeparator = options.RowSeparator;
            string columnSeparator = options.ColumnSeparator;
            char quote = options.CellSeparator;

            // Only the Data part of the used range is exported, so styles or shapes outside it do
            // not widen the output.
            var usedRange = this.GetUsedRange(UsedRangeType.Data, default(System.Nullable<CellRange4>), UsedRangeOptions.Default);
            int startRow = usedRange.Row;
            int startColumn = usedRange.Column;
            int rowCount = usedRange.RowCount;
            int columnCount = usedRange.ColumnCount;

            // When the sheet has no data, only write a row separator.
            if (rowCount == 0 || columnCount == 0)
            {
                // A sheet with no data still produces one row separator.
                writer.Write(rowSeparator);
                return;
            }

            if (!options.HasHeader)
            {
                // Without HasHeader the export is anchored at the first row and column, and the
                // counts grow to reach the used range's far edge. For a used range starting at row
                // 2, column 1 with 3 rows and 2 columns, rowCount becomes 5 and columnCount 3.
                startRow = 0;
                startColumn = 0;
                rowCount = usedRange.Row + usedRange.RowCount;
                columnCount = usedRange.Column + usedRange.ColumnCount;
            }

            // Number formats are fetched once for the used range and looked up later by absolute
            // row and column.
            var formats = this.GetNumberFormats(usedRange);
            var culture = this.Workbook2.Culture;
            // One array of columnCount values is reused for every row and refilled by
            // FillValueRow.
            object[] values = new object[columnCount];

            int lastColumn = columnCount - 1;
            ValueQuoteType quoteType = options.QuoteType;
            // With ColumnIndices set, each column gets a forced quoting choice: true for listed
            // columns, false for the rest. Without ColumnIndices the lookup yields null and
            // options.QuoteType applies unchanged.
            System.Collections.Generic.HashSet<int> quotedColumns = options.ColumnIndices != null ? new System.Collections.Generic.HashSet<int>(options.ColumnIndices) : null;

            #region Process for cell

            for (int i = 0; i < rowCount; i++)
            {
                // Rows above the used range, which occur only in the anchored case, are written as
                // bare row separators with no column separators.
                if (!options.HasHeader && i < usedRange.Row)
                {
                    writer.Write(rowSeparator);
                    continue;
                }

                int row = startRow + i;

                this.CellData.FillValueRow(row, startColumn, columnCount, values);
                {
                    // All columns but the last are followed by the column separator, and the last
                    // by the row separator. A row with three values comes out as v0, separator,
                    // v1, separator, v2, row separator, with no trailing column separator.
                    for (int j = 0; j < lastColumn; j++)
                    {
                        object value = values[j];

                        string format = formats.GetValue(row, startColumn + j);
                        this.WriteCsvValue(writer, quoteType, columnSeparator, quote, format, culture, value, rowSeparator, quotedColumns?.Contains(startColumn + j));
                        writer.Write(columnSeparator);
                    }

                    {
                        string format = formats.GetValue(row, startColumn + lastColumn);
                        object value = values[lastColumn];
                        this.WriteCsvValue(writer, quoteType, columnSeparator, quote, format, culture, value, rowSeparator, quotedColumns?.Contains(startColumn + lastColumn));
                        writer.Write(rowSeparator);
                    }
                }
            }
            #endregion
        }

        private void WriteCsvValue(System.IO.StreamWriter writer, ValueQuoteType quoteType, string columnSeparator, char quote, string format, InvariantFormats culture, object value, string rowSeparator, System.Nullable<bool> forceQuote)
        {
            // A forced choice from the column list overrides quoteType: true means Always, and
            // false means Normal even when the options asked for another style.
            if (forceQuote.HasValue)
            {
                if (forceQuote.Value)
                {
                    quoteType = ValueQuoteType.Always;
                }
                else
                {
                    quoteType = ValueQuoteType.Normal;
                }
            }

            string quoteText = quote.ToString();

            // A null value writes nothing, except a pair of quote characters under Always, so an
            // empty cell still yields an empty field between separators.
            if (value == null)
            {
                if (quoteType == ValueQuoteType.Always)
                {
                    writer.Write(quote);
                    writer.Write(quote);
                }

                return;
            }
            string text;
            // With no format or General, the value is first tried through GeneralNumberFormatter
            // with "." and "," as arguments. When that gives text, it is written as is, or wrapped
            // in quotes under Always, without the separator checks and quote doubling below. A
            // null result falls through to the formatted path.
            if (format == null || format == "General")
            {
                if ((text = GeneralNumberFormatter.FormatObject(value, ".", ",")) != null)
                {
                    if (quoteType == ValueQuoteType.Always)
                    {
                        writer.Write(quote);
                        writer.Write(text);
                        writer.Write(quote);
                    }
                    else
                    {
                        writer.Write(text);
                    }

                    return;
                }
            }

            // Otherwise fill markers are stripped from the format before formatting with the
            // workbook culture passed in from WriteCsvContent.
            format = FormatPatternCleaner.RemoveFillMarkers(format);
            text = this.FormatWithCulture(format, value, culture);
            switch (quoteType)
            {
                // Normal quotes the text only when it contains the quote character, the column
                // separator, the row separator or a line feed, and doubles any quotes inside. With
                // a double-quote as quote character, He said "hi" becomes "He said ""hi""".
                case ValueQuoteType.Normal:

                    // Put it in quotation marks include format expression contains a quote character.
                    if (text.IndexOf(quote) >= 0 ||
                        text.Contains(columnSeparator) ||
                        text.Contains(rowSeparator) ||
                        text.Contains("\n"))
                    {
                        writer.Write(quote);
                        writer.Write(text.Replace(quoteText, quoteText + quoteText));
                        writer.Write(quote);
                    }
                    else
                    {
                        writer.Write(text);
                    }

                    break;
                // Always wraps every non-null formatted value and doubles the quotes inside it.
                case ValueQuoteType.Always:

                    // Put it in double quotes expression to place this character string in double quotes.
                    writer.Write(quote);
                    writer.Write(text.Replace(quoteText, quoteText + quoteText));
                    writer.Write(quote);
                    break;
                // Minimum quotes only when the text starts with the quote character or contains
                // the column separator; line breaks alone do not trigger quoting here.
                case ValueQuoteType.Minimum:

                    // If put it in quotation marks contains quotes or separator at the beginning of the expression.
                    if (text.StartsWith(quoteText, System.StringComparison.Ordinal) || text.Contains(columnSeparator))
                    {
                        writer.Write(quote);
                        writer.Write(text.Replace(quoteText, quoteText + quoteText));
                        writer.Write(quote);
                    }
                    else
                    {
                        writer.Write(text);
                    }

                    break;
                // Never writes the text unchanged, even when it holds separators or quotes.
                case ValueQuoteType.Never:

                    // Write out as it is expressed.
                    writer.Write(text);
                    break;
            }
        }

        public void LoadCsv(System.IO.Stream stream, CsvWriterOptions options)
        {
            // Both checks throw before any sheet state is touched.
            if (stream == null)
            {
                throw new System.ArgumentNullException("stream");
            }

            if (!stream.CanRead)
            {
                throw new System.ArgumentNullException("stream");
            }

            this.CellValues.SetRowOffset(this.CellData.ColumnCount);
            // The shared ArrayPool may hand back an array longer than MaxIndex, and the parser
            // works with buffer.Length throughout. The finally block returns the buffer even when
            // parsing throws.
            var buffer = System.Buffers.ArrayPool<char>.Shared.Rent(Worksheet3.MaxIndex);
            try
            {
                this.ParseCsvContent(new System.IO.StreamReader(stream, options.Encoding), options, buffer);
            }
            finally
            {
                System.Buffers.ArrayPool<char>.Shared.Return(buffer);
            }

            this.CellValues.SetVisible(false);
        }

        /// <summary>
        /// Refills the char buffer and updates the shared scan fields: cachedCount is the start of
        /// the current field, cachedRow the scan position and cachedColumn the end of valid data.
        /// Returns false when the reader yields no more characters.
        /// </summary>
        private bool FillReadBuffer(bool keepPending, System.IO.StreamReader reader, char[] buffer)
        {
            int read;

            if (keepPending)
            {
                // With keepPending, the unfinished field between cachedCount and cachedRow is
                // moved to the front so it survives the refill. With cachedCount 1000 and
                // cachedRow 1024, 24 characters move to index 0, cachedCount becomes 0 and reading
                // resumes at 24.
                int pending = this.cachedRow - this.cachedCount;
                if (pending > 0)
                {
                    System.Array.Copy(buffer, this.cachedCount, buffer, 0, pending);
                    this.cachedCount = 0;
                    this.cachedRow = pending;
                }
                else
                {
                    this.cachedCount = 0;
                    this.cachedRow = 0;
                }
            }
            else
            {
                // Without keepPending only the write position is reset; ParseCsvContent uses this
                // form for the first fill.
                this.cachedRow = 0;
            }

            // New characters fill the space after any carried-over ones, and cachedColumn marks
            // the end of what is now valid. A read of zero leaves cachedColumn equal to cachedRow.
            read = reader.Read(buffer, this.cachedRow, buffer.Length - this.cachedRow);
            this.cachedColumn = this.cachedRow + read;
            if (read <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Scans the buffer one character at a time, tracking row, column and whether the cursor is
        /// inside a quoted field. Each finished field goes to StoreCsvField as an inclusive start
        /// and end index.
        /// </summary>
        private void ParseCsvContent(System.IO.StreamReader reader, CsvWriterOptions options, char[] buffer)
        {
            int row = 0;
            int column = 0;
            bool inQuotes = false;
            char[] columnSeparator = options.ColumnSeparator.ToCharArray();
            char[] rowSeparator = options.RowSeparator.ToCharArray();
            char quote = options.CellSeparator;
            bool simpleMode = false;

            // Simple mode applies when the column separator is a comma and the row separator is
            // CRLF, LF or LF CR. It then compares single characters instead of calling
            // MatchDelimiter.
            if (options.ColumnSeparator == ",")
            {
                if (options.RowSeparator == "\r\n" || options.RowSeparator == "\n" || options.RowSeparator == "\n\r")
                {
                    simpleMode = true;
                }
            }

            // An empty stream returns here and leaves the sheet untouched, RowCount included.
            if (!this.FillReadBuffer(false, reader, buffer))
            {
                return;
            }

            InvariantFormats culture = this.Workbook2.Culture;

            // The loop ends only through the end-of-input returns below.
            for (;;)
            {
                // When the cursor reaches the end of valid data, the buffer is refilled while
                // keeping the pending field. At end of input, the last field, from cachedCount to
                // one before the cursor, is stored and RowCount is set to row + 1; an empty last
                // field stores nothing.
                if (this.cachedRow == this.cachedColumn)
                {
                    bool refilled = false;
                    // The first refill is tried only while cachedColumn is below buffer.Length -
                    // 1. When the buffer was filled to its end, the second call below does the
                    // refill instead.
                    if (this.cachedColumn < buffer.Length - 1)
                    {
                        if (!this.FillReadBuffer(true, reader, buffer))
                        {
                            this.StoreCsvField(row, column, buffer, this.cachedCount, this.cachedRow - 1, options, culture);
                            this.CellData.RowCount = row + 1;
                            return;
                        }
                        else
                        {
                            refilled = true;
                        }
                    }

                    if (!refilled && !this.FillReadBuffer(true, reader, buffer))
                    {
                        this.StoreCsvField(row, column, buffer, this.cachedCount, this.cachedRow - 1, options, culture);
                        this.CellData.RowCount = row + 1;
                        return;
                    }

                    // The cursor restarts at index 0, where the carried-over field now begins, so
                    // its characters are scanned again.
                    this.cachedRow = 0;
                }

                char current = buffer[this.cachedRow];

                // Byte order marks and replacement characters are skipped anywhere in the text,
                // and the field start moves past them so they never reach a cell.
                if (current == '\uFFFD' || current == '\uFEFF')
                {
                    this.cachedRow++;
                    this.cachedCount = this.cachedRow;
                    continue;
                }

                // Outside quotes, a character other than the quote is either part of a field or a
                // delimiter.
                if (current != quote && !inQuotes)
                {
                    // Check for the separator.
                    if (simpleMode)
                    {
                        // If field separator is comma and end of line is CRLF then do single comparisons (not word or complex)
                        if (current == ',' || current == '\r' || current == '\n')
                        {
                            // A comma, CR or LF ends the field, whose last character sits one
                            // before the cursor. Only a comma moves to the next column and only LF
                            // starts a new row. For a,b CRLF, the CR stores b, then the LF finds
                            // an empty field, which is skipped, and moves to row 1. A lone CR ends
                            // a field but keeps the row.
                            this.StoreCsvField(row, column, buffer, this.cachedCount, this.cachedRow - 1, options, culture);
                            if (current == ',')
                            {
                                column++;
                            }
                            else if (current == '\n')
                            {
                                row++;
                                column = 0;
                            }
                            this.cachedRow++;
                            this.cachedCount = this.cachedRow;
                        }
                        else
                        {
                            this.cachedRow++;
                        }
                    }
                    else
                    {
                        // MatchDelimiter tests the column separator first, then the row separator,
                        // at the cursor. The cursor then skips the whole matched separator, so
                        // multi-character separators are consumed in one step.
                        int match = this.MatchDelimiter(rowSeparator, columnSeparator, buffer);
                        if (match != 0)
                        {
                            this.StoreCsvField(row, column, buffer, this.cachedCount, this.cachedRow - 1, options, culture);
                            if (match == 1)
                            {
                                column++;
                                this.cachedRow += columnSeparator.Length;
                            }
                            else
                            {
                                row++;
                                column = 0;
                                this.cachedRow += rowSeparator.Length;
                            }

                            this.cachedCount = this.cachedRow;
                        }
                        else
                        {
                            this.cachedRow++;
                        }
                    }

                    // Every branch above has moved the cursor forward, so the next pass reads a
                    // new character.
                    continue;
                }

                // Inside quotes, every character other than the quote, separators included,
                // belongs to the field.
                if (current != quote)
                {
                    this.cachedRow++;
                    continue;
                }

                // A quote opens a quoted field only at the very start of a field. The field start
                // then moves past it, so the quote itself is not stored.
                if (!inQuotes && this.cachedCount == this.cachedRow)
                {
                    inQuotes = true;
                    this.cachedRow++;
                    this.cachedCount = this.cachedRow;
                }
                else
                {
                    // Any other quote, whether closing, doubled or stray inside an unquoted field,
                    // is decided by the character after it.
                    this.cachedRow++;

                    // If that character lies beyond the buffer and no more input arrives, the
                    // field ends two before the cursor, which leaves out the closing quote.
                    if (this.cachedRow == this.cachedColumn && !this.FillReadBuffer(true, reader, buffer))
                    {
                        this.StoreCsvField(row, column, buffer, this.cachedCount, this.cachedRow - 2, options, culture);
                        this.CellData.RowCount = row + 1;
                        return;
                    }

                    char next = buffer[this.cachedRow];

                    if (simpleMode)
                    {
                        // A doubled quote has its second character overwritten with '\0', and the
                        // loop continues at it. Since the cursor is inside quotes, the '\0' passes
                        // as field text and is removed when the text is stored, so "a""b" yields
                        // a"b.
                        if (next == quote)
                        {
                            buffer[this.cachedRow] = '\0';
                            continue;
                        }

                        // If fields are not quoted out then recognize comma here.
                        if (next != ',' && next != '\r' && next != '\n')
                        {
                            // A quote followed by ordinary text stays in the field and leaves the
                            // quoted state unchanged.
                            continue;
                        }

                        // A quote followed by a comma, CR or LF closes the field, and the stored
                        // text ends two before the cursor. For "x,y", the content x,y is stored
                        // without its quotes.
                        inQuotes = false;
                        this.StoreCsvField(row, column, buffer, this.cachedCount, this.cachedRow - 2, options, culture);

                        if (next == ',')
                        {
                            column++;
                        }
                        else if (next == '\n')
                        {
                            row++;
                            column = 0;
                        }

                        this.cachedRow++;
                        this.cachedCount = this.cachedRow;
                    }
                    else
                    {
                        // Here the delimiter check runs on the character after the quote; a
                        // doubled quote is handled as in simple mode before any match is used.
                        int match = this.MatchDelimiter(rowSeparator, columnSeparator, buffer);

                        if (next == quote)
                        {
                            buffer[this.cachedRow] = '\0';
                            continue;
                        }

                        if (match != 0)
                        {
                            // For a closing quote inside a quoted field, the stored text ends two
                            // before the cursor and drops the quote. For a quote inside an
                            // unquoted field, it ends one before, so that quote is kept.
                            int end = inQuotes ? this.cachedRow - 2 : this.cachedRow - 1;
                            inQuotes = false;
                            this.StoreCsvField(row, column, buffer, this.cachedCount, end, options, culture);
                            if (match == 1)
                            {
                                column++;
                                this.cachedRow += columnSeparator.Length;
                            }
                            else if (match == 2)
                            {
                                row++;
                                column = 0;
                                this.cachedRow += rowSeparator.Length;
                            }

                            this.cachedCount = this.cachedRow;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns the field between start and end, both inclusive, into a cell value. An end before
        /// start means an empty field, and nothing is stored.
        /// </summary>
        private void StoreCsvField(int row, int column, char[] buffer, int start, int end, CsvWriterOptions options, InvariantFormats culture)
        {
            double number;
            string numberFormat = string.Empty;
            bool isFormula = false;
            if (end - start < 0)
            {
                return;
            }

            // If the first character is the '=' and Formula as string
            if (options.WriteBom && buffer[start] == '=')
            {
                // Formula.
                string formula = new string(buffer, start, end - start + 1);
                // With options.WriteBom set, a field starting with '=' is set as a formula after
                // '\0' markers are removed. If SetFormula throws, the text is stored as a string
                // instead.
                try
                {
                    formula = formula.Replace("\0", "");
                    this.Calculator.SetFormula(row, column, formula, false, false);
                    isFormula = true;
                }
                catch (System.Exception)
                {
                    this.SetRangeString(row, column, 1, 1, formula);
                }
            }
            else
            {
                // Other fields are tried in a fixed order: number when options.WriteHeader is set,
                // then date when options.AlwaysQuote is set, then TRUE or FALSE in any letter
                // case, then error text, and finally plain text with '\0' markers removed.
                string upperText = new string(buffer, start, end - start + 1).ToUpperInvariant();
                if (options.WriteHeader && this.NumberParser.c(new string(buffer, start, end - start + 1), out number, out numberFormat, culture))
                {
                    // Numbers go straight into the column store, so the column count is grown
                    // first when this field lies beyond it. For column 5 with a count of 3, the
                    // count becomes 6.
                    if (column >= this.CellData.ColumnCount)
                    {
                        this.CellData.ColumnCount = column + 1;
                    }

                    this.CellData.Columns[column].SetNumberAt(row, (double)number, 1);
                }
                else if (options.AlwaysQuote && this.DateParser.Parse(buffer, start, end, out number, out numberFormat, culture))
                {
                    if (column >= this.CellData.ColumnCount)
                    {
                        this.CellData.ColumnCount = column + 1;
                    }

                    this.CellData.Columns[column].SetNumberAt(row, (double)number, 1);
                }
                else if (upperText == "TRUE")
                {
                    this.CellData.SetBoolean(row, column, true);
                }
                else if (upperText == "FALSE")
                {
                    this.CellData.SetBoolean(row, column, false);
                }
                else
                {
                    CalcError error;
                    if (CalcErrorHelpers.TryParseErrorText(upperText, out error))
                    {
                        this.CellData.SetError(row, column, error);
                    }
                    else
                    {
                        this.CellData.SetText(row, column, new string(buffer, start, end - start + 1).Replace("\0", ""), false);
                    }
                }
            }

            // A custom parser sees the raw field text, its row and column, and the value just
            // stored together with the parsed number format, and it may replace that value.
            if (options.Parser != null)
            {
                string text = new string(buffer, start, end - start + 1);
                var context = new CsvParseContext(row, column, text);
                var result = new CsvParseResult(this.CellData.GetCellValue(row, column, true), numberFormat);
                options.Parser.Parse(result, context);
                object value = result.Value;
                if (value != null)
                {
                    // A formula cell keeps its formula. Otherwise numeric results of any width are
                    // stored as double, and bool, CalcError and string results are stored by type;
                    // other types leave the cell as parsed.
                    if (!isFormula)
                    {
                        if (value is double || value is int || value is short || value is sbyte || value is long || value is uint || value is ushort || value is byte || value is ulong || value is float || value is decimal)
                        {
                            this.CellData.Columns[column].SetNumberAt(row, System.Convert.ToDouble(value), 1);
                        }
                        else if (value is bool)
                        {
                            this.CellData.SetBoolean(row, column, (bool)value);
                        }
                        else if (value is CalcError)
                        {
                            this.CellData.SetError(row, column, (CalcError)value);
                        }
                        else if (value is string)
                        {
                            this.CellData.SetText(row, column, (string)value, false);
                        }
                    }

                    // The parser's number format is applied only when options.TrimValues is set
                    // and the format is neither empty nor General.
                    if (options.TrimValues && !string.IsNullOrEmpty(result.NumberFormat) && !result.NumberFormat.Equals("General"))
                    {
                        this.SetFormatCode(row, column, result.NumberFormat);
                    }
                }
            }
            else
            {
                // Change display format
                if (!string.IsNullOrEmpty(numberFormat) && options.TrimValues && !numberFormat.Equals("General"))
                {
                    this.SetFormatCode(row, column, numberFormat);
                }
            }
        }

        /// <summary>
        /// Returns 1 when the column separator starts at the cursor, 2 when the row separator does,
        /// and 0 otherwise. The column separator wins when both could match, and a separator that
        /// would run past the end of the buffer counts as no match.
        /// </summary>
        private int MatchDelimiter(char[] rowSeparator, char[] columnSeparator, char[] buffer)
        {
            int columnMatched = 0;
            int rowMatched = 0;

            for (; columnMatched < columnSeparator.Length; columnMatched++)
            {
                if (buffer.Length - this.cachedRow < columnSeparator.Length || columnSeparator[columnMatched] != buffer[this.cachedRow + columnMatched])
                {
                    break;
                }
            }

            if (columnMatched == columnSeparator.Length)
            {
                return 1;
            }

            for (; rowMatched < rowSeparator.Length; rowMatched++)
            {
                if (buffer.Length - this.cachedRow < rowSeparator.Length || rowSeparator[rowMatched] != buffer[this.cachedRow + rowMatched])
                {
                    break;
                }
            }

            if (rowMatched == rowSeparator.Length)
            {
                return 2;
            }

            return 0;
        }

        private ImageFileFormat DetectImageFormat(byte[] header)
        {
            byte[] gifSignature = System.Text.Encoding.ASCII.GetBytes("GIF");
            byte[] pngSignature = new byte[] { 137, 80, 78, 71 };
            byte[] jfifSignature = new byte[] { 255, 216, 255, 224 };
            byte[] exifSignature = new byte[] { 255, 216, 255, 225 };
            byte[] emfSignature = new byte[] { 1, 0, 0, 0 };

            // Signatures are tried in the order gif, png, jpeg with two accepted forms, then emf.
            // A header matching none of them is treated as png.
            if (System.Linq.Enumerable.SequenceEqual(gifSignature, System.Linq.Enumerable.Take(header, gifSignature.Length)))
            {
                return ImageFileFormat.gif;
            }
            else if (System.Linq.Enumerable.SequenceEqual(pngSignature, System.Linq.Enumerable.Take(header, pngSignature.Length)))
            {
                return ImageFileFormat.png;
            }
            else if (System.Linq.Enumerable.SequenceEqual(jfifSignature, System.Linq.Enumerable.Take(header, jfifSignature.Length)) || System.Linq.Enumerable.SequenceEqual(exifSignature, System.Linq.Enumerable.Take(header, exifSignature.Length)))
            {
                return ImageFileFormat.jpeg;
            }
            else if (System.Linq.Enumerable.SequenceEqual(emfSignature, System.Linq.Enumerable.Take(header, emfSignature.Length)))
            {
                return ImageFileFormat.emf;
            }

            return ImageFileFormat.png;
        }

        public void SetBackgroundPicture(byte[] data)
        {
            // Passing null clears the background picture. Otherwise the picture and its image data
            // are created only when missing and are reused after that.
            if (data == null)
            {
                this.BackgroundPicture = null;
                return;
            }

            if (this.BackgroundPicture == null)
            {
                this.BackgroundPicture = new ShapeInfo();
            }

            if (this.BackgroundPicture.Geometry == null)
            {
                this.BackgroundPicture.Geometry = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
            }

            ImageFileFormat format;
            // Only the first four bytes are copied for format detection, so data must hold at
            // least four bytes or the indexing throws.
            byte[] header = new byte[4];
            for (int i = 0; i < header.Length; i++)
            {
                header[i] = data[i];
            }

            format = this.DetectImageFormat(header);

            // The detected format is stored together with the full byte array.
            this.BackgroundPicture.Geometry.Format = format;
            this.BackgroundPicture.Geometry.Bytes = data;
        }

        /// <summary>
        /// Gets a background image.
        /// </summary>
        public byte[] GetBackgroundPicture()
        {
            // Returns null when no picture, or no image data on it, has been set.
            if (this.BackgroundPicture == null || this.BackgroundPicture.Geometry == null)
            {
                return null;
            }

            return this.BackgroundPicture.Geometry.Bytes;
        }
        #endregion
    }
}
