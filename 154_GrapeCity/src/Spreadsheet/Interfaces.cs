using GrapeCity.CalcEngine;
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using GrapeCity.Spreadsheet.PivotTables;
using System.IO;
using GrapeCity.Spreadsheet.Data;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.Drawing;
using System.Linq;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Spreadsheet.Extensions;

#if !NETFRAMEWORK && !ngcore && !COREFX
using System.Runtime.CompilerServices;
#endif
#if COREFX
using GrapeCity.Spreadsheet.Util.Compatible;
#endif
#pragma warning disable 438
#pragma warning disable 1591

#nullable enable

namespace GrapeCity.Spreadsheet
{
    #region ReadOnly Object
    public interface IReadonlyArray<T>
    {
        int Length { get; }

        T this[int index] { get; }
    }

    #endregion

    #region Range And Cell

    public interface IRange
    {

        IRange Range(string cell1, string? cell2 = null);

        IRange Offset(Int32 rowOffset = 0, Int32 columnOffset = 0);

        bool Summary { get; }

        #region Create Table

        ITable CreateTable(Boolean includeHeaders, string? name = null, string? tableStyle = null);
                #endregion

        #region Data Table
        Boolean DataTable(string rowInput, string columnInput);
        Boolean DataTable(CellReference rowInput, CellReference columnInput);
        Boolean DataTable(IRange rowInput, IRange columnInput);
        #endregion
        #region Misc
        IRange MergeArea { get; }

        Boolean? HasFormula { get; }

        Boolean? HasSpill { get; }

        Boolean HasArray { get; }

        Boolean Clear(ManipulationOptions options = ManipulationOptions.All);

        Boolean Move(Int32 toRow, Int32 toColumn, ManipulationOptions options = ManipulationOptions.All);
        Boolean Move(IRange? destination = null, ManipulationOptions options = ManipulationOptions.All);
        Boolean Move(string? destination = null, ManipulationOptions options = ManipulationOptions.All);

        Boolean Copy(Int32 toRow, Int32 toColumn, ManipulationOptions options = ManipulationOptions.All);
        Boolean Copy(IRange destination, ManipulationOptions options = ManipulationOptions.All);
        Boolean Copy(string destination, ManipulationOptions options = ManipulationOptions.All);
        Boolean Copy(Boolean showUI = false, Boolean excludeHidden = false);

        Boolean Cut(Boolean showUI = false);

        IRange EntireColumn { get; }

        IRange EntireRow { get; }

        DisplayFormat DisplayFormat { get; }

        Boolean ApplyStyle(string styleName);

        Boolean ApplyStyle(BuiltInStyle style);

        void ApplyNumberFormat(NumberFormat numFmt);

        void ApplyStyleFormat(ref StyleFormat styleFormat);

        IRange CurrentArray { get; }

        IRange CurrentRegion { get; }

        Boolean? ShowDetail { get; set; }

        Boolean Group();

        Boolean Group(double? start, double? end, double? by, GrapeCity.Spreadsheet.PivotTables.PivotGroupPeriods[]? periods = null);

        Boolean Ungroup();

        int OutlineLevel { get; set; }

        Int64 Count { get; }

        IAreas Areas { get; }

        string Address(Boolean rowAbsolute, Boolean columnAbsolute, ReferenceStyle refStyle, Boolean external, CellReference? relativeTo, bool skipWorkbook = false);
        string Address(Boolean rowAbsolute, Boolean columnAbsolute, ReferenceStyle refStyle, Boolean external, string relativeTo);
        string Address(Boolean rowAbsolute = true, Boolean columnAbsolute = true, ReferenceStyle refStyle = ReferenceStyle.A1, Boolean external = false, IRange? relativeTo = null);

        IRange Cells { get; }

        Boolean AllowEdit { get; }

        IWorksheet Worksheet { get; }

        Int32 Column { get; }

        Int32 Row { get; }

        Int32 Column2 { get; }

        Int32 Row2 { get; }

        Int32 ColumnCount { get; }

        Int32 RowCount { get; }

        IRange Rows { get; }

        IRange Columns { get; }

