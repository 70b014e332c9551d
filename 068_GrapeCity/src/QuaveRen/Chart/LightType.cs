namespace GrapeCity.QuaveRen.Chart
{
#pragma warning disable 1591
  /// <summary>
  /// Types of light.
  /// </summary>
  public enum LightType
  {
    /// <summary>
    /// Ambient.
    /// </summary>
    Ambient = 0,
    /// <summary>
    /// Infinite direction of light.
    /// </summary>
    InfiniteDirectional,
    /// <summary>
    /// Finite direction of light.
    /// </summary>
    FiniteDirectional
  }
#pragma warning restore 1591
}
