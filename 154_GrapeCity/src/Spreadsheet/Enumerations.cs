using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Value 11 is skipped, so members cannot be treated as a contiguous range.
    /// </summary>
    public enum AutoFillType
    {
        FillCopy = 1,
        FillSeries = 2,
        FillFormats = 3,
        FillValues = 4,

        FillDays = 5,
        FillWeekdays = 6,
        FillMonths = 7,
        FillYears = 8,
        LinearTrend = 9,
        GrowthTrend = 10,

        FillValueSeries = 12
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum AxisProperty
    {
        ColumnResizable = 0x0,
        RowResizable = 0x1,
        ColumnHidden= 0x2,
        RowHidden = 0x3,
        ColumnWidth = 0x4,
        RowHeight = 0x5,
        ColumnMergePolicy = 0x6,
        RowMergePolicy = 0x7,
    }
          
    /// <summary>
    /// Order matches ClassicCfRuleType up to UniqueValues (0 to 14), followed by the colour scale,
    /// data bar, icon set and custom kinds.
    /// </summary>
    internal enum BaseFormatConditionType
    {
        Average,
        BeginsWith,
        ContainsBlank,
        ContainsNoBlank,
        CellIs,
        ContainsErrors,
        ContainsText,
        DuplicateValues,
        EndsWith,
        Expression,
        TimePeriod,
        ContainsNoErrors,
        DoesNotContainsText,
        Top10,
        UniqueValues,
        ColorScale,
        Databar,
        IconSet,
        Custom
    }

    [Flags()]
    internal enum BaseManipulationOptions : long
    {
        None = 0,
        Values = 0x1,
        Formulas = 0x2,
        /// <summary>
        /// Contents is Values | Formulas.
        /// </summary>
        Contents = 0x3,
        Comments = 0x4,
        Hyperlinks = 0x8,
        Formatting = 0x10,
        NumberFormats = 0x20,
        ConditionalFormatting = 0x40,
        CellType = 0x80,
        Shape = 0x100,
        /// <summary>
        /// Formats adds up to 0xF0.
        /// </summary>
        Formats = Formatting | NumberFormats | ConditionalFormatting | CellType,
        DataValidation = 0x200,
        Sparkline = 0x400,
        Merge = 0x800,
        MsoDrawingWithCell = 0x1000,
        AsValue = 0x2000,
        Tables = 0x4000,
        References = 0x8000,
        // 0x10000, 0x20000, 0x40000 and 0x100000 are ManipulationOptions' ColumnWidth, RowHeight,
        // AutoRowHeight and IsByRow (the two enums share their bits).
        /// <summary>
        /// Filling covers everything except Comments and Shape.
        /// </summary>
        Filling = Formatting | NumberFormats | ConditionalFormatting | Contents | CellType | Hyperlinks | DataValidation | Sparkline,
        /// <summary>
        /// All repeats Hyperlinks, DataValidation and Sparkline, which are already in Filling; this
        /// has no effect.
        /// </summary>
        All = Filling | Comments | Hyperlinks | Shape | DataValidation | Sparkline,

        /// <summary>
        /// Bits from 0x80000 up are modifiers for the operation, not content categories.
        /// </summary>
        ExcludeIndentNumFmt = 0x80000,
        ExcludePivotTables = 0x200000,
        ExcludeTable_Filter = 0x400000,
        AutoFill = 0x800000,
        Resetting = 0x1000000,
        IncludeHeaders = 0x2000000,
        PreventCopyOneCellToMergedCell = 0x4000000,
        UIAction = 0x8000000,
        SkipSpans = 0x10000000,
        TextPasting = 0x20000000,
        Clipboard = 0x40000000,

        SkipIntersectedSpan = 0x80000000L,

        /// <summary>
        /// Bits 32 and up are shared with ManipulationOptions (see there); Style is bit 43 in both.
        /// </summary>
        Style = 0x80000000000L,
        Styling = Style,
        FromCut = 0x800000000000L,
        PasteValues = 0x1000000000000L,
        NoAdjust = 0x400000000000000L,
        MergeFormulas = 0x800000000000000L,
        DontMergeConditionalFormats = 0x1000000000000000L,
        Borders = 0x2000000000000000L,
        // No bit is left (R0): read (cleared) by TableActionObserver's copy test and set by no file:
        // 0 reads as a bit never set.
        Content_Figure = 0,
        Linebreak = 0,
    }

    [Flags]
    public enum Behaviors : long
    {
        None = 0,
        FilterFrozenRows = 0x1,
        KeepFormulaOnSetValue = 0x2,

        ContainsAtLeastOneWorksheet = 0x4,
        SortFrozenRows = 0x8,
        ReportAllCellValueChanges = 0x10,

        /// <summary>
        /// Default sets bits 0x1 and 0x8.
        /// </summary>
        Default = FilterFrozenRows | SortFrozenRows,
    }


    [Flags]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum BorderSides
    {
        None = 0,
        /// <summary>
        /// Bits 0x1 and 0x2 are unused; the sides start at 0x4.
        /// </summary>
        Bottom = 0x4,
        Left = 0x8,
        Right = 0x10,
        Top = 0x20,
        InsideHorizontal = 0x40,
        InsideVertical = 0x80,
        Diagonal = 0x100,
        Default = Bottom | Left | Right | Top,
        /// <summary>
        /// Every bit: the value with which border composition is skipped (Styles.Composite tests
        /// (BorderSides)(-1), NonePivotTableStyle tests All).
        /// </summary>
        All = -1
    }

    /// <summary>
    /// Indices are not in declaration order, and InsideVertical (11) comes before InsideHorizontal
    /// (12).
    /// </summary>
    public enum BordersIndex
    {
        DiagonalDown = 5,
        DiagonalUp = 6,
        Bottom = 9,
        Left = 7,
        Right = 10,
        Top = 8,
        InsideHorizontal = 12,
        InsideVertical = 11,
        // The engine's own markers, outside the values above (Border.BordersIndex_Outline and the
        // three after it): the four edges, the diagonal line with its flags, top and bottom, left
        // and right, and the whole border (edges, inside lines and diagonal).
        All = 0,
        Diagonal = 252,
        IntervalHorizontal = 253,
        IntervalVertical = 254,
        Full = 255,
    }

    public enum BuiltInPivotStyles
    {
        /// <summary>
        /// Starts at 0x4a, which is 74, and counts up: Light 74 to 101, Medium 102 to 129, Dark 130
        /// to 157.
        /// </summary>
        PivotStyleLight1 = 0x4a,
        PivotStyleLight2,
        PivotStyleLight3,
        PivotStyleLight4,
        PivotStyleLight5,
        PivotStyleLight6,
        PivotStyleLight7,
        PivotStyleLight8,
        PivotStyleLight9,
        PivotStyleLight10,
        PivotStyleLight11,
        PivotStyleLight12,
        PivotStyleLight13,
        PivotStyleLight14,
        PivotStyleLight15,
        PivotStyleLight16,
        PivotStyleLight17,
        PivotStyleLight18,
        PivotStyleLight19,
        PivotStyleLight20,
        PivotStyleLight21,
        PivotStyleLight22,
        PivotStyleLight23,
        PivotStyleLight24,
        PivotStyleLight25,
        PivotStyleLight26,
        PivotStyleLight27,
        PivotStyleLight28,
        PivotStyleMedium1,
        PivotStyleMedium2,
        PivotStyleMedium3,
        PivotStyleMedium4,
        PivotStyleMedium5,
        PivotStyleMedium6,
        PivotStyleMedium7,
        PivotStyleMedium8,
        PivotStyleMedium9,
        PivotStyleMedium10,
        PivotStyleMedium11,
        PivotStyleMedium12,
        PivotStyleMedium13,
        PivotStyleMedium14,
        PivotStyleMedium15,
        PivotStyleMedium16,
        PivotStyleMedium17,
        PivotStyleMedium18,
        PivotStyleMedium19,
        PivotStyleMedium20,
        PivotStyleMedium21,
        PivotStyleMedium22,
        PivotStyleMedium23,
        PivotStyleMedium24,
        PivotStyleMedium25,
        PivotStyleMedium26,
        PivotStyleMedium27,
        PivotStyleMedium28,
        PivotStyleDark1,
        PivotStyleDark2,
        PivotStyleDark3,
        PivotStyleDark4,
        PivotStyleDark5,
        PivotStyleDark6,
        PivotStyleDark7,
        PivotStyleDark8,
        PivotStyleDark9,
        PivotStyleDark10,
        PivotStyleDark11,
        PivotStyleDark12,
        PivotStyleDark13,
        PivotStyleDark14,
        PivotStyleDark15,
        PivotStyleDark16,
        PivotStyleDark17,
        PivotStyleDark18,
        PivotStyleDark19,
        PivotStyleDark20,
        PivotStyleDark21,
        PivotStyleDark22,
        PivotStyleDark23,
        PivotStyleDark24,
        PivotStyleDark25,
        PivotStyleDark26,
        PivotStyleDark27,
        PivotStyleDark28,
    }

    public enum BuiltInSlicerStyles
    {
        /// <summary>
        /// Starts at 0x3c, which is 60; the values run from 60 to 73, which is just below the pivot
        /// styles' start.
        /// </summary>
        SlicerStyleLight1 = 0x3c,
        SlicerStyleLight2,
        SlicerStyleLight3,
        SlicerStyleLight4,
        SlicerStyleLight5,
        SlicerStyleLight6,
        SlicerStyleOther1,
        SlicerStyleOther2,
        SlicerStyleDark1,
        SlicerStyleDark2,
        SlicerStyleDark3,
        SlicerStyleDark4,
        SlicerStyleDark5,
        SlicerStyleDark6,
    }


    /// <summary>
    /// Light 0 to 20, Medium 21 to 48, Dark 49 to 59, which ends just before the slicer styles at
    /// 60.
    /// </summary>
    public enum BuiltInTableStyles
    {
        // Not built in, the (BuiltInTableStyles)(-1) of TableStyle: NonePivotTableStyle gives no style storage to fill from.
        None = -1,
        TableStyleLight1 = 0,
        TableStyleLight2,
        TableStyleLight3,
        TableStyleLight4,
        TableStyleLight5,
        TableStyleLight6,
        TableStyleLight7,
        TableStyleLight8,
        TableStyleLight9,
        TableStyleLight10,
        TableStyleLight11,
        TableStyleLight12,
        TableStyleLight13,
        TableStyleLight14,
        TableStyleLight15,
        TableStyleLight16,
        TableStyleLight17,
        TableStyleLight18,
        TableStyleLight19,
        TableStyleLight20,
        TableStyleLight21,
        TableStyleMedium1,
        TableStyleMedium2,
        TableStyleMedium3,
        TableStyleMedium4,
        TableStyleMedium5,
        TableStyleMedium6,
        TableStyleMedium7,
        TableStyleMedium8,
        TableStyleMedium9,
        TableStyleMedium10,
        TableStyleMedium11,
        TableStyleMedium12,
        TableStyleMedium13,
        TableStyleMedium14,
        TableStyleMedium15,
        TableStyleMedium16,
        TableStyleMedium17,
        TableStyleMedium18,
        TableStyleMedium19,
        TableStyleMedium20,
        TableStyleMedium21,
        TableStyleMedium22,
        TableStyleMedium23,
        TableStyleMedium24,
        TableStyleMedium25,
        TableStyleMedium26,
        TableStyleMedium27,
        TableStyleMedium28,
        TableStyleDark1,
        TableStyleDark2,
        TableStyleDark3,
        TableStyleDark4,
        TableStyleDark5,
        TableStyleDark6,
        TableStyleDark7,
        TableStyleDark8,
        TableStyleDark9,
        TableStyleDark10,
        TableStyleDark11,
        /// <summary>A style the file defines (the styles reader): -1, the value callers give a custom style (BuiltIn false).</summary>
        External = -1,
    }

    [Flags]
    public enum CalcFeatures
    {
        None = 0,
        DynamicArray = 0x4,
        FieldValue = 0x8,
        /// <summary>
        /// Bits 29 to 31 sit at the top of the int; bit 31 needs an unchecked cast.
        /// </summary>
        Optimal = (1 << 29),
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        UIBlocking = 1 << 30,
        ReserveFormulaWhiteSpaces = unchecked((int)(1u << 31)),
        /// <summary>
        /// All leaves out UIBlocking.
        /// </summary>
        All = DynamicArray | FieldValue | ReserveFormulaWhiteSpaces | Optimal,
    }

    internal enum CalcNodeType : byte
    {
        None,
        /// <summary>A range in no calc node yet (ColumnData.CopyTo queues it; its ColumnData.SetValue twin tests None).</summary>
        Unused = None,
        ExternalVariable,
        Tracking,
        View,
        Volatile,
        Processed,
        Circular,
        Untouched,
        ViewUntouched,
        UntouchedWaiting,
        FullStack,
        ProcessedInsideUntouched,
        // Named by the calculation engine, held by no node here (no calc node of these types is made):
        // cell-based types come before DefinedName (CalculationEngine.ExpressionRanges).
        DynamicArrayPending,
        DefinedName,
        // The cell-based bound (CalculationEngine.ExpressionRanges tests < DefinedName before the same move to untouched).
        Attached = DefinedName,
        ExpressionRange = DefinedName,
        MeasureQuery,
        MeasureGroupQuery,
        // An expression range wrapping an array formula, compared with by the grid's bridge (046); no node of it is made: the next free one.
        ExpressionRangeArrayWrap,
    }

    public enum Calculation
    {
        Manual,
        Automatic,
        Semiautomatic,
    }

    public enum CalculationOnDemandMode
    {
        On = 0,
        Semi = 1,
        Off = 2,
    }

    public enum CellDataType
    {
        Error = 1,
        Logical = 2,
        Text = 3,
        Number = 4,
    }

    [Flags()]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum CellProtectionAttributes : byte
    {
        None = 0,
        FormulaHidden = 1,
        Locked = 2,
        All = FormulaHidden | Locked,
    }

    [Flags]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum CellRenderOptions
    {
        Default = 0,
        ExcludePostPaintCf = 1,
        ExcludeTable = 2,
        Print = 4,
    }

    /// <summary>
    /// Values are listed out of order; AutoMax follows AutoMin and so is 9.
    /// </summary>
    public enum CfValueType : byte
    {
        None,
        Numeric,
        Percent = 4,
        Formula = 7,
        Percentile = 5,
        Max = 3,
        Min = 2,
        AutoMin = 8,
        AutoMax,
    }


    public enum ChartLocks : short
    {
        None,
        Objects = 1,
        /// <summary>
        /// Contents takes the sign bit of short, which is -32768.
        /// </summary>
        Contents = -32768,
    }

    public enum ClassicCfRuleType
    {
        Average = 0,
        BeginsWith = 1,
        ContainsBlank = 2,
        ContainsNoBlank = 3,
        CellIs = 4,
        ContainsErrors = 5,
        ContainsText = 6,
        DuplicateValues = 7,
        EndsWith = 8,
        Expression = 9,
        TimePeriod = 10,
        ContainsNoErrors = 11,
        ContainsNoText = 12,
        Top10 = 13,
        UniqueValues = 14
    }

    [CLSCompliant(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface Cloner<T>
    {
        T Clone(ref T value);
        T Clone(T value);
    }

    /// <summary>
    /// Declared order differs from the numbers: Index is 1, ARGB is 2.
    /// </summary>
    public enum ColorType : byte
    {
        Auto = 0,
        ARGB = 2,
        Index = 1,
        Theme = 3,
        /// <summary>Only the tint of a change is set (FillImpl's TintAndShade setters): the base colour stays.</summary>
        Tint = 4,
        /// <summary>No colour set (Color.EmptyInternal; Font's ColorType_NotSet).</summary>
        None = 255
    }

    public enum ColumnDataType
    {
        General = 0,
        Text = 1,
        MDY = 2,
        DMY = 3,
        YMD = 4,
        MYD = 5,
        DYM = 6,
        YDM = 7,
        SkipColumn = 8,
    }

    [Flags]
    public enum Compatibility
    {
        WorksheetName = 0x1,
        PivotTable = 0x2,
        Default = WorksheetName | PivotTable,
    }

    internal enum CompositeSteps
    {
        Cell,
        Row,
        Column,
        AboveSheet,
        Sheet
    }

    /// <summary>
    /// The value is -4105.
    /// </summary>
    internal enum Constants : int
    {
        Automatic = -4105
    }

    public enum ContainsOperator
    {
        BeginsWith = 11,
        Contains = 9,
        DoesNotContains = 10,
        EndsWith = 12,
    }

    /// <summary>
    /// Values are out of declaration order; keep the numbers when persisting.
    /// </summary>
    public enum CustomFilterOperator : byte
    {
        None = 0,
        Equals = 2,
        GreaterThan = 4,
        GreaterThanOrEqual = 6,
        LessThan = 1,
        LessThanOrEqual = 3,
        DoesNotEquals = 5,
    }

    public enum CutCopyMode
    {
        None,
        Copy,
        Cut
    }

    internal enum DataIncrementSeriesType
    {
        Copy,
        CustomNameFill,
        DoubleFill,
        DoubleGrowthFill,
        CompositeFillSeries,
        OrdinalFill,
        QuarterFill,
        DateFill,
        HourFill,
        DayFill,
        MonthFill,
        YearFill,
        TimeSpan,
        LastDateOfMonthFill,
        WeekdayFill,
        DateTimeFill
    }

    public enum DataRestrictions
    {
        None,
        ExternalReference,
        RelativeReference,
        ReferenceOperatorsOrArrayConstants,
        InvalidMultiReference,
        InvalidReference,
        InvalidFormula,
        NotFoundNamedRange,
        ListSource,
        NumericOnly,
        IntegerOnly,
        InvalidValue,
        NegativeValue,
        InvalidBetween,
        MissingBetween,
        Missing,
    }

    public enum DataValidationErrorStyle : byte
    {
        Stop,
        Warning,
        Information
    }

    /// <summary>
    /// Values 4 and 5 are assigned in the reverse of declaration order.
    /// </summary>
    public enum DataValidationOperator : byte
    {
        Between,
        NotBetween,
        Equal,
        NotEqual,
        LessThan = 5,
        GreaterThan = 4,
        GreaterThanOrEqual = 6,
        LessThanOrEqual = 7,
    }

    public enum DataValidationType : byte
    {
        InputOnly = 0x0,
        WholeNumber = 0x1,
        Decimal = 0x2,
        List = 0x3,
        Date = 0x4,
        Time = 0x5,
        TextLength = 0x6,
        Custom = 0x7,
    }

    public enum DatabarAxisPosition : byte
    {
        Automatic,
        Middle,
        None
    }

    public enum DatabarBorderType
    {
        None = 0x0,
        Solid = 0x1
    }

    public enum DatabarDirection : byte
    {
        Context,
        LeftToRight,
        RightToLeft
    }



    public enum DatabarFillType
    {
        Gradient = 0x1,
        Solid = 0x0
    }

    public enum DatabarNegativeColorType
    {
        Color = 0,
        SameAsPositive = 1
    }

    /// <summary>
    /// Each level includes the bits of the coarser ones, for example Hour 15 = 1+2+4+8.
    /// </summary>
    public enum DateTimeGrouping
    {
        Year = 1,
        Month = 3,
        Day = 7,
        /// <summary>
        /// Hour is 15, which sets all four low bits.
        /// </summary>
        Hour = 15, //Year + Month + Day + Hour
        Minute = 31, //Year + Month + Day + Hour + Minute
        Second = 63, //Year + Month + Day + Hour + Minute + Second
    }

    internal enum DefinedNameType : byte
    {
        /// <summary>
        /// Defined Name
        /// </summary>
        DefinedName = 0,
        /// <summary>
        /// External Defined Name(from other workbook)
        /// </summary>
        ExternalDefinedName = 1,
        /// <summary>
        /// External Cell(from other workbook)
        /// </summary>
        ExternalCell = 2
    }

    public enum DeleteShiftDirection
    {
        /// <summary>
        /// No direction: whole rows or whole columns by the range's shape.
        /// </summary>
        Default = -1,
        ShiftToLeft,
        ShiftUp,
        EntireRow,
        EntireColumn
    }

    [Flags]
    public enum Direction
    {
        None = 0,
        Down = 0x1,
        Left = 0x2,
        Right = 0x4,
        Up = 0x8,
    }

    public enum DisplayBlanksAs : byte
    {
        NotPlotted,
        Zero,
        Interpolated
    }

    /// <summary>
    /// Style for the DisplayValue property.
    /// </summary>
    public enum DisplayValueStyle
    {
        Text,
        Number,
        Constant,
    }

    /// <summary>
    /// Duplicate or Unique for duplicate or unique values rule.
    /// </summary>
    public enum DupeUnique
    {
        /// <summary>
        /// Unique is zero, so it is what an unset value means.
        /// </summary>
        Duplicate = 0x1,
        Unique = 0x0,
    }

    public enum DynamicFilterType
    {
        AboveAverage,
        BelowAverage,
        Tomorrow,
        Today,
        Yesterday,
        NextWeek,
        ThisWeek,
        LastWeek,
        NextMonth,
        ThisMonth,
        LastMonth,
        NextQuarter,
        ThisQuarter,
        LastQuarter,
        NextYear,
        ThisYear,
        LastYear,
        YearToDate,
        Quarter1,
        Quarter2,
        Quarter3,
        Quarter4,
        January,
        February,
        March,
        April,
        May,
        June,
        July,
        August,
        September,
        October,
        November,
        December,
    }

    /// <summary>
    /// The behavior when selecting protected cells.
    /// </summary>
    public enum EnableSelection
    {
        NoRestrictions = 0,
        UnlockedCells = 1,
        /// <summary>
        /// -4142 is distinct from the small non-negative values of the other two members.
        /// </summary>
        NoSelection = -4142,
    }

    [Flags]
    internal enum ExpressionRangeState : ushort
    {
        None = 0,
        /// <summary>
        /// The range's calculated state, which ColumnData clears so a spill is evaluated again
        /// (the two free bits, by the callers' names; HasCalculatedValue is the same state).
        /// </summary>
        Calculated = 0x1,
        HasCalculatedValue = Calculated,
        ArrayCalcNodeChanged = 0x2,
        PreventOptimal = 0x4,
        SpilledArray = 0x8,
        PreventDependentsProcessing = 0x10,
        PreventMovingToUntouched = 0x20,
        PreventMerging = 0x40,
        /// <summary>Cleared on an untouched range DependencyTree dirties, so it is not queued twice (the next free bit).</summary>
        ProcessedInsideUntouched = 0x100,
        /// <summary>The top bit (was 0x80 in the byte): callers test State &gt;= View / &lt; View for "view set".</summary>
        View = 0x8000,
    }

    internal enum ExpressionRangeType : byte
    {
        Cells,
        ViewCells,
        ExternalVariable,
        Unknown
    }

    [StructLayout(LayoutKind.Auto)]
    internal struct ExternalLink
    {
        public string FullName;
        public string RelationshipType;
        public ExternalWorkbook Workbook;
    }

    internal enum FillSeriesNameFormat
    {
        Normal = 0,
        Capital,
        Lower,
        Upper
    }

    internal enum FilterDataOptions
    {
        SortByText = 1,
        Values = 0x2,
        Styles = 0x4,
        MixSerialValues = 0x8,
        DetectHidden = 0x10,
        IncludeHidden = 0x20,
        // The slicer cache's date grouping flags (next free bits); GetFilterData reads none of them.
        SeparateDatesByYear = 0x40,
        SeparateDatesByQuarter = 0x80,
        SeparateDatesByMonth = 0x100,
        /// <summary>
        /// Default is 0x6.
        /// </summary>
        Default = Values | Styles
    }
}