        Boolean Hidden { get; set; }

        Int32 RowHeight { get; set; }

        Int32 ColumnWidth { get; set; }

        MergePolicy MergePolicy { get; set; }

        Boolean Resizable { get; set; }

        Boolean MergeCells { get; set; }

        void AutoFit(Boolean includeCustomSize = true, Boolean includeHidden = true);

        Boolean Merge(Boolean across = false, Boolean vertical = true, Boolean replace = false);

        void UnMerge();

        void Calculate();

        string Formula { get; set; }

        string Formula2 { get; set; }

        string FormulaR1C1 { get; set; }

        string Formula2R1C1 { get; set; }

        String FormulaArray { get; set; }

        IRange Dependents { get; }

        IRange DirectDependents { get; }

        IRange[] GetFullDependents();

        IRange Precedents { get; }

        IRange[] GetFullPrecedents(Boolean excludeUnlinkedWorksheet = true);

        IRange DirectPrecedents { get; }

        PageBreak PageBreak { get; set; }

        void Activate();

        void Select();

        object? Value { get; set; }

        object? FormattedValue { get; set; }

        string Text { get; set; }

        IStyle Style { get; set; }

        HorizontalAlignment HorizontalAlignment { get; set; }

        Int32 IndentLevel { get; set; }

        IInterior Interior { get; }

        IBorders Borders { get; }

        IFont Font { get; }

        Boolean Locked { get; set; }

        String NumberFormat { get; set; }

        Int32 Orientation { get; set; }

        Boolean ShrinkToFit { get; set; }

        VerticalAlignment VerticalAlignment { get; set; }

        Boolean WrapText { get; set; }

        IFormatConditions FormatConditions { get; }

        IValidation Validation { get; }

        IRange this[string reference] { get; }
        IRange this[int index] { get; }
        IRange this[int row, int column] { get; }
        IRange this[int row, int column, int row2, int column2] { get; }
        IRange this[Reference range] { get; }

        ITable Table { get; }

        GrapeCity.Spreadsheet.PivotTables.IPivotTable PivotTable { get; }

        IRange Find(object what, object? after = null, FindLookIn lookIn = FindLookIn.Values, LookAt lookAt = LookAt.Part, SearchOrder searchOrder = SearchOrder.Rows, SearchDirection searchDirection = SearchDirection.Next, bool matchCase = false);

        IRange? FindNext(object? after = null);

        IRange? FindPrevious(object? before = null);

        void Insert(InsertShiftDirection shift = InsertShiftDirection.Default, InsertFormatOrigin origin = InsertFormatOrigin.LeftOrAbove);

        void Delete(DeleteShiftDirection shift = DeleteShiftDirection.Default);

        void InsertIndent(Int32 insertAmount);

        Boolean? HasRichDataType { get; }

        IRange Resize(Int32 rowSize = 0, Int32 columnSize = 0);

        Int64 Height { get; }

        Int64 Left { get; }

        Int64 Top { get; }

        Int64 Width { get; }

        Boolean? UseStandardHeight { get; set; }

        Boolean? UseStandardWidth { get; set; }

        void ShowCard();

        void Show();

        IRange Next { get; }

        IRange Previous { get; }

        void FillDown();

        void FillLeft();

        void FillUp();

        void FillRight();

        void Dirty();

        void BorderAround(BorderLineStyle borderLine);

        void BorderAround(BorderLineStyle lineStyle, Color color);

        ICharacters Characters(int start = 0, int length = -1);

        IRange SpecialCells(SpecialCellType type, SpecialCellsValue value = SpecialCellsValue.All);

        ICamera CreateCamera();

        ActionResult<object> TextToColumns(
            int row = -1, int column = -1,
            TextParsingType dataType = TextParsingType.Delimited,
            TextQualifier textQualifier = TextQualifier.None,
            bool consecutiveDelimiter = false,
            bool tab = false,
            bool semicolon = false,
            bool comma = false,
            bool space = false,
            bool other = false,
            char otherChar = '\0',
            Tuple<int, ColumnDataType>[]? fieldInfo = null,
            char decimalSeparator = '\0',
            char thousandsSeparator = '\0',
            bool trailingMinusNumbers = false);

