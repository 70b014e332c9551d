using System.ComponentModel;

#nullable disable
namespace GrapeCity.Spreadsheet.Extensions
{
  /// <summary>
  /// Provides extension methods that create gradient fills for styles.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static class StyleExtensions
  {
    /// <summary>
    /// Creates a basic linear gradient fill.
    /// </summary>
    /// <param name="top">The Y coordinate of the first gradient stop.</param>
    /// <param name="left">The X coordinate of the first gradient stop.</param>
    /// <param name="bottom">The Y coordinate of the last gradient stop.</param>
    /// <param name="right">The X coordinate of the last gradient stop.</param>
    /// <param name="color1">The first color.</param>
    /// <param name="color2">The last color.</param>
    /// <returns>A fill object.</returns>
    public static Fill CreateGradientFill(
      this IStyles styles,
      double top,
      double left,
      double bottom,
      double right,
      Color color1,
      Color color2)
    {
      // The count returned through the out parameter is not used; the two-color overloads pass 1
      // as the fixed argument.
      int num;
      return ((Styles) styles).CreateGradientFill(top, left, bottom, right, color1, color2, 1, out num);
    }

    /// <summary>
    /// Creates a basic linear gradient fill.
    /// </summary>
    /// <param name="top">The Y coordinate of the first gradient stop.</param>
    /// <param name="left">The X coordinate of the first gradient stop.</param>
    /// <param name="bottom">The Y coordinate of the last gradient stop.</param>
    /// <param name="right">The X coordinate of the last gradient stop.</param>
    /// <param name="gradientStops">A list of gradient stop information.</param>
    /// <returns>A fill object.</returns>
    public static Fill CreateGradientFill(
      this IStyles styles,
      double top,
      double left,
      double bottom,
      double right,
      GradientStop[] gradientStops)
    {
      return ((Styles) styles).CreateGradientFill(top, left, bottom, right, gradientStops);
    }

    /// <summary>A method to create a linear gradient object.</summary>
    /// <param name="degree">A degree of linear gradient fill.</param>
    /// <param name="color1">First color in gradient.</param>
    /// <param name="color2">Second color in gradient.</param>
    /// <returns>The linear gradient fill.</returns>
    public static Fill CreateGradientFill(this IStyles styles, double degree, Color color1, Color color2)
    {
      int num;
      return ((Styles) styles).CreateGradientFill(degree, color1, color2, 1, out num);
    }

    /// <summary>
    /// A method to create a linear gradient object with multiple stops processing.
    /// </summary>
    /// <param name="degree">A degree of linear gradient fill.</param>
    /// <param name="gradientStops">An array of structures defining the stops for this gradient.</param>
    /// <returns>The linear gradient fill.</returns>
    public static Fill CreateGradientFill(
      this IStyles styles,
      double degree,
      GradientStop[] gradientStops)
    {
      return ((Styles) styles).CreateGradientFill(degree, gradientStops);
    }

    /// <summary>Creates a gradient fill.</summary>
    /// <param name="gradientFillEffect">The GradientFillEffect source.</param>
    /// <returns>The new fill.</returns>
    public static Fill CreateGradientFill(
      this IStyles styles,
      GradientFillEffect gradientFillEffect)
    {
      return ((Styles) styles).CreateGradientFill(gradientFillEffect);
    }
  }
}
