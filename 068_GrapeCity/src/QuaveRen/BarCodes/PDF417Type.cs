namespace GrapeCity.QuaveRen.BarCodes
{
  /// <summary>
  /// Variable aspect ratio support in normal type or fixed aspect ratio support in simple type.
  /// </summary>
  public enum PDF417Type
  {
    /// <summary>
    /// Normal type allows set dimensions independently.
    /// </summary>
    Normal = 0,
    /// <summary>
    /// Simple type with width-to-height ratio 1:2.
    /// </summary>
    Simple = 1
  }
}
