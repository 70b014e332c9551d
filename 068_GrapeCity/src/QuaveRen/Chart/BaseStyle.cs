namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// The shapes of the pyramid base.
  /// </summary>
  public enum BaseStyle
  {
    /// <summary>
    /// Base is a circle.
    /// </summary>
    CircularBase = 0,
    /// <summary>
    /// Base is a square.
    /// </summary>
    SquareBase = 1
  }
}
