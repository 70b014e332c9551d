/*
 * Declares the shared contracts of this layer: interfaces for formula and cell access, calculation
 * tasks, package and stream handling, drawing, fill, border and style data, plus the enums and
 * small structs they pass around. None of it runs logic, so behavior comes from whatever
 * implements these interfaces and reads these values. Plain enums take implicit values from 0 in
 * declaration order, so reordering members changes their numbers. The [Flags] enums are bit sets
 * combined with bitwise OR, and several name ready-made combinations. The nested namespaces only
 * group related types under the same root.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{

    /// <summary>
    /// Cell access here is addressed by integer row and column. There are two GetCell overloads
    /// that differ only in their parameter lists and return unrelated types, so the arguments alone
    /// decide which one a call binds to. Adding any member forces every implementer to change.
    /// </summary>
    internal interface IFormulaContext
    {
        Worksheet5 GetCell(CellKind kind);

        /// <summary>
        /// Follows the Try pattern: the bool reports success and the string comes back through an
        /// out parameter, so an implementer must assign result on every path, including when it
        /// returns false.
        /// </summary>
        bool TryParseValue(string text, object value, out string result);

        string GetText2(int row, int column);

        ParsedValueKind CreateValue(string text, double number);

        CellRange4 GetRange(string address);

        string GetFormula(int row, int column);

        System.Collections.Generic.IList<CellRange4> GetRanges();

        System.Collections.Generic.IList<CellRange4> GetSelectedRanges();

        RangeSet GetSheetInfo();

        bool IsCalculating();

        IntPair ActiveCell { get; }

        int Index { get; }

        void SetValue(string name, int index, string value);

        void ApplyFormat(IntervalList ranges);

        bool ContainsAll(System.Collections.Generic.IEnumerable<CellRange4> ranges);

        void SetText(int row, int column, string text);

        RunList<int> GetIndices();

        void SetFormula(int row, int column, string formula);

        string GetDisplayText(int row, int column);

        RunList<string> GetStrings(CellRange4 range);

        bool AutoRecalc { get; set; }

        /// <summary>
        /// Because error is passed by ref, the caller must initialise it before the call, and the
        /// implementation may both read it and overwrite it. The names dictionary maps strings to
        /// strings.
        /// </summary>
        System.Collections.Generic.List<CellRange4> Evaluate2(string formula, CellReference reference, System.Collections.Generic.Dictionary<string, string> names, ref CalcError error);

        bool IsHidden3(int row, int column);

        bool IsLocked4(int row, int column);

        bool IsMerged(int row, int column);

        string GetComment(int row, int column);

        string GetHyperlink(int row, int column);

        /// <summary>
        /// Tuple elements carry no names, so callers must read the double as Item1 and the bool as
        /// Item2.
        /// </summary>
        System.Tuple<double, bool> GetRowHeight(int row, int column);
        void SetQuotePrefix(int row, int column, bool quotePrefix);
        void SetQuotePrefixRanges(System.Collections.Generic.IEnumerable<CellRange4> ranges, bool quotePrefix);
        ParsedValueKind GetCell(int row, int column);
        CellSource2 CreateGridAdapter();
    }

    /// <summary>
    /// Values run from Empty = 0 to Array = 6, so a default or zero-filled field reads as Empty.
    /// </summary>
    internal enum ValueKind3
    {
        Empty,
        Number,
        Text,
        Boolean,
        Error,
        Date,
        Array,
    }

    internal enum SeriesKind
    {
        Value,
        Category,
        Scatter,
        Time,
        Waterfall,
        Marker,
    }

    /// <summary>
    /// Unknown is 0, so an unset field of this type reads as Unknown rather than as Equal.
    /// </summary>
    internal enum ComparisonKind
    {
        Unknown,
        Equal,
        NotEqual,
        GreaterThan,
        GreaterOrEqual,
        LessThan,
        LessOrEqual,
    }



    /// <summary>
    /// Completed is a settable Action property, not an event, so assigning it replaces any earlier
    /// callback instead of adding another one. A null value is allowed by its type.
    /// </summary>
    internal interface ICalcTask
    {
        SheetRange Result { get; }

        CalcTaskState State { get; }

        System.Action Completed { get; set; }

        void Run();

        object GetOutput();
    }

    /// <summary>
    /// Wait is 0, so a default value of this type is Wait.
    /// </summary>
    internal enum CalcTaskState
    {
        Wait,
        Ready,
        Completed,
    }

    /// <summary>
    /// Valid is 0, so flags.HasFlag(CalcFlags.Valid) is true for every value; test for it with ==
    /// instead. The other members are single bits 1, 2, 4, 8 and 16, so for example Dirty |
    /// ArrayDirty is 24.
    /// </summary>
    [Flags]
    internal enum CalcFlags
    {
        Valid = 0,
        WaitChild = 1 << 0,
        ChildReady = 1 << 1,
        WaitFunction = 1 << 2,
        Dirty = 1 << 3,
        ArrayDirty = 1 << 4,
    }

    /// <summary>
    /// All is Row | Column, which is 3. Test one part with (scope &amp; SelectionScope.Row) != 0,
    /// because scope == Row is false when scope is All.
    /// </summary>
    [Flags]
    internal enum SelectionScope
    {
        None   = 0,
        Row    = 1,
        Column = 2,
        All    = Row | Column,
    }

    /// <summary>
    /// This is a struct, so assigning or passing it copies all eight fields, and a change made to a
    /// copy does not reach the original. A default instance has every bound at 0 and every Has flag
    /// false.
    /// </summary>
    internal struct RangeBounds2
    {
        public int FirstRow;

        public int FirstColumn;

        public int LastRow;

        public int LastColumn;

        public bool HasTop;

        public bool HasLeft;

        public bool HasBottom;

        public bool HasRight;
    }

    /// <summary>
    /// Resolves a sheet by its string name to a ViewState2 and exposes the name collection through
    /// Workbook.
    /// </summary>
    internal interface ISheetLookup
    {
        INameCollection Workbook { get; }

        ViewState2 FindSheet(string name);
    }

    /// <summary>
    /// Each of the four corners is one bit. Each edge combination joins the two corners at its
    /// ends: TopEdge is 3, RightEdge is 10, BottomEdge is 12, LeftEdge is 5, and All is 15.
    /// </summary>
    [Flags]
    internal enum BorderEdges2
    {
        None        = 0,
        LeftTop     = 1 << 0,  //Bit0
        RightTop    = 1 << 1,  //Bit1
        LeftBottom  = 1 << 2,  //Bit2
        RightBottom = 1 << 3,  //Bit3
        All         = LeftTop | RightTop | LeftBottom | RightBottom,
        TopEdge     = LeftTop | RightTop,
        RightEdge   = RightTop | RightBottom,
        BottomEdge  = LeftBottom | RightBottom,
        LeftEdge    = LeftTop | LeftBottom,
        /// <summary>
        /// Each diagonal pairs two opposite corners: DownDiagonal is 1 | 8 = 9 and UpDiagonal is 2
        /// | 4 = 6. Both therefore overlap bits with every edge combination.
        /// </summary>
        DownDiagonal = LeftTop | RightBottom,
        UpDiagonal = RightTop | LeftBottom,
    }

    /// <summary>
    /// Values follow declaration order, so InsertColumn is 0 and Cut is 7.
    /// </summary>
    internal enum CellEditOperation
    {
        InsertColumn,

        DeleteColumn,

        InsertRow,
         
        DeleteRow,

        InsertCells,

        DeleteCells,

        Copy,

        Cut,
    }

    internal enum QuickFormatAction
    {
        FormatAsAbove,

        FormatAsBelow,

        ClearFormat,
    }

    /// <summary>
    /// None is 0, and the remaining members come in Start/End pairs for properties, objects and
    /// arrays.
    /// </summary>
    internal enum JsonWriteToken
    {
        None,

        StartWriteProperty,

        EndWriteProperty,

        StartWriteObject,

        EndWriteObject,

        StartWriteArray,

        EndWriteArray,
    }

    /// <summary>
    /// Copying this struct copies the Stream reference, not the stream itself, so every copy reads
    /// and moves the same underlying stream.
    /// </summary>
    internal struct StreamEntry
    {
        public System.IO.Stream Stream;

        public ImageFileFormat Part;
    }

    internal enum RangeScope
    {
        Cell,
        Row,
        Column,
        Sheet,
    }

    /// <summary>
    /// Both conversion methods report success as a bool and hand the result back through an out
    /// parameter, so implementations must assign output on every path, including failure.
    /// </summary>
    internal interface IStreamConverter
    {
        bool ConvertToMemory(System.IO.Stream input, out System.IO.MemoryStream output, string password);

        bool ConvertToStream(System.IO.Stream input, out System.IO.Stream output, string password);

        bool IsSupported(System.IO.Stream input);
    }

    /// <summary>
    /// Default parameter values are taken from the declaration the call binds to. A call made
    /// through this interface with only a stream therefore uses Read and leaveOpen = true, whatever
    /// defaults an implementation declares.
    /// </summary>
    internal interface IStreamOpener
    {
        IPackageArchive Open(System.IO.Stream stream, StreamAccessMode mode = StreamAccessMode.Read, bool leaveOpen = true);
    }

    /// <summary>
    /// The archive is IDisposable, so callers should wrap it in using or dispose it themselves.
    /// OpenEntry and GetEntry both look up an entry by its string name.
    /// </summary>
    internal interface IPackageArchive : System.IDisposable
    {
        IPackageEntry OpenEntry(string name);

        IPackageEntry GetEntry(string name);

        System.Collections.Generic.IEnumerable<IPackageEntry> GetEntries();
    }

    /// <summary>
    /// Size is a long, so entries are not limited to the int range.
    /// </summary>
    internal interface IPackageEntry
    {
        System.IO.Stream OpenStream();

        string Name { get; }

        long Size { get; }
    }

    /// <summary>
    /// Read is 0, so it is both the default of this enum and the default mode in
    /// IStreamOpener.Open.
    /// </summary>
    internal enum StreamAccessMode
    {
        Read,
        Create,
        Update,
    }


    namespace AutoIo
    {
        /// <summary>
        /// None is 0, so an unset value of this type means no language.
        /// </summary>
        internal enum ScriptLanguage
        {
            None,
            CSharp,
            Java,
        }
    }

    namespace AutoIo.Drawing
    {
        /// <summary>
        /// Shapes is typed as a read-only list, so callers cannot add items through it, but the
        /// setter lets them replace the whole list.
        /// </summary>
        internal interface IDrawingData
        {
            System.Collections.Generic.IReadOnlyList<ChartSeries> Shapes { get; set; }

            ExtensionFlags Layout { get; set; }

            string Name { get; set; }
        }
    }


    namespace AutoIo.Styles
    {
        internal interface IBorderCollectionData
        {
            StyleKey Border { get; set; }

            System.Collections.Generic.IReadOnlyList<RangeEntry> Borders { get; set; }
        }
    }

    namespace AutoIo.Styles
    {
        /// <summary>
        /// The two bool? properties carry three states each, and null is distinct from false, so
        /// check HasValue before reading .Value.
        /// </summary>
        internal interface IFillData
        {
            string FillColor { get; set; }

            string PatternColor { get; set; }

            bool? IsEnabled { get; set; }

            bool? IsHidden { get; set; }
        }
    }


    namespace AutoIo.Styles
    {
        internal enum TextOrientation
        {
            Horizontal,
            Vertical,
        }
    }

    namespace AutoIo.Styles
    {
        internal enum ContainerDisplayMode
        {
            Inline,
            Popup,
            Tree,
        }
    }

    namespace AutoIo.Styles
    {
        /// <summary>
        /// Only two kinds are declared here, String = 0 and Array = 1.
        /// </summary>
        internal enum JsonValueKind
        {
            String,
            Array,
        }
    }

    namespace AutoIo.Styles
    {
        internal enum SparklineType
        {
            Line,
            Column,
            Winloss,
        }
    }

    namespace AutoIo.Styles
    {
        internal enum HorizontalAlignment2
        {
            Left,
            Center,
            Right,
            General,
            CenterContinuous,
            Distributed,
        }
    }

    namespace AutoIo.Styles
    {
        internal enum VerticalAlignment2
        {
            Top,
            Center,
            Bottom,
        }
    }

    namespace AutoIo.Styles
    {
        /// <summary>
        /// These are combinable bits; for example, Underline | LineThrough is 0x3, and None is 0.
        /// </summary>
        [Flags]
        internal enum TextDecoration
        {
            None = 0x0,
            Underline = 0x1,
            LineThrough = 0x2,
            Overline = 0x4,
            DoubleUnderline = 0x8,
        }
    }

    namespace AutoIo.WorksheetStyles
    {
        /// <summary>
        /// Extra is a Newtonsoft.Json JObject, so it can hold arbitrary JSON properties alongside
        /// the typed ones.
        /// </summary>
        internal interface IWorksheetStyleData
        {
            string Name { get; set; }

            string Type { get; set; }

            string Version { get; set; }

            Newtonsoft.Json.Linq.JObject Extra { get; set; }
        }
    }

    namespace Core.Table
    {
        /// <summary>
        /// Member names are lower case, and Enum.ToString and Enum.Parse use them exactly as
        /// written, so renaming one changes its text form.
        /// </summary>
        internal enum TableSourceType
        {
            worksheet,
            xml,
            queryTable,
        }
    }

    namespace Core.Table
    {
        /// <summary>
        /// The @ only lets a C# keyword be used as an identifier; the member's name is var, and
        /// that is what ToString returns.
        /// </summary>
        internal enum TotalsRowFunction
        {
            none,
            sum,
            average,
            count,
            countNums,
            min,
            max,
            stdDev,
            @var,
            custom,
        }
    }

    namespace Core.Table
    {
        /// <summary>
        /// Member names spell the built-in datatype names of XML Schema, and @ escapes those that
        /// are C# keywords. Their text form therefore matches the schema names exactly.
        /// </summary>
        internal enum XsdDataType
        {
            @string,
            normalizedString,
            token,
            @byte,
            unsignedByte,
            base64Binary,
            hexBinary,
            integer,
            positiveInteger,
            negativeInteger,
            nonPositiveInteger,
            nonNegativeInteger,
            @int,
            unsignedInt,
            @long,
            unsignedLong,
            @short,
            unsignedShort,
            @decimal,
            @float,
            @double,
            boolean,
            time,
            dateTime,
            duration,
            date,
            gMonth,
            gYear,
            gYearMonth,
            gDay,
            gMonthDay,
            Name,
            QName,
            NCName,
            anyURI,
            language,
            ID,
            IDREF,
            IDREFS,
            ENTITY,
            ENTITIES,
            NOTATION,
            NMTOKEN,
            NMTOKENS,
            anyType,
        }
    }


    namespace Drawing
    {
        /// <summary>
        /// The enums in this namespace are public, so other assemblies compile their integer values
        /// into their own code. Reordering or inserting members here would silently change what
        /// those callers mean.
        /// </summary>
        public enum ArrowheadLength
        {
            Short,
            Medium,
            Long,
        }
    }

    namespace Drawing
    {
        public enum ArrowheadStyle
        {
            None,
            Triangle,
            Open,
            Stealth,
            Diamond,
            Oval,
        }
    }

    namespace Drawing
    {
        public enum ArrowheadWidth
        {
            Narrow,
            Medium,
            Wide,
        }
    }

    namespace Drawing
    {
        public enum AxisCrosses
        {
            Custom,
            Automatic,
            Maximum,
            Minimum,
        }
    }

    namespace Drawing
    {
        public enum AxisGroup
        {
            Primary,
            Secondary,
        }
    }

    namespace Drawing
    {
        public enum AxisType
        {
            Category,
            Value,
            SeriesAxis,
        }
    }

    namespace Drawing
    {
        public enum BarShape
        {
            Box,
            PyramidToPoint,
            PyramidToMax,
            Cylinder,
            ConeToPoint,
            ConeToMax,
        }
    }

    namespace Drawing
    {
        public enum BinsType
        {
            BinsTypeAutomatic,
            BinsTypeCategorical,
            BinsTypeManual,
            BinsTypeBinSize,
            BinsTypeBinCount,
        }
    }

    namespace Drawing
    {
        public enum CategoryType
        {
            AutomaticScale,
            CategoryScale,
            TimeScale,
            ValueScale,
        }
    }

    namespace Drawing
    {
        public enum ChartSplitType
        {
            SplitByPosition,
            SplitByValue,
            SplitByPercentValue,
            SplitByCustomSplit,
        }
    }

    namespace Drawing
    {
        /// <summary>
        /// Combo is 0, so a default or unset value of this type is Combo.
        /// </summary>
        public enum ChartType
        {
            Combo,
            XYScatter,
            Radar,
            Doughnut,
            Pie3D,
            Line3D,
            Column3D,
            Area3D,
            Area,
            Line,
            Pie,
            Bubble,
            ColumnClustered,
            ColumnStacked,
            ColumnStacked100,
            ColumnClustered3D,
            ColumnStacked3D,
            ColumnStacked1003D,
            BarClustered,
            BarStacked,
            BarStacked100,
            BarClustered3D,
            BarStacked3D,
            BarStacked1003D,
            LineStacked,
            LineStacked100,
            LineMarkers,
            LineMarkersStacked,
            LineMarkersStacked100,
            PieOfPie,
            PieExploded,
            PieExploded3D,
            BarOfPie,
            XYScatterSmooth,
            XYScatterSmoothNoMarkers,
            XYScatterLines,
            XYScatterLinesNoMarkers,
            AreaStacked,
            AreaStacked100,
            AreaStacked3D,
            AreaStacked1003D,
            DoughnutExploded,
            RadarMarkers,
            RadarFilled,
            Surface,
            SurfaceWireframe,
            SurfaceTopView,
            SurfaceTopViewWireframe,
            Bubble3DEffect,
            StockHLC,
            StockOHLC,
            StockVHLC,
            StockVOHLC,
            Sunburst,
            Treemap,
            BoxWhisker,
            Funnel,
            Waterfall,
            Histogram,
            Pareto,
        }
    }

    namespace Drawing
    {
        public enum ConnectorType
        {
            Straight,
            Elbow,
            Curve,
        }
    }

    namespace Drawing
    {
        public enum DataLabelPosition
        {
            Right,
            Left,
            Center,
            Above,
            Below,
            OutsideEnd,
            InsideEnd,
            InsideBase,
            BestFit,
        }
    }

    namespace Drawing
    {
        /// <summary>
        /// None is 0 and Custom is 1, and the scale units follow from 2 upward.
        /// </summary>
        public enum DisplayUnit
        {
            None,
            Custom,
            MillionMillions,
            ThousandMillions,
            HundredMillions,
            TenMillions,
            Millions,
            HundredThousands,
            TenThousands,
            Thousands,
            Hundreds,
        }
    }

    namespace Drawing
    {
        public enum DrawingPictureType
        {
            Stretch,
            Stack,
            StackScale,
        }
    }

    namespace Drawing
    {
        public enum EndStyleCap
        {
            Cap,
            NoCap,
        }
    }

    namespace Drawing
    {
        public enum ErrorBarDirection
        {
            X,
            Y,
        }
    }

    namespace Drawing
    {
        public enum ErrorBarInclude
        {
            None,
            Both,
            Plus,
            Minus,
        }
    }

    namespace Drawing
    {
        public enum ErrorBarType
        {
            Custom,
            FixedValue,
            Percentage,
            StDev,
            StError,
        }
    }

    namespace Drawing
    {
        public enum FillType
        {
            Solid,
            Patterned,
            Gradient,
            Textured,
            Picture,
            Group,
        }
    }

    namespace Drawing
    {
        public enum GradientStyle
        {
            Horizontal,
            Vertical,
            DiagonalUp,
            DiagonalDown,
            FromCorner,
            FromTitle,
            FromCenter,
            Mixed,
        }
    }

    namespace Drawing
    {
        public enum HorizontalAnchor
        {
            None,
            Center,
        }
    }

    namespace Drawing
    {
        /// <summary>
        /// It extends the non-generic IEnumerable, so foreach over it yields object items and each
        /// one must be cast. Count and the double indexer give typed, positional access instead.
        /// </summary>
        public interface IAdjustments : IEnumerable
        {
            int Count { get; }

            double this[int Index] { get; set; }
        }
    }




}