        ActionResult<object> TextToColumns(
            IRange destination,
            TextParsingType dataType = TextParsingType.Delimited,
            TextQualifier textQualifier = TextQualifier.None,
            bool consecutiveDelimiter = false,
            bool tab = false,
            bool semicolon = false,
            bool comma = false,
            bool space = false,
            bool other = false,
            char otherChar = '\0',
            Tuple<int, ColumnDataType>[]? fieldInfo = null,
            char decimalSeparator = '\0',
            char thousandsSeparator = '\0',
            bool trailingMinusNumbers = false);

        ActionResult<object> TextToColumns(
            string destination,
            TextParsingType dataType = TextParsingType.Delimited,
            TextQualifier textQualifier = TextQualifier.None,
            bool consecutiveDelimiter = false,
            bool tab = false,
            bool semicolon = false,
            bool comma = false,
            bool space = false,
            bool other = false,
            char otherChar = '\0',
            Tuple<int, ColumnDataType>[]? fieldInfo = null,
            char decimalSeparator = '\0',
            char thousandsSeparator = '\0',
            bool trailingMinusNumbers = false);

        int RemoveDuplicates(int[]? columns = null, YesNoGuess header = YesNoGuess.No);

        IRange End(Direction direction, bool includeHidden = false);

        void PasteSpecial(PasteType paste, PasteSpecialOperation operation, bool skipBlanks = false, bool transpose = false);
        GrapeCity.CalcEngine.CellImage InsertPictureInCell(string imagePath);
        GrapeCity.CalcEngine.CellImage InsertPictureInCell(Stream imageStream);
        void PastePictureInCell();

        GrapeCity.Spreadsheet.PivotTables.IPivotField PivotField { get; }

        GrapeCity.Spreadsheet.PivotTables.IPivotItem PivotItem { get; }

        GrapeCity.Spreadsheet.API.PivotTables.IPivotCell PivotCell { get; }

        Boolean AutoFilter(bool columnFilter = false, bool initColumns = true);
        Boolean AutoFilter(int columnIndex, Fill fillColor);
        Boolean AutoFilter(int columnIndex, Color color);
        Boolean AutoFilter(int columnIndex, DynamicFilterType dynamicType);
        Boolean AutoFilter(int columnIndex, CfIcon icon);
        Boolean AutoFilter(int columnIndex, object? criteria1 = null, AutoFilterOperator filterOperator = AutoFilterOperator.And, object? criteria2 = null);

        void Sort(
            string? key1 = null, SortOrder order1 = SortOrder.Ascending,
            string? key2 = null, SortType type = SortType.SortLabels, SortOrder order2 = SortOrder.Ascending,
            string? key3 = null, SortOrder order3 = SortOrder.Ascending,
            YesNoGuess header = YesNoGuess.No, bool matchCase = false,
            SortMethod sortMethod = SortMethod.PinYin,
            SortDataOption dataOption1 = SortDataOption.Normal, SortDataOption dataOption2 = SortDataOption.Normal, SortDataOption dataOption3 = SortDataOption.Normal);

        ISparklineGroups SparklineGroups { get; }

        void AutoFill(String destination, AutoFillType type = AutoFillType.FillCopy);

        void AutoFill(int row, int column, int row2, int column2, AutoFillType type = AutoFillType.FillCopy);

        IComment? Comment { get; }
        IComment AddComment(string? text = null);

        IComment AddComment(RichText text);

        ICommentThreaded AddCommentThreaded(string text);

        ICommentThreaded? CommentThreaded { get; }

        void ClearHyperlinks();

        IHyperlinks Hyperlinks { get; }

        ICellType? CellType { get; set; }

        object? Tag { get; set; }
        #endregion

        #region GoalSeek
        Boolean GoalSeek(Double goal, IRange changingCell, Boolean changeIfFound = false);
        Boolean GoalSeek(Double goal, string changingCell, Boolean changeIfFound = false);
        Boolean GoalSeek(Double goal, CellReference changingCell, Boolean changeIfFound = false);
        #endregion
    }

