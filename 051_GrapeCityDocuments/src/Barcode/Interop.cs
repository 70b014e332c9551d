using System;
using System.Globalization;

namespace GrapeCity.Documents.Barcode
{
  /// <summary>
  /// Internal utility class.
  /// </summary>
  public static class Interop
  {
    /// <summary>
    /// Converts the specified string value to lowercase.
    /// </summary>
    /// <param name="str">String containing the text to convert to lowercase.</param>
    /// <param name="culture">The culture whose casing rules are used.</param>
    /// <returns>Returns a string converted to lowercase.</returns>
    public static string ToLower(this string str, CultureInfo culture)
    {
      return culture.TextInfo.ToLower(str);
    }
  }
}
