/*
 * Enums for chart item layout and styling: alignment, arrows, axis scaling, bar and funnel styles,
 * legends, ticks and the nameable chart parts. Only ChartParts is public.
 */
using System;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
  internal enum Alignment
  {
    Auto,
    Center,
    Top,
    Bottom,
    Left,
    Right,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
  }

  internal enum ArrowType
  {
    None,
    Triangle,
    Lines
  }

  /// <summary>
  /// Flag values combine: SmartLabels 28 is MajorTick 4 | MinorTick 8 | SmartLabelFormat 16, and
  /// Full 31 sets all five lower bits. Optimal 32 is therefore not part of Full and must be set on
  /// its own.
  /// </summary>
  [Flags]
  internal enum AutoScaleType
  {
    None = 0,
    Min = 1,
    Max = 2,
    MajorTick = 4,
    MinorTick = 8,
    SmartLabelFormat = 16,
    SmartLabels = 28,
    Full = 31,
    // Read by the 026 chart engine's value axis (ApplyAutoScale: a major step of 1).
    Optimal = 32
  }

  internal enum AxisDirection
  {
    None,
    X,
    Y,
    Z
  }

  internal enum BarStyle
  {
    Bar,
    Cylinder,
    Cone,
    Pyramid,
    Custom
  }

  internal enum BaseStyle
  {
    CircularBase,
    SquareBase
  }

  /// <summary>
  /// Public, unlike the other enums here, so code outside the assembly can name these parts.
  /// </summary>
  public enum ChartParts
  {
    ChartArea,
    ChartTitle,
    ChartLegend,
    AxisXLine,
    AxisXLabel,
    AxisXTitle,
    AxisYLine,
    AxisYLabel,
    AxisYTitle,
    ReferenceLine,
    PlotArea,
    // Axis parts by screen direction (124 Items/Axis.cs: bar charts swap them).
    AxisXx,
    AxisXy,
    AxisXLabelsx,
    AxisXLabelsy,
    AxisXTitlex,
    AxisXTitley,
    AxisYx,
    AxisYy,
    AxisYLabelsx,
    AxisYLabelsy,
    AxisYTitlex,
    AxisYTitley
  }

  internal enum DrawType
  {
    None,
    Auto,
    Custom
  }

  internal enum ElementsPosition
  {
    Left,
    Right,
    Top,
    Bottom
  }

  internal enum FunnelStyle
  {
    YIsWidth,
    YIsHeight
  }

  internal enum LabelsPlacement
  {
    Left,
    Right
  }

  internal enum StdLegendMarkers
  {
    None,
    Line,
    Bar,
    Area
  }

  internal enum TickStyle
  {
    None,
    Inside,
    Outside,
    Cross
  }
}
