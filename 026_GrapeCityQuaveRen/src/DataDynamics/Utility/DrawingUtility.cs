/*
 * Converts between Color and an int that holds red in the low byte, green in the next and blue in
 * the third; empty or transparent colors become 0xFFFFFF, which is white.
 */
using System.Drawing;

namespace DataDynamics.Utility
{
  internal static class DrawingUtility
  {
    public static Color RGBIntToColor(int val)
    {
      return Color.FromArgb(val & 0x000000ff, 
        (val >> 8) & 0x000000ff, 
        (val >> 16) & 0x000000ff);
    }

    public static int ColorToRGBInt(Color color)
    {
      if (color == Color.Empty || color == Color.Transparent)
        return unchecked((int)0xFFFFFF);
      return color.R + (color.G << 8) + (color.B << 16);
    }
  }
}
