namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Types of arrows.
  /// </summary>
  public enum ArrowType
  {
    /// <summary>
    /// No arrow.
    /// </summary>
    None = 0,

    /// <summary>
    /// A triangle arrow.
    /// </summary>
    Triangle = 1,

    /// <summary>
    /// A line arrow.
    /// </summary>
    Lines = 2
  }
}
