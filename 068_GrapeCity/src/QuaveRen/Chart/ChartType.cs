namespace GrapeCity.QuaveRen.Chart
{
#pragma warning disable 1591
  /// <summary>
  /// Types of charts.
  /// </summary>
  public enum ChartType
  {
    /// <summary>
    /// Area.
    /// </summary>
    Area = 0,
    /// <summary>
    /// Area3D.
    /// </summary>
    Area3D = 1,
    /// <summary>
    /// Bar2D.
    /// </summary>
    Bar2D = 2,
    /// <summary>
    /// Bar3D.
    /// </summary>
    Bar3D = 3,
    /// <summary>
    /// Bezier.
    /// </summary>
    Bezier = 4,
    /// <summary>
    /// BezierXY.
    /// </summary>
    BezierXY = 5,
    /// <summary>
    /// BezierXY3D.
    /// </summary>
    BezierXY3D = 6,
    /// <summary>
    /// Bezier3D.
    /// </summary>
    Bezier3D = 7,
    /// <summary>
    /// Bubble.
    /// </summary>
    Bubble = 8,
    /// <summary>
    /// BubbleXY.
    /// </summary>
    BubbleXY = 9,
    /// <summary>
    /// Candle.
    /// </summary>
    Candle = 10,
    /// <summary>
    /// ClusteredBar.
    /// </summary>
    ClusteredBar = 11,
    /// <summary>
    /// Doughnut.
    /// </summary>
    Doughnut = 12,
    /// <summary>
    /// Doughnut3D.
    /// </summary>
    Doughnut3D = 13,
    /// <summary>
    /// Funnel.
    /// </summary>
    Funnel = 14,
    /// <summary>
    /// Funnel3D.
    /// </summary>
    Funnel3D = 15,
    /// <summary>
    /// Gantt.
    /// </summary>
    Gantt = 16,
    /// <summary>
    /// Gantt3D.
    /// </summary>
    Gantt3D = 17,
    /// <summary>
    /// HiLo.
    /// </summary>
    HiLo = 18,
    /// <summary>
    /// HiLoOpenClose.
    /// </summary>
    HiLoOpenClose = 19,
    /// <summary>
    /// HorizontalBar.
    /// </summary>
    HorizontalBar = 20,
    /// <summary>
    /// HorizontalBar3D.
    /// </summary>
    HorizontalBar3D = 21,
    /// <summary>
    /// Kagi.
    /// </summary>
    Kagi = 22,
    /// <summary>
    /// Kagi3D.
    /// </summary>
    Kagi3D = 23,
    /// <summary>
    /// Line.
    /// </summary>
    Line = 24,
    /// <summary>
    /// Line3D.
    /// </summary>
    Line3D = 25,
    /// <summary>
    /// LineXY.
    /// </summary>
    LineXY = 26,
    /// <summary>
    /// LineXY3D.
    /// </summary>
    LineXY3D = 27,
    /// <summary>
    /// PlotXY.
    /// </summary>
    PlotXY = 28,
    /// <summary>
    /// PointAndFigure.
    /// </summary>
    PointAndFigure = 29,
    /// <summary>
    /// Pyramid.
    /// </summary>
    Pyramid = 30,
    /// <summary>
    /// Pyramid3D.
    /// </summary>
    Pyramid3D = 31,
    /// <summary>
    /// Renko.
    /// </summary>
    Renko = 32,
    /// <summary>
    /// Renko3D.
    /// </summary>
    Renko3D = 33,
    /// <summary>
    /// Scatter.
    /// </summary>
    Scatter = 34,
    /// <summary>
    /// StackedArea.
    /// </summary>
    StackedArea = 35,
    /// <summary>
    /// StackedArea3D.
    /// </summary>
    StackedArea3D = 36,
    /// <summary>
    /// StackedBar.
    /// </summary>
    StackedBar = 37,
    /// <summary>
    /// StackedBar3D.
    /// </summary>
    StackedBar3D = 38,
    /// <summary>
    /// StackedArea100Pct.
    /// </summary>
    StackedArea100Pct = 39,
    /// <summary>
    /// StackedArea3D100Pct.
    /// </summary>
    StackedArea3D100Pct = 40,
    /// <summary>
    /// StackedBar100Pct.
    /// </summary>
    StackedBar100Pct = 41,
    /// <summary>
    /// StackedBar3D100Pct.
    /// </summary>
    StackedBar3D100Pct = 42,
    /// <summary>
    /// ThreeLineBreak.
    /// </summary>
    ThreeLineBreak = 43,
    /// <summary>
    /// ThreeLineBreak3D.
    /// </summary>
    ThreeLineBreak3D = 44,
    /// <summary>
    /// Point.
    /// </summary>
    Point = 45,
    /// <summary>
    /// Point3D.
    /// </summary>
    Point3D = 46
  }
#pragma warning restore 1591
}
