using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Chooses on which side of grouped columns the summary column is placed. Right is 0 and is the
    /// default.
    /// </summary>
    public enum SummaryColumn : int
    {
        Right = 0,
        Left = 1,
    }

    /// <summary>
    /// Chooses whether the summary row of a group sits below or above the detail rows. Below is 0
    /// and is the default.
    /// </summary>
    public enum SummaryRow : int
    {
        Below = 0,
        Above = 1,
    }

    /// <summary>
    /// The public numbering includes GrandTotalRow (3) and GrandTotalColumn (6). Members from
    /// HeaderRow onward are therefore offset from InternalTableStyleElement.
    /// </summary>
    public enum TableStyleElementType : int
    {
        WholeTable = 0,
        HeaderRow = 1,
        TotalRow = 2,
        GrandTotalRow = 3,
        FirstColumn = 4,
        LastColumn = 5,
        GrandTotalColumn = 6,
        FirstRowStripe = 7,
        SecondRowStripe = 8,
        FirstColumnStripe = 9,
        SecondColumnStripe = 10,
        FirstHeaderCell = 11,
        LastHeaderCell = 12,
        FirstTotalCell = 13,
        LastTotalCell = 14,
        FirstSubtotalColumn = 15,
        SecondSubtotalColumn = 16,
        ThirdSubtotalColumn = 17,
        FirstSubtotalRow = 18,
        SecondSubtotalRow = 19,
        ThirdSubtotalRow = 20,
        BlankRow = 21,
        FirstColumnSubheading = 22,
        SecondColumnSubheading = 23,
        ThirdColumnSubheading = 24,
        FirstRowSubheading = 25,
        SecondRowSubheading = 26,
        ThirdRowSubheading = 27,
        PageFieldLabels = 28,
        PageFieldValues = 29,
        UnselectedItemWithData = 30,
        UnselectedItemWithNoData = 31,
        SelectedItemWithData = 32,
        SelectedItemWithNoData = 33,
        HoveredUnselectedItemWithData = 34,
        HoveredSelectedItemWithData = 35,
        HoveredUnselectedItemWithNoData = 36,
        HoveredSelectedItemWithNoData = 37,
    }

    public enum ThemeFont : int
    {
        None = 0,
        Major = 1,
        Minor = 2,
    }

    public enum TimePeriods : int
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

    /// <summary>
    /// Bottom is 0, so a default-initialised field of this type means Bottom.
    /// </summary>
    public enum TopBottom : int
    {
        Bottom = 0,
        Top = 1,
    }

    public enum TotalsCalculation : int
    {
        None = 0,
        Sum = 1,
        Average = 2,
        Count = 3,
        CountNums = 4,
        Min = 5,
        Max = 6,
        StdDev = 7,
        Var = 8,
        Custom = 9,
    }

    public enum UnderlineType : int
    {
        None = 0,
        Single = 1,
        Double = 2,
        SingleAccounting = 3,
        DoubleAccounting = 4,
    }

    /// <summary>
    /// Members are single bits so callers can combine them, e.g. Data | Style = 3 asks for cells
    /// holding either values or formatting.
    /// </summary>
    [Flags]
    public enum UsedRangeType : int
    {
        None = 0,
        Data = 1,
        Style = 2,
        Axis = 4,
        Chart = 8,
        Comment = 16,
        ConditionalFormatting = 32,
        DataValidation = 64,
        Filter = 128,
        Hyperlink = 256,
        Merge = 512,
        Picture = 1024,
        PivotTable = 2048,
        Slicer = 4096,
        Shape = 8192,
        Sort = 16384,
        Sparkline = 32768,
        Table = 65536,
        /// <summary>
        /// Value 131071 is 2^17 - 1, the OR of every flag from Data (1) through Table (65536). A
        /// new flag above 65536 is not covered by All until this value is raised to match.
        /// </summary>
        All = 131071,
    }

    /// <summary>
    /// Stop is 0, so a validation rule with no style set blocks invalid input.
    /// </summary>
    public enum ValidationAlertStyle : int
    {
        Stop = 0,
        Warning = 1,
        Information = 2,
    }

    /// <summary>
    /// Between is 0 and is the default operator. Between and NotBetween need two values; the others
    /// use one.
    /// </summary>
    public enum ValidationOperator : int
    {
        Between = 0,
        NotBetween = 1,
        Equal = 2,
        NotEqual = 3,
        Greater = 4,
        Less = 5,
        GreaterEqual = 6,
        LessEqual = 7,
    }

    /// <summary>
    /// Normal is 0 and is the default quoting mode.
    /// </summary>
    public enum ValueQuoteType : int
    {
        Normal = 0,
        Always = 1,
        Minimum = 2,
        Never = 3,
    }

    public enum VerticalAlignment : int
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Justify = 3,
        Distributed = 4,
    }

    public enum ViewType : int
    {
        NormalView = 0,
        PageBreakPreview = 1,
        PageLayoutView = 2,
    }

    /// <summary>
    /// VeryHidden is a third state beside Hidden. Code that tests only for Visible treats both
    /// hidden states alike.
    /// </summary>
    public enum Visibility : int
    {
        Hidden = 0,
        Visible = 1,
        VeryHidden = 2,
    }

    /// <summary>
    /// The numbering differs from the public TableStyleElementType. GrandTotalRow and
    /// GrandTotalColumn have no entry here, so from headerRow onward the same name has a different
    /// number (firstColumn is 3 here and 4 in the public enum). Converting between the two by
    /// casting the integer maps to the wrong element.
    /// </summary>
    internal enum InternalTableStyleElement : int
    {
        wholeTable = 0,
        headerRow = 1,
        totalRow = 2,
        firstColumn = 3,
        lastColumn = 4,
        firstRowStripe = 5,
        secondRowStripe = 6,
        firstColumnStripe = 7,
        secondColumnStripe = 8,
        firstHeaderCell = 9,
        lastHeaderCell = 10,
        firstTotalCell = 11,
        lastTotalCell = 12,
        firstSubtotalColumn = 13,
        secondSubtotalColumn = 14,
        thirdSubtotalColumn = 15,
        firstSubtotalRow = 16,
        secondSubtotalRow = 17,
        thirdSubtotalRow = 18,
        blankRow = 19,
        firstColumnSubheading = 20,
        secondColumnSubheading = 21,
        thirdColumnSubheading = 22,
        firstRowSubheading = 23,
        secondRowSubheading = 24,
        thirdRowSubheading = 25,
        pageFieldLabels = 26,
        pageFieldValues = 27,
        unselectedItemWithData = 28,
        unselectedItemWithNoData = 29,
        selectedItemWithData = 30,
        selectedItemWithNoData = 31,
        hoveredUnselectedItemWithData = 32,
        hoveredSelectedItemWithData = 33,
        hoveredUnselectedItemWithNoData = 34,
        hoveredSelectedItemWithNoData = 35,
        /// <summary>
        /// Members from 36 onward have no counterpart in TableStyleElementType, so mapping in that
        /// direction has to handle them separately.
        /// </summary>
        timelineSelectionLabel = 36,
        timelineTimeLevel = 37,
        timelinePeriodLabels1 = 38,
        timelinePeriodLabels2 = 39,
        timelineSelectedTimeBlock = 40,
        timelineUnselectedTimeBlock = 41,
        timelineSelectedTimeBlockSpace = 42,
    }

    /// <summary>
    /// StartEnd is Start | End (1 | 2 = 3), so a flag test for either Start or End also succeeds on
    /// StartEnd.
    /// </summary>
    [Flags]
    internal enum TagPosition : int
    {
        Unknown = 0,
        Start = 1,
        End = 2,
        StartEnd = 3,
    }

    internal enum XmlParseState : int
    {
        BeforeStart = 0,
        ElementStart = 1,
        ElementNameStart = 2,
        ElementNameEnd = 3,
        ElementEnding = 4,
        ElementEnd = 5,
        ElementContentStart = 6,
        ElementContentEnd = 7,
        NextElementStart = 8,
        AttributeNameStart = 9,
        AttributeNameEnd = 10,
        AttributeContentStart = 11,
        AttributeContentEnd = 12,
    }

    internal enum ChartPartKind : int
    {
        Chart = 0,
        Blip = 1,
        ChartUserShape = 2,
        Hyperlink = 3,
        ChartEx = 4,
        ChartStyle = 5,
        ChartColorStyle = 6,
    }

    internal enum ProducerKind : int
    {
        Unknown = 0,
        SpreadJS = 1,
        DorviNix = 2,
    }

    internal interface IExcelStreamWriter
    {
        void WriteTo(Stream stream);
        void WriteTo(JsonReaderBase reader);
    }

    internal interface IHasParent
    {
        /// <summary>
        /// The setter lets containers reassign the parent when an item is added or moved, keeping
        /// the Parent chain consistent.
        /// </summary>
        IHasParent Parent { get; set; }
    }

    /// <summary>
    /// ItemType gives the element type Add accepts. Add takes object, so a value of another type is
    /// only caught at run time.
    /// </summary>
    internal interface IItemContainer : IHasParent
    {
        Type ItemType { get; }
        void Add(object value);
    }

    internal interface IJsonWritable
    {
        /// <summary>
        /// The writer is passed by ref because Utf8JsonWriter is a ref-able type that callers keep
        /// across many WriteJson calls.
        /// </summary>
        void WriteJson(ref System.Text.Json.Utf8JsonWriter writer);
    }

    internal delegate void ObjectEventHandler(XmlWriterBase writer, object value);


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

    internal interface IPartWriter
    {
        int NextRelId { get; set; }
    }

    internal enum JsonConstructorHandling : int
    {
        Default = 0,
        AllowNonPublicDefaultConstructor = 1,
    }

    internal enum JsonDateFormat : int
    {
        IsoDateFormat = 0,
        MicrosoftDateFormat = 1,
    }

    internal enum JsonDateKind : int
    {
        Local = 0,
        Utc = 1,
        Unspecified = 2,
        RoundtripKind = 3,
    }

    /// <summary>
    /// IgnoreAndPopulate equals Ignore | Populate (1 | 2 = 3). Include is 0, so a HasFlag test for
    /// Include is always true and cannot tell it apart.
    /// </summary>
    [Flags]
    internal enum JsonMemberMode : int
    {
        Include = 0,
        Ignore = 1,
        Populate = 2,
        IgnoreAndPopulate = 3,
    }

    internal enum JsonEnumMode : int
    {
        String = 0,
        Symbol = 1,
        DefaultValue = 2,
    }

    internal enum JsonNumberMode : int
    {
        Double = 0,
        Decimal = 1,
    }

    /// <summary>
    /// Arrays from Rent can be longer than minimumLength, so callers must track the length they
    /// actually use. Each rented array goes back through Return once it is no longer used.
    /// </summary>
    internal interface IArrayBuffer<T>
    {
        T[] Rent(int minimumLength);
        void Return(T[] array);
    }

    internal interface ICountable
    {
        /// <summary>
        /// MinCount and MaxCount give the range the element count may fall in, so a caller can size
        /// buffers before the enumeration finishes.
        /// </summary>
        bool MoveNext();
        int MinCount { get; }
        int MaxCount { get; }
    }

    internal enum JsonTokenKind : int
    {
        None = 0,
        Object = 1,
        Array = 2,
        Constructor = 3,
    }

    internal enum JsonReadMode : int
    {
        Read = 0,
        ReadAsInt32 = 1,
        ReadAsBytes = 2,
        ReadAsString = 3,
        ReadAsDecimal = 4,
        ReadAsDateTime = 5,
        ReadAsDouble = 6,
        ReadAsBoolean = 7,
    }

    internal interface IJsonCollection<T> : IEnumerable<T>, IEnumerable where T : Newtonsoft.Json.Linq.JToken
    {
        IJsonCollection<Newtonsoft.Json.Linq.JToken> this[object key] { get; }
    }

    internal enum JsonIgnoreMode : int
    {
        OptOut = 0,
        OptIn = 1,
        Fields = 2,
    }

    internal enum JsonBufferMode : int
    {
        Default = 0,
        ReadAhead = 1,
        Ignore = 2,
    }

    internal enum JsonMissingMemberMode : int
    {
        Ignore = 0,
        Error = 1,
    }

    internal enum JsonNullMode : int
    {
        Include = 0,
        Ignore = 1,
    }

    internal enum JsonReferenceMode : int
    {
        Auto = 0,
        Reuse = 1,
        Replace = 2,
    }

    /// <summary>
    /// All is Objects | Arrays (1 | 2 = 3). None is 0 and cannot be tested with HasFlag.
    /// </summary>
    [Flags]
    internal enum JsonPreserveMode : int
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        All = 3,
    }

    internal enum JsonUnknownTypeMode : int
    {
        Error = 0,
        Ignore = 1,
        Serialize = 2,
    }

    internal enum JsonNullableMode : int
    {
        Default = 0,
        AllowNull = 1,
        Always = 2,
        DisallowNull = 3,
    }

    internal interface IAttributeProvider
    {
        IList<Attribute> GetAttributes(bool inherit);
        IList<Attribute> GetAttributes(Type attributeType, bool inherit);
    }

    internal interface ITypeContractResolver
    {
        Newtonsoft.Json.Serialization.JsonContract ResolveContract(Type type);
    }

    internal interface IValueAccessor
    {
        object GetValue(object target, string name);
        string GetMemberName(object target, object key);
        bool HasValue(object target, object key);
        void SetValue(object target, string name, object value);
    }

    internal interface ITypeNameResolver
    {
        Type BindToType(string assemblyName, string typeName);
        void BindToName(Type serializedType, out string assemblyName, out string typeName);
    }

    internal interface IValueConverter
    {
        void Apply(object target, object value);
        object Convert(object value);
    }

    internal delegate void ValueSetter(object target, string name, object value);

    internal delegate IEnumerable<KeyValuePair<object, object>> PropertyEnumerator(object target);

    internal delegate object ObjectFactory<T>(params object[] args);

    internal enum JsonEscapeMode : int
    {
        Default = 0,
        EscapeNonAscii = 1,
        EscapeHtml = 2,
    }

    internal enum JsonSimpleMode : int
    {
        Simple = 0,
        Full = 1,
    }

    /// <summary>
    /// Auto (4) is a separate bit outside All (3), so All does not include Auto. Combining All |
    /// Auto gives 7.
    /// </summary>
    [Flags]
    internal enum JsonCollectionMode : int
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        /// <summary>
        /// All equals Objects | Arrays. It does not contain the Auto bit declared below it.
        /// </summary>
        All = 3,
        Auto = 4,
    }

    internal interface IObjectList : IList, ICollection, IEnumerable
    {
        object Tag { get; }
    }

    /// <summary>
    /// None (0) is the default value and is distinct from Success, so a result that was never
    /// assigned does not read as success.
    /// </summary>
    internal enum JsonParseResult : int
    {
        None = 0,
        Success = 1,
        Overflow = 2,
        Invalid = 3,
    }

    internal interface IObjectDictionary : IDictionary, ICollection, IEnumerable
    {
        object Tag { get; }
    }

    internal delegate TResult ValueFactory<TSource, TResult>(TSource source, params object[] args);

    internal delegate T ValueProvider<T>();

    internal interface IFieldSource
    {
        event EventHandler Changed;
        string ProductCode { get; }
        string HostName { get; }
        string LicenseKey { get; set; }
        object Tag { get; }
    }

    internal interface IFieldDescriptor
    {
        string Caption { get; }
        string Text { get; }
        SortDirectionSign Operator { get; }
        bool IsEnabled { get; }
        int? FirstValue { get; }
        string[] Values { get; }
        bool? IsChecked { get; }
    }

    /// <summary>
    /// The values are the signs -1, 0 and +1, so the member can multiply a comparison result or be
    /// compared with the sign of one.
    /// </summary>
    internal enum SortDirectionSign : int
    {
        /// <summary>
        /// The only negative member, so a check for value &lt; 0 singles it out.
        /// </summary>
        Negative = -1,
        Neutral = 0,
        Positive = 1,
    }

    internal struct ByteBufferPair
    {
        public byte[] First;
        public byte[] Second;
    }

    internal interface IPivotSink
    {
        void UpdateSeriesNames(string name, List<CellRange4> ranges);
        void Detach();
        void ClearSeries();
    }

    internal interface IPivotLayout
    {
        IList<PivotCache2> TrackedRanges { get; }
        PivotCache2 AddTrackedRange(PivotSourceType sourceType, CellRange4 range, Worksheet4 worksheet);
        void RemoveTrackedRange(PivotCache2 cache);
        void InsertColumns(int index, int count, Worksheet4 worksheet);
        void DeleteColumns(int index, int count, Worksheet4 worksheet);
        void InsertRows(int index, int count, Worksheet4 worksheet);
        void DeleteRows(int index, int count, Worksheet4 worksheet);
        void ShiftRangesForCellInsert(int row, int column, int rowCount, int columnCount, bool shiftDown, Worksheet4 worksheet);
        void ShiftRangesForCellDelete(int row, int column, int rowCount, int columnCount, bool shiftUp, Worksheet4 worksheet);
        void ResetRange(CellRange4 source, CellRange4 target, Worksheet4 worksheet);
        void ResetRange(CellRange4 source, int rowOffset, int columnOffset, Worksheet4 worksheet);
        void ClearRange(CellRange4 source, int rowOffset, int columnOffset, Worksheet4 worksheet);
        object GetCellValue(int row, int column);
        double GetNumericValue(int row, int column);
    }

    /// <summary>
    /// None is 0, so an unset mode reads as None rather than Normal.
    /// </summary>
    internal enum PivotViewMode : int
    {
        None = 0,
        Normal = 1,
        Data = 2,
        All = 3,
        Origin = 4,
        Button = 5,
        TopRight = 6,
    }

    internal enum PivotSourceType : int
    {
        Worksheet = 0,
        Consolidation = 1,
        External = 2,
        Scenario = 3,
    }

    internal enum PivotAxisCode : int
    {
        Blank = 0,
        Data = 1,
        Error = 2,
        Multi = 3,
        None = 4,
        Sum = 5,
    }

    /// <summary>
    /// None is 0. The Alpha and Natural variants come in ascending/descending pairs, with ascending
    /// on the odd value.
    /// </summary>
    internal enum PivotSortType : int
    {
        None = 0,
        Ascending = 1,
        Descending = 2,
        AscendingAlpha = 3,
        DescendingAlpha = 4,
        AscendingNatural = 5,
        DescendingNatural = 6,
    }

    internal enum ValueFilterOperator : int
    {
        EqualsTo = 0,
        NotEqualsTo = 1,
        GreaterThan = 2,
        GreaterThanOrEqualsTo = 3,
        LessThan = 4,
        LessThanOrEqualsTo = 5,
        Between = 6,
        NotBetween = 7,
    }

    /// <summary>
    /// Count is 0 and so is the default calculation.
    /// </summary>
    internal enum PivotCalcType : int
    {
        Count = 0,
        Percent = 1,
        Sum = 2,
    }

    internal enum CaptionFilterOperator : int
    {
        EqualsTo = 0,
        NotEqualsTo = 1,
        BeginsWith = 2,
        DoesNotBeginWith = 3,
        EndsWith = 4,
        DoesNotEndWith = 5,
        Contains = 6,
        DoesNotContain = 7,
        GreaterThan = 8,
        GreaterThanOrEqualsTo = 9,
        LessThan = 10,
        LessThanOrEqualsTo = 11,
        Between = 12,
        NotBetween = 13,
    }

    internal enum DateFilterOperator : int
    {
        EqualsTo = 0,
        NotEqualsTo = 1,
        Before = 2,
        BeforeEqualsTo = 3,
        After = 4,
        AfterEqualsTo = 5,
        Between = 6,
        NotBetween = 7,
        Today = 8,
        Yesterday = 9,
        Tomorrow = 10,
        Last7Days = 11,
        ThisMonth = 12,
        LastMonth = 13,
        NextMonth = 14,
        ThisWeek = 15,
        LastWeek = 16,
        NextWeek = 17,
        NextQuarter = 18,
        ThisQuarter = 19,
        LastQuarter = 20,
        NextYear = 21,
        ThisYear = 22,
        LastYear = 23,
        Q1 = 24,
        Q2 = 25,
        Q3 = 26,
        Q4 = 27,
        M1 = 28,
        M2 = 29,
        M3 = 30,
        M4 = 31,
        M5 = 32,
        M6 = 33,
        M7 = 34,
        M8 = 35,
        M9 = 36,
        M10 = 37,
        M11 = 38,
        M12 = 39,
        YearToDate = 40,
        DateToDate = 41,
    }

    /// <summary>
    /// Top and Bottom are +1 and -1 here, while the public TopBottom enum uses Top = 1 and Bottom =
    /// 0. Casting between the two enums turns Bottom into an undefined value.
    /// </summary>
    internal enum PivotTopBottom : int
    {
        Top = 1,
        Bottom = -1,
    }

    internal enum PivotFilterField : int
    {
        Caption = 0,
        Date = 1,
        Value = 2,
        Top10 = 3,
    }

    internal enum PivotLayoutForm : int
    {
        Compact = 0,
        Outline = 1,
        Tabular = 2,
    }

    internal enum PivotAxisType : int
    {
        Row = 0,
        Column = 1,
        None = 2,
    }


    internal interface IShowable
    {
        bool IsReadOnly { get; }
    }

    internal static class PivotLabels
    {
        /// <summary>
        /// The label is a fixed English string. Anything that matches grand-total rows by text
        /// depends on this exact spelling.
        /// </summary>
        public const string GrandTotalLabel = "Grand Total";
    }

    internal enum PivotSubtotalType : int
    {
        Default = 0,
        Avg = 1,
        Blank = 2,
        Count = 3,
        CountA = 4,
        Data = 5,
        Grand = 6,
        Max = 7,
        Min = 8,
        Product = 9,
        StdDev = 10,
        StdDevP = 11,
        Sum = 12,
        Var = 13,
        VarP = 14,
        Index = 15,
    }

    /// <summary>
    /// Hidden is 0, so a field with no axis assigned counts as hidden.
    /// </summary>
    internal enum PivotFieldAxis : int
    {
        Hidden = 0,
        AxisPage = 1,
        AxisRow = 2,
        AxisCol = 3,
        AxisValues = 4,
    }

    internal enum PivotItemSortOrder : int
    {
        Ascending = 0,
        Descending = 1,
        Manual = 2,
    }

    internal enum PivotFormatType : int
    {
        Blank = 0,
        Formatting = 1,
        Drill = 2,
        Formula = 3,
    }

    internal enum PivotSelectionScope : int
    {
        Selection = 0,
        Data = 1,
        Field = 2,
    }

    internal enum PivotFilterScope : int
    {
        None = 0,
        All = 1,
        Row = 2,
        Column = 3,
    }

    /// <summary>
    /// Unknown is the last member (65). Values read from files that do not match an earlier member
    /// can be mapped to it.
    /// </summary>
    internal enum PivotFilterKind : int
    {
        CaptionBeginsWith = 0,
        CaptionBetween = 1,
        CaptionContains = 2,
        CaptionEndsWith = 3,
        CaptionEqual = 4,
        CaptionGreaterThan = 5,
        CaptionGreaterThanOrEqual = 6,
        CaptionLessThan = 7,
        CaptionLessThanOrEqual = 8,
        CaptionNotBeginsWith = 9,
        CaptionNotBetween = 10,
        CaptionNotContains = 11,
        CaptionNotEndsWith = 12,
        CaptionNotEqual = 13,
        DateBetween = 14,
        DateEqual = 15,
        DateNewerThan = 16,
        DateNewerThanOrEqual = 17,
        DateNotBetween = 18,
        DateNotEqual = 19,
        DateOlderThan = 20,
        DateOlderThanOrEqual = 21,
        LastMonth = 22,
        LastQuarter = 23,
        LastWeek = 24,
        LastYear = 25,
        M1 = 26,
        M2 = 27,
        M3 = 28,
        M4 = 29,
        M5 = 30,
        M6 = 31,
        M7 = 32,
        M8 = 33,
        M9 = 34,
        M10 = 35,
        M11 = 36,
        M12 = 37,
        NextMonth = 38,
        NextQuarter = 39,
        NextWeek = 40,
        NextYear = 41,
        Q1 = 42,
        Q2 = 43,
        Q3 = 44,
        Q4 = 45,
        ThisMonth = 46,
        ThisQuarter = 47,
        ThisWeek = 48,
        ThisYear = 49,
        Today = 50,
        Tomorrow = 51,
        ValueBetween = 52,
        ValueEqual = 53,
        ValueGreaterThan = 54,
        ValueGreaterThanOrEqual = 55,
        ValueLessThan = 56,
        ValueLessThanOrEqual = 57,
        ValueNotBetween = 58,
        ValueNotEqual = 59,
        YearToDate = 60,
        Yesterday = 61,
        Percent = 62,
        Sum = 63,
        Count = 64,
        Unknown = 65,
    }

    internal interface IPivotValueAccessor
    {
        object GetValue(int row, int column);
        object GetValueOrEmpty(int row, int column);
        object[,] GetValues2D(int row, int column, int rowCount, int columnCount);
    }

    internal interface IPivotVisibility
    {
        bool IsEnabled { get; set; }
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

    internal interface IThemeHolder
    {
        void WriteTheme(ITheme theme);
        ITheme LoadTheme();
        void ResetTheme();
    }

    internal enum PivotCacheKind : int
    {
        DisplayFormatOverrides = 0,
        CellFormats = 1,
        Sparklines = 2,
        RowHeight = 3,
        ColumnWidthInPixel = 4,
    }

    internal interface IPivotCellSource
    {
        /// <summary>
        /// overwrite defaults to true, so an applied format replaces existing values unless the
        /// caller passes false.
        /// </summary>
        void ApplyFormat(CellFormat3 format, bool overwrite = true);
        CellFormat3 GetFormat();
        Color2 GetColor(ExcelColor color);
        WorkbookContext3 Worksheet { get; }
        void SaveFormatTo(BorderEdges edges);
    }

    internal interface IPivotDisplayOptions
    {
        string Title { get; set; }
        bool PrintGridlines { get; set; }
        bool PrintHeadings { get; set; }
        bool PrintComments { get; set; }
        bool PrintDrafts { get; set; }
    }

    internal delegate void PivotCallback(ExcelColor color);

    /// <summary>
    /// The two automatic modes take negative values and the fixed sizes start at 1, so no member is
    /// 0. A default-initialised field holds an undefined value.
    /// </summary>
    internal enum ImageSquareSize : int
    {
        /// <summary>
        /// Negative values select automatic sizing; a test of value &lt; 0 catches both automatic
        /// modes.
        /// </summary>
        squareAuto = -2,
        rectangularAuto = -1,
        square12 = 1,
        square14 = 2,
        square16 = 3,
        square18 = 4,
        square20 = 5,
        square22 = 6,
        square24 = 7,
        square26 = 8,
        square32 = 9,
        square36 = 10,
        square40 = 11,
        square44 = 12,
        square48 = 13,
        square52 = 14,
        square64 = 15,
        square72 = 16,
        square80 = 17,
        square88 = 18,
        square96 = 19,
        square104 = 20,
        square120 = 21,
        square132 = 22,
        square144 = 23,
        /// <summary>
        /// The rectangular sizes follow the square sizes in the same sequence, so a value of 24 or
        /// above means rectangular. A new square size inserted before this point shifts them.
        /// </summary>
        rectangular8x18 = 24,
        rectangular8x32 = 25,
        rectangular12x26 = 26,
        rectangular12x36 = 27,
        rectangular16x36 = 28,
        rectangular16x48 = 29,
    }

    internal enum SparklineColorKind : int
    {
        SP_SERIES_COLOR = 0,
        SP_NEGATIVE_COLOR = 1,
        SP_AXIS_COLOR = 2,
        SP_MARKERS_COLOR = 3,
        SP_FIRST_COLOR = 4,
        SP_LAST_COLOR = 5,
        SP_HIGH_COLOR = 6,
        SP_LOW_COLOR = 7,
    }

    /// <summary>
    /// Auto is -1, so the explicit modes keep their 0-based values and can be used directly as
    /// indexes.
    /// </summary>
    internal enum EncodingMode : int
    {
        auto = -1,
        ASCII = 0,
        c40 = 1,
        text = 2,
        x12 = 3,
        eDIFACT = 4,
        base256 = 5,
    }


    /// <summary>
    /// Auto is -1 and the fixed sizes start at 0, unlike ImageSquareSize, which starts at 1. The
    /// two enums cannot be converted by casting.
    /// </summary>
    internal enum DataMatrixSize : int
    {
        auto = -1,
        square9 = 0,
        square11 = 1,
        square13 = 2,
        square15 = 3,
        square17 = 4,
        square19 = 5,
        square21 = 6,
        square23 = 7,
        square25 = 8,
        square27 = 9,
        square29 = 10,
        square31 = 11,
        square33 = 12,
        square35 = 13,
        square37 = 14,
        square39 = 15,
        square41 = 16,
        square43 = 17,
        square45 = 18,
        square47 = 19,
        square49 = 20,
    }



    /// <summary>
    /// ShowItemsWithDataAtTop is 0 and so is the default, ahead of None (1).
    /// </summary>
    internal enum PivotEmptyItemMode : int
    {
        ShowItemsWithDataAtTop = 0,
        None = 1,
        ShowItemsWithNoData = 2,
    }

    /// <summary>
    /// Natural is 0, so an unset sort order keeps the items in their natural order.
    /// </summary>
    internal enum PivotSortOrder : int
    {
        Natural = 0,
        Ascending = 1,
        Descending = 2,
    }


    internal interface IPivotRefreshable
    {
        void RemoveFromShapes();
    }

    internal interface IPivotFilter2
    {
        /// <summary>
        /// When Negate is true the filter's sense is inverted, so the same Operator and Value
        /// select the complementary set.
        /// </summary>
        bool Negate { get; set; }
        object Value { get; }
        object SecondValue { get; }
        AutoFilterOperator Operator { get; }
        IEnumerable<IndexSpan> FilterRanges(CalcContext3 context, int column, IEnumerable<IndexSpan> ranges);
        /// <summary>
        /// includeHidden defaults to false, so by default values in hidden rows are left out of the
        /// match set.
        /// </summary>
        HashSet<object> GetMatchedValues(Worksheet4 worksheet, bool includeHidden = false);
        IPivotFilter2 Clone();
    }

    /// <summary>
    /// Equal is 0 and NotEqual is last (5). The ordering comparisons lie between them, so NotEqual
    /// cannot be found as the negation of Equal by adjacent value.
    /// </summary>
    internal enum FilterComparison : int
    {
        Equal = 0,
        GreaterThan = 1,
        GreaterThanOrEqual = 2,
        LessThan = 3,
        LessThanOrEqual = 4,
        NotEqual = 5,
    }
}
