namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
  /// <summary>
  /// Member order fixes the indexes of series slots, Count first.
  /// </summary>
  internal enum SeriesIndexes
  {
    Count,
    Value,
    XValue,
    YValue,
    DataPointIndex,
    // Asked by the 026 chart engine's renderers (SeriesIndexA, Plot3D's axis scaling).
    First,
    All,
    SeriesLabels,
    ValueIndex1,
    ValueIndex2
  }
}
