namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// The base or step unit of a date axis.
  /// </summary>
  public enum TimeUnit
  {
    Days,
    Months,
    Years,
  }
}
