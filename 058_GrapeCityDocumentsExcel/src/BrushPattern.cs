namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  /// <summary>
  /// The pattern of a cell fill, as the styles part names them.
  /// </summary>
  internal enum BrushPattern
  {
    None,
    Solid,
    MediumGray,
    DarkGray,
    LightGray,
    DarkHorizontal,
    DarkVertical,
    DarkDown,
    DarkUp,
    DarkGrid,
    DarkTrellis,
    LightHorizontal,
    LightVertical,
    LightDown,
    LightUp,
    LightGrid,
    LightTrellis,
    Gray125,
    Gray0625,
  }
}
