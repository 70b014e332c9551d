/*
 * Treats a color as visible whenever its alpha is nonzero, whatever its RGB.
 */
using System.Drawing;

namespace GrapeCity.Documents.OpenType
{
    internal static class ColorVisibilityExtensions
    {
        public static bool IsVisible(this Color color)
        {
            return color.A != 0;
        }
    }
}
