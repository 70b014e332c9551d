namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// The kind of value a data validation rule allows; the numbers are the stored type codes.
  /// </summary>
  public enum ValidationType
  {
    None = 0,
    Whole = 1,
    Decimal = 2,
    List = 3,
    Date = 4,
    Time = 5,
    TextLength = 6,
    Custom = 7,
  }
}
