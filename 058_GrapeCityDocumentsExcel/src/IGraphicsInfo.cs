namespace GrapeCity.Documents.Excel
{
  /// <summary>
  ///  Measures the size of a text.
  /// </summary>
  public interface IGraphicsInfo
  {
    /// <summary>
    ///  Gets the digit unit of the font.
    /// </summary>
    /// <param name="textFormat">Text format info</param>
    /// <returns>The digit unit</returns>
    double GetDigitWidth(TextFormatInfo textFormat);
  }
}
