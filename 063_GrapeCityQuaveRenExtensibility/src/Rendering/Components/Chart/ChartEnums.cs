namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// Specifies the type of a chart.
    /// </summary>
    public enum ChartType
    {
        /// <summary>
        /// Column.
        /// </summary>
        Column,
        /// <summary>
        /// Bar.
        /// </summary>
        Bar,
        /// <summary>
        /// Line.
        /// </summary>
        Line,
        /// <summary>
        /// Pie.
        /// </summary>
        Pie,
        /// <summary>
        /// Scatter.
        /// </summary>
        Scatter,
        /// <summary>
        /// Bubble.
        /// </summary>
        Bubble,
        /// <summary>
        /// Area.
        /// </summary>
        Area,
        /// <summary>
        /// Doughnut.
        /// </summary>
        Doughnut,
        /// <summary>
        /// Stock.
        /// </summary>
        Stock,
        /// <summary>
        /// Funnel. 
        /// </summary>
        Funnel,
        /// <summary>
        /// Pyramid.
        /// </summary>
        Pyramid,
        /// <summary>
        /// ThreeLineBreak.
        /// </summary>
        ThreeLineBreak,
        /// <summary>
        /// Kagi.
        /// </summary>
        Kagi,
        /// <summary>
        /// Renko.
        /// </summary>
        Renko,
        /// <summary>
        /// PointAndFigure.
        /// </summary>
        PointAndFigure,
        /// <summary>
        /// Gantt.
        /// </summary>
        Gantt,
        /// <summary>
        /// DotPlot.
        /// </summary>
        DotPlot,
        /// <summary>
        /// StackedArea (compared by the chart engine's Plot3D).
        /// </summary>
        StackedArea,
        /// <summary>
        /// Waterfall (compared by the chart engine's Plot3D).
        /// </summary>
        Waterfall,
    }

    /// <summary>
    /// Specifies the subtype of a chart.
    /// </summary>
    public enum ChartSubtype
    {
        /// <summary>
        /// Stacked
        /// </summary>
        Stacked,
        /// <summary>
        /// PercentStacked
        /// </summary>
        PercentStacked,
        /// <summary>
        /// Plain
        /// </summary>
        Plain,
        /// <summary>
        /// Smooth
        /// </summary>
        Smooth,
        /// <summary>
        /// Exploded
        /// </summary>
        Exploded,
        /// <summary>
        /// Line
        /// </summary>
        Line,
        /// <summary>
        /// SmoothLine
        /// </summary>
        SmoothLine,
        /// <summary>
        /// HighLowClose
        /// </summary>
        HighLowClose,
        /// <summary>
        /// OpenHighLowClose
        /// </summary>
        OpenHighLowClose,
        /// <summary>
        /// Candlestick
        /// </summary>
        Candlestick,
    }

    /// <summary>
    /// Specifies types of series plots.
    /// </summary>
    public enum ChartSeriesPlotType : byte
    {
        /// <summary>
        /// Auto.
        /// </summary>
        Auto,
        /// <summary>
        /// Line.
        /// </summary>
        Line = 1,
        /// <summary>
        /// Point.
        /// </summary>
        Point = 2,
    }

    /// <summary>
    /// Specifies the type of a marker.
    /// </summary>
    public enum MarkerType : byte
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// Square
        /// </summary>
        Square,

        /// <summary>
        /// Circle
        /// </summary>
        Circle,

        /// <summary>
        /// Diamond
        /// </summary>
        Diamond,

        /// <summary>
        /// Triangle
        /// </summary>
        Triangle,

        /// <summary>
        /// Cross 
        /// </summary>
        Cross,

        /// <summary>
        /// Auto
        /// </summary>
        Auto,
    }

    /// <summary>
    /// Specifies the sort order types.
    /// </summary>
    public enum SortOrder
    {
        /// <summary>
        /// Ascending.
        /// </summary>
        Ascending = 1,
        /// <summary>
        /// Descending.
        /// </summary>
        Descending = 2,
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
    }

    /// <summary>
    /// Specifies the types of legend position.
    /// </summary>
    public enum LegendPosition
    {
        /// <summary>
        /// Right, top.
        /// </summary>
        RightTop,
        /// <summary>
        /// Top, left.
        /// </summary>
        TopLeft,
        /// <summary>
        /// Top, center.
        /// </summary>
        TopCenter,
        /// <summary>
        /// Top, right.
        /// </summary>
        TopRight,
        /// <summary>
        /// Left, top.
        /// </summary>
        LeftTop,
        /// <summary>
        /// Left, center.
        /// </summary>
        LeftCenter,
        /// <summary>
        /// Left, bottom.
        /// </summary>
        LeftBottom,
        /// <summary>
        /// Right, center.
        /// </summary>
        RightCenter,
        /// <summary>
        /// Right, Bottom.
        /// </summary>
        RightBottom,
        /// <summary>
        /// Bottom, right.
        /// </summary>
        BottomRight,
        /// <summary>
        /// Bottom, center.
        /// </summary>
        BottomCenter,
        /// <summary>
        /// Bottom, left.
        /// </summary>
        BottomLeft,
    }

    /// <summary>
    /// Specifies the types of legend layout.
    /// </summary>
    public enum LegendLayout
    {
        /// <summary>
        /// Column.
        /// </summary>
        Column,
        /// <summary>
        /// Row.
        /// </summary>
        Row,
        /// <summary>
        /// Table.
        /// </summary>
        Table,
    }
    /// <summary>
    /// Specifies the types of chart title position.
    /// </summary>
    public enum TitlePosition
    {
        /// <summary>
        /// Center.
        /// </summary>
        Center = 0,
        /// <summary>
        /// Near.
        /// </summary>
        Near = 1,
        /// <summary>
        /// Far.
        /// </summary>
        Far = 2,
    }

    /// <summary>
    /// Specifies the type of image.
    /// </summary>
    public enum ImageType
    {
        /// <summary>
        /// Emf.
        /// </summary>
        Emf = 1,
        /// <summary>
        /// Png.
        /// </summary>
        Png = 0,
    }

    /// <summary>
    /// Types of 3D project mode.
    /// </summary>
    public enum ThreeDPropertiesProjectionMode : byte
    {
        /// <summary>
        /// Perspective.
        /// </summary>
        Perspective = 0, 
        /// <summary>
        /// Orthographic.
        /// </summary>
        Orthographic = 1,
    }

    /// <summary>
    /// 3D Shading types.
    /// </summary>
    public enum ThreeDPropertiesShading : byte
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Simple.
        /// </summary>
        Simple = 1,
        /// <summary>
        /// Real.
        /// </summary>
        Real = 2,
    }

    /// <summary>
    /// Drawing styles.
    /// </summary>
    public enum ThreeDPropertiesDrawingStyle : byte
    {
        /// <summary>
        /// Cube.
        /// </summary>
        Cube = 0,
        /// <summary>
        /// Cylinder.
        /// </summary>
        Cylinder = 1,
    }

    /// <summary>
    /// Tick mark styles.
    /// </summary>
    public enum TickMark
    {
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// Inside.
        /// </summary>
        Inside,
        /// <summary>
        /// Outside.
        /// </summary>
        Outside,
        /// <summary>
        /// Cross.
        /// </summary>
        Cross,
    }

    /// <summary>
    /// Location of a chart axis (values as the report model's Axis.AxisLocation).
    /// </summary>
    public enum AxisLocation
    {
        /// <summary>Left.</summary>
        Left,
        /// <summary>Right.</summary>
        Right
    }

    /// <summary>
    /// Text orientation of axis labels (values as the report model's AxisLabelOrientation).
    /// </summary>
    public enum AxisLabelOrientation
    {
        /// <summary>Auto.</summary>
        Auto,
        /// <summary>Horizontal.</summary>
        Horizontal,
        /// <summary>Angled.</summary>
        Angled,
        /// <summary>Rotated by 45 degrees.</summary>
        Rotate45,
        /// <summary>Rotated by 90 degrees.</summary>
        Rotated90,
        /// <summary>Rotated by 270 degrees.</summary>
        Rotated270,
        /// <summary>Stacked.</summary>
        Stacked
    }

    /// <summary>
    /// Text orientation of an axis title (values as the report model's AxisTextOrientation).
    /// </summary>
    public enum AxisTextOrientation
    {
        /// <summary>Auto.</summary>
        Auto,
        /// <summary>Horizontal.</summary>
        Horizontal,
        /// <summary>Rotated by 90 degrees.</summary>
        Rotated90,
        /// <summary>Rotated by 270 degrees.</summary>
        Rotated270,
        /// <summary>Stacked.</summary>
        Stacked
    }
}
