namespace GrapeCity.QuaveRen.BarCodes
{
  /// <summary>
  /// The mask number (0 - 3) to be used for this barcode of auto selection.
  /// </summary>
  public enum MicroQRCodeMask
  {
    /// <summary>
    /// Automatic selection.
    /// </summary>
    Auto = -1,
    /// <summary>
    /// Mask1.
    /// </summary>
    Mask00 = 0,
    /// <summary>
    /// Mask2.
    /// </summary>
    Mask01 = 1,
    /// <summary>
    /// Mask3.
    /// </summary>
    Mask10 = 2,
    /// <summary>
    /// Mask4.
    /// </summary>
    Mask11 = 3
  }
}
