using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{

    /// <summary>
    /// Cells are found by row and column ints, and ranges by CellRange4 or by an address string.
    /// </summary>
    internal interface IFormulaContext
    {
        Worksheet5 GetCell(CellKind kind);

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
        /// The error is passed by ref, so the caller's value goes in and may be changed. Set it
        /// before the call.
        /// </summary>
        System.Collections.Generic.List<CellRange4> Evaluate2(string formula, CellReference reference, System.Collections.Generic.Dictionary<string, string> names, ref CalcError error);

        bool IsHidden3(int row, int column);

        bool IsLocked4(int row, int column);

        bool IsMerged(int row, int column);

        string GetComment(int row, int column);

        string GetHyperlink(int row, int column);

        /// <summary>
        /// The Tuple pairs a height with a bool. Read Item2 before relying on Item1.
        /// </summary>
        System.Tuple<double, bool> GetRowHeight(int row, int column);
    }

    /// <summary>
    /// Empty is 0, the default for a field of this type that is never set.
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
    /// Unknown is 0, so a default ComparisonKind is Unknown, not Equal.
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

    internal interface IHyperlinkData
    {
        string DisplayText { get; }

        CellRange4 TargetRange { get; set; }

        GrapeCity.Documents.Excel.Drawing.ShapeBase TargetShape { get; set; }

        string Address { get; set; }

        string SubAddress { get; set; }

        string ScreenTip { get; set; }

        string TextToDisplay { get; set; }

        string Target { get; set; }

        bool IsExternal { get; set; }

        string Frame { get; set; }

        bool IsVisited { get; set; }

        string Id { get; set; }
    }

    internal interface IHyperlinkCollection:IAutoFilterHost
    {
        Worksheet4 Worksheet { get; }

        System.Collections.Generic.IEnumerable<Hyperlink2> FindByRange(CellRange4 range);

        System.Collections.Generic.IList<Hyperlink2> Links { get; }

        /// <summary>
        /// Three Add overloads target a list of ranges, one range, or a shape. The fourth takes a
        /// ready-made Hyperlink2 and returns nothing.
        /// </summary>
        IHyperlinkData Add(System.Collections.Generic.IList<CellRange4> rects, string address, string subAddress, string screenTip, string textToDisplay);

        IHyperlinkData Add(CellRange4 rect, string address, string subAddress, string screenTip, string textToDisplay);

        IHyperlinkData Add(GrapeCity.Documents.Excel.Drawing.ShapeBase shape, string address, string subAddress, string screenTip, string textToDisplay);

        void Add(Hyperlink2 hyperLinkData);

        RunList<int> LinkIndexes { get; }

        void Remove(System.Collections.Generic.IEnumerable<CellRange4> ranges);

        void Remove(GrapeCity.Documents.Excel.Drawing.ShapeBase shape);

        void RemoveRange(System.Collections.Generic.IEnumerable<CellRange4> ranges);

        void InsertRows(int row, int count);

        void DeleteRows(int row, int count);

        void InsertColumns(int column, int count);

        void DeleteColumns(int column, int count);

        void CopyBlock(int row, int column, int rowCount, int columnCount, bool option);

        void MoveBlock(int row, int column, int rowCount, int columnCount, bool option);

        /// <summary>
        /// The destination collection is passed in, so a copy can go to another sheet's links. The
        /// same goes for Move.
        /// </summary>
        void Copy(CellRange4 source, CellRange4 target, IHyperlinkCollection destination);

        void Copy(CellRange4 source, int row, int column, IHyperlinkCollection destination);

        void Move(CellRange4 source, int row, int column, IHyperlinkCollection destination);

        void Clear();

        void ClearRange(CellRange4 range);

        /// <summary>
        /// ForSheet gives the collection for the sheet passed in. Use it so other sheets' links are
        /// left alone.
        /// </summary>
        IHyperlinkCollection ForSheet(Worksheet4 sheet);

        void Restore(System.Collections.Generic.IList<Hyperlink2> links);

        void Reset();
    }

    internal interface ICalcTask
    {
        /// <summary>
        /// The Result, State and GetOutput members are read once the task has run. CalcTaskState
        /// gives Wait, then Ready, then Completed.
        /// </summary>
        SheetRange Result { get; }

        CalcTaskState State { get; }

        /// <summary>
        /// Completed can be set, so assigning to it replaces a handler that was set before instead
        /// of adding to it.
        /// </summary>
        System.Action Completed { get; set; }

        void Run();

        object GetOutput();
    }

    /// <summary>
    /// The order of the members is the order of the states: Wait, Ready, Completed.
    /// </summary>
    internal enum CalcTaskState
    {
        Wait,
        Ready,
        Completed,
    }

    /// <summary>
    /// Bit flags, so several states can be set at once. Valid is zero, so it means no bit is set;
    /// HasFlag(Valid) is true for every value, so test for it with equality instead.
    /// </summary>
    [Flags]
    internal enum CalcFlags
    {
        Valid = 0,
        WaitChild = 1 << 0,
        ChildReady = 1 << 1,
        WaitFunction = 1 << 2,
        /// <summary>
        /// Dirty and ArrayDirty are separate bits, so clearing one leaves the other as it was.
        /// </summary>
        Dirty = 1 << 3,
        ArrayDirty = 1 << 4,
    }

    /// <summary>
    /// Bit flags. All is Row | Column (value 3), so a check for Row also matches All.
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
    /// A plain struct, so it is copied on assignment. Changing a field on a copy does not change
    /// the original.
    /// </summary>
    internal struct RangeBounds2
    {
        public int FirstRow;

        public int FirstColumn;

        public int LastRow;

        public int LastColumn;

        /// <summary>
        /// The Has flags are separate from the row and column numbers. Check a flag before using
        /// the bound on that side.
        /// </summary>
        public bool HasTop;

        public bool HasLeft;

        public bool HasBottom;

        public bool HasRight;
    }

    internal interface ISheetLookup
    {
        INameCollection Workbook { get; }

        ViewState2 FindSheet(string name);
    }

    /// <summary>
    /// Each bit stands for one corner. Edges and diagonals are unions of two corners, e.g. TopEdge
    /// = 1 | 2 = 3 and DownDiagonal = 1 | 8 = 9. Sharing a corner bit means TopEdge and LeftEdge
    /// overlap at LeftTop, so removing one edge with &amp; ~ also clears part of the other.
    /// </summary>
    [Flags]
    internal enum BorderEdges2
    {
        None        = 0,
        LeftTop     = 1 << 0,  //Bit0
        RightTop    = 1 << 1,  //Bit1
        LeftBottom  = 1 << 2,  //Bit2
        RightBottom = 1 << 3,  //Bit3
        /// <summary>
        /// All is 15, the four corner bits together. A new corner bit has to be added here as well.
        /// </summary>
        All         = LeftTop | RightTop | LeftBottom | RightBottom,
        TopEdge     = LeftTop | RightTop,
        RightEdge   = RightTop | RightBottom,
        BottomEdge  = LeftBottom | RightBottom,
        LeftEdge    = LeftTop | LeftBottom,
        /// <summary>
        /// DownDiagonal joins opposite corners, top left to bottom right (1 | 8). UpDiagonal joins
        /// the other pair (2 | 4). The two share no bit, so both can be set at once.
        /// </summary>
        DownDiagonal = LeftTop | RightBottom,
        UpDiagonal = RightTop | LeftBottom,
    }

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
    /// A struct that holds a reference to a stream. A copy shares the same stream, so dispose it
    /// only once.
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

    internal interface IStreamConverter
    {
        /// <summary>
        /// Returns false when no conversion took place. In that case the out value should not be
        /// used.
        /// </summary>
        bool ConvertToMemory(System.IO.Stream input, out System.IO.MemoryStream output, string password);

        bool ConvertToStream(System.IO.Stream input, out System.IO.Stream output, string password);

        bool IsSupported(System.IO.Stream input);
    }

    /// <summary>
    /// The defaults are compiled into each caller. With no arguments, the stream is opened for
    /// reading and stays open after the archive is disposed.
    /// </summary>
    internal interface IStreamOpener
    {
        /// <summary>
        /// leaveOpen defaults to true, so the caller still owns the stream and has to dispose it.
        /// </summary>
        IPackageArchive Open(System.IO.Stream stream, StreamAccessMode mode = StreamAccessMode.Read, bool leaveOpen = true);
    }

    /// <summary>
    /// Disposable. Entries and streams from it should not be used after Dispose.
    /// </summary>
    internal interface IPackageArchive : System.IDisposable
    {
        /// <summary>
        /// OpenEntry and GetEntry are separate members. Use OpenEntry where a stream is to be read
        /// or written, and GetEntry to look one up.
        /// </summary>
        IPackageEntry OpenEntry(string name);

        IPackageEntry GetEntry(string name);

        System.Collections.Generic.IEnumerable<IPackageEntry> GetEntries();
    }

    internal interface IPackageEntry
    {
        /// <summary>
        /// Each call gives a stream that the caller has to dispose.
        /// </summary>
        System.IO.Stream OpenStream();

        string Name { get; }

        /// <summary>
        /// Size is a long, so entries over 2 GB are not cut short.
        /// </summary>
        long Size { get; }
    }

    internal enum StreamAccessMode
    {
        Read,
        Create,
        Update,
    }

    namespace AutoIo
    {
        internal interface IAutoIoSerializer
        {
            string FormatName(string name);

            void WriteTo(GenerationContext context);

            void ReadFrom(GenerationContext context);

            System.Collections.Generic.IEnumerable<Newtonsoft.Json.JsonToken> ReadTokens();

            bool SupportsLanguage(ScriptLanguage language);
        }
    }

    namespace AutoIo
    {
        /// <summary>
        /// None is the default value (0) for a field of this type that is never set.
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
        internal interface IDrawingData
        {
            System.Collections.Generic.IReadOnlyList<ChartSeries> Shapes { get; set; }

            ExtensionFlags Layout { get; set; }

            string Name { get; set; }
        }
    }

    namespace AutoIo.Styles
    {
        /// <summary>
        /// The value-type members are nullable, so an unset value (null) is kept apart from false
        /// or 0.
        /// </summary>
        internal interface IStyleData
        {
            string FontName { get; set; }

            string FontColor { get; set; }

            int? FontSize { get; set; }

            string FontFamily { get; set; }

            bool? IsBold { get; set; }

            bool? IsItalic { get; set; }

            string Pattern { get; set; }

            PointPair Fill { get; set; }

            string NumberFormat { get; set; }

            int? IndentLevel { get; set; }

            int? Rotation { get; set; }

            bool? WrapText { get; set; }

            int? BorderWeight { get; set; }

            double? Opacity { get; set; }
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
        /// IsEnabled and IsHidden are nullable, so null stays apart from false.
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
        internal interface IAlignmentData
        {
            CellStyleData2 Alignment { get; set; }

            string Text { get; set; }

            int? Indent { get; set; }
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
        /// Bit flags, so decorations combine, e.g. Underline | LineThrough = 3. None is zero and
        /// has no bit of its own.
        /// </summary>
        [Flags]
        internal enum TextDecoration
        {
            None = 0x0,
            Underline = 0x1,
            LineThrough = 0x2,
            Overline = 0x4,
            /// <summary>
            /// DoubleUnderline is its own bit, apart from Underline, so both can be set at once.
            /// </summary>
            DoubleUnderline = 0x8,
        }
    }

    namespace AutoIo.WorksheetStyles
    {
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
        /// Names are lower case to match their text form. Renaming a member changes its ToString()
        /// and Enum.Parse text.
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
        /// Members are spelled exactly like XML Schema built-in type names, with @ only where the
        /// name is a C# keyword. Parsing by name is case sensitive unless ignoreCase is passed.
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

    namespace Core.Table
    {
        internal interface ISheetTables:IAutoFilterHost
        {
            TableCollection Tables { get; }

            Worksheet4 Worksheet { get; set; }

            TableModel GetTable(CellRange4 range);

            /// <summary>
            /// Has the exactMatch and includeTotals switches that the overload with only a range
            /// does not take.
            /// </summary>
            TableModel GetTable(CellRange4 range, bool exactMatch, bool includeTotals);

            System.Collections.Generic.IList<TableModel> FindTables(System.Collections.Generic.IEnumerable<CellRange4> ranges);

            /// <summary>
            /// notify defaults to true and force to false. Both defaults are compiled into callers.
            /// </summary>
            void ApplyTables(System.Collections.Generic.IEnumerable<CellRange4> ranges, bool notify = true, bool force = false);

            void ClearAll();

            bool TryAddTable(CellRange4 range, bool notify);

            bool TryRemoveTable(CellRange4 range, bool notify);

            bool IsRowInTable(int row, int column);

            bool ContainsCell(int row, int column);

            bool IsHeaderCell(int row, int column);

            bool IsTotalsCell(int row, int column);

            void InsertRows(int row, int count);

            void InsertColumns(int column, int count);

            void DeleteRows(int row, int count);

            void DeleteColumns(int column, int count);

            CellRange4 AddRange(int row, int column, int rowCount, int columnCount, bool option);

            void CopyBlock(int row, int column, int rowCount, int columnCount, bool option);

            void MoveBlock(int row, int column, int rowCount, int columnCount, bool option);

            void Copy(CellRange4 source, CellRange4 target, ISheetTables destination);

            void Copy(CellRange4 source, int row, int column, ISheetTables destination);

            void Move(CellRange4 source, int row, int column, ISheetTables destination);

            bool HasTableAt(int row, int column);

            void RefreshTable(int row, int column, int rowCount, int columnCount);

            CellFormat3 GetBuffer(int row, int column);

            /// <summary>
            /// These overloads differ in includeTotals. Pick the one with three parameters to
            /// choose whether the totals row counts.
            /// </summary>
            RangeMap3<CellFormat3> GetBuffer(IntervalList ranges, bool includeHeaders);

            RangeMap3<CellFormat3> GetBuffer(IntervalList ranges, bool includeHeaders, bool includeTotals);

            RangeMap3<BorderLine2> GetSpanItems(CellRange4 range);

            RangeMap3<BorderLine2> GetSpanInfo(CellRange4 range);

            string GetDisplayValue(int row, int column);

            void Recalculate();

            IntervalList GetSelection();

            RunList<string> GetTableNames(CellRange4 range);

            TableManager ForWorksheet(Worksheet4 sheet);

            System.Collections.Generic.Dictionary<int, int> Indexes { get; }

            void UpdateNames(System.Collections.Generic.Dictionary<string, string> names, TableModel table, Worksheet4 sheet);
        }
    }

    namespace Drawing
    {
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
        /// Only the non-generic IEnumerable is listed, so foreach gives object items that have to
        /// be cast to double.
        /// </summary>
        public interface IAdjustments : IEnumerable
        {
            int Count { get; }

            /// <summary>
            /// The index is an int position, from 0 up to Count - 1.
            /// </summary>
            double this[int Index] { get; set; }
        }
    }

    namespace Drawing
    {
        /// <summary>
        /// Both the generic and the non-generic IEnumerable are listed, so foreach works on IAxis
        /// and on object.
        /// </summary>
        public interface IAxes : IEnumerable<IAxis>, IEnumerable
        {
            IChart Parent { get; }

            int Count { get; }

            /// <summary>
            /// AxisGroup defaults to Primary, its first member (value 0), so a call with one
            /// argument looks up the primary axis.
            /// </summary>
            IAxis Item(AxisType Type, AxisGroup AxisGroup = default(AxisGroup));
        }
    }

    namespace Drawing
    {
        public interface IAxis
        {
            bool AxisBetweenCategories { get; set; }

            AxisGroup AxisGroup { get; }

            IAxisTitle AxisTitle { get; }

            TimeUnit BaseUnit { get; set; }

            bool BaseUnitIsAuto { get; set; }

            string[] CategoryNames { get; set; }

            CategoryType CategoryType { get; set; }

            /// <summary>
            /// Only a getter, while CategoryType can be set. This is the type actually in use,
            /// which can differ from CategoryType when that is AutomaticScale.
            /// </summary>
            CategoryType ActualCategoryType { get; }

            AxisCrosses Crosses { get; set; }

            /// <summary>
            /// CrossesAt is paired with Crosses. The Custom member of AxisCrosses is the one that
            /// names a crossing point of its own.
            /// </summary>
            double CrossesAt { get; set; }

            DisplayUnit DisplayUnit { get; set; }

            /// <summary>
            /// DisplayUnitCustom goes with DisplayUnit.Custom. The named units carry their own
            /// factor.
            /// </summary>
            double DisplayUnitCustom { get; set; }

            IDisplayUnitLabel DisplayUnitLabel { get; }

            IChartFormat Format { get; }

            bool HasDisplayUnitLabel { get; set; }

            bool HasMajorGridlines { get; set; }

            bool HasMinorGridlines { get; set; }

            bool HasTitle { get; set; }

            double LogBase { get; set; }

            IGridlines MajorGridlines { get; }

            TickMark MajorTickMark { get; set; }

            double MajorUnit { get; set; }

            /// <summary>
            /// Each scale value has a matching IsAuto flag, so a scale value and its flag are read
            /// together.
            /// </summary>
            bool MajorUnitIsAuto { get; set; }

            TimeUnit MajorUnitScale { get; set; }

            double MaximumScale { get; set; }

            bool MaximumScaleIsAuto { get; set; }

            double MinimumScale { get; set; }

            bool MinimumScaleIsAuto { get; set; }

            IGridlines MinorGridlines { get; }

            TickMark MinorTickMark { get; set; }

            double MinorUnit { get; set; }

            bool MinorUnitIsAuto { get; set; }

            TimeUnit MinorUnitScale { get; set; }

            IAxes Parent { get; }

            bool ReversePlotOrder { get; set; }

            ScaleType ScaleType { get; set; }

            TickLabelPosition TickLabelPosition { get; set; }

            ITickLabels TickLabels { get; }

            int TickLabelSpacing { get; set; }

            bool TickLabelSpacingIsAuto { get; set; }

            int TickMarkSpacing { get; set; }

            AxisType Type { get; }

            bool Visible { get; set; }
        }
    }

    namespace Drawing
    {
        public interface IBackgroundPicture : IShape, IContainer
        {
            double Transparency { get; set; }

            ImageLayout BackgroundImageLayout { get; set; }

            int CornerRadius { get; set; }
        }
    }

    namespace Drawing
    {
        /// <summary>
        /// Pictures can be found by int position or by string name. The two indexers differ only in
        /// key type.
        /// </summary>
        public interface IBackgroundPictures : IEnumerable<IBackgroundPicture>, IEnumerable
        {
            IBackgroundPicture this[int index] { get; }

            IBackgroundPicture this[string name] { get; }

            int Count { get; }

            /// <summary>
            /// AddPicture and AddPictureInPixel take the same four doubles. Only the unit of left,
            /// top, width and height differs, as the names show.
            /// </summary>
            IBackgroundPicture AddPicture(string filename, double left, double top, double width, double height);

            /// <summary>
            /// The stream overloads take an ImageType, since a stream has no file name to give the
            /// format.
            /// </summary>
            IBackgroundPicture AddPicture(System.IO.Stream stream, ImageType type, double left, double top, double width, double height);

            IBackgroundPicture AddPictureInPixel(string filename, double left, double top, double width, double height);

            IBackgroundPicture AddPictureInPixel(System.IO.Stream stream, ImageType type, double left, double top, double width, double height);
        }
    }
}
