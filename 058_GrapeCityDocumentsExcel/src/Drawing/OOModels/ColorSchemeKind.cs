namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  /// <summary>
  /// A colour of the theme scheme a drawing colour refers to. The names are the DrawingML values and stand in the schema's order, which the JSON
  /// form stores as numbers.
  /// </summary>
  internal enum ColorSchemeKind
  {
    bg1,
    tx1,
    bg2,
    tx2,
    accent1,
    accent2,
    accent3,
    accent4,
    accent5,
    accent6,
    hlink,
    folHlink,
    phClr,
    dk1,
    lt1,
    dk2,
    lt2,
  }
}
