namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  /// <summary>
  /// The preset bevel of a 3-D shape edge. The names are the DrawingML values and stand in the schema's order, which the JSON
  /// form stores as numbers.
  /// </summary>
  internal enum BevelPreset
  {
    relaxedInset,
    circle,
    slope,
    cross,
    angle,
    softRound,
    convex,
    coolSlant,
    divot,
    riblet,
    hardEdge,
    artDeco,
  }
}
