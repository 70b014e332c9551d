namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// What a text range of a shape covers.
  /// </summary>
  public enum TextRangeType
  {
    Body,
    Paragraph,
    Run,
  }
}
