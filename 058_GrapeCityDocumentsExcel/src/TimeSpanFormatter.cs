/*
 * Renders a TimeSpan with its default ToString text; for format "g" one leading zero is dropped,
 * so 01:02:03 becomes 1:02:03.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  internal static class TimeSpanFormatter
  {
    public static string FormatTimeSpan(TimeSpan ts, string format)
    {
      string result = ts.ToString();

      if (format == "g" && result.StartsWith("0", StringComparison.Ordinal))
        result = result.Substring(1);
      
      return result;
    }
  }
}
