namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  /// <summary>
  /// A built-in display unit of a chart value axis. The names are the DrawingML values and stand in the schema's order, which the JSON
  /// form stores as numbers.
  /// </summary>
  internal enum BuiltInUnitType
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
  }
}
