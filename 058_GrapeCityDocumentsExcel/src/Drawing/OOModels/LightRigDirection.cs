namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  /// <summary>
  /// The direction of a 3-D scene's light rig. The names are the DrawingML values and stand in the schema's order, which the JSON
  /// form stores as numbers.
  /// </summary>
  internal enum LightRigDirection
  {
    tl,
    t,
    tr,
    l,
    r,
    bl,
    b,
    br,
  }
}
