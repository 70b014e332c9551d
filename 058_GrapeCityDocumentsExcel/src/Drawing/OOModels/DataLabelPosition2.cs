namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  /// <summary>
  /// Where a chart data label stands. The names are the DrawingML values and stand in the schema's order, which the JSON
  /// form stores as numbers.
  /// </summary>
  internal enum DataLabelPosition2
  {
    bestFit,
    b,
    ctr,
    inBase,
    inEnd,
    l,
    outEnd,
    r,
    t,
  }
}
