using GrapeCity.QuaveRen.Chart.Core.Utils;

namespace GrapeCity.QuaveRen.Chart.Wizard
{
  /// <summary>
  /// All is 0, so an unset group means every registered chart type rather than none.
  /// </summary>
  internal enum ChartTypeGroup
  {
    /// <summary>
    /// all registered chart types.
    /// </summary>
    All,
    /// <summary>
    /// bar charts.
    /// </summary>
    Bar,
    /// <summary>
    /// area charts.
    /// </summary>
    Area,
    /// <summary>
    /// line charts.
    /// </summary>
    Line,
    /// <summary>
    /// point/bubble charts.
    /// </summary>
    PointBubble,
    /// <summary>
    /// financial charts.
    /// </summary>
    Financial,
    /// <summary>
    /// pie/ring/funnel, pyramid charts.
    /// </summary>
    Doughnut
  }
}
