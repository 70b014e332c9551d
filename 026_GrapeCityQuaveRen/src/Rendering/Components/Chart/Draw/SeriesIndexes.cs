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
    DataPointIndex
  }
}
