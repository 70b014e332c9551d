namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  /// <summary>
  /// A display unit of a chart value axis, percentage included. The names are the DrawingML values and stand in the schema's order, which the JSON
  /// form stores as numbers.
  /// </summary>
  internal enum DisplayUnitType
  {
    hundreds,
    thousands,
    tenThousands,
    hundredThousands,
    millions,
    tenMillions,
    hundredMillions,
    billions,
    trillions,
    percentage,
  }
}