    public interface IRowHeader
    {
        int ColumnCount { get; set; }

        int RowCount { get; }

        IRange Cells { get; }

        bool Visible { get; set; }
    }

    #endregion

    #region Sheet

    public interface ISheet
    {

        WorksheetType Type { get; }

        void Activate();

        Int32 Index { get; }

        Boolean Delete();
        void Copy(int position);
        void Move(int position);

        String Name { get; set; }

        ISheet Next { get; }

        ISheet Previous { get; }

        IPageSetup PageSetup { get; }

        Boolean Unprotect(string password);
        Boolean Protect(string? password = null);

        Boolean ProtectDrawingObjects { get; }

        ProtectionMode ProtectionMode { get; }

        void Select(Boolean replace = false);

        SheetVisibility Visible { get; set; }

        Boolean SaveAs(Stream stream, GrapeCity.Spreadsheet.IO.FileFormat fileFormat = GrapeCity.Spreadsheet.IO.FileFormat.OpenXMLWorkbook, string? password = null, GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions options = GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions.None);
        Boolean SaveAs(String filename, GrapeCity.Spreadsheet.IO.FileFormat fileFormat = GrapeCity.Spreadsheet.IO.FileFormat.OpenXMLWorkbook, string? password = null, GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions options = GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions.None);

        IWorkbook Workbook { get; }

        IButtons Buttons { get; }

        IDropDowns DropDowns { get; }

        ICheckBoxes CheckBoxes { get; }

        ISpinners Spinners { get; }

        IListBoxes ListBoxes { get; }

        IOptionButtons OptionButtons { get; }

        IGroupBoxes GroupBoxes { get; }

        ILabels Labels { get; }

        IScrollBars ScrollBars { get; }

        Color TabColor { get; set; }

        ISheetView View { get; }
    }

    public interface ISheets : IEnumerable<ISheet>
    {
        Int32 Count { get; }

        Boolean Delete();

        void Copy(int position);

        ISheet this[int index] { get; }

        ISheet this[String name] { get; }

        ISheets this[params int[] indexes] { get; }

        ISheets this[params String[] names] { get; }

        IWorkbookSet WorkbookSet { get; }

        void Select(Boolean replace = true);
    }

    public interface ISheetView
    {
        Boolean TabSelected { get; set; }

        Boolean ZoomToFit { get; set; }
    }
    #endregion

    #region Style
    public interface IStyle
    {
        void Delete();

        IBorders Borders { get; }

        Boolean BuiltIn { get; }

        IFont Font { get; }

        HorizontalAlignment HorizontalAlignment { get; set; }

        Boolean IncludeAlignment { get; set; }

        Boolean IncludeBorder { get; set; }

        Boolean IncludeFont { get; set; }

        Boolean IncludeNumber { get; set; }

        Boolean IncludePatterns { get; set; }

        Boolean IncludeProtection { get; set; }

        Int32 IndentLevel { get; set; }

        IInterior Interior { get; }

        Boolean Locked { get; set; }

        String Name { get; }

        String NumberFormat { get; set; }

        Int32 Orientation { get; set; }

        Boolean ShrinkToFit { get; set; }

        VerticalAlignment VerticalAlignment { get; set; }

        Boolean WrapText { get; set; }
    }

    internal interface IStyleCompositor
    {
        void Composite(Worksheet worksheet, int row, int column, ref StyleData aboveStyle);

        void CompositeFilterData(Worksheet worksheet, int row, int column, ref StyleData aboveStyle);
    }

    internal interface IStyleFormatCompositor
    {
        StyleFormat Composite(Worksheet worksheet, int row, int column);

        StyleFormat Composite(Worksheet worksheet, int row, int column, ref StyleData aboveStyle);

        void RemoveSimilarFontData(ref Font cellFormatFont, ref Font normalFont);

        void RemoveSimilarData(ref StyleFormat cellFormat, ref StyleFormat parentFormat);
    }

    public interface IStyles
    {
        Int32 Count { get; }

