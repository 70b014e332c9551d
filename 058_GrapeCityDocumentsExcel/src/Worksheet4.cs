/*
 * Contracts for working with one worksheet. Worksheet4 covers naming and print settings, feature
 * collections typed as object, formula calculation and defined names, reading and writing cells,
 * merges, and inserting, deleting, hiding and sizing rows and columns. It also covers styles, used
 * ranges, copying and pictures. Cells are addressed by row and column index and areas by
 * CellRange4, and the sheet reaches its workbook through a Workbook2. CalcContext3 mirrors a small
 * part of Worksheet4.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    internal interface Worksheet4
    {
        object Shapes { get; }
        Workbook2 Workbook { get; }
        string Name { get; set;  }
        /// <summary>
        /// updateReferences defaults to true, so Rename(name) asks for references to follow the new
        /// name; the Name setter offers no such choice.
        /// </summary>
        void Rename(string name, bool updateReferences = true);
        int Index { get; }
        int Scale { get; set; }
        int VisibleCount { get; }
        bool AutoRecalc2 { get; set;  }
        // The sheet settings a template page copies from its template sheet (ReportPaginator), in
        // Worksheet3's order after AutoRecalc2: the three print ranges and the gridline switch.
        string PrintArea { get; set; }
        string PrintTitleRows { get; set; }
        string PrintTitleColumns { get; set; }
        bool HideGridlines { get; set; }
        /// <summary>
        /// Read-only here; IsLockedForEdit and IsLockedForFormat are the separate lock checks for
        /// editing and formatting.
        /// </summary>
        bool IsProtected { get; }
        string CodeName { get; set;  }
        object Tag { get; set; }
        string Description { get; set; }
        bool IsRightToLeft { get; set; }
        DoubleSize GetDefaultCellSize();
        int GetItemCount();
        IFormulaValues CalculationOptions { get; }
        /// <summary>
        /// These feature collections are typed as object, so using their members takes a cast to
        /// the concrete type, and a wrong cast fails at run time rather than at compile time.
        /// </summary>
        object Comments { get;  }
        object Shapes2 { get;}
        object NamedRanges { get; }
        object DataTables { get;  }
        object CellValues { get;  }
        object CellData { get;  }
        object Hyperlinks { get;  }
        object ConditionalFormats { get;  }
        object Validations { get;  }
        object Tables { get;}
        object AutoFilter { get;}
        object Sparklines { get;}
        object CellLinks { get;}
        object Groups { get; }
        /// <summary>The sheet's slicers (a SlicerSheetContext).</summary>
        object SlicerContext { get; }
        /// <summary>The row axis (an AxisLayout).</summary>
        object RowLayout { get; }
        /// <summary>The column axis (an AxisLayout).</summary>
        object ColumnLayout { get; }
        /// <summary>The sheet as the drawing context of its shapes.</summary>
        object DrawingHost { get; }
        /// <summary>Turns off the filter a table applied to the sheet.</summary>
        void ClearTableFilter(object autoFilterOwner);
        /// <summary>Ends the sheet's auto filter mode (shows the filtered rows again).</summary>
        void ClearAutoFilter();
        /// <summary>Clears the filter of one column of a filtered range.</summary>
        void ClearAutoFilterField(CellRange4 filterArea, int colIndex);
        /// <summary>Filters one column of a range by the given values.</summary>
        void ApplyAutoFilterField(CellRange4 filterArea, int i, object c, bool autoFiltered);
        /// <summary>Adds a horizontal page break above the row.</summary>
        object AddRowBreak(int row, int col);
        /// <summary>Adds a vertical page break left of the column.</summary>
        object AddColumnBreak(int row, int col);
        /// <summary>
        /// Calculate defaults flag to false while EvaluateFormula defaults it to true, and
        /// Calculate takes the formula as an object rather than a string.
        /// </summary>
        object Calculate(object formula, int row, int column, bool flag = false);
        object EvaluateFormula(string formula, int row, int column, bool flag = true);
        /// <summary>
        /// option is a nullable bool, so callers have three choices (true, false or null); the two
        /// trailing flags default to false.
        /// </summary>
        string GetDisplayText(int row, int column, bool? option, bool flag1 = false, bool flag2 = false);
        int GetStyleIndex(int row, int column);
        bool IsCellHighlighted(int row, int column);
        /// <summary>
        /// Defined-name helpers keyed by name; GetNameText and GetNameFormula also take a scope,
        /// and SetNameReference receives a map from strings to lists of strings.
        /// </summary>
        List<string> GetDefinedNames(string name);
        List<KeyValuePair<string, string>> GetNameEntries(string name);
        object EvaluateWithArgs(object formula, Dictionary<string, object> args);
        void SetNameValues(string name, List<string> values);
        void SetNameReference(string name, string reference, Dictionary<string, List<string>> map);
        string GetNameText(string name, string scope);
        string GetNameFormula(string name, string scope);
        object GetNameObject(string name);
        void ResetCaches();
        /// <summary>
        /// parts defaults to All, which is Content|Style|Span (7) and leaves out FloatingObjects
        /// (8); pass All|FloatingObjects (15) to include it. notify defaults to true.
        /// </summary>
        void UpdateRangeParts(IEnumerable<CellRange4> ranges, WorksheetUpdateParts parts = WorksheetUpdateParts.All, bool notify = true);
        void NotifyFormatChanged(IEnumerable<CellRange4> ranges);
        bool IsInMerge(int row, int column, int rowCount, int columnCount);
        /// <summary>
        /// SetFormula targets one cell, SetFormulaRange a list of ranges and SetFormulaCell one
        /// CellRange4; the first two share a trailing nullable option that defaults to null.
        /// </summary>
        void SetFormula(int row, int column, string formula, bool flag1, bool flag2, bool? option = null);
        void SetFormulaRange(IEnumerable<CellRange4> ranges, string formula, bool flag1, bool flag2, bool? option = null);
        void SetFormulaCell(CellRange4 range, string formula, bool flag1, bool flag2);
        bool ContainsValue(CellRange4 range, object value);
        bool IsDateCell(int row, int column);
        object GetNumberOrDefault(int row, int column, double defaultValue);
        object GetValue(int row, int column, bool flag1 = false, bool flag2 = true);
        /// <summary>
        /// The overload without a flag is the one CalcContext3 also declares.
        /// </summary>
        string GetText(int row, int column);
        string GetText(int row, int column, bool flag);
        string FormatWithCulture(string format, object value);
        string FormatWithIndex(int formatIndex, object value);
        IEnumerable<double> GetNumbers(IEnumerable<CellRange4> ranges);
        IEnumerable<object> GetRanges(IEnumerable<CellRange4> ranges, bool flag = false);
        object[,] GetValuesByAxis(int row, int column, int rowCount, int columnCount, bool flag = false);
        object GetRawValue(int row, int column);
        ISummaryStatistics[,] BuildCells(int row, int column, int rowCount, int columnCount);
        void AddRangeRegion(int row, int column, int rowCount, int columnCount, bool flag = true);
        void SetBoolean(int row, int column, bool value);
        void SetNumber(int row, int column, double value);
        /// <summary>
        /// SetText defaults flag1 to true and flag2 to false, while SetValue's single flag defaults
        /// to false.
        /// </summary>
        void SetText(int row, int column, string value, bool flag1 = true, bool flag2 = false);
        void SetValue(int row, int column, object value, bool flag = false);
        void SetValues(IEnumerable<CellRange4> ranges, object value, bool flag1 = false, bool flag2 = true);
        void NotifyCellChanged(int row, int column, object value);
        CellRange4 GetActiveCell();
        CellRange4 GetMergedArea(CellRange4 range);
        CellRange4 GetVisibleCell(CellRange4 range);
        bool IsCellMerged(int row, int column);
        object GetCellStyles(IntervalList ranges);
        object GetCellData(IntervalList ranges, bool flag1 = true, bool flag2 = true, bool flag3 = true, bool flag4 = true);
        object GetRangeValues(int row, int column, bool flag1 = true, bool flag2 = true, bool flag3 = true);
        int GetFormulaIndex(CellRange4 range);
        void SetFormulaIndex(CellRange4 range, int index);
        double GetDefaultSize(ExportFormat format);
        /// <summary>
        /// Returns CellRange4?, so a caller must check HasValue before reading the range;
        /// GetMergedArea and GetMergeRange return a plain CellRange4 instead.
        /// </summary>
        CellRange4? FindMerge(int row, int column);
        IEnumerable<CellRange4> GetAllMerges();
        IEnumerable<CellRange4> GetAllMerges(CellRange4 range);
        void UnmergeCells(IEnumerable<CellRange4> ranges);
        bool ContainsAll(IEnumerable<CellRange4> ranges);
        void ClearMerges();
        /// <summary>
        /// Row insertion and deletion and column insertion take an index and a count, with flag
        /// defaulting to false; AdjustLayoutAt has the same shape.
        /// </summary>
        void InsertRows(int index, int count, bool flag = false);
        void DeleteRows(int index, int count, bool flag = false);
        void InsertColumns(int index, int count, bool flag = false);
        void AdjustLayoutAt(int index, int count, bool flag = false);
        CellRange4 ResolveRange(int row, int column, int rowCount, int columnCount, bool flag);
        /// <summary>
        /// Same parameter list as DataValidationCollection.InsertCells and DeleteCells: row,
        /// column, row count, column count, flag.
        /// </summary>
        void InsertCellsShifted(int row, int column, int rowCount, int columnCount, bool flag);
        void DeleteCellsShifted(int row, int column, int rowCount, int columnCount, bool flag);
        void ResetDimensionOverride(int index, int count, bool flag);
        bool IsRowHidden(int index, bool flag);
        /// <summary>
        /// Hidden rows and columns as RangeSet values, the same type that ApplyAxisChange takes
        /// together with an EditKind.
        /// </summary>
        RangeSet HiddenRows { get; }
        RangeSet HiddenColumns { get; }
        /// <summary>
        /// Both size getters return the size plus an isCustom flag through an out parameter; each
        /// axis also has a Set and a SetRaw writer and an Update method over a start and count.
        /// </summary>
        double GetRowHeight(int index, out bool isCustom);
        void SetRowHeight(int index, double value);
        void SetRowHeightRaw(int index, double value);
        void UpdateRows(int row, int count);
        double GetColumnSize(int index, out bool isCustom);
        void SetColumnSize(int index, double value);
        void SetColumnSizeRaw(int index, double value);
        void UpdateColumns(int column, int count);
        bool HasRowHeight(int index);
        bool HasColumnSize(int index);
        bool IsRowVisible(int index);
        bool IsColumnVisible(int index);
        bool IsRowCollapsed(int index);
        bool IsColumnCollapsed(int index);
        void ResetRowHeight(int index);
        void ResetColumnSize(int index);
        void ApplyAxisChange(RangeSet indexes, bool flag, EditKind kind);
        /// <summary>
        /// Hiding comes in two forms per axis: a start index with a count, or a sequence of
        /// IndexSpan values.
        /// </summary>
        void SetColumnHidden(int index, int count, bool hidden);
        void SetColumnsHidden(IEnumerable<IndexSpan> spans, bool hidden);
        void SetRowHidden(int index, int count, bool hidden);
        void SetRowsHidden(IEnumerable<IndexSpan> spans, bool hidden);
        CellRange4 ToVisibleRange(CellRange4 range);
        CellRange4 ToVisibleRange(CellRange4 range, CellRange4 bounds);
        void ApplyAutoFitRows(IList<CellRange4> ranges, bool flag = false);
        /// <summary>
        /// Returns a pair of RangeMap values, doubles in Item1 and bools in Item2; ApplyAutoFitRows
        /// takes the same range list and flag default.
        /// </summary>
        Tuple<RangeMap<double>, RangeMap<bool>> MeasureAutoFitBounds(IList<CellRange4> ranges, bool flag = false);
        bool IsLockedForEdit();
        RangeMap<double> MeasureColumnWidths(IList<CellRange4> ranges);
        bool IsLockedForFormat();
        void ApplyStyle(CellRange4 range, int styleIndex, object style, bool flag);
        void ClearStyles(CellRange4 range, int styleIndex);
        void ClearStyles();
        void ApplyTheme(object theme);
        /// <summary>
        /// type defaults to UsedRangeType.All and map to null; GetUsedRangeIndices has the same
        /// type default.
        /// </summary>
        List<int> GetUsedRanges(UsedRangeType type = UsedRangeType.All, RangeMap<int> map = null);
        List<int> GetUsedRangeIndices(UsedRangeType type = UsedRangeType.All);
        IntervalList GetDrawingObjects();
        int CountValues(object value, bool flag = true);
        int ResolveFormat(int index, object format);

        /// <summary>
        /// bounds is a nullable CellRange4, and options defaults to UsedRangeOptions.Default (0).
        /// </summary>
        CellRange4 GetUsedRange(UsedRangeType type, CellRange4? bounds, UsedRangeOptions options = UsedRangeOptions.Default);

        int GetIndex(int row, int column);
        CellRange4 GetMergeRange(CellRange4 range);
        /// <summary>
        /// CopyTo and CopyToSheet share one signature, a target Workbook2 and an index, and both
        /// return a Worksheet4.
        /// </summary>
        Worksheet4 CopyTo(Workbook2 workbook, int index);
        Worksheet4 CopyToSheet(Workbook2 workbook, int index);


        string GetComment(int row, int column);

        void CopyImagesFrom(Worksheet4 source);


        string GetHyperlink(int row, int column);
        void CenterCell(CellRange4 range);
        void AddMerge(CellRange4 range);
        void UpdateCells(int row, int column, int rowCount, int columnCount, int value);
        void RefreshRangeStyles(IEnumerable<CellRange4> ranges);
        /// <summary>
        /// Adds a picture read from a stream, positioned by left and top and sized by width and
        /// height, all as doubles.
        /// </summary>
        void AddPicture(Stream stream, string name, double left, double top, double width, double height);
        /// <summary>
        /// These three size queries default flag to true; GetRowsHeight also takes an ExportFormat,
        /// as GetDefaultSize does.
        /// </summary>
        double GetColumnWidth(int index, bool flag = true);
        double GetRowsHeight(ExportFormat format, int index, int count, bool flag = true);
        double SumRowHeights(int index, int count, bool flag = true);
        object GetTable(int index);
        void BindTableColumn(string tableName, int index, string columnName);
        void BindTableColumns(string tableName, string source);
        string GetUniqueTableName(string name);
        /// <summary>
        /// Both copy helpers return a bool and take the source range, a target row and column, and
        /// an untyped target object.
        /// </summary>
        bool CopyFormatsAndColumnWidths(CellRange4 range, int row, int column, object target);
        bool CopyFormatsAndRowHeights(CellRange4 range, int row, int column, object target);
        bool IsVisible2 { get; set; }
        void RemoveTables(List<int> indexes);
        void AddStyleAt(IntervalList ranges, int styleIndex);
        void AddHyperlinkAt(IntervalList ranges, int index);
        void Recalculate();
    }

    /// <summary>
    /// A read-and-calculate subset of Worksheet4 with identical signatures, so a class implementing
    /// both can satisfy each member with one method. C# takes optional argument values from the
    /// type a call goes through, so these defaults must stay equal to Worksheet4's (GetValue's
    /// false and true, for instance) for a call to behave the same through either type.
    /// </summary>
    internal interface CalcContext3
    {
        Workbook2 Workbook { get; }
        object CellValues { get;  }
        object GetRangeValues(int row, int column, bool flag1 = true, bool flag2 = true, bool flag3 = true);
        int CountValues(object value, bool flag = true);
        string GetText(int row, int column);
        object GetValue(int row, int column, bool flag1 = false, bool flag2 = true);
        IFormulaValues CalculationOptions { get; }

        object Calculate(object formula, int row, int column, bool flag = false);

        IEnumerable<double> GetNumbers(IEnumerable<CellRange4> ranges);
        IEnumerable<object> GetRanges(IEnumerable<CellRange4> ranges, bool flag = false);
        object GetRawValue(int row, int column);
        object GetNumberOrDefault(int row, int column, double defaultValue);

    }
}
