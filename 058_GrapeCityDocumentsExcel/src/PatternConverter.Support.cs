/*
 * Translates between the internal FillPattern values and the public Pattern enumeration, using one
 * static switch for each direction. Some names differ between the two sides: DarkGrid pairs with
 * Checker, LightTrellis with CrissCross and Gray125 with Gray16, and each pair maps back to its
 * partner. Values with no counterpart become None.
 */
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
  internal class PatternConverter
  {
    /// <summary>
    /// Unknown fill patterns become Pattern.None, so this method never returns Automatic or a
    /// gradient.
    /// </summary>
    public static Pattern ToPattern(FillPattern pattern)
    {
      switch (pattern)
      {
        case FillPattern.None:
          return Pattern.None;
        case FillPattern.Solid:
          return Pattern.Solid;
        case FillPattern.MediumGray:
          return Pattern.Gray50;
        case FillPattern.DarkGray:
          return Pattern.Gray75;
        case FillPattern.LightGray:
          return Pattern.Gray25;
        case FillPattern.DarkHorizontal:
          return Pattern.Horizontal;
        case FillPattern.DarkDown:
          return Pattern.Down;
        case FillPattern.DarkGrid:
          return Pattern.Checker;
        case FillPattern.DarkTrellis:
          return Pattern.SemiGray75;
        case FillPattern.LightHorizontal:
          return Pattern.LightHorizontal;
        case FillPattern.LightVertical:
          return Pattern.LightVertical;
        case FillPattern.LightDown:
          return Pattern.LightDown;
        case FillPattern.LightUp:
          return Pattern.LightUp;
        case FillPattern.LightGrid:
          return Pattern.Grid;
        case FillPattern.LightTrellis:
          return Pattern.CrissCross;
        case FillPattern.Gray125:
          return Pattern.Gray16;
        case FillPattern.Gray0625:
          return Pattern.Gray8;
        case FillPattern.DarkVertical:
          return Pattern.Vertical;
        case FillPattern.DarkUp:
          return Pattern.Up;
        default:
          return Pattern.None;
      }
    }

    /// <summary>
    /// The reverse mapping is not one-to-one. Automatic and Solid both give Solid, while both
    /// gradients, like any unknown value, give None. A round trip therefore turns Automatic into
    /// Solid and a gradient into None.
    /// </summary>
    public static FillPattern ToNativePattern(Pattern pattern)
    {
      switch (pattern)
      {
        case Pattern.Vertical:
          return FillPattern.DarkVertical;
        case Pattern.Up:
          return FillPattern.DarkUp;
        case Pattern.None:
          return FillPattern.None;
        case Pattern.Horizontal:
          return FillPattern.DarkHorizontal;
        case Pattern.Gray75:
          return FillPattern.DarkGray;
        case Pattern.Gray50:
          return FillPattern.MediumGray;
        case Pattern.Gray25:
          return FillPattern.LightGray;
        case Pattern.Down:
          return FillPattern.DarkDown;
        case Pattern.Automatic:
          return FillPattern.Solid;
        case Pattern.Solid:
          return FillPattern.Solid;
        case Pattern.Checker:
          return FillPattern.DarkGrid;
        case Pattern.SemiGray75:
          return FillPattern.DarkTrellis;
        case Pattern.LightHorizontal:
          return FillPattern.LightHorizontal;
        case Pattern.LightVertical:
          return FillPattern.LightVertical;
        case Pattern.LightDown:
          return FillPattern.LightDown;
        case Pattern.LightUp:
          return FillPattern.LightUp;
        case Pattern.Grid:
          return FillPattern.LightGrid;
        case Pattern.CrissCross:
          return FillPattern.LightTrellis;
        case Pattern.Gray16:
          return FillPattern.Gray125;
        case Pattern.Gray8:
          return FillPattern.Gray0625;
        case Pattern.LinearGradient:
          return FillPattern.None;
        case Pattern.RectangularGradient:
          return FillPattern.None;
        default:
          return FillPattern.None;
      }
    }
  }
}