        IStyle this[Int32 index] { get; }

        IStyle this[String name] { get; }

        IStyle this[BuiltInStyle builtInStyle] { get; }

        IStyle Add(string name, string? duplicatedStyle = null);

        void Merge(IWorkbook workbook, YesNoCancel duplicate = YesNoCancel.Cancel);
    }

    #endregion

    #region Sort
    public interface ISort
    {
        void Apply();

        void SetRange(Reference rng);
        void SetRange(string rng);
        void SetRange(IRange rng);

        bool MatchCase { get; set; }

        SortOrientation Orientation { get; set; }

        IRange Rng { get; }

        ISortFields SortFields { get; }

        SortMethod SortMethod { get; set; }

        [DefaultValue(YesNoGuess.No)]
        YesNoGuess Header { get; set; }
    }

    public interface ISortComparer : IComparer<CellValue>
    {
        bool RequiresRawValue { get; }
    }

    public interface ISortField
    {
        void Delete();

        void ModifyKey(IRange key);
        void ModifyKey(Reference key);
        void ModifyKey(string key);
        void ModifyKey(int key);

        void SetIcon(CfIcon cfIcon);

        SortDataOption DataOption { get; set; }

        IRange Key { get; }

        SortOrder Order { get; set; }

        int Priority { get; set; }

        SortOn SortOn { get; set; }

        object? SortOnValue { get; set; }
    }

    public interface ISortFields
    {
        int Count { get; }

        ISortField this[int index] { get; }

        void Clear();

        ISortField Add(IRange key, SortOn sortOn = SortOn.Value, SortOrder order = SortOrder.Ascending, SortDataOption dataOption = SortDataOption.Normal);
        ISortField Add(string key, SortOn sortOn = SortOn.Value, SortOrder order = SortOrder.Ascending, SortDataOption dataOption = SortDataOption.Normal);
        ISortField Add(Reference key, SortOn sortOn = SortOn.Value, SortOrder order = SortOrder.Ascending, SortDataOption dataOption = SortDataOption.Normal);
        ISortField Add(int key, SortOn sortOn = SortOn.Value, SortOrder order = SortOrder.Ascending, SortDataOption dataOption = SortDataOption.Normal);
    }

    internal interface ISortOwner
    {
        Worksheet Worksheet { get; }

        Sort? Sort { get; set; }

        YesNoGuess DefaultSortHeader { get; }

        Reference SortingRange { get; }

        Reference Range { get; }
    }

    #endregion

    #region Sparkline
    public interface ISparkAxes
    {
        ISparkVerticalAxis Vertical { get; }

        ISparkHorizontalAxis Horizontal { get; }
    }

    public interface ISparkColor
    {
        Color Color { get; set; }

        Boolean Visible { get; set; }
    }

    public interface ISparkHorizontalAxis
    {
        Boolean RightToLeftPlotOrder { get; set; }

        Boolean IsDateAxis { get; set; }

        ISparkColor Axis { get; }
    }

    public interface ISparkPoints
    {
        ISparkColor Negative { get; }

        ISparkColor Markers { get; }

        ISparkColor Lowpoint { get; }

        ISparkColor Lastpoint { get; }

        ISparkColor Highpoint { get; }

        ISparkColor Firstpoint { get; }
    }

    public interface ISparkVerticalAxis
    {
        SparkScale MinScaleType { get; set; }

        SparkScale MaxScaleType { get; set; }

        Double CustomMinScaleValue { get; set; }

        Double CustomMaxScaleValue { get; set; }
    }

    public interface ISparkline
    {
        IRange Location { get; set; }

        String SourceData { get; set; }

        void ModifyLocation(String location);
        void ModifyLocation(Int32 row, Int32 column);
        void ModifySourceData(String sourceData);
    }

    public interface ISparklineGroup
    {
        SparklineRowCol PlotBy { get; set; }

        String DateRange { get; set; }

        Int32 Count { get; }

        ISparkline this[Int32 index] { get; }

        IRange Location { get; set; }

        String SourceData { get; set; }

        SparkType Type { get; set; }

