using GrapeCity.QuaveRen.Core.Rendering.Charts;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
  /// <summary>
  /// Class which exposed for easier color manipulation and convertation.
  /// </summary>
  public static class ColorExtension
  {
    /// <summary>
    /// Determines the color by specified name provided as string value.
    /// </summary>
    /// <param name="htmlColorName">Html color name.</param>
    /// <returns><see cref="Color"/> instance representing the color with a specified name.</returns>
    public static Color ToColor(this string htmlColorName)
    {
      // A null or empty name gives Color.Transparent rather than reaching the parser.
      return string.IsNullOrEmpty(htmlColorName)
        ? Color.Transparent
        : HtmlColorParser.FromHtml(htmlColorName);
    }

    /// <summary>
    /// Determines the color by specified name provided as string value.
    /// </summary>
    /// <param name="htmlColorName">Html color name.</param>
    /// <param name="def">Default color.</param>
    /// <returns><see cref="Color"/> instance representing the color with a specified name.</returns>
    public static Color ToColor(this string htmlColorName, Color def)
    {
      // A null or empty name gives the supplied default rather than reaching the parser.
      return string.IsNullOrEmpty(htmlColorName)
        ? def
        : HtmlColorParser.FromHtml(htmlColorName);
    }

    /// <summary>
    /// Applies provided transparency to specified color.
    /// </summary>
    /// <param name="color">Color to apply transparency to.</param>
    /// <param name="transparency">Transparency value used to calculate resulting color.</param>
    /// <returns></returns>
    public static Color ApplyTransparency(this Color color, double transparency)
    {
      // Zero, negative or NaN transparency returns the color unchanged. Otherwise alpha is scaled,
      // so 25 percent on alpha 255 gives 255 * 0.75 = 191.25, truncated to 191. Values above 100
      // make the product negative before the byte cast.
      return !(transparency > 0)
        ? color
        : Color.FromArgb((byte)(color.A * (1 - (transparency / 100))), color.R, color.G, color.B);
    }

    /// <summary>
    /// Determines transparency of provided color.
    /// </summary>
    /// <param name="color">Color to determine transparency.</param>
    /// <returns> True if provided color is transparent and false otherwise.</returns>
    public static bool IsTransparent(this Color color)
    {
      // Only a fully transparent alpha of zero counts; any partial alpha is reported as not
      // transparent.
      return color.A == 0;
    }

    /// <summary>
    /// Converts specified color to hex string representation.
    /// </summary>
    /// <param name="color">Color to be converted.</param>
    /// <returns>Hex string color representation.</returns>
    public static string ToRgbString(this Color color)
    {
      // Opaque colors are written as six digits, such as #FF8000. Any other alpha keeps eight
      // digits with alpha first, so orange at alpha 128 gives #80FF8000.
      return color.A != 255
        ? $"#{color.ToArgb():X8}"
        : $"#{color.R:X2}{color.G:X2}{color.B:X2}";
    }

    /// <summary>
    /// The colour as a CSS value: #RRGGBB when opaque, "transparent" when wholly transparent, rgba() otherwise.
    /// </summary>
    public static string ToHtml(this Color color)
    {
      if (color.A == 255)
        return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
      if (color.A == 0)
        return "transparent";
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3:0.###})", color.R, color.G, color.B, color.A / 255f);
    }
  }
}
