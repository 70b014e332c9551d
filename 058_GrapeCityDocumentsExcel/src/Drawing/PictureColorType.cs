namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// The colour transform applied to a picture.
  /// </summary>
  public enum PictureColorType
  {
    Mixed,
    Automatic,
    Grayscale,
    BlackAndWhite,
    Watermark,
  }
}