        void ModifyLocation(Int32 row, Int32 column);
        void ModifyLocation(String location);
        void ModifySourceData(String sourceData);

        void Delete();

        void Modify(String location, String sourceData);

        void ModifyDateRange(String dateRange);

        ISparkAxes Axes { get; }

        DisplayBlanksAs DisplayBlanksAs { get; set; }

        Boolean DisplayHidden { get; set; }

        Double LineWeight { get; set; }

        ISparkPoints Points { get; }

        Color SeriesColor { get; set; }
    }

    public interface ISparklineGroups
    {
        Int32 Count { get; }

        ISparklineGroup this[Int32 index] { get; }

        ISparklineGroup Add(SparkType type, String sourceData);

        void Clear();

        void ClearGroups();

        Boolean Group(String location);
        Boolean Group(Int32 row, Int32 column);

        void Ungroup();
    }
    #endregion

    #region Spreadsheet
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISpreadsheet
    {
        int RowCount { get; }

        int ColumnCount { get; }

        object? GetValue(int row, int column);

        string GetFormula(int row, int column);

        bool SetValue(int row, int column, object? value);
        bool SetValue(int row, int column, int row2, int column2, object? value);

        ActionResult<object> SetFormula(int row, int column, int row2, int column2, string formula, bool autoFormatting = false);

        StyleFormat GetStyleFormat(int row, int column);

        void SetStyleFormat(int row, int column, int row2, int column2, StyleFormat styleFormat);

        ActionResult<object> Copy(int row, int column, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions options, IWorksheet? targetWorksheet = null);

        ActionResult<object> Move(int row, int column, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions options, IWorksheet? targetWorksheet = null);

        ActionResult<object> Swap(int row, int column, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions options);

        bool Clear(int row, int column, int rowCount, int columnCount, ManipulationOptions options);

        ActionResult<object> InsertColumns(int column, int count);

        ActionResult<object> RemoveColumns(int column, int count, bool notifyUI = true);

        ActionResult<object> InsertRows(int row, int count);

        ActionResult<object> RemoveRows(int row, int count, bool notifyUI = true);
    }
    #endregion

    #region Table

    public interface ITable
    {
        Boolean Active { get; }

        IAutoFilter AutoFilter { get; }

        String Comment { get; set; }

        IRange DataBodyRange { get; }

        void Delete(Boolean clearCells = true);

        IRange HeaderRowRange { get; }

        ITableColumns TableColumns { get; }

        ITableRows TableRows { get; }

        ITableStyle TableStyle { get; set; }

        String TableStyleName { get; set; }

        String Name { get; set; }

        IWorksheet Worksheet { get; }

        IRange Range { get; }

        Boolean ShowAutoFilter { get; set; }

        Boolean ShowAutoFilterDropDown { get; set; }

        Boolean ShowHeaders { get; set; }

        Boolean ShowTableStyleRowStripes { get; set; }

        Boolean ShowTableStyleLastColumn { get; set; }

        Boolean ShowTableStyleFirstColumn { get; set; }

        Boolean ShowTableStyleColumnStripes { get; set; }

        Boolean ShowTotals { get; set; }

        ISlicers Slicers { get; }

        ISort Sort { get; }

        IRange TotalsRowRange { get; }

        Boolean Resize(Int32 column, Int32 column2, int rowCount = -1);
        Boolean Resize(String range);
        Boolean Resize(IRange range);

        void Unlist();
        Boolean AutoGenerateColumns { get; set; }
        object? DataSource { get; set; }
        bool DataAllowAddNew { get; set; }
    }

    public interface ITableColumn
    {
        bool Delete(int count = 1);

        IRange DataBodyRange { get; }

        int Index { get; }

        string Name { get; set; }

        IRange Range { get; }

        IRange Total { get; }

        IRange Header { get; }

        TotalsCalculation TotalsCalculation { get; set; }

        string DataField { get; set; }

        ICellType? CellType { get; set; }
    }

    public interface ITableColumns
    {
        ITableColumn Add(int position = -1, int count = 1);

        int Count { get; }

        ITableColumn this[int index] { get; }

