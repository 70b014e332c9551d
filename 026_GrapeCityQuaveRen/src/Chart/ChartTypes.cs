/*
 * Declares the chart option enums, two event delegate types and three small interfaces: indexed
 * read-only access to data, a name lookup by index and a property-wise equality check. Most enums
 * number their members implicitly in declaration order. Alignment, BarType, ColorPalette and
 * CustomPropertyType set their numbers explicitly, so stored or cast values follow those numbers.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Chart
{
    public enum Alignment
    {
        /// <summary>
        /// Numbering starts at 1, so default(Alignment) is 0 and names no position.
        /// </summary>
        Center = 1,
        Top = 2,
        Bottom = 3,
        Left = 4,
        Right = 5,
        TopLeft = 6,
        TopRight = 7,
        BottomLeft = 8,
        BottomRight = 9
    }

    public enum ArrowType
    {
        None,
        Triangle,
        Lines
    }

    public enum AxisType
    {
        Categorical,
        Numerical,
        Logarithmic
    }

    public enum BarType
    {
        /// <summary>
        /// Declaration order differs from the numbers: Cylinder is 1, Cone 2, Pyramid 3 and Custom
        /// 4.
        /// </summary>
        Bar = 0,
        Cone = 2,
        Custom = 4,
        Cylinder = 1,
        Pyramid = 3
    }

    public enum BaseStyle
    {
        CircularBase,
        SquareBase
    }

    internal enum CalcEngines
    {
        Custom,
        VB
    }

    /// <summary>
    /// Members take implicit values from 0 in the listed order, so inserting one in the middle
    /// renumbers every later member.
    /// </summary>
    public enum ChartType
    {
        Area,
        Area3D,
        Bar2D,
        Bar3D,
        Bezier,
        BezierXY,
        BezierXY3D,
        Bezier3D,
        Bubble,
        BubbleXY,
        Candle,
        ClusteredBar,
        Doughnut,
        Doughnut3D,
        Funnel,
        Funnel3D,
        Gantt,
        Gantt3D,
        HiLo,
        HiLoOpenClose,
        HorizontalBar,
        HorizontalBar3D,
        Kagi,
        Kagi3D,
        Line,
        Line3D,
        LineXY,
        LineXY3D,
        PlotXY,
        PointAndFigure,
        Pyramid,
        Pyramid3D,
        Renko,
        Renko3D,
        Scatter,
        StackedArea,
        StackedArea3D,
        StackedBar,
        StackedBar3D,
        StackedArea100Pct,
        StackedArea3D100Pct,
        StackedBar100Pct,
        StackedBar3D100Pct,
        ThreeLineBreak,
        ThreeLineBreak3D
    }

    public enum ColorPalette
    {
        /// <summary>
        /// Iceburg (4) and Iceberg (5) are distinct members. Browsable(false) hides None and
        /// Iceburg from property grids, but both stay valid values.
        /// </summary>
        [Browsable(false)]
        None = 0,
        Default = 1,
        Cascade = 2,
        Springtime = 3,
        [Browsable(false)]
        Iceburg = 4,
        Iceberg = 5,
        Confetti = 6,
        Greens = 7,
        Berries = 8,
        Autumn = 9,
        Murphy = 10
    }

    public delegate void CustomDrawEventHandler(object sender, CustomDrawEventArgs e);

    internal enum CustomPropertyType
    {
        /// <summary>
        /// Later members count up by one from 1000, so Line is 1001 and Radius, the last, is 1046.
        /// </summary>
        Backdrop = 1000,
        Line,
        Marker,
        Tooltip,
        Gap,
        ExplodeFactor,
        OutsideLabels,
        HoleSize,
        StartAngle,
        Clockwise,
        LineBackdrop,
        BorderLine,
        Thickness,
        Width,
        LineJoin,
        BarType,
        BarTopPercent,
        VertexNumber,
        RotationAngle,
        PointBarDepth,
        BodyDownswingBackdrop,
        BodyUpswingBackdrop,
        WickLine,
        BodyWidth,
        CloseLine,
        OpenLine,
        HiLoLine,
        TickLen,
        Shape,
        MaxSizeFactor,
        MinValue,
        MaxValue,
        PointGapPct,
        MinPointHeight,
        BaseStyle,
        OutsideLabelsPlacement,
        FunnelStyle,
        NeckWidth,
        NeckHeight,
        CalloutLine,
        BoxSize,
        ReversalAmount,
        NewLineBreak,
        UpswingLine,
        DownswingLine,
        Tension,
        Radius
    }

    internal interface DataProvider
    {
        int Count { get; }
        object this[int index] { get; }
    }

    /// <summary>
    /// BlackWhite is the one defined bit, and None means that no bit is set.
    /// </summary>
    [Flags]
    public enum DeviceModes
    {
        None = 0,
        BlackWhite = 1
    }

    public enum DockType
    {
        Top,
        Bottom,
        Left,
        Right
    }

    public enum FunnelStyle
    {
        YIsWidth,
        YIsHeight
    }

    public delegate void GraphMouseEventHandler(object sender, GraphMouseEventArgs e);

    public interface IChartMemberNameProvider
    {
        string GetName(int i);
    }

    internal interface IComparableByProperties
    {
        bool EqualsByProperties(object obj);
    }
}
