/*
 * Converts colors between System.Drawing.Color and ColorEx by copying the alpha, red, green and
 * blue channels, and parses color strings into ColorEx.
 */
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Layout;
using Color = System.Drawing.Color;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
  internal static class ColorExtension
  {
    public static ColorEx ToColorEx(this Color color)
    {
      return ColorEx.FromArgb(color.A, color.R, color.G, color.B);
    }

    public static Color ToColor(this ColorEx color)
    {
      return Color.FromArgb(color.A, color.R, color.G, color.B);
    }

    /// <summary>
    /// Despite its name, this returns a ColorEx, not a Color.
    /// </summary>
    public static ColorEx ToColor(this string color)
    {
      return GraphicalUtils.ToColorEx(Utils.ColorFromString(color));
    }
  }
}
