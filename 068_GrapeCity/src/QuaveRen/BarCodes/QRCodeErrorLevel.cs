namespace GrapeCity.QuaveRen.BarCodes
{
  /// <summary>
  /// QR code error level enumeration.
  /// </summary>
  public enum QRCodeErrorLevel
  {
    /// <summary>
    /// 7% of codewords can be restored.
    /// </summary>
    L = 1,
    /// <summary>
    /// 15% of codewords can be restored.
    /// </summary>
    M = 0,
    /// <summary>
    /// 25% of codewords can be restored.
    /// </summary>
    Q = 3,
    /// <summary>
    /// 30% of codewords can be restored.
    /// </summary>
    H = 2
  }
}
