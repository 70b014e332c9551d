using System.ComponentModel;

namespace GrapeCity.QuaveRen.BarCodes
{
  /// <summary>
  /// Defines the GS1 composite barcode type.
  /// </summary>
  public enum GS1CompositeType
  {
    /// <summary>
    /// No GS1 compositer symbol.
    /// </summary>
    None = 0,
    /// <summary>
    /// CC-A composite symbol.
    /// </summary>
    CCA = 1,
    /// <summary>
    /// CC-B composite symbol.
    /// </summary>
    /// <remarks>Feature was deprecated in QuaveRen Ultimate v11.0.</remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    CCB = 2
  }
}
