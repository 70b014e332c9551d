/*
 * Builds legend text for a map value range by replacing #FROMVALUE, #TOVALUE and #VALUE in a
 * template with the range's Start, End and Middle. Each keyword may be followed by a .NET format
 * string in braces. An empty template falls back to the default "from - to" pattern.
 */
using System;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data.WellKnown;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map
{
  internal static class MapRangeFormatter
  {
    private const string FromValueKeyword = "#FROMVALUE";
    private const string ToValueKeyword = "#TOVALUE";
    private const string ValueKeyword = "#VALUE";
    private const string DefaultFormat = FromValueKeyword + "{N0} - " + ToValueKeyword + "{N0}";
    private const string NullValue = "(null)";

    /// <summary>
    /// Captures the keyword and an optional brace-enclosed format that runs up to the first closing
    /// brace.
    /// </summary>
    private static readonly Regex Regex = new Regex($@"(?<keyword>({FromValueKeyword}|{ToValueKeyword}|{ValueKeyword}))(\{{(?<format>([^\}}]*))\}})?",
      RegexOptions.Compiled);

    public static string Format<T>(string format, GrapeCity.QuaveRen.Rendering.Components.Map.MapValueRange<T> mapValueRange)
    {
      if (string.IsNullOrEmpty(format)) format = DefaultFormat;
      // A non-scalar range with the default template shows only the middle value. A scalar range
      // from 1000 to 2000 with the default gives "1,000 - 2,000" in an English culture.
      if (!mapValueRange.IsScalar && format == DefaultFormat) format = ValueKeyword;

      string fit(Match match)
      {
        var value = match.Groups["format"].Value;

        object arg;
        switch (match.Groups["keyword"].Value)
        {
          case FromValueKeyword:
            arg = mapValueRange.Start;
            break;
          case ToValueKeyword:
            arg = mapValueRange.End;
            break;
          default:
            arg = mapValueRange.Middle;
            break;
        }

        if (arg == null) return NullValue;
        // A shape is turned into its well-known text before any format is applied.
        if (arg is GeoShape) arg = WkCoder.ToString((GeoShape) arg);
        if (string.IsNullOrEmpty(value)) return arg.ToString();

        try
        {
          // An invalid format string raises FormatException. The error is traced and the plain
          // ToString text is used instead.
          return string.Format("{0:" + value + "}", arg);
        }
        catch (FormatException ex)
        {
          DiagContext.Render.TraceError(ex.ToString());
          return arg.ToString();
        }
      }

      return Regex.Replace(format, fit);
    }
  }
}
