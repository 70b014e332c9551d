namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// How a solid colour is given.
  /// </summary>
  public enum SolidColorType
  {
    None,
    RGB,
    Theme,
    Automatic,
  }
}
