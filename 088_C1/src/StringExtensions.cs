/*
 * Trims whitespace from the start, the end, both or neither of a string, as the two flags select;
 * null passes through.
 */
#nullable disable

internal static class StringExtensions
{
  internal static string TrimSides(this string value, bool trimStart, bool trimEnd)
  {
    if (value != null)
    {
      if (trimEnd)
        return trimStart ? value.Trim() : value.TrimEnd();
      if (trimStart)
        return value.TrimStart();
    }
    return value;
  }
}
