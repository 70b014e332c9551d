namespace GrapeCity.QuaveRen.BarCodes
{
  /// <summary>
  /// MicroQR code error level enumeration.
  /// </summary>
  public enum MicroQRCodeErrorLevel
  {
    /// <summary>
    /// No Error correction.
    /// </summary>
    None = -1,
    /// <summary>
    /// Low error correction.
    /// </summary>
    L = 1,
    /// <summary>
    /// Medium error correction.
    /// </summary>
    M = 0,
    /// <summary>
    /// Quartile error correction.
    /// </summary>
    Q = 3
  }
}
