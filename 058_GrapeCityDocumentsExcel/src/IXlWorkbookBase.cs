using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    #region IXlStyleCollection

    /// <summary>
    /// Per-sheet layout: row heights, column widths and hidden columns, stored as run lists and
    /// range maps that hold one value per span of indices.
    /// </summary>
    internal interface ISheetLayoutState
    {
        RunList<int> RowHeights { get; }
        RangeMap<int> ColumnWidths { get; }
        RangeMap<int> HiddenColumns { get; }
        void ResetRow(int row);
        void SetRowHeight(int row, int count, int height);
        /// <summary>
        /// Sets the width of a single column. The other layout setters here take a count.
        /// </summary>
        void SetColumnWidth(int column, int width);
        void SetColumnHidden(int column, int count, int hidden);
        void ApplyLayoutMap(IWorksheetRange range, Dictionary<int, int> map);
        void SetAutoFit(bool autoFit);
        void ApplyStyleMaps(Dictionary<int, StyleDefinition> definitions, CellStoreSet<GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec> columnSpecs, CellStoreSet<StyleOverride> overrides);
    }

    #endregion IXlStyleCollection

    #region IXlStyleData

    /// <summary>
    /// Style tables in which entries are referenced by index. Removing or reordering entries would
    /// change what existing indices point to.
    /// </summary>
    internal interface IStyleCollections
    {
        List<FontStyle2> Fonts { get; }
        List<StyleBase> Borders { get; }
        List<CellBorders> Fills { get; }
        Dictionary<int, NumberFormatState> NumberFormats { get; }
        List<CellFormat3> CellFormats { get; }
        List<CellFormat3> CellStyles { get; }
        List<CellFormat3> NamedStyles { get; }
        IStyleCollection2 Theme { get; }
    }

    #endregion IXlStyleData

    #region IXlVaryingStyleData

    /// <summary>
    /// Lists of style entries that can be reassigned. StyleNamesA, B and C sit next to the lists of
    /// the same kind.
    /// </summary>
    internal interface IStyleLists
    {
        List<GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec> DxfStyles { get; set; }
        /// <summary>
        /// ConditionalFormatsA to D each hold a list of read-only lists.
        /// </summary>
        List<IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry2>> ConditionalFormatsA { get; set; }
        List<IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData>> ConditionalFormatsB { get; set; }
        List<IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule>> ConditionalFormatsC { get; set; }
        List<IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleFlags>> ConditionalFormatsD { get; set; }
        List<ImageSource2> TableStyles { get; set; }

        List<string> StyleNamesA { get; set; }
        List<string> StyleNamesB { get; set; }
        List<GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NamedEffect> SlicerStyles { get; set; }

        List<string> StyleNamesC { get; set; }
        List<GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.IWorksheetStyleData> PivotStyles { get; set; }
    }

    #endregion IXlVaryingStyleData
    #region IXlVaryingStyleData

    /// <summary>
    /// Joins both style interfaces and adds the pivot formats and a name-keyed format lookup.
    /// </summary>
    internal interface IStyleRegistry : IStyleLists, IStyleCollections
    {
        List<CellFormatState> PivotFormatsA { get; }
        List<CellFormatState> PivotFormatsB { get; }
        /// <summary>
        /// Keyed by name, so a name maps to at most one StyleRecord.
        /// </summary>
        Dictionary<string, StyleRecord> NamedFormats { get; }
    }

    #endregion IXlVaryingStyleData

    #region IWorksheetRange

    /// <summary>
    /// Per-range cell storage: visibility, spans, styles, values, merges and names.
    /// </summary>
    internal interface IWorksheetRange : IAutoFilterHost
    {
        RunList<string> Name { get; set; }
        void SetVisible(bool visible);
        void SetRowOffset(int offset);
        void SetRowRange(int row, int count, int value);
        void SetColumnRange(int column, int count);

        IFormatCache Sheet { get; }

        void SetCellRange(int row, int column, int value);
        /// <summary>
        /// The RunList results store one value per run of indices. The Clone methods return copies,
        /// so changing a copy does not change this range.
        /// </summary>
        RunList<int> GetNormalizedSpans();
        RunList<int> CloneSpans();
        RunList<int> CloneSpansWithin(CellRange4 range);
        RangeMap<int> GetRowBlocks();
        RangeMap<int> GetColumnBlocks();
        RunList<int> GetBottomEdgeSpans();
        RunList<int> GetTrailingSpans();
        /// <summary>
        /// Merges or trims the stored spans to reduce their size.
        /// </summary>
        void Compact();

        RunList<int> ResolvedFormats { get; }

        bool HasData { get; }

        /// <summary>
        /// Checks count rows from row; the column overload works the same way.
        /// </summary>
        bool IsRowHidden(int row, int count);
        void HideRowAt(int row, int count);
        bool IsColumnHidden(int column, int count);
        void HideColumnAt(int column, int count);
        void ShowRowAt(int row, int count);
        void ShowColumnAt(int column, int count);

        /// <summary>
        /// Applies visibility to the block given by origin and counts; the return value reports
        /// success.
        /// </summary>
        bool ApplyRangeVisibility(int row, int column, int rowCount, int columnCount, bool visible);
        bool GetVisibleRanges(int row, int column, int rowCount, int columnCount, bool visible);
        /// <summary>
        /// Copies the styles of source to the block at row, column in the target range.
        /// </summary>
        bool CopyRangeStyles(CellRange4 source, int row, int column, IWorksheetRange target);
        bool Copy(CellRange4 source, CellRange4 target, IWorksheetRange targetRange);
        bool Copy(CellRange4 source, int row, int column, IWorksheetRange targetRange);

        /// <summary>
        /// merge defaults to true, so by default adjacent results are combined.
        /// </summary>
        RunList<int> GetCellsInRanges(IList<IndexSpan> rows, IList<IndexSpan> columns, bool merge = true);
        RunList<int> GetCellsFor(IntervalList intervals);
        /// <summary>
        /// Returns the row and column through the out parameters, not as a return value.
        /// </summary>
        void GetCellPosition(int row, int column, out int rowIndex, out int columnIndex);

        bool IsMerged(int row, int column);

        void Recalculate();
        void ClearRanges(IEnumerable<CellRange4> ranges);

        CellFormat3 GetRangeStyles(IEnumerable<CellRange4> ranges);
        CellFormat3 GetRangeFormats(IEnumerable<CellRange4> ranges);
        CellFormat3 GetRangeValues(IEnumerable<CellRange4> ranges);
        void SetRangeStyle(IEnumerable<CellRange4> ranges, CellFormat3 format, bool merge = true);
        /// <summary>
        /// By default merge is true and force is false, so by default the format is merged with
        /// existing settings.
        /// </summary>
        void SetCellStyle(IntervalList intervals, CellFormat3 format, bool merge = true, bool force = false);
        void SetCellFormat(IntervalList intervals, CellFormat3 format);
        void SetRangeText(IEnumerable<CellRange4> ranges, string text);
        void SetCellText(IntervalList intervals, string text);
        /// <summary>
        /// merge and notify both default to true.
        /// </summary>
        void SetRangeValues(IEnumerable<CellRange4> ranges, CellBorders borders, bool merge = true, bool notify = true);
        void SetRangeValue(CellRange4 range, CellBorders borders, bool merge = true, bool notify = true);

        int GetRowIndex(int row, int column);
        IntervalList GetCellSet();

        CellStyleKey GetRowFormat(int row);
        CellFormat3 GetCellFormatAt(int row, int column);
        CellFormat3 CloneFormat(CellFormat3 format);
        int GetColumnIndex(int row, int column);
        void SetCellFormatAt(int row, int column, CellFormat3 format);
        void SetRangeFormat(CellRange4 range, CellFormat3 format);
        void ApplyFormat(CellFormat3 format);
        void SetNames(RunList<string> names, bool replace = true);
        void SetCellString(int row, int column, string text);
        double GetRowHeight(int row);
        CellFormat3 GetCellStyleAt(int index);
        CellFormat3 GetColumnStyle(int column);
        /// <summary>
        /// Returns a two-dimensional array of rowCount by columnCount.
        /// </summary>
        CellFormat3[,] GetCellBlock(int row, int column, int rowCount, int columnCount);
        int GetRowValues(int row);
        string GetRangeAddress(IEnumerable<CellRange4> ranges);
        int GetColumnValues(int column);
        Color2 GetCellValue(ExcelColor color);
        /// <summary>
        /// resolve defaults to true.
        /// </summary>
        BorderLine2 GetRangeDescriptor(BorderEdge edge, bool resolve = true);
        /// <summary>
        /// indexes holds per-cell values that are applied when apply is true.
        /// </summary>
        void ApplyIndexedRange(int row, int column, int rowCount, int columnCount, bool apply, int[] indexes);
        void ClearRangeSet(IEnumerable<CellRange4> ranges);
        int GetRangeCount(CellRange4 range);

        void SetRangeSize(CellRange4 range, int size);
        void SetNameList(RunList<string> names);
        Color2 GetVisibility(bool visible);
        void SetRangeLabel(int row, int column, string label);

        /// <summary>
        /// merge has no default here, unlike the range setters, so callers must pass it.
        /// </summary>
        void SetCellFormatWithFlags(int row, int column, CellFormat3 format, bool merge, bool force = false);
        void SetCellValueWithFlags(int row, int column, CellBorders borders, bool merge = true, bool notify = true);
        /// <summary>
        /// visible defaults to true, so a call with no argument shows everything.
        /// </summary>
        void SetAllVisible(bool visible = true);
        void ResetAll();
        void SetBlockValue(int row, int column, int rowCount, int columnCount, int value);
        void SetCellValueAt(int row, int column, CellBorders borders);
        RangeFormatStore GetRangeInfo(Workbook2 workbook);

        /// <summary>
        /// Despite its name, this property has the type Worksheet4.
        /// </summary>
        Worksheet4 Workbook { get; set; }

        StyleSheet Formats { get; }
        CellRange4 GetRangeAt(CellRange4 range);
    }

    #endregion IWorksheetRange

    #region IXlMergedCellsTable

    /// <summary>
    /// The sheet's auto merge ranges (Worksheet3.OutlineHolder), which follow their cells when rows
    /// or columns are inserted or deleted.
    /// </summary>
    internal interface IOutlineHolder
    {
        List<AutoMergeRangeInfo> Groups { get; }

        void InsertRows(int row, int count);

        void InsertColumns(int column, int count);

        void DeleteRows(int row, int count);
    }

    #endregion IXlMergedCellsTable

    #region IXlHyperlinkTable

    /// <summary>
    /// Page breaks, held in a map of maps keyed by int and then by int, with a list of StyleKey at
    /// each entry.
    /// </summary>
    internal interface IBreakLayout
    {
        Dictionary<int, Dictionary<int, List<StyleKey>>> PageBreaks { get; }

        void AddRowBreak(int row, int count);

        void AddColumnBreak(int column, int count);

        void RemoveRowBreak(int row, int count);

        void RemoveColumnBreak(int column, int count);
    }

    #endregion IXlHyperlinkTable

    #region IXlObjectPool

    /// <summary>
    /// The cell selection of a sheet: single cells, rows, columns and ranges, plus copying a
    /// selection to another sheet.
    /// </summary>
    internal interface ICellSelection
    {
        void Add(int row, int column);
        bool IsCellSelected(int row, int column);
        void SelectRange(int row, int column, int rowCount, int columnCount, bool select, int[] indexes);
        bool IsRowSelected(int row, int count);
        void SelectRow(int row, int count);
        bool IsColumnSelected(int column, int count);
        void SelectColumn(int column, int count);
        void DeselectCell(int row, int column);
        void ClearSelection(int row, int column);
        /// <summary>
        /// When entire is true, the check covers only whole rows or columns.
        /// </summary>
        bool IsRangeSelected(int row, int column, int rowCount, int columnCount, bool entire);
        bool HasSelectionIn(int row, int column, int rowCount, int columnCount, bool entire);
        bool CopySelection(CellRange4 source, int row, int column, ICellSelection target);
        bool CopySelectionRange(CellRange4 source, CellRange4 target, ICellSelection targetSelection);
        bool CopySelectionAt(CellRange4 source, int row, int column, ICellSelection target);
        void SelectRanges(IEnumerable<CellRange4> ranges);
        void DeselectRanges(IEnumerable<CellRange4> ranges);
        /// <summary>
        /// range is nullable; the shown code does not say what happens when it is null.
        /// </summary>
        CellRange4 GetSelectedRange(CellRange4? range);
        IntervalList GetSelectionSet();
    }

    #endregion IXlObjectPool
}
