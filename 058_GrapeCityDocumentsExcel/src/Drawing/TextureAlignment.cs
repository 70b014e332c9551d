namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// Where a tiled texture fill starts.
  /// </summary>
  public enum TextureAlignment
  {
    TopLeft,
    Top,
    TopRight,
    Left,
    Center,
    Right,
    BottomLeft,
    Bottom,
    BottomRight,
  }
}
