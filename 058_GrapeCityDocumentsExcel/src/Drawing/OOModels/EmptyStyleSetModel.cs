namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  /// <summary>
  /// A theme colour slot a colour map entry points at (the clrMap attributes bg1, tx1, ... name
  /// one of these). The names are the DrawingML values in the schema's order, which the JSON form
  /// stores as numbers.
  /// </summary>
  internal enum EmptyStyleSetModel
  {
    dk1,
    lt1,
    dk2,
    lt2,
    accent1,
    accent2,
    accent3,
    accent4,
    accent5,
    accent6,
    hlink,
    folHlink,
  }
}
