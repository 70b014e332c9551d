namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  /// <summary>
  /// The preset material of a 3-D shape. The names are the DrawingML values and stand in the schema's order, which the JSON
  /// form stores as numbers.
  /// </summary>
  internal enum MaterialPreset
  {
    legacyMatte,
    legacyPlastic,
    legacyMetal,
    legacyWireframe,
    matte,
    plastic,
    metal,
    warmMatte,
    translucentPowder,
    powder,
    dkEdge,
    softEdge,
    clear,
    flat,
    softmetal,
  }
}