        ITableColumn this[string name] { get; }

        bool Move(int column, int toColumn, int count);
    }

    public interface ITableRow
    {
        bool Delete(int count = 1);

        int Index { get; }

        IRange Range { get; }

        bool InvalidData { get; }
    }

    public interface ITableRows
    {
        ITableRow Add(int position = -1, bool alwaysInsert = true, int count = 1);

        int Count { get; }

        ITableRow this[int index] { get; }

        bool Move(int row, int toRow, int count);

        bool MoveOut(int row, int count, bool moveDown = true);
    }

    public interface ITableStyle : ITableStyleElements
    {
        bool BuiltIn { get; }

        string Name { get; }

        string NameLocal { get; }

        bool ShowAsAvailablePivotTableStyle { get; set; }

        bool ShowAsAvailableSlicerStyle { get; set; }

        bool ShowAsAvailableTableStyle { get; set; }

        ITableStyleElements TableStyleElements { get; }

        void Delete();

        ITableStyle Duplicate(string? name = null);
    }

    public interface ITableStyleElement
    {
        IBorders Borders { get; }

        IInterior Interior { get; }

        IFont Font { get; }

        bool HasFormat { get; }

        int StripeSize { get; set; }

        void Clear();
    }

    public interface ITableStyleElements
    {
        int Count { get; }

        ITableStyleElement this[TableStyleElementType index] { get; }
    }

    public interface ITableStyles
    {
        Int32 Count { get; }

        ITableStyle Add(String name);

        ITableStyle this[String name] { get; }

        ITableStyle this[BuiltInTableStyles tableStyle] { get; }

        ITableStyle this[BuiltInSlicerStyles slicerStyle] { get; }

        ITableStyle this[BuiltInPivotStyles pivotStyle] { get; }

        ITableStyle this[Int32 index] { get; }

        Int32 CustomStyleStartIndex { get; }
    }

    public interface ITables
    {
        ITable Add(Int32 row, Int32 column, Int32 row2, Int32 column2, YesNoGuess tableHasHeaders = YesNoGuess.Guess, string? tableStyle = null, string? name = null);
        ITable Add(String srcRange, YesNoGuess tableHasHeaders = YesNoGuess.Guess, string? tableStyle = null, string? name = null);
        ITable Add(IRange srcRange, YesNoGuess tableHasHeaders = YesNoGuess.Guess, string? tableStyle = null, string? name = null);

        Int32 Count { get; }

        ITable this[String name] { get; }

        ITable this[Int32 index] { get; }
    }
    #endregion

    #region FormatConditions
    public interface ITop10 : IFormatCondition
    {
        bool Percent { get; set; }
        int Rank { get; set; }
        TopBottom TopBottom { get; set; }
    }

    public interface IUniqueValues : IFormatCondition
    {
        DupeUnique DupeUnique { get; set; }
    }
    #endregion

    #region Validation

    public interface IValidation
    {

        DataValidationType Type { get; }

        DataValidationOperator Operator { get; }

        Boolean IgnoreBlank { get; set; }

        Boolean InCellDropdown { get; set; }

        Boolean ShowError { get; set; }

        Boolean ShowInput { get; set; }

        String ErrorMessage { get; set; }

        DataValidationErrorStyle AlertStyle { get; }

        String ErrorTitle { get; set; }

        String InputMessage { get; set; }

        String InputTitle { get; set; }

        string Formula1 { get; }

        string Formula2 { get; }

        ImeMode ImeMode { get; set; }

        Boolean Value { get; }

        IValidation Add(
            DataValidationType type, 
            DataValidationErrorStyle errorStyle = DataValidationErrorStyle.Stop, 
            DataValidationOperator @operator = DataValidationOperator.Between, 
            string? formula1 = null, 
            string? formula2 = null);

        void Delete();

        IValidation Modify(
            DataValidationType type, 
            DataValidationErrorStyle errorStyle = DataValidationErrorStyle.Stop, 
            DataValidationOperator @operator = DataValidationOperator.Between, 
            string? formula1 = null, 
            string? formula2 = null);
    }
    #endregion
}
