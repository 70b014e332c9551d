/*
 * Predefined palettes. Browsable(false) hides None and Iceburg from property grids, but they stay
 * valid values; Iceburg keeps 4, apart from Iceberg at 5.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Chart
{
#pragma warning disable 1591
  /// <summary>
  /// Predefined color palettes.
  /// </summary>
  public enum ColorPalette
  {
    [Browsable(false)]
    None = 0,
    Default = 1,
    Cascade = 2,
    Springtime = 3,
    [Browsable(false)]
    Iceburg = 4,
    Iceberg = 5,
    Confetti = 6,
    Greens = 7,
    Berries = 8,
    Autumn = 9,
    Murphy = 10
  }
#pragma warning restore 1591
}
