namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  /// <summary>
  /// The symbol of a chart series marker. The names are the DrawingML values and stand in the schema's order, which the JSON
  /// form stores as numbers.
  /// </summary>
  internal enum MarkerSymbol
  {
    circle,
    dash,
    diamond,
    dot,
    none,
    picture,
    plus,
    square,
    star,
    triangle,
    x,
    auto,
  }
}
