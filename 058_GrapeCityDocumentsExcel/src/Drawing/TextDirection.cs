namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// The direction text runs in a shape or chart text frame.
  /// </summary>
  public enum TextDirection
  {
    Horizontal,
    Vertical,
    Rotate90,
    Rotate270,
    Stacked,
    StackedRtl,
  }
}
