namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Dock types.
  /// </summary>
  public enum DockType
  {
    /// <summary>
    /// Top
    /// </summary>
    Top = 0,

    /// <summary>
    /// Bottom
    /// </summary>
    Bottom = 1,

    /// <summary>
    /// Left
    /// </summary>
    Left = 2,

    /// <summary>
    /// Right
    /// </summary>
    Right = 3
  }
}
