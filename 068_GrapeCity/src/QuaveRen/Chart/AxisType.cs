namespace GrapeCity.QuaveRen.Chart
{
#pragma warning disable 1591
  /// <summary>
  /// Axes types (categorical, numerical or logarithmic).
  /// </summary>
  public enum AxisType
  {
    /// <summary>
    /// Values are stored numbers; reordering them changes saved charts.
    /// </summary>
    Categorical = 0,
    Numerical = 1,
    Logarithmic = 2
  }
#pragma warning restore 1591
}
