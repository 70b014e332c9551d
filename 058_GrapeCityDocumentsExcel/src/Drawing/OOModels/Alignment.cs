namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  /// <summary>
  /// Where a drawing element is anchored in its rectangle. The names are the DrawingML values and stand in the schema's order, which the JSON
  /// form stores as numbers.
  /// </summary>
  internal enum Alignment
  {
    tl,
    t,
    tr,
    l,
    ctr,
    r,
    bl,
    b,
    br,
  }
}
