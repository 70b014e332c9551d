/*
 * Public and internal enums and interfaces that describe the spreadsheet model's API: filters,
 * fonts and colors, conditional formats, number formatters, borders, comments, hyperlinks, defined
 * names, panes and protection. No behavior lives here; members only declare contracts. Many
 * interfaces return other interfaces from this set, such as IRange, IFont or IFormatCondition,
 * while some expose concrete classes like Worksheet, AutoFilter, Font or Fill directly. Several
 * enums give explicit numbers that differ from declaration order, and flag enums share bit values
 * with each other. Stored or cast numbers depend on these exact values, so members must not be
 * renumbered or reordered by value.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Implicitly numbered from 0, so Text is 0, Numeric 1 and Date 2, and default(FilterDataType)
    /// is Text.
    /// </summary>
    public enum FilterDataType
    {
        Text,
        Numeric,
        Date,
    }
    /// <summary>
    /// Used by INames.GetNames, whose default argument is All, so a caller that passes nothing gets
    /// names both with and without errors.
    /// </summary>
    public enum FilterOptions
    {
        WithErrors,
        WithoutErrors,
        All,
    }
    /// <summary>
    /// INames.GetNames takes this as its second parameter with All as the default, covering both
    /// worksheet-level and workbook-level names.
    /// </summary>
    public enum FilterScopes
    {
        Worksheet,
        Workbook,
        All,
    }
    /// <summary>
    /// Stored in a byte; Values is 0 and Formulas is 1.
    /// </summary>
    public enum FindLookIn : byte
    {
        Values,
        Formulas,
    }
    [System.Flags]
    public enum FontAttributes
    {
        None = 0,
        Bold = 1,
        Italic = 2,
        Extend = 4,
        /// <summary>
        /// Condense is 64 even though it is declared fourth; Strikethrough is 8 and is declared
        /// last among the style bits.
        /// </summary>
        Condense = 64,
        Outline = 16,
        Shadow = 32,
        Strikethrough = 8,
        /// <summary>
        /// Mask of the seven style bits: 1+2+4+8+16+32+64 = 127, so (attributes &amp; Style)
        /// isolates every FontStyle flag and nothing else.
        /// </summary>
        Style = 127,
        Family = 128,
        ThemeFont = 256,
        Underline = 512,
        Color = 1024,
        Size = 2048,
        VerticalAlign = 4096,
        CharSet = 8192,
        Name = 16384,
        CfColor = 32768,
        /// <summary>
        /// Set on a preset (built-in) style font while Styles interns it, cleared after; the next
        /// free bit (its callers show no number).
        /// </summary>
        IsStatic = 65536,
        /// <summary>
        /// The workbook's default (first) font: StylesReader sets this top bit on it.
        /// </summary>
        DefaultFont = int.MinValue,
        /// <summary>
        /// 32767 is 2^15 − 1, the bits from Bold (1) up to Name (16384). It leaves out CfColor
        /// (32768), IsStatic (65536) and DefaultFont (the sign bit), so testing against All ignores
        /// those three markers.
        /// </summary>
        All = 32767,
    }
    public enum FontFamily : byte
    {
        NotApplicable,
        Roman,
        Swiss,
        Modern,
        Script,
        Decorative,
    }
    [System.Flags]
    public enum FontStyle : byte
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Extend = 4,
        Condense = 64,
        Outline = 16,
        Shadow = 32,
        Strikethrough = 8,
    }
    public enum FormatColorEnum : byte
    {
        None,
        Black,
        Blue,
        Cyan,
        Green,
        Magenta,
        Red,
        White,
        Yellow,
        Color1,
        Color2,
        Color3,
        Color4,
        Color5,
        Color6,
        Color7,
        Color8,
        Color9,
        Color10,
        Color11,
        Color12,
        Color13,
        Color14,
        Color15,
        Color16,
        Color17,
        Color18,
        Color19,
        Color20,
        Color21,
        Color22,
        Color23,
        Color24,
        Color25,
        Color26,
        Color27,
        Color28,
        Color29,
        Color30,
        Color31,
        Color32,
        Color33,
        Color34,
        Color35,
        Color36,
        Color37,
        Color38,
        Color39,
        Color40,
        Color41,
        Color42,
        Color43,
        Color44,
        Color45,
        Color46,
        Color47,
        Color48,
        Color49,
        Color50,
        Color51,
        Color52,
        Color53,
        Color54,
        Color55,
        Color56,
    }
    /// <summary>
    /// The numeric values are not in declaration order: Between is 1, NotBetween 2, Equal 3,
    /// NotEqual 4, Greater 5, Less 6, GreaterEqual 7, LessEqual 8, then the text operators 9 to 12
    /// (Operator's and ContainsOperator's numbers). Code that stores or compares these numbers
    /// depends on them, so do not renumber.
    /// </summary>
    public enum FormatConditionOperator
    {
        /// <summary>
        /// Equal (3) is the default operator in IFormatCondition.Modify and IFormatConditions.Add,
        /// so a call that names only a type gets an equality comparison.
        /// </summary>
        Between = 1,
        Equal = 3,
        Greater = 5,
        GreaterEqual = 7,
        Less = 6,
        LessEqual = 8,
        NotBetween = 2,
        NotEqual = 4,
        TextContains = 9,
        TextDoesNotContain = 10,
        BeginsWith = 11,
        EndsWith = 12,
    }
    /// <summary>
    /// The values are explicit and leave gaps; 7 is unused. The text types take ClassicCfRuleType's
    /// numbers, as the classic rules are made by a cast. Custom is 18 even though it is declared
    /// last. Conversions that cast integers to this type can produce undefined members.
    /// </summary>
    public enum FormatConditionType
    {
        /// <summary>
        /// Because AboveAverageCondition is 0, it is also default(FormatConditionType), the value
        /// an unset field of this type holds.
        /// </summary>
        AboveAverageCondition = 0,
        BlanksCondition = 2,
        CellValue = 4,
        ColorScale = 15,
        Databar = 16,
        ErrorsCondition = 5,
        Expression = 9,
        IconSet = 17,
        NoBlanksCondition = 3,
        NoErrorsCondition = 11,
        TextString = 19,
        TimePeriod = 10,
        Top10 = 13,
        UniqueValues = 14,
        Custom = 18,
        BeginsWith = 1,
        ContainsText = 6,
        EndsWith = 8,
        DoesNotContainsText = 12,
    }
    [System.Flags]
    public enum FormatOptions : byte
    {
        None = 0,
        Space = 1,
        Editing = 2,
        Date1904 = 4,
        RepeatChar = 8,
        ExcelCompatible = 16,
    }
    public enum GradientType : short
    {
        /// <summary>
        /// No gradient: an effect not loaded yet (the zero value).
        /// </summary>
        None = 0,
        /// <summary>
        /// Linear and Rectangular are far from zero, so a zero-initialized field can only read as
        /// None, never as a real gradient type.
        /// </summary>
        Linear = 4000,
        Rectangular = 4001,
    }
    /// <summary>
    /// Values are not in declaration order: Justify is 4, Distributed 5, Fill 6 and
    /// CenterAcrossSelection 7. Compare or store the numeric values, not positions in the list.
    /// </summary>
    public enum HorizontalAlignment : byte
    {
        General = 0,
        Left = 1,
        Center = 2,
        Right = 3,
        Fill = 6,
        Justify = 4,
        CenterAcrossSelection = 7,
        Distributed = 5,
    }
    /// <summary>
    /// IHyperlink.Type reports this; IHyperlinks has both cell-based Add overloads and one that
    /// takes a Drawing.IShape.
    /// </summary>
    public enum HyperlinkType : byte
    {
        Range = 0,
        Shape = 1,
    }
    /// <summary>
    /// Returned by IFormatConditions.AddAboveAverage; it adds the direction and a
    /// standard-deviation count to the common IFormatCondition members.
    /// </summary>
    public interface IAboveAverage : IFormatCondition
    {
        AboveBelow AboveBelow { get; set; }
        int NumStdDev { get; set; }
    }
    internal interface IAllowEditRange
    {
        IRange Range { get; }
        string Title { get; set; }
        void ChangePassword(string password);
        void Delete();
        void Unprotect(string passsword = null);
    }
    /// <summary>
    /// A range can be given three ways: as a string, as an IRange, or as the four corners row,
    /// column, row2, column2. Lookups work by position or by title.
    /// </summary>
    internal interface IAllowEditRanges
    {
        IAllowEditRange Add(string title, string range, string password);
        IAllowEditRange Add(string title, IRange range, string password);
        IAllowEditRange Add(string title, int row, int column, int row2, int column2, string password);
        int Count { get; }
        IAllowEditRange this[int index] { get; }
        IAllowEditRange this[string title] { get; }
    }
    /// <summary>
    /// Count has a setter while the indexer is read-only, so changing how many styles exist goes
    /// through Count, not through assigning entries.
    /// </summary>
    public interface IAlternatingStyles
    {
        bool Enabled { get; set; }
        bool IncludeHidden { get; set; }
        int Count { get; set; }
        IStyle this[int index] { get; }
    }
    public interface IAreas
    {
        int Count { get; }
        IRange this[int index] { get; }
    }
    /// <summary>
    /// Generic indexed list with a settable indexer and no Add or Remove, so its length is fixed by
    /// the implementer.
    /// </summary>
    public interface IArray<T>
    {
        int Count { get; }
        T this[int index] { get; set; }
    }
    public interface IAuthor
    {
        string Name { get; }
        string ProviderID { get; }
        string UserID { get; }
    }
    /// <summary>
    /// GetFilteredOutRows takes an int index and returns the hidden rows as an int array;
    /// ShowAllData's removing flag defaults to true.
    /// </summary>
    public interface IAutoFilter
    {
        void ApplyFilter();
        void ShowAllData(bool removing = true);
        bool FilterMode { get; }
        IFilters Filters { get; }
        IRange Range { get; }
        ISort Sort { get; }
        int[] GetFilteredOutRows(int index);
        bool AutoUpdate { get; set; }
    }
    /// <summary>
    /// Implemented by whatever owns an autofilter. It hands out the concrete Worksheet and
    /// AutoFilter, creates a filter over the rectangle row, column, row2, column2, and is told of
    /// changes through the notify methods.
    /// </summary>
    public interface IAutoFilterOwner
    {
        Worksheet Worksheet { get; }
        void NotifyFilterButtonHiddenChanged(bool hidden);
        void RemoveFilter();
        bool ShowDropDownButton { get; }
        AutoFilter AutoFilter { get; }
        YesNoGuess DefaultSortHeader { get; }
        AutoFilter CreateAutoFilter(Worksheet worksheet, int row, int column, int row2, int column2);
        /// <summary>
        /// Note the parameter order: the column comes first, then the row span row to row2.
        /// </summary>
        void OnAutoFilterChanged(int column, int row, int row2);
    }
    public interface IBorder
    {
        Color Color { get; set; }
        BorderLineStyle LineStyle { get; set; }
    }
    /// <summary>
    /// Internal border data that joins extension export (IExtendedData), equality against both base
    /// and own type, cloning, and the Styles extension contract.
    /// </summary>
    internal interface IBorderCompositeExtendData : 
        IExtendedData, System.IEquatable<IExtendedData>, System.IEquatable<IBorderCompositeExtendData>, 
        GrapeCity.CalcEngine.ICloneable<IBorderCompositeExtendData>, 
        IO.Exchangeable.IExtension<GrapeCity.Spreadsheet.Styles>
    {
        /// <summary>
        /// Overload of the inherited Clone that copies only the sides named by borderSides.
        /// </summary>
        IBorderCompositeExtendData Clone(BorderSides borderSides);
        bool IsReusable { get; }
        /// <summary>
        /// Composite takes the data named "above" and Merge the data named "below", both limited to
        /// borderSides; keep the argument roles distinct when calling them.
        /// </summary>
        void Composite(IBorderCompositeExtendData aboveBorderExtendData, BorderSides borderSides);
        void Merge(IBorderCompositeExtendData belowBorderExtendData, BorderSides borderSides);
        void ClearCached();
        /// <summary>
        /// Returns color, size and line style for one border index through out parameters instead
        /// of a result object.
        /// </summary>
        void GetBorderLine(BordersIndex bordersIndex, out Color color, out int size, out BorderLineStyle borderLineStyle);
    }
    /// <summary>
    /// Extends IBorder, so the collection itself has Color and LineStyle, besides a border per
    /// BordersIndex from the indexer.
    /// </summary>
    public interface IBorders : IBorder
    {
        IBorder this[BordersIndex index] { get; }
        void ApplyBorder(Border border);
    }
    public interface ICellEditor
    {
        bool IsReadOnly();
    }
    public interface ICellRenderer
    {
        /// <summary>
        /// The CfExecutedResult is passed by ref, so a renderer can both read and update the
        /// conditional-format outcome while drawing.
        /// </summary>
        bool Draw(Printing.PrintingContext context, ref CfExecutedResult result, object value, GrapeCity.Drawing.Rectangle rect);
    }
    /// <summary>
    /// Cell types can be cloned, give a formatter per culture, convert themselves to a
    /// NumberFormat, and parse input strings into values.
    /// </summary>
    public interface ICellType : GrapeCity.CalcEngine.ICloneable<ICellType>
    {
        IFormatter GetFormatter(System.Globalization.CultureInfo culture);
        NumberFormat ToNumberFormat();
        object Parse(string s);
    }

    public interface ICharacters
    {
        void Delete();
        void Insert(string text);
        string Text { get; }
        int Count { get; }
        IFont Font { get; }
    }
    public interface IColorPalette
    {
        int Count { get; }
        int this[int index] { get; set; }
    }
    public interface IColorScale : IFormatCondition
    {
        IColorScaleCriteria ColorScaleCriteria { get; }
    }
    public interface IColorScaleCriteria
    {
        int Count { get; }
        IColorScaleCriterion this[int index] { get; }
    }
    public interface IColorScaleCriterion
    {
        Color FormatColor { get; set; }
        CfValueType Type { get; set; }
        object Value { get; set; }
        int Index { get; }
    }

    public interface IColorStops
    {
        void Clear();
        ColorStop Add(double position);
        ColorStop this[int index] { get; }
        int Count { get; }
    }
    public interface IColumnFooter
    {
        int RowCount { get; set; }
        int ColumnCount { get; }
        IRange Cells { get; }
        bool Visible { get; set; }
    }
    public interface IColumnHeader
    {
        int RowCount { get; set; }
        int ColumnCount { get; }
        IRange Cells { get; }
        bool Visible { get; set; }
    }
    public interface IComment
    {
        string Author { get; }
        Drawing.IShape Shape { get; }
        bool Visible { get; set; }
        void Delete();
        IComment Next { get; }
        IComment Previous { get; }
        /// <summary>
        /// A single method both reads and edits: the defaults text = null, start = -1 and overwrite
        /// = null mark arguments as not given. The RichText overload returns nothing.
        /// </summary>
        string Text(string text = null, int start = -1, bool? overwrite = null);
        void Text(RichText text);
        RichText RichText { get; }
    }
    /// <summary>
    /// Threaded comments form a tree: Parent points up, Replies lists children, and Next and
    /// Previous move between comments.
    /// </summary>
    public interface ICommentThreaded
    {
        IAuthor Author { get; }
        System.DateTime? Date { get; }
        ICommentThreaded Parent { get; }
        ICommentsThreaded Replies { get; }
        bool Resolved { get; set; }
        ICommentThreaded Next { get; }
        ICommentThreaded Previous { get; }
        ICommentThreaded AddReply(string text);
        void Delete();
        string Text(string text = null, int start = -1, bool? overwrite = null);
    }

    public interface IComments
    {
        int Count { get; }
        IComment this[int index] { get; }
    }
    public interface ICommentsThreaded
    {
        int Count { get; }
        ICommentThreaded this[int index] { get; }
    }
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface ICompositeExtendData : 
        IExtendedData, System.IEquatable<IExtendedData>, GrapeCity.CalcEngine.ICloneable<ICompositeExtendData>, IO.Exchangeable.IExtension<GrapeCity.Spreadsheet.Styles>
    {
        bool IsReusable { get; }
        void Composite(ICompositeExtendData other);
        void Merge(ICompositeExtendData other);
        void CopyFrom(ICompositeExtendData source);
        bool CanAffectToPreferredRowHeight { get; }
        /// <summary>
        /// Returns an ICompositeExtendData rather than changing this instance in place, as the
        /// signature shows.
        /// </summary>
        ICompositeExtendData RemoveDifferentData(ICompositeExtendData other);
    }

    /// <summary>
    /// Type and Value are read-only; the two Modify overloads are the only way to change them, one
    /// taking a number and one a formula string.
    /// </summary>
    public interface IConditionValue
    {
        CfValueType Type { get; }
        object Value { get; }
        void Modify(CfValueType type, double value);
        void Modify(CfValueType type, string formula);
    }
    /// <summary>
    /// Internal contract for fill series: base items are counted by BaseCount and located by
    /// GetBaseLocation, and SetFillItem writes one item at row, column for a series index.
    /// </summary>
    internal interface IDataIncrementSeries
    {
        object GetFillItemAtIndex(int index);
        void SetFillItem(int row, int column, int seriesIndex, ManipulationOptions copyType);
        CellReference GetBaseLocation(int index);
        int BaseCount { get; }
    }
    public interface IDataManager
    {
        object DataSource { get; set; }
        bool AutoGenerateColumns { get; set; }
        void SetModelDataColumn(int column, string columnName);
        int GetColumnIndex(string columnName);
        string GetDataColumnName(int column);
        void AddUnboundRows(int row, int count);
        void AddRowToDataSource(int row, bool autoFillData);
        bool DataAllowAddNew { get; set; }
        bool IsRowBound(int row);
    }
    /// <summary>
    /// MinPoint and MaxPoint are get-only IConditionValue objects; change them through their Modify
    /// methods instead of replacing them.
    /// </summary>
    public interface IDatabar : IFormatCondition
    {
        Color AxisColor { get; set; }
        DatabarAxisPosition AxisPosition { get; set; }
        IDatabarBorder BarBorder { get; }
        Color BarColor { get; set; }
        DatabarFillType BarFillType { get; set; }
        DatabarDirection Direction { get; set; }
        IConditionValue MaxPoint { get; }
        IConditionValue MinPoint { get; }
        INegativeBarFormat NegativeBarFormat { get; }
        int PercentMax { get; set; }
        int PercentMin { get; set; }
        bool ShowValue { get; set; }
    }
    public interface IDatabarBorder
    {
        Color Color { get; set; }
        DatabarBorderType Type { get; set; }
    }
    internal interface IDxf
    {
        int DxfId { get; set; }
        Worksheet Worksheet { get; }
    }

    /// <summary>
    /// Internal container of expression ranges for one column. Its SetDirty overloads mark row
    /// spans for recalculation, some collecting dependents into a DependentCellsData passed by ref.
    /// </summary>
    internal interface IExpressionRangeContainer
    {
        ColumnData ColumnData { get; }
        Worksheet GetWorksheet();
        Workbook GetWorkbook();
        int GetColumnIndex();
        ExpressionRangeType Type { get; }
        void SetDirty(int startRow, int endRow, bool directProcess, bool movingUntouched = false);
        /// <summary>
        /// This overload passes nextExprRangeIndex by ref, so a caller can carry the position
        /// forward between calls.
        /// </summary>
        void SetDirty(int startRow, int endRow, bool directProcess, bool movingUntouched, ref int nextExprRangeIndex);
        void SetDirty(int startRow, int endRow, ref GrapeCity.Spreadsheet.CalcEngine.DependentCellsData dependentCellsData, bool movingUntouched = false);
        void SetDirtyRebuild(int startRow, int endRow, ref GrapeCity.Spreadsheet.CalcEngine.DependentCellsData dependentCellsData);
        void SetDirty4SpillErrorCells(int startRow, int endRow, ref GrapeCity.Spreadsheet.CalcEngine.DependentCellsData dependentCellsData, bool movingUntouched);
        void SetDirtyOnly(int startRow, int endRow, bool collapseFirstSpilledColumn = true);
        /// <summary>
        /// Overload resolution matters here: SetDirty(5, true) binds to this single-row overload,
        /// because the span overloads need a bool directProcess as the third argument.
        /// </summary>
        void SetDirty(int rowIndex, bool movingUntouched = false);
        /// <summary>
        /// Unlike the other overloads, this single-row version returns a bool.
        /// </summary>
        bool SetDirty(int rowIndex, ref GrapeCity.Spreadsheet.CalcEngine.DependentCellsData dependentCellsData);
        void OnDefinedNameUpdated(GrapeCity.CalcEngine.Expression newExpression);
    }
    /// <summary>
    /// Hidden from IntelliSense. Extension data can report emptiness, read itself from an XmlReader
    /// on import, and write itself to an XmlWriter on export.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IExtendedData : System.IEquatable<IExtendedData>
    {
        bool IsEmpty();
        void ImportExtensionData(System.Xml.XmlReader reader, IO.OpenXml.ImportContext context);
        bool IsRequiredExport(IO.OpenXml.ExportContext context);
        void ExportExtensionData(System.Xml.XmlWriter writer, IO.OpenXml.ExportContext context);
    }

    /// <summary>
    /// Criteria1 and Criteria2 are typed object, so the caller must check the runtime type before
    /// using them.
    /// </summary>
    public interface IFilter
    {
        object Criteria1 { get; }
        object Criteria2 { get; }
        AutoFilterOperator Operator { get; }
        bool On { get; }
    }
    /// <summary>
    /// Internal factory with one method per concrete filter kind: color, custom, dynamic,
    /// multi-value and top-10.
    /// </summary>
    internal interface IFilterCreator
    {
        ColorFilter CreateColorFilter();
        CustomFilter CreateCustomFilter();
        DynamicFilter CreateDynamicFilter();
        MultiValuesFilter CreateMultiValuesFilter();
        Top10Filter CreateTop10Filter();
    }
    public interface IFilters
    {
        int Count { get; }
        IFilter this[int index] { get; }
    }
    /// <summary>
    /// Style can be set through the combined FontStyle flags or the separate Bold, Italic and
    /// Strikethrough booleans, and size in points or in pixels.
    /// </summary>
    public interface IFont
    {
        bool Bold { get; set; }
        Color Color { get; set; }
        int ColorIndex { get; set; }
        FontStyle FontStyle { get; set; }
        bool Italic { get; set; }
        string Name { get; set; }
        double Size { get; set; }
        double SizeInPixels { get; set; }
        bool Strikethrough { get; set; }
        bool Subscript { get; set; }
        bool Superscript { get; set; }
        UnderlineStyle Underline { get; set; }
        ThemeFont ThemeFont { get; set; }
        void ApplyFont(Font font);
    }
    public interface IFormatCondition
    {
        void Delete();
        /// <summary>
        /// Every argument after type has a default: Equal, null formulas, Contains and Today. A
        /// call that gives only a type supplies these values. Returns a bool.
        /// </summary>
        bool Modify(FormatConditionType type, FormatConditionOperator @operator = FormatConditionOperator.Equal, string formula1 = null, string formula2 = null, ContainsOperator textOperator = ContainsOperator.Contains, TimePeriods dateOperator = TimePeriods.Today);
        bool Modify(ContainsOperator @operator, string text);
        bool Modify(TimePeriods dateOperator);
        void ModifyAppliesToRange(Reference range);
        void ModifyAppliesToRange(string range);
        void SetLastPriority();
        void SetFirstPriority();
        IRange AppliesTo { get; }
        IBorders Borders { get; }
        IFont Font { get; }
        string Formula1 { get; }
        string Formula2 { get; }
        IInterior Interior { get; }
        string NumberFormat { get; set; }
        FormatConditionOperator Operator { get; }
        ContainsOperator TextOperator { get; set; }
        TimePeriods DateOperator { get; set; }
        int Priority { get; set; }
        bool StopIfTrue { get; set; }
        string Text { get; set; }
        FormatConditionType Type { get; }
    }
    public interface IFormatConditions
    {
        int Count { get; }
        IFormatCondition this[int index] { get; }
        /// <summary>
        /// Same defaults as IFormatCondition.Modify; the typed Add methods for above-average, color
        /// scale, databar, icon set, top-10 and unique values return their specific interfaces.
        /// </summary>
        IFormatCondition Add(FormatConditionType type, FormatConditionOperator @operator = FormatConditionOperator.Equal, string formula1 = null, string formula2 = null, ContainsOperator textOperator = ContainsOperator.Contains, TimePeriods dateOperator = TimePeriods.Today);
        IFormatCondition Add(ContainsOperator @operator, string text);
        IFormatCondition Add(TimePeriods dateOperator);
        IAboveAverage AddAboveAverage();
        IColorScale AddColorScale(int colorScales);
        IDatabar AddDatabar();
        IIconSetCondition AddIconSetCondition();
        ITop10 AddTop10();
        IUniqueValues AddUniqueValues();
        void Delete();
    }
    public interface IFormatter
    {
        System.Globalization.CultureInfo Culture { get; }
        bool IsExportCustomizable();
        FormatResult Format(System.DateTime date, FormatOptions options = FormatOptions.None);
        bool IsGeneral();
        bool IsFormattedWithDBNum();

        bool IsDateGeneral();

        bool ContainsDateFormat();

        /// <summary>
        /// The section argument defaults to -1 in the Contains methods that take it, whereas
        /// GetDecimalPartLength requires an explicit section.
        /// </summary>
        bool ContainsPercentage(int section = -1);

        bool ContainsDateTimeFormat();

        bool ContainsTimeFormat();

        bool ContainsCurrencyFormat(int section = -1);

        bool ContainsNumberFormat(int section = -1);
        bool ContainsScientificFormat(int section = -1);

        bool ContainsGroupSeparator(int section = -1);
        int GetDecimalPartLength(int section);

        bool ContainsFraction();
        bool IsFormattedColorForNegativeValues();

        bool IsFormattedAsNumeric(double number);

        bool IsFormattedAsText(double number);

        bool IsFormattedAsText(object value);

        bool IsFormattedWithParenthesesForPositiveValues();
        FormatResult Format(System.TimeSpan timeSpan, FormatOptions options = FormatOptions.None);
        /// <summary>
        /// Overload choice happens at compile time: an int argument binds to Format(double), since
        /// double is a better conversion target than object, while a value typed as object uses
        /// Format(object).
        /// </summary>
        FormatResult Format(double number, FormatOptions options = FormatOptions.None);
        FormatResult Format(string text, FormatOptions options = FormatOptions.None);
        FormatResult Format(bool value, FormatOptions options = FormatOptions.None);
        FormatResult Format(object obj, FormatOptions options = FormatOptions.None);
        string FormatCode { get; }
        int SectionCount { get; }
        /// <summary>
        /// Returns a bool, and the convert mode defaults to None.
        /// </summary>
        bool Parse(string format, NumberFormatConvertMode mode = NumberFormatConvertMode.None);
        object ParseText(string text);
    }
    public interface IGradient
    {
        IColorStops ColorStops { get; }
        double RectangleLeft { get; set; }
        double RectangleRight { get; set; }
        double RectangleTop { get; set; }
        double RectangleBottom { get; set; }
        double Degree { get; set; }
    }
    public interface IGraphic
    {
        void Reset();
        void Import(IMedia media);
        double Brightness { get; set; }
        double Contrast { get; set; }
        int CropBottom { get; set; }
        int CropTop { get; set; }
        int CropLeft { get; set; }
        int CropRight { get; set; }
        string Filename { get; set; }
        int Height { get; set; }
        int Width { get; set; }
        string AlternateText { get; set; }
        bool LockAspectRatio { get; set; }
        bool RelativeOriginalSize { get; set; }
        Drawing.PictureColorType ColorType { get; set; }
    }
    public interface IHyperlink
    {
        string Address { get; set; }
        string EmailSubject { get; set; }
        IRange Range { get; }
        string ScreenTip { get; set; }
        string SubAddress { get; set; }
        string TextToDisplay { get; set; }
        HyperlinkType Type { get; }
        void Delete();
    }
    public interface IHyperlinks
    {
        int Count { get; }
        IHyperlink this[int index] { get; }
        /// <summary>
        /// Cell links take a single row and column or a row, column, row2, column2 rectangle;
        /// screen tip and display text default to null.
        /// </summary>
        IHyperlink Add(int row, int column, string address, string subAddress = null, string screenTip = null, string display = null);
        IHyperlink Add(int row, int column, int row2, int column2, string address, string subAddress = null, string screenTip = null, string display = null);
        IHyperlink Add(string range, string address, string subAddress = null, string screenTip = null, string display = null);

        /// <summary>
        /// The shape overload has no display-text parameter, unlike the cell and range overloads.
        /// </summary>
        IHyperlink Add(Drawing.IShape shape, string address, string subAddress = null, string screenTip = null);
        void Delete();
    }
    public interface IIconCriteria
    {
        int Count { get; }
        IIconCriterion this[int index] { get; }
    }
    public interface IIconCriterion
    {
        CfIcon Icon { get; set; }
        int Index { get; }
        CfValueType Type { get; set; }
        object Value { get; set; }
        Operator Operator { get; set; }
    }
    public interface IIconSetCondition : IFormatCondition
    {
        IIconCriteria IconCriteria { get; }
        IconSetType IconSet { get; set; }
        bool PercentileValues { get; set; }
        bool ReverseOrder { get; set; }
        bool ShowIconOnly { get; set; }
    }
    public interface IInterior
    {
        Color Color { get; set; }
        Color PatternColor { get; set; }
        /// <summary>
        /// Colors can be set as RGB (Color), by theme (ThemeColor) or by palette index
        /// (ColorIndex), with separate tint values for fill and pattern.
        /// </summary>
        GrapeCity.Core.ThemeColors ThemeColor { get; set; }
        GrapeCity.Core.ThemeColors PatternThemeColor { get; set; }
        int ColorIndex { get; set; }
        int PatternColorIndex { get; set; }
        PatternType Pattern { get; set; }
        double TintAndShade { get; set; }
        IGradient Gradient { get; }
        double PatternTintAndShade { get; set; }
        void ApplyInterior(Fill fill);
    }
    /// <summary>
    /// A content type paired with a Stream of data; IGraphic.Import takes one.
    /// </summary>
    public interface IMedia
    {
        string ContentType { get; }
        System.IO.Stream Data { get; }
    }
    public interface IName
    {
        string Name { get; set; }
        string Comment { get; set; }
        /// <summary>
        /// The reference text depends on a context row and column; RefersToRange uses -1 for both
        /// as its defaults.
        /// </summary>
        string GetRefersTo(int contextRow, int contextColumn);
        bool SetRefersTo(int contextRow, int contextColumn, string refersTo);
        string RefersToR1C1 { get; set; }
        IWorksheet Worksheet { get; }
        bool Visible { get; set; }
        bool ValidWorkbookParameter { get; }
        void Delete();
        IRange RefersToRange(int contextRow = -1, int contextColumn = -1);
    }
    public interface INames
    {
        /// <summary>
        /// contextRow and contextColumn default to 0, and isA1StyleNotation is nullable, so leaving
        /// it null is different from passing false.
        /// </summary>
        IName Add(string name, string refersTo, string comment = null, int contextRow = 0, int contextColumn = 0, bool? isA1StyleNotation = null);
        IName[] GetNames(FilterOptions filterOption = FilterOptions.All, FilterScopes filterScope = FilterScopes.All, bool includeHidden = false);
        /// <summary>
        /// Two-parameter indexer; worksheet defaults to null.
        /// </summary>
        IName this[string name, IWorksheet worksheet = null] { get; }
        IName Get(string name);

        ExternalVariable AddExternalVariable(string name, string formula);

        /// <summary>
        /// The new() constraint lets the implementation create T itself from only a name and
        /// formula.
        /// </summary>
        T AddExternalVariable<T>(string name, string formula) where T : ExternalVariable, new();

        /// <summary>
        /// This overload takes an existing instance and reports success as a bool instead of
        /// returning the variable.
        /// </summary>
        bool AddExternalVariable(string name, ExternalVariable externalVariable, string formula = null);
    }
    public interface INegativeBarFormat
    {
        Color BorderColor { get; set; }
        DatabarNegativeColorType BorderColorType { get; set; }
        Color Color { get; set; }
        DatabarNegativeColorType ColorType { get; set; }
    }
    /// <summary>
    /// Supported reports whether the cell type takes part; GetFormatter takes a culture and an
    /// explicit format code.
    /// </summary>
    public interface INumFmtSupportCellType
    {
        bool Supported { get; }
        IFormatter GetFormatter(System.Globalization.CultureInfo culture, string formatCode);
    }
    public interface IOutline
    {
        SummaryRow SummaryRow { get; set; }
        SummaryColumn SummaryColumn { get; set; }
        /// <summary>
        /// Both levels default to 0.
        /// </summary>
        void ShowLevels(int rowLevels = 0, int columnLevels = 0);
    }
    public interface IPane
    {
        int Index { get; }
        int ScrollColumn { get; }
        int ScrollRow { get; }
        void Activate();
        void ScrollIntoView(int left, int top, int width, int height);
        void SmallScroll(int horizontal, int vertical);
        void LargeScroll(int horizontal, int vertical);
    }
    /// <summary>
    /// Panes are reached by position; each IPane reports its own Index and scroll position.
    /// </summary>
    public interface IPanes
    {
        int Count { get; }
        IPane this[int index] { get; }
    }

    /// <summary>
    /// Internal lookup from a filter item index to a PivotValue.
    /// </summary>
    internal interface IPivotTableFilterValueProvider
    {
        GrapeCity.Spreadsheet.PivotTables.PivotValue GetValue(int filterItemIndex);
    }
    /// <summary>
    /// Every permission is get-only, so this interface can be read but not changed through it.
    /// </summary>
    public interface IProtection
    {
        bool AllowDeletingColumns { get; }
        bool AllowDeletingRows { get; }
        bool AllowFiltering { get; }
        bool AllowFormattingCells { get; }
        bool AllowFormattingColumns { get; }
        bool AllowFormattingRows { get; }
        bool AllowInsertingColumns { get; }
        bool AllowInsertingRows { get; }
        bool AllowInsertingHyperlinks { get; }
        bool AllowSorting { get; }
        bool AllowUsingPivotTables { get; }
    }
}
