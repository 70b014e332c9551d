/*
 * Builds a Regex from a pattern, ignoring case unless caseSensitivity is set, and compiled only on
 * request.
 */
using System.Text.RegularExpressions;

namespace GrapeCity.CalcEngine.Helpers;

internal static class RegexHelper
{
    internal static Regex Create(string pattern, bool caseSensitivity = false, bool compiled = false)
    {
        var options = compiled ? RegexOptions.Compiled : RegexOptions.None;
        if (!caseSensitivity)
        {
            options |= RegexOptions.IgnoreCase;
        }

        try
        {
            Regex regex = new Regex(pattern, options);
            return regex;
        }
        catch (System.ArgumentException)
        {
            // An invalid pattern makes the constructor throw ArgumentException, which becomes a
            // null result that callers must check for.
            return null;
        }
    }
}
