/*
 * Declares the spreadsheet object model as interfaces, plus the enums their members take and
 * return. A workbook set reaches its workbook list, each workbook reaches its worksheets, sheets
 * and shared settings, and each worksheet exposes cells, ranges, its view, selection and value
 * setters. Nothing here carries behavior. The interfaces fix signatures, defaults and nullability
 * that callers bind to, and the enums fix the numbers that flag tests and casts read. Several
 * enums give one value more than one name, and some int-, long- or short-backed sets use the sign
 * bit, so members must be tested with bitwise AND rather than by ordering.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Nullability is part of the contract. ActiveChart, CircularReferences and DefaultSlicerStyle
    /// are declared nullable and may be null. ActiveSheet, Theme and every collection property are
    /// declared non-null, so implementations must keep those set.
    /// </summary>
    public interface IWorkbook
    {
        GrapeCity.CalcEngine.WorkbookCompatibility Compatibility { get; set; }
        /// <summary>
        /// Both ApplyTheme(Theme?) and ApplyTheme(string?) default their only argument to null, so
        /// ApplyTheme() and ApplyTheme(null) match both with neither better and do not compile.
        /// Callers pass a typed value, for example ApplyTheme((string?)null), to pick one.
        /// </summary>
        bool ApplyTheme(GrapeCity.Core.Theme? theme = null);
        bool ApplyTheme(string? filename = null);
        bool ApplyTheme(System.IO.Stream stream);
        void Calculate();
        void BreakLink(string name);
        void Close(bool saveChanges = false, string? filename = null);
        bool Protect(GrapeCity.Spreadsheet.WorkbookLocks locks, string? password = null);
        /// <summary>
        /// UpdateLink(string) has no default for name, so UpdateLink() binds to the string[]
        /// overload with names null. UpdateLink(null) matches string and string[] alike and needs a
        /// cast. The resolver receives the workbook and a sheet name, and its return type allows
        /// null.
        /// </summary>
        bool UpdateLink(string name, System.Func<GrapeCity.Spreadsheet.IWorkbook, string, GrapeCity.Spreadsheet.IWorksheet?>? missingWorksheetResolver = null);
        bool UpdateLink(string[]? names = null, System.Func<GrapeCity.Spreadsheet.IWorkbook, string, GrapeCity.Spreadsheet.IWorksheet?>? missingWorksheetResolver = null);
        bool Unprotect(string? password = null);
        /// <summary>
        /// Both SaveAs overloads default to FileFormat.OpenXMLWorkbook, a null password and a null
        /// export context, so the stream and file forms differ only in their target.
        /// </summary>
        bool SaveAs(System.IO.Stream stream, GrapeCity.Spreadsheet.IO.FileFormat fileFormat = GrapeCity.Spreadsheet.IO.FileFormat.OpenXMLWorkbook, string? password = null, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext? context = null);
        bool SaveAs(string filename, GrapeCity.Spreadsheet.IO.FileFormat fileFormat = GrapeCity.Spreadsheet.IO.FileFormat.OpenXMLWorkbook, string? password = null, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext? context = null);
        bool Save();
        GrapeCity.Spreadsheet.IWorksheet ActiveSheet { get; }
        GrapeCity.Spreadsheet.Charts.IChart? ActiveChart { get; }
        GrapeCity.Core.IDocumentProperties BuiltinDocumentProperties { get; }
        GrapeCity.Core.IDocumentProperties CustomDocumentProperties { get; }
        GrapeCity.Spreadsheet.IColorPalette Colors { get; set; }
        bool Date1904 { get; set; }
        GrapeCity.Spreadsheet.ITableStyle DefaultTableStyle { get; set; }
        GrapeCity.Spreadsheet.ITableStyle? DefaultSlicerStyle { get; set; }
        GrapeCity.Spreadsheet.ITableStyle DefaultPivotTableStyle { get; set; }
        string FullName { get; }
        string Name { get; set; }
        GrapeCity.Spreadsheet.INames Names { get; }
        string Path { get; }
        bool SaveLinkValues { get; set; }
        GrapeCity.Spreadsheet.IRange? CircularReferences { get; }
        GrapeCity.Spreadsheet.IWorksheets Worksheets { get; }
        GrapeCity.Spreadsheet.ISheets Sheets { get; }
        GrapeCity.Spreadsheet.Charts.ICharts Charts { get; }
        GrapeCity.Spreadsheet.IStyles Styles { get; }
        GrapeCity.Spreadsheet.ITableStyles TableStyles { get; }
        GrapeCity.Core.Theme Theme { get; set; }
        GrapeCity.Spreadsheet.UpdateLinks UpdateLinks { get; set; }
        string[] LinkSources { get; }
        bool ProtectStructure { get; }
        bool ProtectWindows { get; }
        GrapeCity.Spreadsheet.IWorkbookSet WorkbookSet { get; }
        GrapeCity.Spreadsheet.Slicers.ISlicerCaches SlicerCaches { get; }
        /// <summary>
        /// DefaultValue(true) is metadata that designers and serializers read to decide whether a
        /// value differs from its default. It does not initialize the property, so implementations
        /// must start these three properties at true themselves to agree with it.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        bool ShowHorizontalScroll { get; set; }
        [System.ComponentModel.DefaultValue(true)]
        bool ShowSheetTabs { get; set; }
        [System.ComponentModel.DefaultValue(true)]
        bool ShowVerticalScroll { get; set; }
        GrapeCity.Spreadsheet.PivotTables.IPivotCaches PivotCaches { get; }
        GrapeCity.Spreadsheet.Features Features { get; }
        GrapeCity.Spreadsheet.ISheets SelectedSheets { get; }
        void ConvertComments();
        /// <summary>
        /// The events are declared nullable because no handler may be attached, so raising one
        /// needs a null check or ?.Invoke.
        /// </summary>
        event System.EventHandler<GrapeCity.Spreadsheet.CellClickEventArgs>? SheetCellClick;
        event System.EventHandler<GrapeCity.Spreadsheet.SelectionChangeEventArgs>? SheetSelectionChange;
        event System.EventHandler<GrapeCity.Spreadsheet.SheetActivateEventArgs>? SheetActivate;
        event System.EventHandler<GrapeCity.Spreadsheet.BeforeDoubleClickEventArgs>? SheetBeforeDoubleClick;
    }
    /// <summary>
    /// Declares at set level what is not repeated per workbook: default behaviors, the calculation
    /// engine, culture, user name, cut/copy mode and the color, UI, command and language managers,
    /// next to the Workbooks list.
    /// </summary>
    public interface IWorkbookSet
    {
        GrapeCity.Spreadsheet.Behaviors DefaultBehaviors { get; set; }
        GrapeCity.Spreadsheet.CalculationEngine CalculationEngine { get; }
        GrapeCity.Spreadsheet.IWorkbooks Workbooks { get; }
        GrapeCity.Spreadsheet.CutCopyMode CutCopyMode { get; set; }
        string UserName { get; set; }
        void BeginUpdate();
        void EndUpdate();
        System.Globalization.CultureInfo Culture { get; }
        GrapeCity.Spreadsheet.ColorManager ColorManager { get; }
        GrapeCity.Spreadsheet.UI.UIManager UIManager { get; }
        GrapeCity.Spreadsheet.Commands.CommandManager CommandManager { get; }
        GrapeCity.Spreadsheet.Localization.LanguagePackage LanguagePackage { get; set; }
        void Calculate();
        event System.EventHandler<GrapeCity.Spreadsheet.CellValueChangedEventArgs>? CellValueChanged;
        void InitializeBatching();
        void TerminateBatching();
    }
    /// <summary>
    /// The int indexer is declared non-null and the string indexer nullable, so a lookup by name
    /// needs a null check before use.
    /// </summary>
    public interface IWorkbooks : System.Collections.Generic.IEnumerable<GrapeCity.Spreadsheet.IWorkbook>, System.Collections.IEnumerable
    {
        int Count { get; }
        GrapeCity.Spreadsheet.IWorkbook this[int index] { get; }
        GrapeCity.Spreadsheet.IWorkbook? this[string name] { get; }
        /// <summary>
        /// Typed as the concrete, nullable WorkbookSet class, unlike IWorksheets.WorkbookSet, which
        /// is the non-null IWorkbookSet interface. Code that reaches the set from a workbook list
        /// must handle null.
        /// </summary>
        GrapeCity.Spreadsheet.WorkbookSet? WorkbookSet { get; }
        /// <summary>
        /// Add(string?) returns the new workbook and Add(IWorkbook) returns bool. Add() binds to
        /// this overload because the other has no default, while Add(null) matches both and needs a
        /// cast.
        /// </summary>
        GrapeCity.Spreadsheet.IWorkbook Add(string? name = null);
        bool Add(GrapeCity.Spreadsheet.IWorkbook workbook);
        GrapeCity.Spreadsheet.IWorkbook? Open(string filename, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext? context = null);
        /// <summary>
        /// Only the stream overload takes closing, with a default of true. The file overload and
        /// the OpenXML pair below have no such option.
        /// </summary>
        GrapeCity.Spreadsheet.IWorkbook? Open(System.IO.Stream stream, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext? context = null, bool closing = true);
        GrapeCity.Spreadsheet.IWorkbook? OpenXML(string filename);
        GrapeCity.Spreadsheet.IWorkbook? OpenXML(System.IO.Stream stream);
    }
    public interface IWorksheet : GrapeCity.Spreadsheet.ISheet
    {
        GrapeCity.Spreadsheet.WorksheetSubType SubType { get; }
        GrapeCity.Spreadsheet.IWorksheet Owner { get; }
        int Index { get; }
        GrapeCity.Spreadsheet.Behaviors Behaviors { get; set; }
        GrapeCity.Spreadsheet.IRange Cells { get; }
        GrapeCity.Spreadsheet.IRange Columns { get; }
        GrapeCity.Spreadsheet.IRange Rows { get; }
        GrapeCity.Spreadsheet.IRange? CircularReference { get; }
        GrapeCity.Spreadsheet.IRange? CircularReferences { get; }
        GrapeCity.Spreadsheet.ITables Tables { get; }
        GrapeCity.Spreadsheet.Drawing.IShapes Shapes { get; }
        GrapeCity.Spreadsheet.Drawing.IPictures Pictures { get; }
        GrapeCity.Spreadsheet.Slicers.ISlicers Slicers { get; }
        GrapeCity.Spreadsheet.Charts.IChartObjects ChartObjects { get; }
        GrapeCity.Spreadsheet.ISort Sort { get; }
        GrapeCity.Spreadsheet.IAutoFilter AutoFilter { get; }
        bool AutoFilterMode { get; set; }
        int RowCount { get; set; }
        int ColumnCount { get; set; }
        GrapeCity.Spreadsheet.IOutline Outline { get; }
        GrapeCity.Spreadsheet.IWorksheetStyles Styles { get; }
        GrapeCity.Spreadsheet.INames Names { get; }
        /// <summary>
        /// Range("A1") and Range("A1", "B2") bind to the string overload. Range() with no arguments
        /// binds to the params form with an empty Reference array, because cell1 has no default.
        /// </summary>
        GrapeCity.Spreadsheet.IRange Range(string cell1, string? cell2 = null);
        GrapeCity.Spreadsheet.IRange Range(params GrapeCity.Spreadsheet.Reference[] references);
        GrapeCity.Spreadsheet.IRange UsedRange { get; }
        GrapeCity.Spreadsheet.IProtection Protection { get; }
        int StandardWidth { get; set; }
        int StandardHeight { get; set; }
        GrapeCity.Spreadsheet.EnableSelection EnableSelection { get; set; }
        GrapeCity.Spreadsheet.IWorksheetView View { get; }
        bool Protect(GrapeCity.Spreadsheet.WorksheetLocks locks, string? password = null);
        /// <summary>
        /// The insert and remove calls take a start index and a count, and they return
        /// ActionResult&lt;object?&gt; rather than bool, so their outcome is read from that result.
        /// </summary>
        GrapeCity.Spreadsheet.ActionResult<object?> RemoveColumns(int column, int count);
        GrapeCity.Spreadsheet.ActionResult<object?> RemoveRows(int row, int count);
        GrapeCity.Spreadsheet.ActionResult<object?> InsertColumns(int column, int count);
        GrapeCity.Spreadsheet.ActionResult<object?> InsertRows(int row, int count);
        object? GetValue(int row, int column);
        /// <summary>
        /// SetValue's overload follows the static type of the value. SetValue(0, 0, 5) takes the
        /// int overload and 5L the long one, while a char such as 'A' converts best to int and
        /// arrives as 65. SetValue(r, c, null) matches object?, string? and object?[,] with none
        /// better, so it needs a cast such as (string?)null.
        /// </summary>
        bool SetValue(int row, int column, bool value);
        bool SetValue(int row, int column, byte value);
        bool SetValue(int row, int column, GrapeCity.CalcEngine.CalcError value);
        bool SetValue(int row, int column, System.DateTime value);
        bool SetValue(int row, int column, decimal value);
        bool SetValue(int row, int column, double value);
        bool SetValue(int row, int column, float value);
        bool SetValue(int row, int column, int value);
        bool SetValue(int row, int column, long value);
        bool SetValue(int row, int column, object? value);
        /// <summary>
        /// An int[,] cannot be passed as object?[,], because array covariance does not cover value
        /// types. Such an array binds to SetValue&lt;T&gt; instead. The four-argument forms add
        /// vertical.
        /// </summary>
        bool SetValue(int row, int column, object?[,] values);
        bool SetValue(int row, int column, object?[,] values, bool vertical);
        void SetValue(int row, int column, ref GrapeCity.CalcEngine.CellValue cellValue);
        bool SetValue(int row, int column, short value);
        bool SetValue(int row, int column, string? value);
        bool SetValue<T>(int row, int column, T[,] values);
        bool SetValue<T>(int row, int column, T[,] values, bool vertical);
        /// <summary>
        /// The five-argument overloads take a second corner (row2, column2) and one value.
        /// SetValue(0, 0, 9, 2, 1) binds to the int version because all five arguments are int.
        /// </summary>
        bool SetValue(int row, int column, int row2, int column2, bool value);
        bool SetValue(int row, int column, int row2, int column2, GrapeCity.CalcEngine.CalcError value);
        bool SetValue(int row, int column, int row2, int column2, System.DateTime value);
        bool SetValue(int row, int column, int row2, int column2, double value);
        bool SetValue(int row, int column, int row2, int column2, int value);
        bool SetValue(int row, int column, int row2, int column2, object? value);
        bool SetValue(int row, int column, int row2, int column2, string? value);
        void Calculate();
        void CircleInvalid();
        /// <summary>
        /// This overload takes a cap and returns the circled cells as CellReference[], whereas the
        /// parameterless form returns nothing.
        /// </summary>
        GrapeCity.Spreadsheet.CellReference[] CircleInvalid(int maximumCells);
        void ClearCircles();
        /// <summary>
        /// Paste(string?) has no default for destination, so Paste() binds to this IRange?
        /// overload. Paste(null) matches both and needs a cast.
        /// </summary>
        void Paste(GrapeCity.Spreadsheet.IRange? destination = null, bool link = false);
        void Paste(string? destination, bool link = false);
        /// <summary>
        /// The file overload may leave contentType null, but the stream overload has no default for
        /// it.
        /// </summary>
        void SetBackgroundPicture(string filename, string? contentType = null);
        void SetBackgroundPicture(System.IO.Stream imageStream, string contentType);
        bool DisplayPageBreaks { get; set; }
        GrapeCity.Spreadsheet.IRowHeader RowHeader { get; }
        GrapeCity.Spreadsheet.IColumnHeader ColumnHeader { get; }
        GrapeCity.Spreadsheet.IColumnFooter ColumnFooter { get; }
        GrapeCity.Spreadsheet.IDataManager DataManager { get; }
        GrapeCity.Spreadsheet.IRange Selection { get; }
        GrapeCity.Spreadsheet.IRange ActiveCell { get; }
        GrapeCity.Spreadsheet.WorksheetOptions Options { get; }
        bool AutoUpdateFilter { get; set; }
        GrapeCity.Core.ICustomProperties CustomProperties { get; }
        /// <summary>
        /// The toggles take params arrays, so TogglePinnedRows(3) and TogglePinnedRows(3, 5) both
        /// compile, and TogglePinnedRows() passes an empty array. GetPinnedRows and
        /// GetPinnedColumns return int arrays.
        /// </summary>
        void TogglePinnedRows(params int[] rows);
        void TogglePinnedColumns(params int[] columns);
        int[] GetPinnedRows();
        int[] GetPinnedColumns();
        GrapeCity.Spreadsheet.PivotTables.IPivotTables PivotTables { get; }
        GrapeCity.Spreadsheet.IPanes Panes { get; }
        GrapeCity.Spreadsheet.IComments Comments { get; }
        GrapeCity.Spreadsheet.ICommentsThreaded CommentsThreaded { get; }
        event System.EventHandler<GrapeCity.Spreadsheet.CellClickEventArgs>? CellClick;
        event System.EventHandler<GrapeCity.Spreadsheet.SelectionChangeEventArgs>? SelectionChange;
        event System.EventHandler<GrapeCity.Spreadsheet.BeforeDoubleClickEventArgs>? BeforeDoubleClick;
        GrapeCity.Spreadsheet.IHyperlinks Hyperlinks { get; }
    }
    public interface IWorksheetStyles
    {
        GrapeCity.Spreadsheet.IAlternatingStyles AlternatingRows { get; }
        GrapeCity.Spreadsheet.IAlternatingStyles AlternatingColumns { get; }
    }
    public interface IWorksheetView : GrapeCity.Spreadsheet.ISheetView
    {
        int ZoomScale { get; set; }
        bool FreezePanes { get; set; }
        int SplitRow { get; set; }
        int SplitColumn { get; set; }
        bool DisplayFormulas { get; set; }
        bool DisplayZeros { get; set; }
        double SplitHorizontal { get; set; }
        double SplitVertical { get; set; }
        int GridlineColorIndex { get; set; }
        bool DisplayHeadings { get; set; }
        bool DefaultGridlineColor { get; set; }
        bool DisplayGridlines { get; set; }
        bool DisplayOutline { get; set; }
        bool Split { get; set; }
        /// <summary>
        /// Selections are given as two corners (row, column, row2, column2). SelectionCount and
        /// GetSelection(index) read them back one at a time.
        /// </summary>
        void AddSelection(int row, int column, int row2, int column2);
        void ClearSelections();
        bool Deselect(int row, int column, int row2, int column2);
        int SelectionCount { get; }
        GrapeCity.Spreadsheet.Reference GetSelection(int index);
        void ModifySelection(int row, int column, int row2, int column2);
        void SetActiveCell(int row, int column);
        /// <summary>
        /// Both coordinates come back through out parameters, for example view.GetActiveCell(out
        /// var r, out var c).
        /// </summary>
        void GetActiveCell(out int activeRow, out int activeColumn);
    }
    /// <summary>
    /// worksheets[0] binds to the int indexer, because a normal form beats a params expansion, and
    /// returns one sheet. worksheets[0, 2] binds to the params int[] indexer and returns another
    /// IWorksheets. Names work the same way, and only the single-name lookup is nullable.
    /// </summary>
    public interface IWorksheets : System.Collections.Generic.IEnumerable<GrapeCity.Spreadsheet.IWorksheet>, System.Collections.IEnumerable
    {
        int Count { get; }
        GrapeCity.Spreadsheet.IWorksheet this[int index] { get; }
        GrapeCity.Spreadsheet.IWorksheet? this[string name] { get; }
        GrapeCity.Spreadsheet.IWorksheets this[params int[] indexes] { get; }
        GrapeCity.Spreadsheet.IWorksheets this[params string[] names] { get; }
        GrapeCity.Spreadsheet.IWorkbookSet WorkbookSet { get; }
        /// <summary>
        /// insertAt defaults to -1, which is not a valid index, so Add() and Add("Data") pass no
        /// position of their own.
        /// </summary>
        GrapeCity.Spreadsheet.IWorksheet Add(string? worksheetName = null, int insertAt = -1);
        /// <summary>
        /// Select, Delete, Copy and Move take no sheet argument, so they act on the collection they
        /// are called on, such as one returned by the params indexers.
        /// </summary>
        void Select(bool replace = true);
        bool Delete();
        void Copy(int position);
        void Move(int position);
    }
    /// <summary>
    /// Stored as a byte. NoIcons is 0, so default(IconSetType) is NoIcons, and Custom (21) is the
    /// highest value.
    /// </summary>
    public enum IconSetType : byte
    {
        NoIcons = 0,
        ThreeArrows = 1,
        ThreeArrowsGray = 2,
        ThreeFlags = 3,
        ThreeTrafficLights1 = 4,
        ThreeTrafficLights2 = 5,
        ThreeSigns = 6,
        ThreeSymbols = 7,
        ThreeSymbols2 = 8,
        FourArrows = 9,
        FourArrowsGray = 10,
        FourRedToBlack = 11,
        FourRating = 12,
        FourTrafficLights = 13,
        FiveArrows = 14,
        FiveArrowsGray = 15,
        FiveRating = 16,
        FiveQuarters = 17,
        ThreeStars = 18,
        ThreeTriangles = 19,
        FiveBoxes = 20,
        Custom = 21,
    }
    public enum ImeMode : byte
    {
        NoControl = 0,
        On = 1,
        Off = 2,
        Disabled = 3,
        Hiragana = 4,
        FullKatakana = 5,
        HalfKatakana = 6,
        FullAlpha = 7,
        HalfAlpha = 8,
        FullHangul = 9,
        HalfHangul = 10,
    }
    public enum InsertFormatOrigin
    {
        LeftOrAbove = 0,
        RightOrBelow = 1,
        /// <summary>No formats copied (Worksheet.FillCells copies contents only; the next free number).</summary>
        None = 2,
    }
    /// <summary>
    /// Default is -1, so default(InsertShiftDirection) is ShiftDown (0), not Default.
    /// </summary>
    public enum InsertShiftDirection
    {
        /// <summary>
        /// No direction: whole rows or whole columns by the range's shape.
        /// </summary>
        Default = -1,
        ShiftDown = 0,
        ShiftToRight = 1,
        EntireRow = 2,
        EntireColumn = 3,
    }
    public enum LookAt : byte
    {
        Part = 0,
        Whole = 1,
        Begin = 2,
        End = 3,
    }
    /// <summary>
    /// A long-backed flag set. Bits 0 to 10 are what All (2047) covers, and the higher bits up to
    /// 63 are further options. Many members share a value with another name, so Enum.ToString on
    /// such a value may print either name.
    /// </summary>
    [System.Flags]
    public enum ManipulationOptions : long
    {
        Values = 1,
        Formulas = 2,
        /// <summary>
        /// Contents (3) is Values | Formulas. A test for it must compare the masked value with 3:
        /// (x &amp; Contents) != 0 is already true when only Values is set.
        /// </summary>
        Contents = 3,
        Comments = 4,
        // The ribbon's name for the value above.
        Notes = Comments,
        // The ribbon's names: clearing hyperlinks clears this bit.
        RemoveHyperlink = Hyperlinks,
        /// <summary>
        /// Bits 8, 256, 512, 1024 and 0x2000000 are BaseManipulationOptions' Hyperlinks, Shape,
        /// DataValidation, Sparkline and IncludeHeaders (the commands cast between the two enums;
        /// PasteType.Validation pastes 0x200). Bits 0x800-0x8000 are BaseManipulationOptions'.
        /// </summary>
        Hyperlinks = 8,
        /// <summary>
        /// Formats (240) is 16 | 32 | 64 | 128, so it covers Formatting, NumberFormats,
        /// ConditionalFormatting and bit 128, which has no name in this enum.
        /// </summary>
        Formatting = 16,
        NumberFormats = 32,
        ConditionalFormatting = 64,
        ConditionFormats = ConditionalFormatting,
        Shapes = 256,
        Validations = 512,
        SparklineGroups = 1024,
        /// <summary>
        /// Merge (0x800, or 2048) lies just above All (2047), so All does not include it: All &amp;
        /// Merge is 0. The same holds for Tables and every higher bit.
        /// </summary>
        Merge = 0x800,
        MergedCells = Merge,
        Tables = 0x4000,
        ColumnWidth = 0x10000,
        ColumnWidths = ColumnWidth,
        RowHeight = 0x20000,
        RowHeights = RowHeight,
        AutoRowHeight = 0x40000,
        IsByRow = 0x100000,
        IncludeHeadersInternal = 0x2000000,
        Content = Contents,
        CellContent = Contents,
        Format = Formats,
        MergeCells = Merge,
        /// <summary>
        /// Bits 32 and up: the names callers use, in order of use (no file shows their numbers).
        /// Bits 47, 48 and 58-61 are BaseManipulationOptions' own (FromCut, PasteValues, NoAdjust,
        /// MergeFormulas, DontMergeConditionalFormats, Borders); Style is bit 43 in both.
        /// </summary>
        CellTag = 0x100000000L,
        RowSizing = 0x200000000L,
        RowPageBreak = 0x400000000L,
        RowStyle = 0x800000000L,
        RowVisibility = 0x1000000000L,
        ColumnSizing = 0x2000000000L,
        ColumnPageBreak = 0x4000000000L,
        ColumnStyle = 0x8000000000L,
        ColumnVisibility = 0x10000000000L,
        ReferenceLines = 0x20000000000L,
        RecordAndErace = 0x40000000000L,
        /// <summary>
        /// Style is 0x80000000000, which is bit 43, and Styles and CellStyle carry the same value.
        /// </summary>
        Style = 0x80000000000L,
        Styles = Style,
        CellStyle = Style,
        RemoveIfEmpty = 0x100000000000L,
        Pastes = 0x200000000000L,
        AllDependencies = 0x400000000000L,
        ValidatePivotTable = 0x2000000000000L,
        UndoRedoManagement = 0x4000000000000L,
        StyleNumberFormats = 0x8000000000000L,
        SheetMoveOrCopy = 0x10000000000000L,
        NoConvertFormulaToValue = 0x20000000000000L,
        DontBreakGroup = 0x40000000000000L,
        ClearBeforePasting = 0x80000000000000L,
        SkipHiddenRow = 0x100000000000000L,
        PreserveMergedCells = 0x200000000000000L,
        CrossingBorders = 0x4000000000000000L,
        /// <summary>
        /// LinkingCells is bit 63, the sign bit, so its value is long.MinValue and any set holding
        /// it is negative. Ordering such sets by size puts them below all others, so membership is
        /// tested with (x &amp; LinkingCells) != 0.
        /// </summary>
        LinkingCells = unchecked((long)0x8000000000000000UL),
        // No bit is left for the names below (R0): each is set by Worksheet.cs's AllManipulationOptions
        // (a const read by no file), or read by Worksheet.Transpose's width/height split and set by no file:
        // 0 reads as a bit never set.
        RecalculateDependents = 0,
        NotifyChangingCurrentCell = 0,
        NotifyChangingSelection = 0,
        ThrowOnReadOnlyCell = 0,
        Cells = 0,
        LockedCells = 0,
        ProtectRows = 0,
        ProtectColumns = 0,
        ProtectWorksheet = 0,
        MissedColumnWidths = 0,
        MissedRowHeights = 0,
        // The ribbon's clear-formats button (Styles | BackColor | ForeColor | Border): colors are part of the style (no bit
        // left); Border is BaseManipulationOptions' Borders bit (the commands cast between the two enums).
        BackColor = 0,
        ForeColor = 0,
        /// <summary>
        /// Border is bit 61, beside CrossingBorders (bit 62) and LinkingCells (bit 63).
        /// </summary>
        Border = 0x2000000000000000L,
        /// <summary>
        /// The fill series' two parts (ContentSeries.SetFillItem): the value with its number format,
        /// and the other options it copies from the source cell.
        /// </summary>
        ValuesAndNumberFormats = Values | NumberFormats,
        /// <summary>
        /// AdditionalOptions is 2047 &amp; ~33 = 2014, every bit of All except Values and
        /// NumberFormats. ValuesAndNumberFormats | AdditionalOptions therefore gives back All. The
        /// reference to All before its declaration is legal.
        /// </summary>
        AdditionalOptions = All & ~ValuesAndNumberFormats,
        Formats = 240,
        /// <summary>
        /// All is 2047, bits 0 through 10 (bit 7 is BaseManipulationOptions.CellType).
        /// </summary>
        All = 2047,
    }
    public enum MergePolicy : byte
    {
        None = 0,
        Always = 1,
        Restricted = 2,
    }
    internal enum MultithreadedMode
    {
        Automatic = 0,
        Manual = 1,
        Disabled = 2,
    }
    /// <summary>
    /// A byte of flags. A built-in style that is also hidden is BuiltIn | Hidden = 3, and adding
    /// BuiltInCustomized makes 7.
    /// </summary>
    [System.Flags]
    internal enum NamedStyleDataState : byte
    {
        None = 0,
        BuiltIn = 1,
        Hidden = 2,
        BuiltInCustomized = 4,
    }
    public enum NewRowPosition
    {
        Bottom = 0,
        Top = 1,
        None = 2,
    }
    public enum NumberFormatConvertMode
    {
        None = 0,
        Invariant = 1,
        Current = 2,
    }
    /// <summary>
    /// Values start at 1, so default(Operator) is 0, which has no name in this enum.
    /// </summary>
    public enum Operator
    {
        Between = 1,
        NotBetween = 2,
        Equal = 3,
        DoesNotEqual = 4,
        GreaterThan = 5,
        LessThan = 6,
        GreaterThanOrEqual = 7,
        LessThanOrEqual = 8,
        ContainsText = 9,
        DoesNotContainsText = 10,
        BeginsWith = 11,
        EndsWith = 12,
        DuplicateValues = 13,
        UniqueValues = 14,
    }
    internal enum OutlineAction
    {
        Add = 0,
        Remove = 1,
        Clear = 2,
        ExpandCollapse = 3,
        ShowLevel = 4,
    }
    /// <summary>
    /// Value 2 has no name, since SummaryBelow is 4 and SummaryRight is 8. Both summaries with
    /// automatic styles is 1 | 4 | 8 = 13.
    /// </summary>
    [System.Flags]
    internal enum OutlineOptions
    {
        None = 0,
        AutomaticStyles = 1,
        SummaryBelow = 4,
        SummaryRight = 8,
    }
    /// <summary>
    /// Every member after None is a single bit, so one value can hold Manual | Specified1 = 3, and
    /// None (0) means no bit is set.
    /// </summary>
    public enum PageBreak : byte
    {
        None = 0,
        Manual = 1,
        // The next free bits, by the callers' names (Break's pivot-created mask; the reader's pt attribute).
        Specified1 = 2,
        Specified2 = 4,
        PageBreakPreview = 8,
    }
    /// <summary>
    /// Add through Subtract are read as numbers, not bits: Multiply (3) equals Add | Divide, so the
    /// arithmetic choice occupies the low three bits by value. ShapePaste (8) and the values above
    /// it are single bits. Without [Flags], ToString of a combination such as Add | Transpose
    /// prints the number 536870913 rather than names.
    /// </summary>
    public enum PasteSpecialOperation
    {
        None = 0,
        Add = 1,
        Divide = 2,
        Multiply = 3,
        Subtract = 4,
        ShapePaste = 8,
        CreateValues = 16,
        DynamicArrayFill = 32,
        ValuesLinked = 64,
        /// <summary>
        /// ClipboardPasteCommand's TRANSPOSE and SKIP_BLANKS.
        /// </summary>
        Transpose = 0x20000000,
        SkipBlanks = 0x40000000,
    }
    /// <summary>
    /// One choice per value, numbered 0 to 12 with no gaps and not meant to be combined.
    /// </summary>
    public enum PasteType
    {
        All = 0,
        AllExceptBorders = 1,
        AllMergingConditionalFormats = 2,
        AllUsingSourceTheme = 3,
        ColumnWidths = 4,
        Comments = 5,
        Formats = 6,
        Formulas = 7,
        FormulasAndNumberFormats = 8,
        Validation = 9,
        Values = 10,
        ValuesAndNumberFormats = 11,
        ValuesAndSourceFormats = 12,
    }
    public enum PastingExceededValues
    {
        Default = 0,
        Disabled = 1,
        Enabled = 2,
    }
    /// <summary>
    /// Backed by short so that it can hold Automatic (-4105) beside the small pattern numbers. The
    /// gradient kinds sit at 4000 and 4001, apart from the 0 to 22 range.
    /// </summary>
    public enum PatternType : short
    {
        None = 0,
        Solid = 1,
        MediumGray = 2,
        DarkGray = 3,
        LightGray = 4,
        DarkHorizontal = 5,
        DarkVertical = 6,
        DarkDown = 7,
        DarkUp = 8,
        DarkGrid = 9,
        DarkTrellis = 10,
        LightHorizontal = 11,
        LightVertical = 12,
        LightDown = 13,
        LightUp = 14,
        LightGrid = 15,
        LightTrellis = 16,
        Gray125 = 17,
        Gray0625 = 18,
        Unused0 = 19,
        Unused1 = 20,
        Unused2 = 21,
        Unused3 = 22,
        Automatic = -4105,
        LinearGradient = 4000,
        RectangularGradient = 4001,
    }
    public enum PredefinedNumberFormats
    {
        General = 0,
        Number = 1,
        Currency = 2,
        Accounting = 3,
        ShortDate = 4,
        LongDate = 5,
        Time = 6,
        Percentage = 7,
        Fraction = 8,
        Scientific = 9,
        Text = 10,
    }
    internal enum ProtectionAlgorithm : byte
    {
        None = 0,
        Legacy = 1,
        MD2 = 2,
        MD4 = 3,
        MD5 = 4,
        RIPEMD128 = 5,
        RIPEMD160 = 6,
        SHA1 = 7,
        SHA256 = 8,
        SHA384 = 9,
        SHA512 = 10,
        WHIRLPOOL = 11,
        Custom = 12,
    }
    /// <summary>
    /// None is 2, so default(ProtectionMode) is Protected (0), not None.
    /// </summary>
    public enum ProtectionMode
    {
        Protected = 0,
        PasswordProtected = 1,
        None = 2,
    }
    public enum ReferenceStyle
    {
        A1 = 0,
        R1C1 = 1,
    }
    public enum SearchDirection : byte
    {
        Next = 0,
        Previous = 1,
    }
    public enum SearchOrder : byte
    {
        Rows = 0,
        Columns = 1,
    }
    public enum SheetViewType : byte
    {
        Normal = 0,
        PageBreakPreview = 1,
        PageLayout = 2,
    }
    public enum SheetVisibility
    {
        Visible = 0,
        Hidden = 1,
        VeryHidden = 2,
    }
    public enum SortDataOption : byte
    {
        Normal = 0,
        TextAsNumbers = 1,
    }
    /// <summary>
    /// Stroke is 0 and therefore the default, even though PinYin is listed first.
    /// </summary>
    public enum SortMethod : byte
    {
        PinYin = 1,
        Stroke = 0,
    }
    public enum SortOn : byte
    {
        Value = 0,
        CellColor = 1,
        FontColor = 2,
        Icon = 3,
        // 046's names of the values above.
        SortOnValues = Value,
        SortOnFill = CellColor,
        SortOnFontColor = FontColor,
        SortOnIcon = Icon,
    }
    public enum SortOrder : byte
    {
        Ascending = 0,
        Descending = 1,
    }
    public enum SortOrientation : byte
    {
        Rows = 0,
        Columns = 1,
    }
    public enum SortType
    {
        SortLabels = 0,
        SortValues = 1,
    }
    public enum SparkScale : byte
    {
        Single = 0,
        Group = 1,
        Custom = 2,
    }
    public enum SparkType
    {
        Line = 0,
        Column = 1,
        ColumnStacked100 = 2,
    }
    public enum SparklineRowCol
    {
        None = 0,
        Rows = 1,
        Columns = 2,
    }
    /// <summary>
    /// The members mix small positive codes with negative ones, and none is 0, so
    /// default(SpecialCellType) has no name.
    /// </summary>
    public enum SpecialCellType
    {
        AllFormatConditions = -4172,
        AllValidation = -4174,
        Blanks = 4,
        Comments = -4144,
        Constants = 2,
        Formulas = -4123,
        LastCell = 11,
        SameFormatConditions = -4173,
        SameValidation = -4175,
        Visible = 12,
    }
    [System.Flags]
    public enum SpecialCellsValue
    {
        /// <summary>
        /// All is 31, the union of Numbers, TextValues, Logical, Unknown and Errors.
        /// </summary>
        All = 31,
        Errors = 16,
        Logical = 4,
        Numbers = 1,
        TextValues = 2,
        Unknown = 8,
    }
    [System.Flags]
    internal enum StyleDataState : byte
    {
        None = 0,
        PivotButton = 1,
        QuotePrefix = 2,
    }
    /// <summary>
    /// The bits are declared out of order: NumberFormat 1, Font 2, Alignment 4, Border 8, Fill 16
    /// and Protection 32, which together make All (63).
    /// </summary>
    [System.Flags]
    public enum StyleFormatApplyment : byte
    {
        None = 0,
        Alignment = 4,
        Border = 8,
        Fill = 16,
        Font = 2,
        NumberFormat = 1,
        Protection = 32,
        All = 63,
        /// <summary>
        /// The style holds an extended format (StyleData._extended); the next free bit.
        /// </summary>
        Extended = 64,
        /// <summary>
        /// Every applyment bit, Extended included (callers clear one bit through it).
        /// </summary>
        Mask = All | Extended,
    }
    /// <summary>
    /// All is its own bit (8), not the union of Fill, Font and CfIcon (7). All &amp; Fill is 0, so
    /// code that wants every kind has to test All on its own.
    /// </summary>
    [System.Flags]
    internal enum StyleType
    {
        Fill = 1,
        Font = 2,
        CfIcon = 4,
        All = 8,
    }
    public enum SummaryColumn
    {
        Left = 0,
        Right = 1,
    }
    public enum SummaryRow
    {
        Above = 0,
        Below = 1,
    }
    /// <summary>
    /// EditorBrowsable(Never) hides the enum from code completion in other assemblies, but code can
    /// still reference it.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public enum SupportedFeatures
    {
        Shape = 0,
    }
    /// <summary>
    /// The numbers match the internal TabularStyleElementType for the same element, for example
    /// ReportFilterLabels and PageFieldLabels at 1, FirstSubTotalColumn and SubtotalColumn1 at 15,
    /// and SelectedItemWithData at 30 in both. A numeric cast between the two enums therefore keeps
    /// the element. Members are declared out of numeric order.
    /// </summary>
    public enum TableStyleElementType
    {
        WholeTable = 0,
        FirstColumnStripe = 3,
        SecondColumnStripe = 4,
        FirstRowStripe = 5,
        SecondRowStripe = 6,
        LastColumn = 7,
        FirstColumn = 8,
        HeaderRow = 9,
        TotalRow = 10,
        FirstHeaderCell = 11,
        LastHeaderCell = 12,
        FirstTotalCell = 13,
        LastTotalCell = 14,
        UnselectedItemWithData = 28,
        SelectedItemWithData = 30,
        UnselectedItemWithNoData = 29,
        SelectedItemWithNoData = 31,
        HoveredUnselectedItemWithData = 32,
        HoveredSelectedItemWithData = 33,
        HoveredUnselectedItemWithNoData = 34,
        HoveredSelectedItemWithNoData = 35,
        ReportFilterLabels = 1,
        ReportFilterValues = 2,
        FirstSubTotalColumn = 15,
        SecondSubTotalColumn = 16,
        ThirdSubTotalColumn = 17,
        BlankRow = 18,
        FirstSubTotalRow = 19,
        SecondSubTotalRow = 20,
        ThirdSubTotalRow = 21,
        FirstSubheadingColumn = 22,
        SecondSubheadingColumn = 23,
        ThirdSubheadingColumn = 24,
        FirstSubheadingRow = 25,
        SecondSubheadingRow = 26,
        ThirdSubheadingRow = 27,
    }
    /// <summary>
    /// No member uses 1, and Table is 4 even though it is listed before Pivot (2).
    /// </summary>
    [System.Flags]
    internal enum TableStyleKind : byte
    {
        Table = 4,
        Pivot = 2,
        Slicer = 8,
        Timeline = 16,
    }
    /// <summary>
    /// First column with row stripes is 1 | 4 = 5. RowStripes is 4 even though it is declared after
    /// ColumnStripes (8).
    /// </summary>
    [System.Flags]
    public enum TableStyleSettings
    {
        None = 0,
        FirstColumn = 1,
        LastColumn = 2,
        ColumnStripes = 8,
        RowStripes = 4,
    }
    /// <summary>
    /// The value 1 has no name.
    /// </summary>
    public enum TableType
    {
        Worksheet = 0,
        Xml = 2,
        QueryTable = 3,
    }
    /// <summary>
    /// Each MAX_ name shares a value with the last element of its group: MAX_TABLE with
    /// LastTotalCell (14), MAX_PIVOT with RowSubheading3 (27), and MAX_SLICER (35) and MAX_TIMELINE
    /// (42) likewise. So 0 to MAX_TABLE spans the table elements, 0 to MAX_PIVOT the pivot set, 28
    /// to MAX_SLICER the slicer items and 36 to MAX_TIMELINE the timeline parts. ToString of 14 may
    /// return either of its names.
    /// </summary>
    internal enum TabularStyleElementType
    {
        WholeTable = 0,
        PageFieldLabels = 1,
        PageFieldValues = 2,
        FirstColumnStripe = 3,
        SecondColumnStripe = 4,
        FirstRowStripe = 5,
        SecondRowStripe = 6,
        LastColumn = 7,
        FirstColumn = 8,
        HeaderRow = 9,
        TotalRow = 10,
        FirstHeaderCell = 11,
        LastHeaderCell = 12,
        FirstTotalCell = 13,
        LastTotalCell = 14,
        MAX_TABLE = 14,
        SubtotalColumn1 = 15,
        SubtotalColumn2 = 16,
        SubtotalColumn3 = 17,
        BlankRow = 18,
        SubtotalRow1 = 19,
        SubtotalRow2 = 20,
        SubtotalRow3 = 21,
        ColumnSubheading1 = 22,
        ColumnSubheading2 = 23,
        ColumnSubheading3 = 24,
        RowSubheading1 = 25,
        RowSubheading2 = 26,
        RowSubheading3 = 27,
        MAX_PIVOT = 27,
        UnselectedItemWithData = 28,
        UnselectedItemWithNoData = 29,
        SelectedItemWithData = 30,
        SelectedItemWithNoData = 31,
        HoveredUnselectedItemWithData = 32,
        HoveredSelectedItemWithData = 33,
        HoveredUnselectedItemWithNoData = 34,
        HoveredSelectedItemWithNoData = 35,
        MAX_SLICER = 35,
        TimelineSelectionLabel = 36,
        TimelineTimeLevel = 37,
        TimelinePeriodLabel1 = 38,
        TimelinePeriodLabel2 = 39,
        TimelineSelectedTimeBlock = 40,
        TimelineUnselectedTimeBlock = 41,
        TimelineSelectedTimeBlockSpace = 42,
        MAX_TIMELINE = 42,
    }
    public enum TextParsingType
    {
        Delimited = 0,
        FixedWidth = 1,
    }
    public enum TextQualifier
    {
        None = 0,
        DoubleQuote = 1,
        SingleQuote = 2,
    }
    public enum TextReadingOrder : byte
    {
        Context = 0,
        LeftToRight = 1,
        RightToLeft = 2,
    }
    public enum ThemeFont : byte
    {
        None = 0,
        Major = 1,
        Minor = 2,
        MajorMinor = 3,
        MinorMajor = 4,
    }
    /// <summary>
    /// The numbers are not in calendar order: Tomorrow is 6 and ThisMonth is 9.
    /// </summary>
    public enum TimePeriods
    {
        Today = 0,
        Yesterday = 1,
        Last7Days = 2,
        ThisWeek = 3,
        LastWeek = 4,
        LastMonth = 5,
        Tomorrow = 6,
        NextWeek = 7,
        NextMonth = 8,
        ThisMonth = 9,
    }
    public enum TopBottom
    {
        Top10Bottom = 0,
        Top10Top = 1,
    }
    /// <summary>
    /// The built-in codes run from 101 to 110, with 106 and 108 unnamed, and Count (103) is listed
    /// before CountNumbers (102). Custom is -1 and None is 0.
    /// </summary>
    public enum TotalsCalculation
    {
        None = 0,
        Custom = -1,
        Average = 101,
        Count = 103,
        CountNumbers = 102,
        Max = 104,
        Min = 105,
        StdDev = 107,
        Sum = 109,
        Var = 110,
        // Accepted beside the codes above by Tables' totals-function test, set by no file: the next free numbers.
        Power4 = 111,
        Power6 = 112,
    }
    /// <summary>
    /// The accounting styles sit at 33 and 34, leaving 3 to 32 unnamed.
    /// </summary>
    public enum UnderlineStyle : byte
    {
        None = 0,
        Single = 1,
        Double = 2,
        SingleAccounting = 33,
        DoubleAccounting = 34,
        /// <summary>An uls byte the BIFF8 reader does not know: 255, the value its callers give a font's not-set underline.</summary>
        Unknown = 255,
    }
    public enum UpdateLinks
    {
        UserSetting = 0,
        Never = 1,
        Always = 2,
    }
    public enum VerticalAlignment : byte
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Justify = 3,
        Distributed = 4,
    }
    public enum VerticalTextAlignment : byte
    {
        Baseline = 0,
        Superscript = 1,
        Subscript = 2,
        /// <summary>An sss value the BIFF8 reader does not know: 255, the value its callers give a font's not-set alignment.</summary>
        NotApplicable = 255,
    }
    internal enum WorkbookElements
    {
        FileVersion_2_FileSharing = 0,
        FunctionGroups = 1,
        OleSize_2_WebPublishObjects = 2,
    }
    /// <summary>
    /// All (3) is Structure | Windows even without [Flags], and ToString of 3 prints All because
    /// that value has a name.
    /// </summary>
    public enum WorkbookLocks : byte
    {
        None = 0,
        Structure = 1,
        Windows = 2,
        All = 3,
    }
    /// <summary>
    /// The locks combine as bit masks although the enum has no [Flags]. InsertCells (0x40000, bit
    /// 18) and EditingTables (0x80000, bit 19) also lie above All, so a set built from All lacks
    /// them.
    /// </summary>
    public enum WorksheetLocks
    {
        None = 0,
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Obsolete("DrawingObjects is deprecated, please use Objects instead.")]
        DrawingObjects = 1,
        /// <summary>
        /// DrawingObjects above shares 1 with Objects, so ToString of 1 may print either name, and
        /// each use of DrawingObjects draws an obsolete warning at build time.
        /// </summary>
        Objects = 1,
        Scenarios = 2,
        FormatCells = 4,
        FormatColumns = 8,
        FormatRows = 16,
        InsertColumns = 32,
        InsertRows = 64,
        InsertHyperlinks = 128,
        DeleteColumns = 256,
        DeleteRows = 512,
        SelectLockedCells = 1024,
        Sort = 2048,
        AutoFilter = 4096,
        PivotTables = 8192,
        SelectUnlockedCells = 16384,
        MoveRows = 32768,
        MoveColumns = 65536,
        Content = 131072,
        // The ribbon's locks (notes, table editing): no file shows their numbers, the next free bits.
        InsertCells = 0x40000,
        EditingTables = 0x80000,
        Default = 113663,
        /// <summary>
        /// All is 131071, bits 0 through 16, the union of every lock listed but Content (bit 17).
        /// </summary>
        All = 131071,
    }
    /// <summary>
    /// Normal is 0, so HasFlag(Normal) is true for every value, and a plain sheet is tested with ==
    /// Normal.
    /// </summary>
    [System.Flags]
    public enum WorksheetSubType
    {
        Normal = 0,
        ColumnHeader = 1,
        RowHeader = 2,
        ColumnFooter = 4,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        Corner = 8,
    }
    /// <summary>
    /// A numeric cast to _WorksheetType maps Worksheet to Worksheet (0), Headers to SubWorksheet
    /// (3), and Chart (4) and DialogSheet (6) to the same names. Drawing (8) and Macro (9) have no
    /// counterpart there, and Spread (10) casts to _WorksheetType.Unknown.
    /// </summary>
    public enum WorksheetType
    {
        Worksheet = 0,
        Chart = 4,
        DialogSheet = 6,
        Headers = 3,
        // The ribbon's sheet kinds; no _WorksheetType (cast to and from this enum) has them: the next free numbers.
        Drawing = 8,
        Macro = 9,
        MacroSheet = Macro,
        // The sheet designer's kind (a sheet of the grid control, whose skin the designer leaves alone): the next free number.
        Spread = 10,
    }
    internal enum XmlLoadOption
    {
        ImportToList = 0,
        OpenXml = 1,
    }
    public enum YesNoCancel
    {
        Yes = 0,
        No = 1,
        Cancel = 2,
    }
    /// <summary>
    /// Guess is 0 and therefore the default.
    /// </summary>
    public enum YesNoGuess : byte
    {
        Guess = 0,
        Yes = 1,
        No = 2,
    }
    /// <summary>
    /// Bits 0 to 8 name the features and bits 29 to 31 the modes, with the composite names built
    /// from both.
    /// </summary>
    [System.Flags]
    internal enum _CalcFeatures
    {
        None = 0,
        RichData = 1 << 0,
        Single = 1 << 1,
        DynamicArray = 1 << 2,
        FieldValue = 1 << 3,
        CNMTM = 1 << 4,
        LET_WF = 1 << 5,
        LAMBDA_WF = 1 << 6,
        ARRAYTEXT_WF = 1 << 7,
        DefaultCalcFeatures = 1 << 8,
        /// <summary>
        /// This union is 251, bits 0, 1 and 3 to 7: every feature bit except DynamicArray (4) and
        /// DefaultCalcFeatures (256). OptimalFlags repeats it.
        /// </summary>
        ExcelHiddenFeatures = RichData | Single | FieldValue | CNMTM | LET_WF | LAMBDA_WF | ARRAYTEXT_WF,
        /// <summary>
        /// LET_WF | LAMBDA_WF is 96, and NonSpilledOptimalFlags removes these two bits: 251 &amp;
        /// ~96 = 155.
        /// </summary>
        DynamicArrayDependentFeatures = LET_WF | LAMBDA_WF,
        OptimalFlags = ExcelHiddenFeatures,
        NonSpilledOptimalFlags = ExcelHiddenFeatures & ~DynamicArrayDependentFeatures,
        Optimal = 1 << 29,
        UIBlocking = 1 << 30,
        /// <summary>
        /// Bit 31 is the int sign bit, so this value is int.MinValue, and UserCustomizedFeatures
        /// and All are negative. Members are tested with &amp;, not by comparison.
        /// </summary>
        ReserveFormulaWhiteSpaces = unchecked((int)0x1u << 31),
        UserCustomizedFeatures = DynamicArray | FieldValue | Optimal | ReserveFormulaWhiteSpaces,
        /// <summary>
        /// All leaves out DefaultCalcFeatures (bit 8) and UIBlocking (bit 30), so x &amp; All
        /// strips those two from a set.
        /// </summary>
        All = RichData | Single | DynamicArray | FieldValue | CNMTM | LET_WF | LAMBDA_WF | ARRAYTEXT_WF | Optimal | ReserveFormulaWhiteSpaces,
    }
    internal enum _WorksheetType
    {
        Worksheet = 0,
        FakeWorksheet = 1,
        Corner = 2,
        SubWorksheet = 3,
        Chart = 4,
        TempWorksheet = 5,
        DialogSheet = 6,
        // Compared with (free-floating objects keep their offsets on the types before it); nothing shows a number: the next free one.
        SlideShow = 7,
        // A sheet whose kind the reader did not know (SpreadWinWorksheetReader); nothing shows a number: the next free one
        // of both enums (WorksheetType, cast to and from this one, holds 8 and 9).
        Unknown = 10,
    }
}
namespace GrapeCity.Spreadsheet.API
{
    /// <summary>
    /// Each span method addresses Text by a start offset and a length. GetTextFormat reads a span's
    /// format, and OnUpdatedTextFormat receives a format together with the span it applies to.
    /// </summary>
    internal interface ICharactersOwner
    {
        string Text { get; }
        GrapeCity.Drawing.TextFormat GetTextFormat(int start, int length);
        void Insert(string text, int start, int length);
        void OnUpdatedTextFormat(GrapeCity.Drawing.TextFormat textFormat, int start, int length);
        void NotifyUI();
    }
}
namespace GrapeCity.Spreadsheet.API.Charts
{
    public interface IGridlines
    {
        GrapeCity.Spreadsheet.IBorder Border { get; }
        GrapeCity.Spreadsheet.Charts.IChartFormat Format { get; }
        void Delete();
    }
}
namespace GrapeCity.Spreadsheet.API.PivotTables
{
    /// <summary>
    /// Only Range and PivotCellType are declared non-null. The item lists, fields and item are
    /// nullable and need a null check before use.
    /// </summary>
    public interface IPivotCell
    {
        GrapeCity.Spreadsheet.PivotTables.IPivotItems? RowItems { get; }
        GrapeCity.Spreadsheet.PivotTables.IPivotItems? ColumnItems { get; }
        GrapeCity.Spreadsheet.PivotTables.IPivotField? DataField { get; }
        GrapeCity.Spreadsheet.API.PivotTables.PivotCellType PivotCellType { get; }
        GrapeCity.Spreadsheet.IRange Range { get; }
        GrapeCity.Spreadsheet.PivotTables.IPivotField? PivotField { get; }
        GrapeCity.Spreadsheet.PivotTables.IPivotItem? PivotItem { get; }
    }
    public enum PivotCellType
    {
        Value = 0,
        PivotItem = 1,
        Subtotal = 2,
        GrandTotal = 3,
        DataField = 4,
        PivotField = 5,
        PageFieldItem = 6,
        CustomSubtotal = 7,
        DataPivotField = 8,
        BlankCell = 9,
        /// <summary>No number shown (PivotTableHelper's collapse check names it beside PageFieldItem): the next free one.
        /// PivotCell gives a page field's label cell as PivotField, so nothing gives this value yet.</summary>
        PageFieldsLabel = 10,
        /// <summary>No numbers shown (the ribbon keeps sorting and filtering off these cells): the next free ones;
        /// PivotCell gives none of them yet.</summary>
        DataLabelsRegion = 11,
        SubTotalExpandCollapse = 12,
        TotalExpandCollapse = 13,
    }
}
namespace GrapeCity.Spreadsheet.Axis
{
    /// <summary>
    /// Backed by short, with bits 0 to 3 and 12 to 15 named and bits 4 to 11 not. Extended is bit
    /// 15, the short sign bit, so its value is -32768 and a short holding it reads as negative.
    /// </summary>
    [System.Flags]
    internal enum AxisDataFlags : short
    {
        Empty = 0,
        ThickTop = 1 << 0,
        ThickBottom = 1 << 1,
        Size = 1 << 2,
        Hidden = 1 << 3,
        MergePolicy = 1 << 12,
        Resizable = 1 << 13,
        Pinned = 1 << 14,
        Extended = unchecked((short)(0x1u << 15)),
    }
}
namespace GrapeCity.Spreadsheet.CalcEngine
{
    /// <summary>
    /// LayoutKind.Auto lets the runtime order the fields, so the struct has no fixed memory layout
    /// and cannot be passed to native code. The fields are public and mutable, and a copy read from
    /// an array element or a list is separate, so any change must be written back.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    internal struct CalculationCell
    {
        public int SheetId;
        public int Row;
        public int Column;
        public bool IsNewDependencyLevel;
    }
    [System.Flags]
    internal enum DependentRangeTypes
    {
        Data = 1 << 0,
        NumberFormats = 1 << 1,
        RowVisibility = 1 << 2,
        ColumnVisibility = 1 << 3,
        Painting = 1 << 4,
        Spilling = 1 << 5,
        CollapseSpilled = 1 << 6,
        InjectionProcessing = 1 << 7,
        RejectingValue = 1 << 8,
        TableCalculationFormula = 1 << 9,
        StoredDataChanged = 1 << 10,
        /// <summary>
        /// Bits 11 through 13 are unused between StoredDataChanged and TableInputValue.
        /// </summary>
        TableInputValue = 1 << 14,
        /// <summary>
        /// TableHeaders is 512 | 16384 = 16896. Requiring both bits needs (x &amp; TableHeaders) ==
        /// TableHeaders, because a non-zero test is already met by either one.
        /// </summary>
        TableHeaders = TableCalculationFormula | TableInputValue,
        /// <summary>
        /// The names the calculation engine pushes changes under: a plain range change is Data, a
        /// spill's change Data | Spilling (the kind ColumnData and DependencyTree test for).
        /// </summary>
        CellsInRangeChanged = Data,
        /// <summary>
        /// FillChanged shares 32 with Spilling, so a value cannot tell the two apart.
        /// </summary>
        FillChanged = Spilling,
        SelfUpdate = 1 << 29,
        Replace = 1 << 30,
        /// <summary>
        /// Layout is bit 31, the int sign bit, so its value is int.MinValue and any set holding it
        /// is negative.
        /// </summary>
        Layout = unchecked((int)(1u << 31)),
    }
    internal interface ITrackingCellData : IExpressionRangeContainer
    {
        int ExpressionRangeIndex { get; set; }
        /// <summary>
        /// The data arrives by ref, so the method can update the caller's AdjustExpressionData in
        /// place rather than a copy.
        /// </summary>
        void AdjustExpressions(ref GrapeCity.CalcEngine.AdjustExpressionData adjustData);
        DependentRangeTypes Type { get; }
        void StopTracking();
    }
}
