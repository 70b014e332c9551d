/*
 * Converts between Color and an int that packs red in the low byte, green in the next byte and
 * blue in the third.
 */
using System.Drawing;

namespace DataDynamics.Utility
{
    static class DrawingUtility
    {
        public static Color RGBIntToColor(int val)
        {
            return Color.FromArgb(
                val & 0xff,
                (val >> 8) & 0xff,
                (val >> 16) & 0xff
                );
        }
        public static int ColorToRGBInt(Color color)
        {
            // Color.Empty and Color.Transparent both map to 0xffffff, white in this packing,
            // because the int holds no alpha.
            if (color == Color.Empty || color == Color.Transparent)
                return 0xffffff;
            return (color.R) + (color.G << 8) + (color.B << 16);
        }
    }
}
