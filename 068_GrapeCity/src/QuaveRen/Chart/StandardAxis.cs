namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Elements of AxisXY standard array.
  /// Each of axis must in one of several positions that as aligned strictly
  /// if deals with CHART and not its preview. this align but allow every axis be in area independently
  /// if passed directly by user.
  /// </summary>
  public enum StandardAxis
  {
    /// <summary>
    /// Primary X axis (X-bottom).
    /// </summary>
    AxisX = 0,
    /// <summary>
    /// Secondary X axis (X-top).
    /// </summary>
    AxisX2,
    /// <summary>
    /// Primary Y axis (Y-left).
    /// </summary>
    AxisY,
    /// <summary>
    /// Secondary Y axis (Y-right).
    /// </summary>
    AxisY2,
    /// <summary>
    /// Z axis.
    /// </summary>
    AxisZ
  }
}
