namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// How a pivot field groups its items; the names are the stored ones.
  /// </summary>
  public enum GroupByType
  {
    Range,
    Seconds,
    Minutes,
    Hours,
    Days,
    Months,
    Quarters,
    Years,
  }
}
