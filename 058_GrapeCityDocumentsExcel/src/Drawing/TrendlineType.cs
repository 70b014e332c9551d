namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// The regression a chart trendline draws.
  /// </summary>
  public enum TrendlineType
  {
    Linear,
    Exponential,
    Logarithmic,
    Polynomial,
    Power,
    MovingAvg,
  }
}
