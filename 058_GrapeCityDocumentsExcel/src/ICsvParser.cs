namespace GrapeCity.Documents.Excel
{
  /// <summary>
  ///  ICsvParser represents a parser of CSV file.
  /// </summary>
  public interface ICsvParser
  {
    /// <summary>
    ///  Parses a row of CSV file and provides the result in the result paramter.
    /// </summary>
    /// <param name="result">
    ///  Provides the result of parse.
    /// </param>
    /// <param name="context">
    ///  Provides the context of parse.
    /// </param>
    void Parse(CsvParseResult result, CsvParseContext context);
  }
}
