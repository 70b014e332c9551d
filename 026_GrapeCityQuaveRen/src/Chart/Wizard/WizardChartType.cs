using GrapeCity.QuaveRen.Chart.Core;

namespace GrapeCity.QuaveRen.Chart.Wizard
{
  /// <summary>
  /// Describes chart types.
  /// </summary>
  internal enum WizardChartType
  {
    /// <summary>
    /// Bar simple.
    /// </summary>
    Bar,
    /// <summary>
    /// Bar flat.
    /// </summary>
    BarFlat,
    /// <summary>
    /// Bar horizontal 2D.
    /// </summary>
    HorizontalBar2D,
    /// <summary>
    /// Bar horizontal 3D.
    /// </summary>
    HorizontalBar3D,
    /// <summary>
    /// Bar clustered.
    /// </summary>
    ClusteredBar,
    /// <summary>
    /// Bar stacked.
    /// </summary>
    StackedBar,
    /// <summary>
    /// Bar stacked %.
    /// </summary>
    StackedBar100,
    /// <summary>
    /// Bar stacked flat.
    /// </summary>
    StackedBarFlat,
    /// <summary>
    /// Bar stacked % flat.
    /// </summary>
    StackedBar100Flat,
    /// <summary>
    /// Bar cylindric.
    /// </summary>
    BarCylinder,
    /// <summary>
    /// Bar pyramid.
    /// </summary>
    BarPyramid,
    /// <summary>
    /// Area.
    /// </summary>
    Area,
    /// <summary>
    /// Area flat.
    /// </summary>
    AreaFlat,
    /// <summary>
    /// Area stacked.
    /// </summary>
    StackedArea,
    /// <summary>
    /// Area stacked %.
    /// </summary>
    StackedArea100,
    /// <summary>
    /// Area stacked flat.
    /// </summary>
    StackedAreaFlat,
    /// <summary>
    /// Area stacked % flat.
    /// </summary>
    StackedArea100Flat,
    /// <summary>
    /// Line 
    /// </summary>
    Line,
    /// <summary>
    /// Line flat
    /// </summary>
    LineFlat,
    /// <summary>
    /// Line XY
    /// </summary>
    LineXY,
    /// <summary>
    /// Bezier
    /// </summary>
    Bezier,
    /// <summary>
    /// Bezier XY
    /// </summary>
    BezierXY,
    /// <summary>
    /// Bezier flat
    /// </summary>
    BezierFlat,
    /// <summary>
    /// Bezier flat XY
    /// </summary>
    BezierFlatXY,
    /// <summary>
    /// Bubble
    /// </summary>
    Bubble,
    /// <summary>
    /// Bubble XY
    /// </summary>
    BubbleXY,
    /// <summary>
    /// Scatter
    /// </summary>
    Scatter,
    /// <summary>
    /// Plot XY
    /// </summary>
    PlotXY,
    /// <summary>
    /// Doughnut
    /// </summary>
    Doughnut,
    /// <summary>
    /// Doughnut flat
    /// </summary>
    DoughnutFlat,
    /// <summary>
    /// Pie
    /// </summary>
    Pie,
    /// <summary>
    /// Ring
    /// </summary>
    Ring,
    /// <summary>
    /// Pyramid
    /// </summary>
    Pyramid,
    /// <summary>
    /// Pyramid flat
    /// </summary>
    PyramidFlat,
    /// <summary>
    /// Funnel
    /// </summary>
    Funnel,
    /// <summary>
    /// Funnel flat
    /// </summary>
    FunnelFlat,
    /// <summary>
    /// CandleStick
    /// </summary>
    CandleStick,
    /// <summary>
    /// HiLo
    /// </summary>
    HiLo,
    /// <summary>
    /// HiLo Open Close
    /// </summary>
    HiLoOpenClose,
    /// <summary>
    /// HiLo Open
    /// </summary>
    HiLoOpen,
    /// <summary>
    /// HiLo Close
    /// </summary>
    HiLoClose,
    /// <summary>
    /// Gantt
    /// </summary>
    Gantt,
    /// <summary>
    /// Gantt flat
    /// </summary>
    GanttFlat,
    /// <summary>
    /// Renko
    /// </summary>
    Renko,
    /// <summary>
    /// Renko flat
    /// </summary>
    RenkoFlat,
    /// <summary>
    /// Kagi
    /// </summary>
    Kagi,
    /// <summary>
    /// Kagi flat
    /// </summary>
    KagiFlat,
    /// <summary>
    /// Three Line Break
    /// </summary>
    ThreeLineBreak,
    /// <summary>
    /// Three Line Break Flat
    /// </summary>
    ThreeLineBreakFlat,
    /// <summary>
    /// Point and Figure 
    /// </summary>
    PointAndFigure
  }
}
