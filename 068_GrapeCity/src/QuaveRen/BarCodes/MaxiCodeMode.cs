namespace GrapeCity.QuaveRen.BarCodes
{
  /// <summary>
  /// Maxi Code format mode enumeration.
  /// </summary>
  public enum MaxiCodeMode
  {
    /// <summary>
    /// Mode 2.
    /// </summary>
    Mode2 = 2,
    /// <summary>
    /// Mode 3.
    /// </summary>
    Mode3,
    /// <summary>
    /// Mode 4.
    /// </summary>
    Mode4,
    /// <summary>
    /// Mode 5.
    /// </summary>
    Mode5,
    /// <summary>
    /// Mode 6.
    /// </summary>
    Mode6,
  }
}
