namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// Where an axis draws its tick marks.
  /// </summary>
  public enum TickMark
  {
    None,
    Inside,
    Outside,
    Cross,
  }
}
