namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// How a chart error bar amount is computed.
  /// </summary>
  public enum ErrorBarErrorType
  {
    FixedValue,
    Percentage,
    StDev,
    StError,
    Custom,
  }
}
