namespace GrapeCity.QuaveRen.BarCodes
{
  /// <summary>
  /// Micro QR code version enumeration.
  /// </summary>
  public enum MicroQRVersion
  {
    /// <summary>
    /// Automatic.
    /// </summary>
    Auto = -1,
    /// <summary>
    /// M1 version.
    /// </summary>
    M1 = 1,
    /// <summary>
    /// M2 version.
    /// </summary>
    M2 = 2,
    /// <summary>
    /// M3 version.
    /// </summary>
    M3 = 3,
    /// <summary>
    /// M4 version.
    /// </summary>
    M4 = 4
  }
}
