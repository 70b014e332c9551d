namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// A built-in gradient colour set.
  /// </summary>
  public enum PresetGradientType
  {
    EarlySunset,
  }
}
