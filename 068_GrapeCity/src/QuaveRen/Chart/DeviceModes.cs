namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Some constants indicating how to adjust chart drawing for low resolution devices.
  /// </summary>
  [System.Flags]
  public enum DeviceModes
  {
    /// <summary>
    /// Flags enum; None is the empty set, and BlackWhite is tested by bit.
    /// </summary>
    None = 0x0,

    /// <summary>
    /// Black and white printing.
    /// </summary>
    BlackWhite = 0x1
  }
}
