namespace GrapeCity.QuaveRen.BarCodes
{
  /// <summary>
  /// QR code model enumeration.
  /// </summary>
  public enum QRCodeModel
  {
    /// <summary>
    /// Original Model.
    /// </summary>
    Model1 = 1,
    /// <summary>
    /// All features of QR Code (for this or implementation).
    /// </summary>
    Model2 = 2
  }
}
