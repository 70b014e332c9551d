namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// Where an axis puts its tick labels.
  /// </summary>
  public enum TickLabelPosition
  {
    NextToAxis,
    High,
    Low,
    None,
  }
}
