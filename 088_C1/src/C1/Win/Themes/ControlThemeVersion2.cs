/*
 * Declares two string constants, Min and Current, holding theme version strings.
 */
using C1.Framework;

namespace C1.Win.Themes
{
  internal class ControlThemeVersion2
  {
    public static readonly string Min = "1.0 5.0.20133.12";
    public static readonly string Current = "1.1 5.0.20141.20";
  }
}
