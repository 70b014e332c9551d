namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Types of funnel style.
  /// </summary>
  public enum FunnelStyle
  {
    /// <summary>
    /// YIsWidth
    /// </summary>
    YIsWidth = 0,
    /// <summary>
    /// YIsHeight.
    /// </summary>
    YIsHeight
  }
}
