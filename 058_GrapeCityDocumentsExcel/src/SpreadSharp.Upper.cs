using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Documents.Excel
{
    // The interfaces of SpreadSharp.cs that name the workbook, sheet, pivot and slicer classes,
    // moved here so the lower-level types of SpreadSharp.cs build without them.
    internal interface AxisLayout : IAutoFilterHost
    {
        bool IsUpdating { get; set; }
        double ScreenDefaultSize { get; }
        bool IsSummaryAfter { get; set; }
        RangeSet HiddenRuns { get; }
        RangeMap<int> GroupLevels { get; }
        HashSet<int> SummaryIndexSet { get; }
        Worksheet4 Owner { get; }
        bool IsColumn { get; }
        RangeSet AlignRuns { get; }
        int LastIndex { get; }
        int FirstIndex { get; }
        OutlineGroup FindGroupAt(int index);
        OutlineGroup FindGroupBySummary(int index);
        /// <summary>
        /// This overload takes a separate targetCount, so the copied block can be repeated or cut
        /// to fit a target span that differs from count.
        /// </summary>
        void Copy(int sourceIndex, int count, int targetIndex, int targetCount, AxisLayout target);
        void Copy(int sourceIndex, int count, int targetIndex, AxisLayout target);
        void CutTo(int sourceIndex, int count, int targetIndex, AxisLayout target);
        bool HasCustomSizes { get; }
        /// <summary>
        /// includeHidden defaults to false, so by default hidden indexes are skipped and the
        /// enumerated spans contain only visible positions.
        /// </summary>
        IEnumerable<IndexSpan> EnumerateVisibleRanges(int start, int end, bool includeHidden = false);
        void SetHiddenMark(int start, int count, bool hidden);
        /// <summary>
        /// Marks or clears a single index as a group summary. UpdateSummaryIndexes recomputes them
        /// all for the side given by summaryAfter.
        /// </summary>
        void SetSummaryIndex(int index, bool isSummary);
        void UpdateSummaryIndexes(bool summaryAfter);
        void RefreshGroups();
        void InsertIndexRun(int index, int count);
        void RemoveIndexRun(int index, int count);
        void CollapseGroupsTo(int level);
        void ApplyRuns(RangeSet runs);
        void RemoveSizeAndWrap(int index, int count);
        void SetGroupCollapsed(int index, bool collapsed);
        bool IsSummaryRow(int index);
        void SetIndexLevel(int start, int count, int level);
        int FindRunIndex(int index);
        void ClearAll();
        int GetVisibleStart(int index);
        int GetVisibleEnd(int index);
        SheetAxis CloneFor(Worksheet4 worksheet);
        // The rest of SheetAxis's surface (its one implementer), which the sheet's callers reach
        // through this interface.
        double BaseSize { get; }
        CellRange4 UsedRange { get; }
        bool IsDefaultSize { get; set; }
        double SizeValue { get; set; }
        double SizeInPoints { get; set; }
        double SizeInPixels { get; set; }
        bool SummaryAfterDetail { get; set; }
        int MaxOutlineLevel { get; }
        HashSet<int> SummaryIndexes { get; }
        List<OutlineGroup> Groups { get; }
        object GroupList { get; }
        bool UsesCustomDefault { get; set; }
        RangeMap<double> SizeRuns { get; }
        RangeMap<string> TextRuns { get; }
        RangeMap<double> SizeRunsSnapshot { get; }
        RangeMap<double> RawSizeRuns { get; }
        RangeSet FillRuns { get; }
        RangeSet BorderRuns { get; }
        RangeSet WrapRuns { get; }
        RangeSet FontRuns { get; }
        RangeSet StyleRuns { get; }
        RangeSet HiddenMarkRuns { get; }
        void InsertAt(int start, int count);
        void DeleteAt(int start, int count);
        CellRange4 GetUsedRange(CellRange4 range);
        double GetSize(int index, bool includeHidden = true);
        double GetSize(int index, out bool isDefault, bool includeHidden = true);
        double GetPixelSize(int index, bool includeHidden = true);
        void SetSize(int start, int count, double size);
        void SetWidth(int start, int count, double pixels);
        double GetRenderedSize(ExportFormat format, int index, bool includeHidden = true);
        double GetPdfSize(ExportFormat format, int index, bool includeHidden = true);
        RangeMap<double> GetSizeRuns(ExportFormat format);
        void ApplySize(int start, int count, double size);
        void ApplySizeRuns(int start, int count, double size);
        void RemoveFontRuns(int start, int count);
        void RemoveSizeRuns(int start, int count);
        bool? HasDefaultSize(int start, int count);
        int SkipHidden(int index);
        int GetOffset(int index);
        int GetIndexAtOffset(int offset);
        int CountVisibleBetween(int a, int b);
        bool? GetHiddenState(int start, int count);
        void SetFontFlag(int start, int count, bool value);
        void SetAlignFlag(int start, int count);
        void SetHidden(int start, int count, bool hidden, bool flag = false);
        void SetHidden(IEnumerable<IndexSpan> spans, bool hidden);
        bool IsSummaryIndex(int index);
        void Invalidate();
    }

    internal interface IPivotTable2 : IAutoFilterHost
    {
        OwnedList2<PivotTable2> Tables { get; }
        Worksheet4 Worksheet { get; }
        PivotTable2 CreatePivotTable(PivotCache2 cache, string name, int row, int column);
        bool IsColumnRangeFree(int index, int count);
        bool CanInsertColumns(int index, int count);
        bool IsRowRangeFree(int index, int count);
        bool CanInsertRows(int index, int count);
        bool CanDeleteCells(CellRange4 range, bool shiftUp);
        bool CanInsertCells(CellRange4 range, bool shiftDown);
        bool CanCopyRange(CellRange4 source, CellRange4 target, IPivotTable2 targetTables);
        bool CanCopyRange(CellRange4 source, int row, int column, IPivotTable2 targetTables);
        bool CanMoveRange(CellRange4 source, int row, int column, IPivotTable2 targetTables);
        void RowCount(int index, int count);
        void ColumnCount(int index, int count);
        void ShiftTablesDownward(int index, int count);
        void CollapseTablesDownward(int index, int count);
        void ShiftTablesInRange(int row, int column, int rowCount, int columnCount, bool shiftDown);
        void CollapseTablesInRange(int row, int column, int rowCount, int columnCount, bool shiftUp);
        void Copy(CellRange4 source, CellRange4 target, IPivotTable2 targetTables);
        void Copy(CellRange4 source, int row, int column, IPivotTable2 targetTables);
        void MoveRange(CellRange4 source, int row, int column, IPivotTable2 targetTables);
        bool IsRangeFree(IEnumerable<CellRange4> ranges);
        void ValidateNoPartialOverlap(IEnumerable<CellRange4> ranges);
        /// <summary>
        /// ValidateNoPartialOverlap and IsRangeFree let callers check ranges before removing or
        /// moving tables that intersect them.
        /// </summary>
        void RemoveTablesIntersecting(IEnumerable<CellRange4> ranges);
        void RemoveTable(PivotTable2 table);
        RangeMap3<BorderLine2> GetTableValues(CellRange4 range);
        RangeMap3<BorderLine2> GetTableFormulas(CellRange4 range);
        RangeMap3<CellFormat3> GetTableCellFormats(IntervalList ranges);
        CellFormat3 GetTableCellFormat(int row, int column);
        RunList<string> GetTableRangeText(CellRange4 range);
        PivotTableManager CloneForSheet(Worksheet4 worksheet);
        /// <summary>
        /// error is passed by ref so a failed resolution can report its error while still returning
        /// a list.
        /// </summary>
        List<CellRange4> ResolveStructuredReference(string reference, CellReference baseReference, Dictionary<string, string> items, ref CalcError error);
        string GetTableValueText(CellRange4 range, bool formatted);
        void InvalidateTablesForCache(PivotCache2 cache);
        void RefreshTablesForCache(PivotCache2 cache);
        void ApplyFieldChangeForCache(PivotCache2 cache, int fieldIndex);
        void RebuildTablesForCache(PivotCache2 cache);
    }

    internal interface IPivotWorksheetLink
    {
        IWorksheet Worksheet { get; }
        void DetachAndDelete();
        SlicerCache4 Record { get; }
    }

    internal interface IPrintWriter : IDisposable
    {
        /// <summary>
        /// pageCount is optional. The default leaves it null, so the page count is left for the
        /// writer to decide.
        /// </summary>
        void PrintToPdf(Workbook workbook, IWorkbookExporter exporter, PrintOutOptions options, int? pageCount = default);
    }

    internal interface IWorkbookExporter
    {
        /// <summary>
        /// pageWidth and pageHeight are passed separately from the print options, so the page size
        /// does not come from options.
        /// </summary>
        void SaveToPdfWithPrintOptions(Stream stream, Workbook workbook, PrintOutOptions options, float pageWidth, float pageHeight, int? pageCount = default);
        void SaveToPdf(Stream stream, Workbook workbook, PdfSaveOptions options, int? pageCount = default);
        void SaveWorkbooksToPdf(Stream stream, IEnumerable<Workbook> workbooks);
        /// <summary>
        /// range may be null and includeGridlines defaults to true. Callers that want no gridlines
        /// have to pass false explicitly.
        /// </summary>
        void SaveRangeAsImage(Stream stream, Worksheet2 worksheet, GrapeCity.Documents.Excel.Drawing.ImageType imageType, IRange range = null, bool includeShapes = false, bool includeGridlines = true, ImageSaveOptions options = null);
        void SaveShapeAsImage(Stream stream, GrapeCity.Documents.Excel.Drawing.ShapeBase shape, GrapeCity.Documents.Excel.Drawing.ImageType imageType, ImageSaveOptions options);
        void SaveShapeAsPdf(Stream stream, GrapeCity.Documents.Excel.Drawing.ShapeBase shape);
        void SaveWorkbookPageSetup(Stream stream, object model);
        void SaveWorkbookSheetRange(Stream stream, object model);
        void SaveWorkbookSheets(Stream stream, object model);
        void SaveDocumentViewModel(Stream stream, object model);
        void SaveChartViewModel(Stream stream, object model);
        void SaveImageWithSize(Stream stream, GrapeCity.Documents.Excel.Drawing.ImageType imageType, object model, object options, double width, double height);
        void SaveTableViewModel(Stream stream, object model);
        void SaveWorkbookViewModel(Stream stream, object model);
        void SaveSlicerViewModel(Stream stream, object model);
        void SaveCanvasViewModel(Stream stream, double width, double height, object model);
        object GetPrintPreviewModel(Worksheet2 worksheet);
        /// <summary>
        /// The tuple holds two doubles. Callers read Item1 and Item2 as the image dimensions.
        /// </summary>
        Tuple<double, double> GetImageSizeFromFile(string fileName);
        Tuple<double, double> GetImageSizeFromStream(Stream stream);
    }

    internal interface IFormulaWriter
    {
        string FormatShapeText(Worksheet3 worksheet, string text, Dictionary<string, GrapeCity.Documents.Excel.Drawing.ShapeBase> shapes, HtmlExportOptions options);
        string FormatRangeText(WorkbookDocument workbook, string text, HtmlExportOptions options, bool singleSheet);
        string FormatReference(Worksheet3 worksheet);
        string FormatSheetList(List<IWorksheet> worksheets);
    }

    internal interface IPivotCache2
    {
        SlicerCacheCollection3 SlicerList { get; }
        SlicerSheetContext CloneForWorksheet(Worksheet4 worksheet);
    }

    internal interface IChildPart
    {
        bool IsBinary { get; }
        List<IChildPart> Children { get; }
        void WriteTo(Stream stream);
        void WriteAttributes(XmlWriterBase writer);
        void WriteChildren(XmlWriterBase writer);
        void WriteXml(XmlWriterBase writer);
        void WriteExtras(XmlWriterBase writer);
        void WriteRelationships(XmlWriterBase writer);
        void WriteRelationshipEntries(XmlWriterBase writer);
        bool HasRelationships { get; }
        string RenderText();
        bool IsVisible { get; set; }
    }

    internal interface IPivotComment
    {
        CellRange4 Range { get; }
        string Text { get; set; }
        IList<DefaultRichTextFormat> Runs { get; set; }
        ICommentCollection CommentStore { get; }
        string Author { get; }
    }

    internal interface IPivotNote
    {
        CellRange4 Location { get; }
        string Text { get; set; }
        INoteCollection ThreadStore { get; }
        IAuthor Author { get; }
    }

    internal delegate void ObjectEventHandler(XmlWriterBase writer, object value);
    internal interface IExcelStreamWriter
    {
        void WriteTo(Stream stream);
        void WriteTo(JsonReaderBase reader);
    }

}
