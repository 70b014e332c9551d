/*
 * Option model for chart definitions: enums list the accepted keywords, and interfaces describe
 * each option object, with IDvOption gathering plots, config, data and transform lists. Many enum
 * members are aliases sharing a value with a primary member, so code comparing values treats them
 * as one; several lowercase members are instead separate values. Interfaces nest: IConfigOption
 * holds header, footer, legend and style options, IAxisOption holds unit, scale and style options,
 * and overlay interfaces build on IOverlayOption. Nullable properties can report that nothing was
 * given, while non-nullable enum and number properties always hold a value whose default is the
 * enum's zero member or 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;


namespace GrapeCity.DataVisualization.Options {
    public enum Aggregate {
        First,
        Sum,
        Count,
        Average,
        Max,
        Min,
        Range,
        StandardDeviation,
        Variance,
        PopulationStandardDeviation,
        PopulationVariance,
        CountOfAll,
        CountDistinct,
        Median,
        Mode,
        None,
        Timestamp,
        @default,
        Mean = Average,
        NONE = None,
        average = Average,
        avg = Average,
        count = Count,
        first = First,
        max = Max,
        min = Min,
        none = None,
        sum = Sum
    }


    /// <summary>
    /// Values run Linear (0) to EaseInOutElastic (31); the lowercase linear aliases Linear and adds
    /// no value.
    /// </summary>
    public enum AnimationEasing {
        Linear,
        Swing,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad,
        EaseInCubic,
        EaseOutCubic,
        EaseInOutCubic,
        EaseInQuart,
        EaseOutQuart,
        EaseInOutQuart,
        EaseInQuint,
        EaseOutQuint,
        EaseInOutQuint,
        EaseInSine,
        EaseOutSine,
        EaseInOutSine,
        EaseInExpo,
        EaseOutExpo,
        EaseInOutExpo,
        EaseInCirc,
        EaseOutCirc,
        EaseInOutCirc,
        EaseInBack,
        EaseOutBack,
        EaseInOutBack,
        EaseInBounce,
        EaseOutBounce,
        EaseInOutBounce,
        EaseInElastic,
        EaseOutElastic,
        EaseInOutElastic,
        linear = Linear
    }


    /// <summary>
    /// once is its own value (3), not an alias; the default is All (0).
    /// </summary>
    public enum AnimationMode {
        All,
        Point,
        Group,
        once
    }


    public enum AnnotationAlign {
        Center,
        Left,
        Right,
        Middle,
        Top,
        Bottom,
        Start
    }


    public enum AnnotationAttachment {
        DataPoint,
        PlotCoordinate,
        ClientCoordinate,
    }


    /// <summary>
    /// near (7) is its own value, while INSIDE, auto, center and outside alias Inside (1), Auto
    /// (3), Center (0) and Outside (2).
    /// </summary>
    public enum AnnotationPosition {
        Center,
        Inside,
        Outside,
        Auto,
        IsOutside,
        Position,
        Top,
        near,
        INSIDE = Inside,
        auto = Auto,
        center = Center,
        outside = Outside
    }


    public enum AnnotationType {
        Rectangle,
        Ellipse,
        Line,
        Image,
        Text,
        Polygon,
        Path,
    }


    /// <summary>
    /// Explicit members run Cartesian (0) to Polar (41). Cartesian2D, XY, cartesian and xy alias 0;
    /// Radar and polygonal alias Polygonal (2); radial and radialBar alias Radial (1); polar
    /// aliases 41. Lowercase angular (26) and normal (30) are distinct from Angular (3) and Normal
    /// (13).
    /// </summary>
    public enum AxisMode {
        Cartesian,
        Radial,
        Polygonal,
        Angular,
        AxisModeAuto,
        AxisModePolarVerticalX,
        Both,
        Cartesian3D,
        Default,
        Independent,
        Linear,
        Mirrored,
        NONE,
        Normal,
        PlaceTicksOnTheCategoryScale,
        PlaceTicksOnTheTimeScale,
        PolarVertical,
        Rotate,
        Standard,
        StandardChart,
        Vertical,
        XAxis,
        XOnly,
        Xonly,
        YX,
        Yonly,
        angular,
        category,
        circle,
        extend,
        normal,
        rPolar,
        rectangle,
        ternary,
        twoAxes,
        value,
        wedge,
        x,
        xAxis,
        xValue,
        y,
        Polar,
        Cartesian2D = Cartesian,
        Radar = Polygonal,
        XY = Cartesian,
        cartesian = Cartesian,
        polar = Polar,
        polygonal = Polygonal,
        radial = Radial,
        radialBar = Radial,
        xy = Cartesian,
        /// <summary>
        /// An implicit value counts up from the member above, and xy is 0, so Center is 1, the same
        /// value as Radial, and Absolute is 2, the same as Polygonal; a switch or equality test
        /// cannot tell these pairs apart.
        /// </summary>
        Center,
        Absolute
    }


    /// <summary>
    /// Primary values run None (0) to top (19). Max, Maximum, _Max and far alias Far (2); Minimum,
    /// _Min, _near and near alias Near (1); _None, _none and none alias None (0). right (18) is a
    /// different value from Right (13).
    /// </summary>
    public enum AxisPosition {
        None,
        Near,
        Far,
        Default,
        End,
        Hide,
        Left,
        Middle,
        Normal,
        OneOfZeroPositional,
        Opposite,
        Origin,
        Outside,
        Right,
        Start,
        Zero,
        _opposite,
        bottom,
        right,
        top,
        Max = Far,
        Maximum = Far,
        Minimum = Near,
        _Max = Far,
        _Min = Near,
        _None = None,
        _near = Near,
        _none = None,
        far = Far,
        near = Near,
        none = None
    }


    /// <summary>
    /// x, y and xY alias X (0), Y (1) and XY (7), but category (9) and value (11) are separate from
    /// Category (2) and Value (5), so a test against one spelling misses the other.
    /// </summary>
    public enum AxisType {
        X,
        Y,
        Category,
        Horizontal,
        Parallel,
        Value,
        XAxis,
        XY,
        YAxis,
        category,
        label,
        value,
        x = X,
        xY = XY,
        y = Y
    }


    /// <summary>
    /// plot (5) is a different value from Plot (4).
    /// </summary>
    public enum ClippingMode {
        None,
        Fit,
        Clip,
        Axis,
        Plot,
        plot
    }


    /// <summary>
    /// Four values exist, Linear 0, Radial 1, CssColor 2 and Pattern 3; every later member aliases
    /// one of them, for example CSS and Css equal CssColor.
    /// </summary>
    public enum ColorOptionType {
        Linear,
        Radial,
        CssColor,
        Pattern,
        CSS = CssColor,
        Css = CssColor,
        LinearGradient = Linear,
        RadialGradient = Radial,
        linearGradient = Linear,
        radial = Radial
    }


    public enum ConcatType {
        Start,
        End,
        GroupStart,
        GroupEnd,
        Custom,
        Vertical
    }


    public enum ConnectingLineType {
        Always,
        Auto,
        kAohterPosition,
        Line,
        Point
    }


    /// <summary>
    /// Only horizontal is an alias (of Horizontal, 2); clockwise, kReversedTangent, kTangent and
    /// normal are values 3 to 6.
    /// </summary>
    public enum DataLabelAngleType {
        ParallelToY,
        PerpendicularToY,
        Horizontal,
        clockwise,
        kReversedTangent,
        kTangent,
        normal,
        horizontal = Horizontal
    }


    public enum DataLabelAxisPlacement {
        Near,
        Center,
        Far,
        Custom
    }


    /// <summary>
    /// BUBBLE aliases Bubble (0); ellipse and rectangle are 2 and 3.
    /// </summary>
    public enum DataLabelShapeType {
        Bubble,
        Balloon,
        ellipse,
        rectangle,
        BUBBLE = Bubble
    }


    public enum DataType {
        Unknown,
        Object,
        String,
        Number,
        Boolean,
        Date,
        Array,
        Any,
        NONE,
        Value,
        dateOnly,
        @null,
        DataValueTypeDate = Date,
        DataValueTypeNumber = Number,
        DateTime = Date,
        NUMBER = Number,
        _Date = Date,
        boolean = Boolean,
        date = Date,
        dateTime = Date,
        number = Number,
        @string = String
    }


    public enum DateMode {
        MilliSecond,
        Second,
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Year,
        Quarter,
        YearMonth,
        YearMonthDate,
        YearMonthDateTime,
        YearMonthDateTimeMinute,
        YearMonthDateTimeMinuteSecond,
        YearMonthDateTimeMinuteSecondMs
    }


    /// <summary>
    /// group aliases Group (0); series (4) is its own value after AllSeries (3).
    /// </summary>
    public enum DetailLevel {
        Group,
        Total,
        Trellis,
        AllSeries,
        series,
        group = Group
    }


    
    /// <summary>
    /// Base kinds take small values and sub-kinds add multiples of 256 to their base, so value
    /// &amp; 0xFF gives back the base for them. For example, LegendItem is 4 + 256 = 260, then
    /// LegendTitle 516, LegendItemSymbol 772 and LegendItemLabel 1028, all with low byte 4
    /// (Legend).
    /// </summary>
    public enum ElementType {
        Control,
        Header,
        Footter,
        PlotArea,
        Legend,
        LegendItem = Legend +    (1 << 8),
        LegendTitle = LegendItem +  (1 << 8),
        LegendItemSymbol = LegendTitle + (1 << 8),
        LegendItemLabel = LegendItemSymbol + (1 << 8),
        
        /// <summary>
        /// The explicit Legend + 1 restarts the base sequence at 5, so Plot is 6 and DataPoint 7;
        /// without it PlotsPane would follow LegendItemLabel as 1029.
        /// </summary>
        PlotsPane = Legend + 1,
        Plot,
        DataPoint,
        /// <summary>
        /// DataPointLabel is 7 + 256 = 263; Series then resets to DataPoint + 1 = 8, and Axis
        /// becomes 9.
        /// </summary>
        DataPointLabel = DataPoint + (1 << 8),
        Series = DataPoint + 1,
        Axis,
        /// <summary>
        /// AxisLabel 265, AxisTitle 521 and AxisUnitLabel 777 all have low byte 9 (Axis); GridLine
        /// resets to 10.
        /// </summary>
        AxisLabel = Axis + (1 << 8),
        AxisTitle = AxisLabel + (1 << 8),
        AxisUnitLabel = AxisTitle + (1 << 8),
        GridLine = Axis + 1,
        /// <summary>
        /// Trellis is fixed at 16, leaving 11 to 15 unused; its six sub-kinds run from 272 to 1552
        /// in steps of 256.
        /// </summary>
        Trellis = 16,
        TrellisRowHeader = Trellis +  (1 << 8),
        TrellisColumnHeader = TrellisRowHeader + (1 << 8),
        TrellisRow = TrellisColumnHeader + (1 << 8),
        TrellisColumn = TrellisRow + (1 << 8),
        TrellisCell = TrellisColumn + (1 << 8),
        TrellisCorner = TrellisCell + (1 << 8),
        /// <summary>
        /// OverlayItem is 17, and its nine sub-kinds, TextOverlayItem 273 through
        /// ErrorBarOverlayItem 2321, all have low byte 17.
        /// </summary>
        OverlayItem = Trellis + 1,
        TextOverlayItem = OverlayItem + (1 << 8),
        RectangleOverlayItem = TextOverlayItem + (1 << 8),
        EllipseOverlayItem = RectangleOverlayItem + (1 << 8),
        ImageOverlayItem = EllipseOverlayItem + (1 << 8),
        LineOverlayItem = ImageOverlayItem + (1 << 8),
        NeedleOverlayItem = LineOverlayItem + (1 << 8),
        TrendLineOverlayItem = NeedleOverlayItem + (1 << 8),
        ReferenceLineOverlayItem = TrendLineOverlayItem + (1 << 8),
        ErrorBarOverlayItem = ReferenceLineOverlayItem + (1 << 8),
        /// <summary>
        /// Overlay 18, Node 19, Flow 20 and DataScaleBar 21 continue the base sequence; the two
        /// handler kinds are 277 and 533.
        /// </summary>
        Overlay = OverlayItem + 1,
        Node,
        Flow,
        DataScaleBar,
        DataScaleThumbHandler = DataScaleBar + (1 << 8),
        DataScaleScaleHandler = DataScaleThumbHandler + (1 << 8),
        /// <summary>
        /// Implicit values continue from DataScaleScaleHandler (533), so Annotation is 534 and the
        /// members down to symbol take 535 to 551; none of them equals another member.
        /// </summary>
        Annotation,
        Area,
        CategoryValue,
        HlocPoint,
        Label,
        OverlayLineSeriesLine,
        ParallelSeries,
        PlotListLayoutView,
        Rectangle,
        SeriesElement,
        SunburstPoint,
        _labelView,
        bounding,
        dv,
        headerFooter,
        ltaa,
        ltac,
        symbol,
        /// <summary>
        /// The members from here on are aliases: DataLabel, dataLabel and pointLabel equal
        /// DataPointLabel (263); PlotPoint, Point, dataPoint and point equal DataPoint (7);
        /// SankeyNode equals Node (19); Trendline is 1809; ReferenceLine is 2065.
        /// </summary>
        DataLabel = DataPointLabel,
        PlotPoint = DataPoint,
        Point = DataPoint,
        ReferenceLine = ReferenceLineOverlayItem,
        SankeyNode = Node,
        Trendline = TrendLineOverlayItem,
        axisTitle = AxisTitle,
        dataLabel = DataPointLabel,
        dataPoint = DataPoint,
        header = Header,
        plot = Plot,
        point = DataPoint,
        pointLabel = DataPointLabel,
        series = Series
    }


    public enum ErrorBarDirection {
        Both,
        Plus,
        Minus,
    }


    public enum ErrorBarErrorType {
        StandardDeviation,
        StandardError,
        Percentage,
        Fixed,
        Custom,
    }


    public enum ErrorBarOrientation {
        Auto,
        Horizontal,
        Vertical,
    }


    public enum FontWeight {
        Normal,
        Bold,
        Bolder,
        Lighter,
    }


    public enum FunnelType {
        Default,
        EqualBar,
        Bar,
        Flat,
        Sloped,
        Zero,
        both,
        pyramid,
        rectangular
    }


    /// <summary>
    /// bottom (5) and top (6) are different values from Bottom (3) and Top (4).
    /// </summary>
    public enum BELROVANPosition {
        Outside,
        Inside,
        Auto,
        Bottom,
        Top,
        bottom,
        top,
        Custom
    }


    public enum GeoType {
        Point,
        MultiPoint,
        LineString,
        MultiLineString,
        Polygon,
        MultiPolygon,
        GeometryCollection,
        Feature,
        FeatureCollection,
    }


    public enum GradientExtentKeyword {
        ClosestSide,
        ClosestCorner,
        FarthestSide,
        FarthestCorner,
    }


    /// <summary>
    /// _default aliases Default (0); saperateByPerimeter is 5.
    /// </summary>
    public enum GradientFillDirection {
        Default,
        Radius,
        InnerRadius,
        None,
        Normal,
        saperateByPerimeter,
        _default = Default
    }


    public enum GradientPositionKeyword {
        Center,
        Left,
        Right,
        Top,
        Bottom,
        custom,
        end,
        middle,
        start
    }


    /// <summary>
    /// ToLeft is 1 &lt;&lt; 16 = 65536 and the rest follow one by one, ToRightBottom 65543 and
    /// bottom through topright 65544 to 65551. No member is 0, so default(GradientSideOrCorner)
    /// matches no name.
    /// </summary>
    public enum GradientSideOrCorner {
        ToLeft = 1 << 16,
        ToRight,
        ToTop,
        ToBottom,
        ToLeftTop,
        ToRightTop,
        ToLeftBottom,
        ToRightBottom,
        bottom,
        bottomleft,
        bottomright,
        left,
        right,
        top,
        topleft,
        topright
    }


    public enum GradientUnits {
        ObjectBoundingBox,
        UserSpaceOnUse,
        userSpaceOnUse = UserSpaceOnUse
    }


    /// <summary>
    /// Cluster (0) is the default; Range takes 7, after _xyValue (6).
    /// </summary>
    public enum Group {
        Cluster,
        Stack,
        Mirror,
        Simple,
        Category,
        Trend,
        _xyValue,
        /// <summary>Added last (no value above moves): the grouping the spreadsheet chart builder tests bars for; nothing sets it yet.</summary>
        Range
    }


    /// <summary>
    /// Left 0, Center 1 and Right 2 are joined by left_inside 3 and ltw 4. Middle and center alias
    /// Center, left and start alias Left, and right aliases Right.
    /// </summary>
    public enum HAlign {
        Left,
        Center,
        Right,
        left_inside,
        ltw,
        Middle = Center,
        center = Center,
        left = Left,
        right = Right,
        start = Left
    }


    public enum HeaderFooterWidthOptionType {
        Auto,
        _equalParent,
        auto = Auto
    }


    /// <summary>
    /// op is a non-nullable Aggregate, so it cannot signal absence; its default is First (0).
    /// </summary>
    public interface IAggregateOption: IOption {
        Aggregate op {get;set;}

        string field {get;set;}

        string outputAs {get;set;}
    }

    /// <summary>
    /// The list members let one transform carry several aggregate entries and several group fields
    /// at once.
    /// </summary>
    public interface IAggregateTransformOption: ITransformOption, IOption {
        List<IAggregateOption> aggregate {get;set;}

        List<string> groupby {get;set;}

        IConcatOption concat {get;set;}
    }

    /// <summary>
    /// Every member is non-nullable, so an animation with nothing set looks the same as mode All,
    /// easing Linear, zero timings and no staggering.
    /// </summary>
    public interface IAnimationOption: IOption {
        AnimationMode mode {get;set;}

        double duration {get;set;}

        AnimationEasing easing {get;set;}

        double startDelay {get;set;}

        double endDelay {get;set;}

        bool staggering {get;set;}
    }

    /// <summary>
    /// IEllipseOverlayOption and IImageOverlayOption build on this interface. offset is a string,
    /// not a number.
    /// </summary>
    public interface IAnnotationOverlayOption: IOverlayOption, IOption {
        string offset {get;set;}

        IStyleOption style {get;set;}

        string label {get;set;}

        Placement placement {get;set;}

        AnnotationPosition position {get;set;}

        string pointPath {get;set;}
    }

    /// <summary>
    /// type has only a getter, so this interface lets code read the axis kind but not change it.
    /// </summary>
    public interface IAxesCommonScaleArgumentsOption: IOption {
        AxisType type {get;}

    }

    /// <summary>
    /// Most scalar settings are nullable, so a missing value differs from an explicit one.
    /// majorGrid, minorGrid and axisPadding are plain bool and double, and groupGrid is a plain
    /// TickMark, so these always carry a value (false, 0 or the zero member by default).
    /// </summary>
    public interface IAxisOption: IOption {
        AxisType type {get;set;}

        List<string> plots {get;set;}

        string title {get;set;}

        AxisPosition? position {get;set;}

        IPlotConfigTooltipOption tooltip {get;set;}

        List<ITrackerOption> trackers {get;set;}

        OverlappingLabels? overlappingLabels {get;set;}

        /// <summary>
        /// labels reuses AxisPosition?, the same type as position.
        /// </summary>
        AxisPosition? labels {get;set;}

        IValueOption min {get;set;}

        IValueOption max {get;set;}

        IFormatOption format {get;set;}

        IValueScaleOption scale {get;set;}

        IStyleOption style {get;set;}

        ITextStyleOption textStyle {get;set;}

        ITextStyleOption hoverStyle {get;set;}

        ILabelStyleOption labelStyle {get;set;}

        ILabelStyleOption titleStyle {get;set;}

        IAxisUnitOption majorUnit {get;set;}

        IAxisUnitOption minorUnit {get;set;}

        DateMode? dateMode {get;set;}

        TickMark? majorTicks {get;set;}

        TickMark? minorTicks {get;set;}

        double? majorTickSize {get;set;}

        double? minorTickSize {get;set;}

        IStyleOption majorTickStyle {get;set;}

        IStyleOption minorTickStyle {get;set;}

        bool majorGrid {get;set;}

        bool minorGrid {get;set;}

        IStyleOption majorGridStyle {get;set;}

        IStyleOption minorGridStyle {get;set;}

        IStyleOption lineStyle {get;set;}

        double? origin {get;set;}

        bool? reversed {get;set;}

        /// <summary>
        /// A list of nullable doubles, so single entries can be missing while others are set.
        /// </summary>
        List<double?> labelAngle {get;set;}

        bool? axisLine {get;set;}

        double? logBase {get;set;}

        HAlign? labelAlignment {get;set;}

        IValueOption width {get;set;}

        IValueOption height {get;set;}

        IValueOption maxWidth {get;set;}

        IValueOption maxHeight {get;set;}

        double? viewSize {get;set;}

        bool? scrollbarVisible {get;set;}

        TickMark groupGrid {get;set;}

        IStyleOption groupGridStyle {get;set;}

        bool? useActualMax {get;set;}

        bool? useActualMin {get;set;}

        List<IRuleOption> rules {get;set;}

        IUnitLabelOption unitLabel {get;set;}

        double axisPadding {get;set;}

        string labelTemplate {get;set;}

        List<IConfigPluginOption> plugins {get;set;}

        string name {get;set;}
    }

    /// <summary>
    /// The number and the DateMode are each nullable, so either can be absent on its own.
    /// </summary>
    public interface IAxisUnitOption: IOption {
        double? value {get;set;}

        DateMode? dateMode {get;set;}
    }

    public interface IBackgroundColorEncodingOption: IEncodingOption, IOption {
        Aggregate? aggregate {get;set;}

        ISortEncodingOption sort {get;set;}
    }

    public interface IBarGroupOption: IOption {
        string valueField {get;set;}

        DataValueType key {get;set;}

        double? width {get;set;}

        string cluster {get;set;}
    }

    public interface IBarLineOverlayOption: IOverlayOption, IOption {
        IStyleOption style {get;set;}

    }

    /// <summary>
    /// The size settings are nullable doubles, but funnelType is a plain FunnelType whose default
    /// is Default (0).
    /// </summary>
    public interface IBarOption: IOption {
        double? bottomWidth {get;set;}

        double? topWidth {get;set;}

        double? neckHeight {get;set;}

        double? width {get;set;}

        double? overlap {get;set;}

        IBorderRadiusOption borderRadius {get;set;}

        FunnelType funnelType {get;set;}
    }

    public interface IBinOption: IOption {
        List<double> steps {get;set;}

    }

    public interface IBinTransformOption: ITransformOption, IOption {
        IBinOption bin {get;set;}

        string field {get;set;}

        string outputAs {get;set;}
    }

    /// <summary>
    /// Two corner sets, horizontal and vertical, each holding four IValueOption corners through
    /// IBorderRadiusValueOption.
    /// </summary>
    public interface IBorderRadiusOption: IOption {
        IBorderRadiusValueOption horizontalRadius {get;set;}

        IBorderRadiusValueOption verticalRadius {get;set;}
    }

    public interface IBorderRadiusValueOption: IOption {
        IValueOption topLeft {get;set;}

        IValueOption topRight {get;set;}

        IValueOption bottomRight {get;set;}

        IValueOption bottomLeft {get;set;}
    }

    public interface IButtonStyleOption: IStyleOption, IOption {
        IColorOption backgroundColor {get;set;}

    }

    public interface ICalculateTransformOption: ITransformOption, IOption {
        string calculate {get;set;}

        string outputAs {get;set;}
    }

    /// <summary>
    /// sort is a single option here, while IFieldsValueEncodingOption takes a list of them.
    /// </summary>
    public interface ICategoryEncodingOption: IEncodingOption, IOption {
        ISortEncodingOption sort {get;set;}

        bool excludeNulls {get;set;}

        DateMode? dateMode {get;set;}

        bool onlySortBeforeGrouping {get;set;}
    }

    public interface IColorEncodingOption: IEncodingOption, IOption {
        Aggregate? aggregate {get;set;}

        ISortEncodingOption sort {get;set;}

        List<ILegendItemEncodingOption> items {get;set;}
    }

    /// <summary>
    /// type is read-only, so each implementing class fixes its own ColorOptionType; ICssColorOption
    /// adds the color string on top.
    /// </summary>
    public interface IColorOption: IOption {
        ColorOptionType type {get;}

    }

    public interface IColorRangeOption: IOption {
        double? to {get;set;}

        IColorOption color {get;set;}
    }

    public interface IColorStopOption: IOption {
        string color {get;set;}

        double? stop {get;set;}
    }

    /// <summary>
    /// type is non-nullable and defaults to Start (0); customArray holds plain ints.
    /// </summary>
    public interface IConcatOption: IOption {
        ConcatType type {get;set;}

        List<int> customArray {get;set;}
    }

    /// <summary>
    /// selectionMode is a plain SelectionMode and always holds a value; the other members are
    /// option objects or lists of them.
    /// </summary>
    public interface IConfigOption: IOption {
        IHeaderOption header {get;set;}

        IFooterOption footer {get;set;}

        List<IPaletteItemOption> palette {get;set;}

        List<ISymbolItemOption> shapes {get;set;}

        List<IPlotAreaOption> plotAreas {get;set;}

        IPlotAreaLayoutOption plotAreaLayout {get;set;}

        IStyleOption dvStyle {get;set;}

        IGlobalLegendOption legend {get;set;}

        SelectionMode selectionMode {get;set;}

        ISelectionStyleOption selectedStyle {get;set;}

        ISelectionStyleOption unselectedStyle {get;set;}

        ITextStyleOption selectedTextStyle {get;set;}

        ITextStyleOption unselectedTextStyle {get;set;}

        IStyleOption style {get;set;}

        ITextStyleOption textStyle {get;set;}

        IBarOption bar {get;set;}

        IPaddingOption padding {get;set;}

        List<IConfigPluginOption> plugins {get;set;}
    }

    /// <summary>
    /// arguments is typed only as the general IOption, so code reading it must test or cast for the
    /// concrete option it expects.
    /// </summary>
    public interface IConfigPluginOption: IOption {
        string name {get;set;}

        string type {get;set;}

        IOption arguments {get;set;}
    }

    public interface IContentEncodingOption: IEncodingOption, IOption {
        Aggregate? aggregate {get;set;}

    }

    public interface ICoordinateSystemLayoutOption: IOption {
        IPaddingOption padding {get;set;}
    }

    /// <summary>
    /// layoutMode is a free string rather than an enum.
    /// </summary>
    public interface ICoordinateSystemOption: IOption {
        List<string> plots {get;set;}

        string layoutMode {get;set;}
    }

    public interface ICssColorOption: IColorOption, IOption {
        string color {get;set;}

    }

    /// <summary>
    /// period is a nullable double here, while IFourierTrendlineOverlayOption uses a nullable int.
    /// </summary>
    public interface ICumulativeMovingAverageTrendlineOverlayOption: ITrendlineOverlayOption, IOverlayOption, IOption {
        double? period {get;set;}

    }

    /// <summary>
    /// overlappingLabels is non-nullable here, unlike the nullable one on IAxisOption. Several
    /// label interfaces below build on this one.
    /// </summary>
    public interface IDataLabelOption: IOption {
        string scope {get;set;}

        string template {get;set;}

        IFormatOption format {get;set;}

        OverlappingLabels overlappingLabels {get;set;}

        IStyleOption style {get;set;}

        ITextStyleOption textStyle {get;set;}
    }

    /// <summary>
    /// values is a List&lt;object&gt;, so entries can be of any type, including null.
    /// </summary>
    public interface IDataOption: IOption {
        string name {get;set;}

        string type {get;set;}

        List<object> values {get;set;}

        List<string> dateFormats {get;set;}
    }

    /// <summary>
    /// Opacities and sizes are nullable doubles, colors go through IColorOption, and the dash
    /// patterns are plain strings.
    /// </summary>
    public interface IDataPointStyleOption: IOption {
        double? fillOpacity {get;set;}

        double? strokeOpacity {get;set;}

        IColorOption fill {get;set;}

        IColorOption backgroundColor {get;set;}

        IColorOption stroke {get;set;}

        IStrokeWidthOption strokeWidth {get;set;}

        string strokeDasharray {get;set;}

        string symbolShape {get;set;}

        double? symbolOpacity {get;set;}

        double? symbolStrokeOpacity {get;set;}

        IColorOption symbolFill {get;set;}

        IColorOption symbolStroke {get;set;}

        double? symbolStrokeWidth {get;set;}

        string symbolStrokeDasharray {get;set;}

        double? symbolSize {get;set;}

        IBorderRadiusOption borderRadius {get;set;}
    }

    /// <summary>
    /// group is a non-nullable Group, so it defaults to Cluster (0).
    /// </summary>
    public interface IDetailEncodingOption: IEncodingOption, IOption {
        ISortEncodingOption sort {get;set;}

        Group group {get;set;}

        bool excludeNulls {get;set;}

        bool onlySortBeforeGrouping {get;set;}
    }

    public interface IDvOption: IOption {
        List<IPlotOption> plots {get;set;}

        IConfigOption config {get;set;}

        List<IDataOption> data {get;set;}

        List<ITransformOption> transform {get;set;}
    }

    /// <summary>
    /// width and height are plain doubles that default to 0 while angle is nullable;
    /// IImageOverlayOption makes width and height nullable as well.
    /// </summary>
    public interface IEllipseOverlayOption: IAnnotationOverlayOption, IOverlayOption, IOption {
        double width {get;set;}

        double height {get;set;}

        double? angle {get;set;}
    }

    /// <summary>
    /// Base for the encoding options. IFieldsValueEncodingOption declares its own field and label
    /// because it extends IValueEncodingOption instead.
    /// </summary>
    public interface IEncodingOption: IOption {
        string field {get;set;}

        string label {get;set;}
    }

    /// <summary>
    /// The enum members are non-nullable, so their defaults are errorType StandardDeviation,
    /// direction Both, orientation Auto, detailLevel Group and aggregate First; only value can be
    /// missing.
    /// </summary>
    public interface IErrorBarOption: IOverlayOption, IOption {
        IStyleOption style {get;set;}

        string label {get;set;}

        bool endCap {get;set;}

        ErrorBarErrorType errorType {get;set;}

        ErrorBarDirection direction {get;set;}

        ErrorBarOrientation orientation {get;set;}

        double? value {get;set;}

        List<string> field {get;set;}

        DetailLevel detailLevel {get;set;}

        List<DataValueType> detailKey {get;set;}

        List<IErrorValueOption> errorValues {get;set;}

        string errorField {get;set;}

        Aggregate aggregate {get;set;}
        /// <summary>
        /// Nullable and read-only: this interface only exposes a way to read it.
        /// </summary>
        bool? _strictMode { get; }
    }

    public interface IErrorValueOption: IOption {
        double? positive {get;set;}

        double? negative {get;set;}
    }

    /// <summary>
    /// All three intervals are plain doubles, so each defaults to 0.
    /// </summary>
    public interface IExcelIntervalHiddenAxisPluginOption: IOption {
        double majorTickInterval {get;set;}

        double minorTickInterval {get;set;}

        double labelInterval {get;set;}
    }

    public interface IExponentialTrendlineOverlayOption: ITrendlineOverlayOption, IOverlayOption, IOption {
        double? intercept {get;set;}

        ITrendlineForecastOption forecast {get;set;}
    }

    /// <summary>
    /// sort takes a list, so several sort options can apply to one field.
    /// </summary>
    public interface IFieldsValueEncodingOption: IValueEncodingOption, IOption {
        string field {get;set;}

        string label {get;set;}

        Aggregate? aggregate {get;set;}

        bool excludeNulls {get;set;}

        List<ISortEncodingOption> sort {get;set;}
    }

    /// <summary>
    /// Has the same members as IHeaderOption. hAlign is non-nullable and defaults to Left (0).
    /// </summary>
    public interface IFooterOption: IOption {
        string title {get;set;}

        IValueOption height {get;set;}

        IValueOption maxHeight {get;set;}

        IPaddingOption padding {get;set;}

        HAlign hAlign {get;set;}

        VAlign vAlign {get;set;}

        IStyleOption style {get;set;}

        ITextStyleOption textStyle {get;set;}

        IValueOption width {get;set;}
    }

    public interface IFormatOption: IOption {
        string type {get;set;}

        string value {get;set;}
    }

    /// <summary>
    /// period is a nullable int, but order is a plain int that defaults to 0.
    /// </summary>
    public interface IFourierTrendlineOverlayOption: ITrendlineOverlayOption, IOverlayOption, IOption {
        int? period {get;set;}

        int order {get;set;}

        ITrendlineForecastOption forecast {get;set;}
    }

    /// <summary>
    /// All placement members are non-nullable, with defaults xPlacement and yPlacement Near,
    /// position Outside, angle ParallelToY and connectingLineType Always.
    /// </summary>
    public interface IGCESDataLabelOption: IDataLabelOption, IOption {
        DataLabelAxisPlacement xPlacement {get;set;}

        DataLabelAxisPlacement yPlacement {get;set;}

        BELROVANPosition position {get;set;}

        DataLabelAngleType angle {get;set;}

        ConnectingLineType connectingLineType {get;set;}

        string offset {get;set;}

        IGCESShapeOption shape {get;set;}

        IStyleOption connectingLineStyle {get;set;}
    }

    /// <summary>
    /// shape, angle and relativeAngle are nullable, but position is non-nullable and defaults to
    /// Center (0).
    /// </summary>
    public interface IGCESDonutFlippingDataLabelOption: IDataLabelOption, IOption {
        string offset {get;set;}

        IStyleOption connectingLineStyle {get;set;}

        Placement placement {get;set;}

        DataLabelShapeType? shape {get;set;}

        double? angle {get;set;}

        double? relativeAngle {get;set;}

        AnnotationPosition position {get;set;}
    }

    /// <summary>
    /// Has the same three members as IBelrovanRadialPlotLabelShapeOption, but the two are separate
    /// types and neither can be used where the other is expected.
    /// </summary>
    public interface IGCESShapeOption: IOption {
        string content {get;set;}

        List<double> labelCenter {get;set;}

        List<double> shapeScale {get;set;}
    }

    /// <summary>
    /// hAlign is a SwapBarHAlign, not the HAlign used elsewhere in this file.
    /// </summary>
    public interface IGCESSwappedBarAlignmentDataLabelOption: IDataLabelOption, IOption {
        SwapBarHAlign hAlign {get;set;}

        VAlign vAlign {get;set;}

        string offset {get;set;}

        double? angle {get;set;}

        DataLabelShapeType? shape {get;set;}

        IStyleOption connectingLineStyle {get;set;}
    }

    /// <summary>
    /// minPaddingInside and paddingOutside are plain doubles that default to 0.
    /// </summary>
    public interface IGCESSwappedBarFloatingDataLabelOption: IDataLabelOption, IOption {
        double minPaddingInside {get;set;}

        double paddingOutside {get;set;}

        IStyleOption connectingLineStyle {get;set;}
    }

    public interface IBelrovanRadialPlotLabelShapeOption: IOption {
        string content {get;set;}

        List<double> labelCenter {get;set;}

        List<double> shapeScale {get;set;}
    }

    /// <summary>
    /// Adds length and length2, two plain doubles, to the style members of IStyleOption.
    /// </summary>
    public interface IBelrovanRadialPlotSmartDataLabelConnectingLineOption: IStyleOption, IOption {
        double length {get;set;}

        double length2 {get;set;}
    }

    /// <summary>
    /// connectingLineStyle uses the length-bearing style option above, and hideOverlap is a plain
    /// bool that defaults to false.
    /// </summary>
    public interface IBelrovanRadialPlotSmartDataLabelOption: IDataLabelOption, IOption {
        IBelrovanRadialPlotSmartDataLabelConnectingLineOption connectingLineStyle {get;set;}

        bool hideOverlap {get;set;}

        IBelrovanRadialPlotLabelShapeOption shape {get;set;}
    }

    public interface IBelrovanSizeLegendOption: IOption {
        double minSize {get;set;}

        double maxSize {get;set;}
    }

    /// <summary>
    /// Orientation is written with its full namespace because this file imports no
    /// GrapeCity.DataVisualization.Chart namespace.
    /// </summary>
    public interface IGlobalLegendOption: IOption, ILegendsOption {
        IMarginOption margin {get;set;}

        GrapeCity.DataVisualization.Chart.Orientation? orientation {get;set;}

        Position? titlePosition {get;set;}

        bool? wrapping {get;set;}

        ILegendStyleOption style {get;set;}

        ITextStyleOption textStyle {get;set;}

        ITextStyleOption titleStyle {get;set;}

        ITextStyleOption hoverStyle {get;set;}

        IPaddingOption padding {get;set;}

        IPaddingOption itemPadding {get;set;}

        IValueOption itemSpace {get;set;}

        Position? labelPosition {get;set;}
    }

    /// <summary>
    /// keyword is non-nullable and defaults to Center (0); offset is a plain double.
    /// </summary>
    public interface IGradientPositionOption: IOption {
        GradientPositionKeyword keyword {get;set;}

        double offset {get;set;}
    }

    public interface IHeaderOption: IOption {
        string title {get;set;}

        IValueOption height {get;set;}

        IValueOption maxHeight {get;set;}

        IPaddingOption padding {get;set;}

        HAlign hAlign {get;set;}

        VAlign vAlign {get;set;}

        IStyleOption style {get;set;}

        ITextStyleOption textStyle {get;set;}

        IValueOption width {get;set;}
    }

    /// <summary>
    /// Adds a scale value to the animation settings it inherits.
    /// </summary>
    public interface IHoverAnimationOption: IAnimationOption, IOption {
        IValueOption scale {get;set;}

    }

    /// <summary>
    /// width, height and angle are all nullable here; source is a plain string.
    /// </summary>
    public interface IImageOverlayOption: IAnnotationOverlayOption, IOverlayOption, IOption {
        double? width {get;set;}

        double? height {get;set;}

        double? angle {get;set;}

        string source {get;set;}
    }
}
