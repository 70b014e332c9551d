namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Determines how legend items display series or points.
  /// </summary>
  public enum LegendMode
  {
    /// <summary>
    /// Automatic.
    /// </summary>
    Auto = 0,
    /// <summary>
    /// Display series items.
    /// </summary>
    Series,
    /// <summary>
    /// Display points.
    /// </summary>
    Points
  }
}
